/*
 * Copies the static title and body into the Text fields on Awake, so both must be set before this
 * object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaintenanceController : MonoBehaviour {
	public Text titleText;
	public Text bodyText;

	public static string title;
	public static string body;

	private void Awake() {
		titleText.text = title;
		bodyText.text = body;
	}
}
