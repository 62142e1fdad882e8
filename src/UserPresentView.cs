using System.Collections.Generic;

/// <summary>
/// A row of the present box: the present with the name and amount the user was given.
/// </summary>
public class UserPresentView : PresentView {
	public void Initialize( int userPresentId ) {
		UserPresentData userPresent = UserPresentManager.Instance.Get( userPresentId );
		if( userPresent == null ) {
			return;
		}

		Dictionary<string, string> template = new Dictionary<string, string>();
		template["NAME"] = userPresent.present_name;
		template["AMOUNT"] = userPresent.present_amount.ToString();
		Initialize( userPresent.present_id, template );
	}
}
