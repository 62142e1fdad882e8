/*
 * Base for button scripts; subclasses override the empty OnClick handler.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Button))]
public class ButtonBase : MonoBehaviour
{
	public virtual void OnClick()
	{
	}
}
