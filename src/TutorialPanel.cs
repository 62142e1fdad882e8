/*
 * Switches on its panels once, and only when the stored tutorial state equals the one set on this
 * component, either at start or after wait seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialPanel : MonoBehaviour
{
	public UserStatusData.TutorialState tutorialState;
	public GameObject[] panels;
	public float wait;
	
	void Start()
	{
		// With a wait of zero, the check runs at once during Start.
		if (wait != 0)
		{
			StartCoroutine(DoActive());
		}
		else
		{
			Active();
		}
	}

	private IEnumerator DoActive()
	{
		yield return new WaitForSeconds(wait);
		Active();
	}

	private void Active()
	{
		if (UserManager.UserStatus.tutorial_state == tutorialState)
		{
			foreach (var panel in panels)
			{
				panel.SetActive(true);
			}
		}
	}

}
