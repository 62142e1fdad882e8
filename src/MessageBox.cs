/*
 * Modal dialog that callers open, await and then destroy. Open sets the text and the button group,
 * and the button handlers record a Result. WaitClick yields each frame until a result is recorded
 * and then hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;

public class MessageBox : MonoBehaviour {
    private Result result;

    public Text messageText;
    public GameObject groupYesNo;
    public GameObject groupOK;

    public enum Buttons {
        NONE,
        OK,
        YES_NO,
    }
    public enum Result {
        NONE,
        OK,
        YES,
        NO,
    }

    public Result GetResult() {
        return this.result;
    }

    public IEnumerator WaitClick() {
        while (this.result == Result.NONE) {
            yield return null;
        }
        // Close only deactivates the dialog, so the result can still be read through GetResult
        // afterwards.
        Close();
    }

    public void ClickOKButton() {
        AudioManager.Instance.PlayOK();
        this.result = Result.OK;
    }

    public void ClickYesButton() {
        AudioManager.Instance.PlayOK();
        this.result = Result.YES;
    }

    public void ClickNoButton() {
        AudioManager.Instance.PlayCancel();
        this.result = Result.NO;
    }

    public void Open(string message, Buttons buttons) {
        // Resetting to NONE lets one instance be reused; otherwise WaitClick would finish at once.
        this.result = Result.NONE;
        
        this.messageText.text = message;

        groupYesNo.SetActive(false);
        groupOK.SetActive(false);

        if (buttons == Buttons.OK) {
            groupOK.SetActive(true);
        }

        else if (buttons == Buttons.YES_NO) {
            groupYesNo.SetActive(true);
        }

        else {
            // With Buttons.NONE no button group is shown, so a waiting WaitClick has no button
            // that can end it.
            return;
        }

        gameObject.SetActive(true);
    }

    public void Close() {
        gameObject.SetActive(false);
    }
}
