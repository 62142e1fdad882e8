/*
 * Clears Unity's asset bundle cache, then deletes the files in three named folders under the
 * temporary cache path.
 */
using UnityEngine;
using System.IO;

public class CacheClearButton : ButtonBase
{
	public override void OnClick()
	{
		AudioManager.Instance.PlayOK();
		Caching.CleanCache();

		string[] cacheFolders = new string[]{"master", "image", "header"};
		foreach(string folderName in cacheFolders){
			string folderPath = Application.temporaryCachePath + "/" + folderName;
			// A folder already cleared (or never made) has nothing to delete.
			if(!Directory.Exists(folderPath)){
				continue;
			}
			string[] files = Directory.GetFiles(folderPath);
			foreach(string fileName in files){
				// Attributes are reset first so read-only files can still be deleted.
				File.SetAttributes(fileName, FileAttributes.Normal);
				File.Delete(fileName);
			}
			// The delete is not recursive, so it relies on the file loop having emptied the
			// folder.
			Directory.Delete(folderPath, false);
		}
	}
}
