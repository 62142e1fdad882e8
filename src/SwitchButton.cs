/*
 * Works as one tab among several: a click enables every other button and hides every other panel,
 * then disables this button and shows its own panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>スイッチボタン.</summary>
public class SwitchButton : ButtonBase {
	public GameObject panel;
	public Button[] otherButtons;
	public GameObject[] otherPanels;

	/// <summary>クリック時.</summary>
	public override void OnClick() {
		AudioManager.Instance.PlayOK();
		// 他のボタンをアクティヴに
		foreach ( Button otherButton in this.otherButtons ) {
			otherButton.interactable = true;
		}

		// 他のパネルを非アクティヴに
		foreach ( GameObject otherPanel in this.otherPanels ) {
			// Other panels are hidden before this one is shown, so this panel stays visible even
			// if it is listed in otherPanels.
			otherPanel.SetActive( false );
		}

		// ボタンを非アクティヴに
		this.GetComponent<Button>().interactable = false;
		// パネルをアクティヴに
		this.panel.SetActive( true );
	}
}
