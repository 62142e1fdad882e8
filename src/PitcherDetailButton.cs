/*
 * Stores an NPC pitcher through SetNpcPitcher and returns it from GetNpcPitcher; CallFunc only
 * looks up the nearest Inning among its parents.
 */
using UnityEngine;
using UnityEngine.UI;

public class PitcherDetailButton : MonoBehaviour {

    NpcPitcherData pitcher;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void SetNpcPitcher(NpcPitcherData m_pitcher){
        this.pitcher = m_pitcher;
    }
    public NpcPitcherData GetNpcPitcher(){
        return pitcher;
    }
    
    public void CallFunc(){
        Inning inning = gameObject.GetComponentInParent<Inning>();
    }

}
