using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Fills four experience sliders one point per frame, each up to its own cap.
/// </summary>
public class ExpBarCtrl : MonoBehaviour
{
	// Slider型の変数を初期化
	Slider _slider1;
	Slider _slider2;
	Slider _slider3;
	Slider _slider4;

	int expMax1;	// 経験値の最大量
	int expMax2;
	int expMax3;
	int expMax4;

	float _exp1 = 0;	// 経験値
	float _exp2 = 0;
	float _exp3 = 0;
	float _exp4 = 0;

	// Use this for initialization
	void Start()
	{
		// GameObject.Find()は指定した名前のオブジェクトが入ります
		_slider1 = GameObject.Find("Player1/Slider").GetComponent<Slider>();
		_slider2 = GameObject.Find("Player2/Slider").GetComponent<Slider>();
		_slider3 = GameObject.Find("Player3/Slider").GetComponent<Slider>();
		_slider4 = GameObject.Find("Player4/Slider").GetComponent<Slider>();

    expMax1 = 20;
    expMax2 = 40;
    expMax3 = 10;
    expMax4 = 55;
	}

	// Update is called once per frame
	void Update()
	{
		// 経験値変動のサンプル
		_exp1++;
		_exp2++;
		_exp3++;
		_exp4++;

		// 経験値が最大値を超えた時の判定
		levelUp(_slider1, expMax1, _exp1);
		levelUp(_slider2, expMax2, _exp2);
		levelUp(_slider3, expMax3, _exp3);
		levelUp(_slider4, expMax4, _exp4);

	}

	void levelUp(Slider player, int upExp, float nowExp)
	{
			// Past the cap, the slider is left at the cap.
			if(nowExp > upExp){
				return;
			}else if(nowExp > 100){
        // This assigns only the local copy, so the caller's value and the slider stay unchanged.
        nowExp = 0;
			}
			else
			{
				player.value = nowExp;	// スライダーの値を現状の経験値に反映
			}
	}
}
