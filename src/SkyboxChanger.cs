/*
 * Sets the scene's skybox and switches the day and night lights through MeshChanger. Start applies
 * the skybox from the inspector and the day light. setSkybox maps an hour string to one of three
 * skyboxes and leaves the lights alone. setSkyboxMinute maps a minute string to a skybox and a
 * light setting together. Both switches match exact strings, so input such as "07" or any value
 * outside the listed cases leaves the current skybox unchanged.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using UnityEngine;

public class SkyboxChanger : MonoBehaviour
{
	public Material skybox;
	public Material MorningSkybox;
	public Material NoonSkybox;
	public Material NightSkybox;
	string datetimeStr;
	string datetimeStrHour;
	string datetimeStrMinute;
	public GameObject noonLightTexture;
	public GameObject nightLightTexture;
	[SerializeField]
	private MeshChanger meshChanger;
	void Start()
	{
		RenderSettings.skybox = skybox;
		// Light 0 turns on dayLight and turns off nightLight in MeshChanger.
		meshChanger.setLight(0);
	}
	void Update()
	{
	}
	/// <summary>
	/// Hours 0-6 and 18-24 give night, 7-11 give morning, and 12-17 give noon.
	/// </summary>
	void setSkybox(string hour)
	{
		switch (hour)
		{
			case "0":
				RenderSettings.skybox = NightSkybox;
				break;
			case "1":
				RenderSettings.skybox = NightSkybox;
				break;
			case "2":
				RenderSettings.skybox = NightSkybox;
				break;
			case "3":
				RenderSettings.skybox = NightSkybox;
				break;
			case "4":
				RenderSettings.skybox = NightSkybox;
				break;
			case "5":
				RenderSettings.skybox = NightSkybox;
				break;
			case "6":
				RenderSettings.skybox = NightSkybox;
				break;
			case "7":
				RenderSettings.skybox = MorningSkybox;
				break;
			case "8":
				RenderSettings.skybox = MorningSkybox;
				break;
			case "9":
				RenderSettings.skybox = MorningSkybox;
				break;
			case "10":
				RenderSettings.skybox = MorningSkybox;
				break;
			case "11":
				RenderSettings.skybox = MorningSkybox;
				break;
			case "12":
				RenderSettings.skybox = NoonSkybox;
				break;
			case "13":
				RenderSettings.skybox = NoonSkybox;
				break;
			case "14":
				RenderSettings.skybox = NoonSkybox;
				break;
			case "15":
				RenderSettings.skybox = NoonSkybox;
				break;
			case "16":
				RenderSettings.skybox = NoonSkybox;
				break;
			case "17":
				RenderSettings.skybox = NoonSkybox;
				break;
			case "18":
				RenderSettings.skybox = NightSkybox;
				break;
			case "19":
				RenderSettings.skybox = NightSkybox;
				break;
			case "20":
				RenderSettings.skybox = NightSkybox;
				break;
			case "21":
				RenderSettings.skybox = NightSkybox;
				break;
			case "22":
				RenderSettings.skybox = NightSkybox;
				break;
			case "23":
				RenderSettings.skybox = NightSkybox;
				break;
			case "24":
				RenderSettings.skybox = NightSkybox;
				break;

		}
	}
	/// <summary>
	/// This runs a nine-minute cycle of three-minute phases, with minute 0 also giving night. For
	/// minutes 1 and up, ((m - 1) / 3) % 3 gives 0 for night, 1 for morning and 2 for noon. For
	/// example, minute 25 gives 24 / 3 = 8, and 8 % 3 = 2, which is noon. Minute 58 gives 19 % 3 =
	/// 1, which is morning.
	/// </summary>
	void setSkyboxMinute(string minute)
	{
		switch (minute)
		{
			case "0":
				RenderSettings.skybox = NightSkybox;
				// Night phases pair the night skybox with light 1; morning and noon phases use
				// light 0.
				meshChanger.setLight(1);
				break;
			case "1":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "2":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "3":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "4":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "5":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "6":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "7":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "8":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "9":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "10":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "11":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "12":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "13":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "14":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "15":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "16":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "17":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "18":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "19":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "20":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "21":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "22":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "23":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			// Minute "24" is morning under the same cycle: (23 / 3) = 7, and 7 % 3 = 1.
			case "24":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "25":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "26":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "27":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "28":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "29":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "30":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "31":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "32":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "33":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "34":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "35":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "36":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "37":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "38":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "39":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "40":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "41":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "42":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "43":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "44":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "45":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "46":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "47":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "48":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "49":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "50":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "51":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "52":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "53":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "54":
				RenderSettings.skybox = NoonSkybox;
				meshChanger.setLight(0);
				break;
			case "55":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "56":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			case "57":
				RenderSettings.skybox = NightSkybox;
				meshChanger.setLight(1);
				break;
			// The cycle is cut off at 59, so minutes 58 and 59 are the last morning phase before
			// minute 0 brings night again.
			case "58":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
			case "59":
				RenderSettings.skybox = MorningSkybox;
				meshChanger.setLight(0);
				break;
		}

	}
}
