using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Policy : MonoBehaviour
{
	private WebViewObject webViewObject;

	// Use this for initialization
	void Start() {
		// Policy page shown in a native web view over the scene.
		string url = "http://game.example/webview/sp/policy/";

		//URL取得
		webViewObject = GetComponent<WebViewObject> ();
		webViewObject.Init ();

		webViewObject.LoadURL (url);


		webViewObject.SetVisibility(true);

		// For a height of 1280, h_center is 720, so left is 40, top 245 and bottom 240.
		int h_center = Screen.height / 16 * 9; // この画面の中心が16:9でゲーム全体が16:9
		int left = h_center * 40 / 720;
		int top = Screen.height * 245 / 1280;
		int bottom = Screen.height * 240 / 1280;
		webViewObject.SetMargins (left, top, left, bottom);
	}

	// Update is called once per frame
	void Update() {

	}

	private void BackButton() {
		Destroy(gameObject);
	}
}
