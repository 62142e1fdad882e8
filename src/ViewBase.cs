using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Base of the views that write values into their child texts through a template engine.
/// </summary>
public class ViewBase : MonoBehaviour {
	protected TemplateEngine templateEngine = new TemplateEngine();

	public void Reset() {
		templateEngine.Reset();
	}
}

/// <summary>
/// Replaces {KEY} placeholders in the texts under an object. Each text's first content is kept as
/// its template, so a later Run fills the placeholders again; a key filled once keeps its value
/// until Reset, which puts the templates back.
/// </summary>
public class TemplateEngine {
	private Dictionary<Text, string> templates = new Dictionary<Text, string>();
	private Dictionary<string, string> filled = new Dictionary<string, string>();

	public void Run( GameObject root, Dictionary<string, string> values ) {
		foreach( KeyValuePair<string, string> pair in values ) {
			filled[pair.Key] = pair.Value;
		}
		foreach( Text text in root.GetComponentsInChildren<Text>( true ) ) {
			if( !templates.ContainsKey( text ) ) {
				if( !text.text.Contains( "{" ) ) {
					continue;
				}
				templates[text] = text.text;
			}
			string content = templates[text];
			foreach( KeyValuePair<string, string> pair in filled ) {
				content = content.Replace( "{" + pair.Key + "}", pair.Value );
			}
			text.text = content;
		}
	}

	public void Reset() {
		foreach( KeyValuePair<Text, string> pair in templates ) {
			if( pair.Key != null ) {
				pair.Key.text = pair.Value;
			}
		}
		templates.Clear();
		filled.Clear();
	}
}
