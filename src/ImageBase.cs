/*
 * Sets the sprite of the required Image from a Resources path that subclasses return through
 * Filename. Reload loads only when the path changes, and an empty path is recorded without
 * touching the current sprite. With autoReload, a coroutine repeats Reload every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent( typeof( Image ) )]
public class ImageBase : MonoBehaviour {
	public bool autoReload;
	private string filename;
	
	protected virtual string Filename { get { return string.Empty; } }
	
	private void Awake() {
		this.Initialize();
	}
	
	private void OnEnable() {
		if ( this.autoReload ) {
			StartCoroutine( this.AutoReload() );
		}		
	}
	
	public virtual void Initialize() {
		this.Reload();
		if ( this.autoReload ) {
			StartCoroutine( this.AutoReload() );
		}
	}
	
	protected virtual void Reload() {
		string currFilename = this.Filename;
		if ( this.filename != currFilename ) {
			if ( currFilename != string.Empty ) {
				Sprite sprite = Resources.Load< Sprite >( currFilename );
				this.GetComponent< Image >().sprite = sprite;
			}
			this.filename = currFilename;
		}
	}
	
	protected virtual IEnumerator AutoReload() {
		while ( true ) {
			this.Reload();
			yield return null;
		}
	}
}
