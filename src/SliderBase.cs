/*
 * Sets a required Slider's range and value; the component also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Slider ) )]
[ExecuteInEditMode]
public class SliderBase : MonoBehaviour {
	public void Initialize( int value, int maxValue = 100, int minValue = 0 ) {
		// Minimum and maximum are set before the value, so the value is clamped to the new range
		// rather than the old one.
		GetComponent<Slider>().minValue = ( float )minValue;
		GetComponent<Slider>().maxValue = ( float )maxValue;
		GetComponent<Slider>().value = ( float )value;
	}
}
