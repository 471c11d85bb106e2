using UnityEngine;

/// <summary>
/// An helper class to resize the Joystick size according the screen width.
/// </summary>
[ExecuteInEditMode]
public class JoystickScaler : MonoBehaviour
{
	/// <summary>
	/// The joystick container and background
	/// </summary>
	public RectTransform[] bigRects;
	/// <summary>
	/// The joystick handle
	/// </summary>
	public RectTransform[] handles;
	/// <summary>
	/// The scale multiplier
	/// </summary>
	public float scale;

	/// <summary>
	/// Scale the joystick size of the screen width divided by the scale
	/// </summary>
	public void Scale()
	{
		foreach (RectTransform r in bigRects)
		{
			// Scale the background container
			Vector2 oldPivot = r.pivot;
			r.sizeDelta = new Vector2 (Screen.width * (1/scale),Screen.width * (1/scale));
			r.pivot = oldPivot;
		}
		foreach (RectTransform h in handles)
		{
			// Scale the handle
			Vector2 oldPivot = h.pivot;
			h.sizeDelta = new Vector2 (Screen.width * (1/scale) / 2,Screen.width * (1/scale) / 2);
			h.pivot = oldPivot;
		}
	}
}
