/*
 * Shows a texture obtained through WebImage on the required RawImage, with subclasses supplying
 * the path through the Filename property. Reload calls Load only when that path differs from the
 * last one seen, and with autoReload a coroutine repeats Reload every frame. Load first applies
 * any cached texture, then a coroutine requests the image and applies the texture again once the
 * request finishes. SetTexture raises the completed flag, which WaitCompleted polls so a caller
 * can yield until a texture has been applied.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent( typeof( RawImage ) )]
public class AutoLoadImageBase : MonoBehaviour {
	public bool autoReload;
	public int maxWidth;
	public int maxHeight;

	private string _filename;
	private bool completed = false;

	protected virtual string Filename { get { return string.Empty; } }
	
	private void Awake() {
		this.Initialize();
	}
	
	private void OnEnable() {
		if ( this.autoReload ) {
			// Coroutines stop when the object is disabled, so re-enabling restarts the loop.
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
		string filename = this.Filename;
		// An empty path is recorded without loading anything, so the texture applied earlier stays
		// on screen.
		if ( this._filename != filename ) {
			if ( filename != string.Empty ) {
				this.Load( filename );
			}
			this._filename = filename;
		}
	}
	
	protected virtual IEnumerator AutoReload() {
		while ( true ) {
			this.Reload();
			yield return null;
		}
	}

	protected bool LoadFromCache( string filename ) {
		this._filename = filename;
		this.completed = false;
		Texture2D image = WebImage.Instance.GetTexture2D( filename, this.maxWidth, this.maxHeight );
		if( image != null ) {
			this.SetTexture( image );
			return true;
		}
		return false;
	}
	
	protected void Load( string filename ) {
		this.LoadFromCache( filename );
		// Unity cannot start a coroutine on an inactive GameObject, so the request then runs on
		// the GameManager instance instead.
		if( this.gameObject.activeInHierarchy == true ) {
			StartCoroutine( this._Load( filename ) );
		} else {
			GameManager.Instance.StartCoroutine( this._Load( filename ) );
		}
	}
	
	protected IEnumerator _Load( string filename ) {
		this._filename = filename;
		Texture2D texture = WebImage.Instance.GetTexture2D( filename, this.maxWidth, this.maxHeight );
		this.SetTexture( texture );
		yield return WebImage.Instance.RequestImage( this._filename );
		texture = WebImage.Instance.GetTexture2D( filename, this.maxWidth, this.maxHeight );
		this.SetTexture( texture );
	}
	
	protected void SetTexture( Texture2D texture ) {
		// A null texture, such as one not yet fetched, leaves the image unchanged and completed
		// false.
		if ( texture == null ) {
			return;
		}
		RawImage image = this.GetComponent< RawImage >(); 
		image.texture = texture;
		image.enabled = true;
		this.completed = true;
		LayoutElement layout = this.GetComponent< LayoutElement >();
		if( layout != null ) {
			layout.preferredWidth = texture.width;
			layout.preferredHeight = texture.height;
		}
	}
	
	public IEnumerator WaitCompleted() {
		while( this.completed == false ) {
			yield return null;
		}
	}
}
