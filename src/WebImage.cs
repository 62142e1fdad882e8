/*
 * Fetches images from the game server and caches them in memory and on disk, naming the files by
 * the MD5 of the image name. RequestImage downloads with If-Modified-Since taken from the saved
 * headers and writes both the image and the headers. GetTexture2D serves from memory or from the
 * disk file, optionally resized, and keeps resized textures in a second map keyed by name and
 * size.
 */
using UnityEngine;
using System.Collections;

using System.IO;
using System;
using System.Collections.Generic;
using System.Text;

using System.Security.Cryptography;

using LitJson;

internal class WebImage {

    private static readonly string URL = WebAPI.Instance.GetUrl();

	private static WebImage instance = new WebImage();
	private static Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();
	private static Dictionary<string, Texture2D> cacheMin = new Dictionary<string, Texture2D>();

	public static WebImage Instance {
		get {
			return instance;
		}
	}

	public string GetImageCacheDirectory() {
		return @UnityEngine.Application.temporaryCachePath + "/image";
	}

	public string GetHeaderCacheDirectory() {
		return @UnityEngine.Application.temporaryCachePath + "/header";
	}

	public string GetHash(string filename) {
		// Turns a name into 32 lowercase hex characters, two for each byte of the 16-byte MD5, so
		// any name gives a fixed-length file name.
		Byte[] bs = UTF8Encoding.UTF8.GetBytes(filename);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		Byte[] hash = md5.ComputeHash(bs);
		string hashStr = string.Empty;
		foreach (Byte h in hash) {
			hashStr += h.ToString("x2");
		}
		return hashStr;
	}

	public string GetImageCacheFilename(string filename) {
		return GetImageCacheDirectory() + "/" + GetHash(filename);
	}

	public string GetHeaderCacheFilename(string filename) {
		return GetHeaderCacheDirectory() + "/" + GetHash(filename);
	}

	public IEnumerator RequestImage(string filename) {
		bool isPng = false;
		// The type is judged by the text appearing anywhere in the name; a name with neither
		// extension is ignored, and nothing is fetched.
		if (filename.Contains(".jpg") || filename.Contains(".jpeg")) {
		}
		else if (filename.Contains(".png")) {
			isPng = true;
		}
		else {
			yield break;
		}

		string imageCacheFilename = GetImageCacheFilename(filename);
		string headerCacheFilename = GetHeaderCacheFilename(filename);

		FileInfo imageCacheFileinfo = new FileInfo(imageCacheFilename);
		FileInfo headerCacheFileinfo = new FileInfo(headerCacheFilename);

		if (!imageCacheFileinfo.Directory.Exists) {
			imageCacheFileinfo.Directory.Create();
		}
		if (!headerCacheFileinfo.Directory.Exists) {
			headerCacheFileinfo.Directory.Create();
		}
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		// Only Last-Modified is reused, read under the upper-case key it was saved with from
		// responseHeaders, so the server can answer an unchanged image without a body.
		if (headerCacheFileinfo.Exists)	{
			string json = File.ReadAllText(headerCacheFilename);
			JsonData responseHeaders = JsonMapper.ToObject(json);
			if (responseHeaders.Keys.Contains("LAST-MODIFIED")) {
				headers["If-Modified-Since"] = responseHeaders["LAST-MODIFIED"].ToString();
			}
		}

		WWW www = new WWW(URL + "/img/" + filename, null, headers);
		yield return www;
		
		// An error drops the name from memory but keeps the disk files; a success with no bytes
		// changes neither.
		if (www.error != null) {
			cache.Remove(filename);
		}
		if (www.error == null && www.bytes.Length > 0) {
			File.WriteAllText(headerCacheFilename, JsonMapper.ToJson(www.responseHeaders));
			// Each read of www.texture makes a new texture, so it is read once.
			Texture2D texture = www.texture;
			if (isPng) {
				// The disk copy is re-encoded from the decoded texture, not written from the
				// downloaded bytes.
				File.WriteAllBytes(imageCacheFilename, texture.EncodeToPNG());
			}
			else {
				File.WriteAllBytes(imageCacheFilename, texture.EncodeToJPG());
			}
			cache[filename] = texture;
		}
	}

	public Texture2D GetTexture2D(string filename, int width = 0, int height = 0) {
		// メモリキャッシュの検索
		// A resized texture is kept under its name and size.
		string minKey = filename + "?" + width + "x" + height;
		if (width != 0) {
			if (cacheMin.ContainsKey(minKey)) {
				return cacheMin[minKey];
			}
		}
		else {
			if (cache.ContainsKey(filename)) {
				return cache[filename];
			}
		}

		if (File.Exists(GetImageCacheFilename(filename))) {
			// メモリキャッシュになかったらファイルから読み込む
			Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB565, true);
			if (texture.LoadImage(File.ReadAllBytes(GetImageCacheFilename(filename)))) {
				if (width != 0) {
					// サイズを指定されたらリサイズしてからメモリキャッシュに突っ込む
					if (height == 0) {
						height = width;
					}
					TextureScale.Point(texture, width, height);
					cacheMin[minKey] = texture;
				}
				else {
					// サイズ指定なしならサイズそのままでメモリキャッシュに突っ込む
					cache[filename] = texture;
				}
				return texture;
			}
		}

		return null;
	}

	/// <summary>
	/// Only the full-size map is emptied, and resized textures in cacheMin stay. UnloadUnusedAssets
	/// then frees textures that nothing references any more.
	/// </summary>
	public void RemoveCache() {
		cache = new Dictionary<string, Texture2D>();
		Resources.UnloadUnusedAssets();
	}

}
