/*
 * Opens a mailto link to the support address with a fixed subject. The body holds blank lines for
 * the user's message, a notice line, and the device model, OS, app version, system language and
 * user ID.
 */
using UnityEngine;

public class SendInquiryButton : ButtonBase {
	private const string MAIL_ADDRESS = "support@inquiry.example";
	private const string NEW_LINE_STRING		= "\n";
	private const string CAUTION_STATEMENT		= "---以下の内容はそのままで---" + NEW_LINE_STRING;
	public override void OnClick() {
		string title = "猛虎伝説2016 お問い合わせ";
		var device = SystemInfo.deviceModel;
		
		string body = NEW_LINE_STRING + NEW_LINE_STRING + CAUTION_STATEMENT + NEW_LINE_STRING;
		
		body += "Device : " + device + NEW_LINE_STRING;
		body += "OS : " + SystemInfo.operatingSystem + NEW_LINE_STRING;
		body += "App Version : " + GameManager.GetVersionName() + NEW_LINE_STRING;
		body += "Language : " + Application.systemLanguage.ToString() + NEW_LINE_STRING;
		body += "User ID : " + UserManager.User.user_id;
		// Both subject and body are percent-escaped so line breaks and Japanese text survive
		// inside the URL.
		body = System.Uri.EscapeDataString( body );
		
		title = System.Uri.EscapeDataString( title );
		
		Application.OpenURL( "mailto:" + SendInquiryButton.MAIL_ADDRESS + "?subject=" + title + "&body=" + body );
	}
}
