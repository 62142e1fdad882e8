using UnityEngine;
using System.IO;

public class CacheClearButton : ButtonBase
{
	public override void OnClick()
	{
		AudioManager.Instance.PlayOK();
		Caching.CleanCache();

		string[] re = new string[]{"master", "image", "header"};
		foreach(string v in re){
			string pachPath = Application.temporaryCachePath + "/" + v;
			// A folder already cleared (or never made) has nothing to delete.
			if(!Directory.Exists(pachPath)){
				continue;
			}
			string[] files = Directory.GetFiles(pachPath);
			foreach(string fileName in files){
				// Attributes are reset so read-only files can still be deleted.
				File.SetAttributes(fileName, FileAttributes.Normal);
				File.Delete(fileName);
			}
			// This delete is not recursive, so it works only because the files were removed above;
			// any subfolder makes it throw.
			Directory.Delete(pachPath, false);
		}
	}
}
