/*
 * Button handler whose CallFunc finds the nearest Inning among its parents and asks it to open the
 * bonus mission detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BonusMissionDetailButton : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void SetMission(){
    }

    public void CallFunc(){
        Inning inning = gameObject.GetComponentInParent<Inning>();
        inning.OpenBonusMissionDetailPanel();
    }

}
