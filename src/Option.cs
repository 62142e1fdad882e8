/*
 * Drives an on/off button pair for one setting stored under settingName. Start restores the state
 * from PlayerPrefs; On and Off recolour the pair through Set, then push a volume to AudioManager
 * when the key is one of the two audio keys, and leave audio alone for any other key.
 */
using UnityEngine;
using UnityEngine.UI;

public class Option : MonoBehaviour
{
	public Button onButton;
	public Button offButton;

	public string settingName;


	void Start()
	{
		// A missing key yields 1.0, so the toggle starts on.
		var vol = PlayerPrefs.GetFloat(this.settingName, 1.0f);

		this.Set(vol == 0 ? false : true);
	}


	public void On()
	{
		this.Set(true);

		switch (this.settingName) {
		case "BGM_VOLUME_KEY":
			AudioManager.Instance.SetVolumeBGM(1.0f);
			break;
		case "SE_VOLUME_KEY":
			AudioManager.Instance.SetVolumeSE(0.8f);
			break;
		}
	}

	public void Off()
	{
		this.Set(false);

		switch (this.settingName) {
		case "BGM_VOLUME_KEY":
			AudioManager.Instance.SetVolumeBGM(0.0f);
			break;
		case "SE_VOLUME_KEY":
			AudioManager.Instance.SetVolumeSE(0.0f);
			break;
		}
	}


	public void Set(bool status)
	{
		if (this.onButton == null || this.offButton == null)
		{
			return;
		}
		Color on = new Color(1f, 1f, 1f, 1f);
		Color off = new Color(0.5f, 0.5f, 0.5f, 1f);
		if (status)
		{
			this.onButton.GetComponent<Image>().color = on;
			this.offButton.GetComponent<Image>().color = off;
		}
		else
		{
			this.onButton.GetComponent<Image>().color = off;
			this.offButton.GetComponent<Image>().color = on;
		}
	}
}
