/*
 * Base for polled labels: subclasses override Text, and Reload writes prefix, value and suffix to
 * the required Text component only when the value has changed. Awake draws once, and autoReload
 * repeats Reload every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Text ) )]
public class TextBase : MonoBehaviour {
	public string prefix = string.Empty;
	public string suffix = string.Empty;
	public bool autoReload = false;
	private string text;

	virtual protected string Text {
		get {
			return string.Empty;
		}
	}

	void Awake() {
		Initialize();
	}
	/// <summary>
	/// Disabling the object stops its coroutines, so polling is restarted when it is enabled again.
	/// </summary>
	void OnEnable() {
		if( autoReload ) {
			StartCoroutine( AutoReload() );
		}
	}

	public virtual void Initialize() {
		Reload();

		if( autoReload ) {
			StartCoroutine( AutoReload() );
		}
	}
	virtual protected void Reload() {
		string newText = Text;
		// The cache holds the value without prefix and suffix; it starts null, so even an empty
		// first value is written.
		if( text != newText ) {
			GetComponent<Text>().text = prefix + newText + suffix;
			text = newText;
		}
	}
	virtual protected IEnumerator AutoReload() {
		while( true ) {
			Reload();
			yield return null;
		}
	}
}
