using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Example component that draw a line from a start point to an end point.
/// The end and start points are moving
/// </summary>
public class JoystickLine : MonoBehaviour
{
	/// <summary>
	/// The from point
	/// </summary>
	public RectTransform from;
	/// <summary>
	/// The to point
	/// </summary>
	public RectTransform to;
	/// <summary>
	/// The reference to this line RectTransform
	/// </summary>
	public RectTransform thisRect;

	// Cache image component to have the canvas reference 
	private Image im;

	void Start()
	{
		im = thisRect.GetComponent<Image>();
	}

	void Update()
	{
		// Get the distance between both objects
		float dist = Mathf.Abs(Vector2.Distance (to.position, from.position) / im.canvas.transform.localScale.x);

		// Scale the line
		thisRect.sizeDelta = new Vector2 (dist, thisRect.sizeDelta.y);
		// Place the line rotation
		thisRect.localRotation = Quaternion.FromToRotation (Vector3.right, to.position - from.position);
	}
}
