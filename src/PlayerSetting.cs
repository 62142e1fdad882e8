/*
 * Lets the player rename themselves: Start fills the field with the current name, and ChangeName
 * runs DoChangeName, which sends the field text to the ChangeName API under the Loading overlay,
 * resyncs the user, then shows a confirmation box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class PlayerSetting : MonoBehaviour
{
	public InputField nameInput;

	void Start()
	{
        this.nameInput.text = UserManager.User.user_name;
    }



    public void ChangeName()
    {
        StartCoroutine(DoChangeName());
    }


    private IEnumerator DoChangeName()
    {

		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);

        var param = new JsonData();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
		param["name"] = this.nameInput.text;

        yield return WebAPI.Instance.RequestApi("ChangeName", param, false);

        // Resyncing after the request pulls the changed name back into UserManager.User, which
        // Start reads next time.
        yield return UserManager.Instance.Sync(false);

		SceneManager.UnloadScene("Loading");

        MessageBox mb = GameManager.Instance.CreateMessageBox();
        mb.Open("プレイヤー名を変更しました", MessageBox.Buttons.OK);
        yield return mb.WaitClick();
        Destroy(mb.gameObject);
    }

}
