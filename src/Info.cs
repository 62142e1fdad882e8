using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Info : MonoBehaviour
{
	private WebViewObject webViewObject;

	// Use this for initialization
	void Start() {
		// News page shown in a native web view over the scene.
		string url = "http://game.example/webview/sp/info/";

		//URL取得
		webViewObject = GetComponent<WebViewObject> ();
		webViewObject.Init ();

		webViewObject.LoadURL (url);


		webViewObject.SetVisibility(true);


		// For a height of 1280, h_center is 720, so left is 30, top 116 and bottom 164.
		int h_center = Screen.height / 16 * 9; // この画面の中心が16:9でゲーム全体が16:9
		int left = h_center * 30 / 720;
		int top = Screen.height * 116 / 1280;
		int bottom = Screen.height * 164 / 1280;

		webViewObject.SetMargins (left, top, left, bottom);
	}

	// Update is called once per frame
	void Update() {

	}

	private void BackButton() {
		Destroy(gameObject);
	}
}
