using UnityEngine;

/// <summary>
/// Conditionボタンを押したときに、コンディション詳細パネルを開く
/// </summary>
public class PlayerConditionButton : MonoBehaviour {

    PlayerData player;


    // Use this for initialization
    void Start()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void SetPlayer(PlayerData m_player)
    {
        player = m_player;
    }

    public PlayerData GetPlayer()
    {
        return player;
    }

    /// <summary>
    /// Needs an Inning component on a parent object. Sends whatever player SetPlayer last stored,
    /// which is null if it was never called.
    /// </summary>
    public void CallFunc()
    {
        AudioManager.Instance.PlayOK();
        Inning inning = gameObject.GetComponentInParent<Inning>();
        inning.OpenConditionDetailPanel(player);
    }





}
