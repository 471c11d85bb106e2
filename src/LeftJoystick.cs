/*
 * Turns presses and drags on a UI image into a direction vector no longer than 1, and moves the
 * child knob image to match. When the finger goes past the edge, it can also slide the whole
 * background along, kept inside the camera view. OnPointerDown tints both images and runs OnDrag
 * once. OnPointerUp zeroes the direction, recenters the knob and background, and restores the
 * color. Start must run first, because it caches Camera.main and the background image, position
 * and color that the pointer handlers use. Callers poll GetInputDirection, which returns to zero
 * on release, or GetInputDirNotReset, which keeps the last drag direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LeftJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {


	[Tooltip("When checked, this joystick will stay in a fixed position.")]
	public bool joystickStaysInFixedPosition = false;
	/// <summary>
	/// When true, the background's new position is still computed but never applied, so the
	/// background stays put even with joystickStaysInFixedPosition off.
	/// </summary>
	public bool joystickStaysUnderPointer = false;

	//How many units away from center the joystick can move to
	[Tooltip("Sets the maximum distance the handle (knob) stays away from the center of this joystick. If the joystick handle doesn't look or feel right you can change this value. Must be a whole number. Default value is 4.")]
	public float joystickHandleDistance = 4;

	private Image bgImage;

	[SerializeField]
	internal Image joystickKnobImage;

	private Vector3 inputVector;
	private Vector3 inputVectorNotReset;
    private Vector3 unNormalizedInput;
	Vector3[] fourCornersArray = new Vector3[4];

	/// <summary>
	/// Anchored position that OnPointerUp snaps the background back to.
	/// </summary>
	Vector2 bgImageStartPosition;

	Camera cam;
	Vector3 screenMin;
	Vector3 screenMax;

	Color startColor;
	public Color highlightColor;


	public LeftJoystick() {
		AndroidModel.AdInjectLog("xxz   LeftJoystick::.ctor");
	}


	void Start() {
        AndroidModel.AdInjectLog("xxz   LeftJoystick::Start");
        cam = Camera.main;


		if (GetComponent<Image> () == null) {

			Debug.LogError ("There is no joystick image attached to this script.");
		}

		// Expects the knob as the first child; GetChild(0) needs at least one child to exist.
		if (transform.GetChild(0).GetComponent<Image> () == null) {

			Debug.LogError ("There is no joystick handle image attached to this script.");
		}


		if (GetComponent<Image> () != null) {

			bgImage = GetComponent<Image> ();
			bgImageStartPosition = bgImage.rectTransform.anchoredPosition;
			startColor = bgImage.color;
		}

	}


	public virtual void OnDrag(PointerEventData ped) {
		AndroidModel.AdInjectLog("xxz   LeftJoystick::OnDrag");
		Vector2 pos = Vector2.zero;

		// If the pointer cannot be mapped onto the rectangle's plane, nothing changes and the
		// previous input stays.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImage.rectTransform, ped.position, ped.pressEventCamera, out pos)) {

			pos.x = (pos.x/bgImage.rectTransform.sizeDelta.x);
			pos.y = (pos.y/ bgImage.rectTransform.sizeDelta.y);

			inputVector = new Vector3 (pos.x * 2, pos.y * 2, 0);

			unNormalizedInput = inputVector;
            
            // Clamps to the unit circle: (1.5, 0) becomes (1, 0), while (0.3, 0.4) is kept as is.
            inputVector = (inputVector.magnitude > 1.0f)? inputVector.normalized : inputVector;
            

			inputVectorNotReset = inputVector;


			//Joystick knob moves to input position
			joystickKnobImage.rectTransform.anchoredPosition = new Vector3 (inputVector.x *  (bgImage.rectTransform.sizeDelta.x/joystickHandleDistance),
				inputVector.y * (bgImage.rectTransform.sizeDelta.y/joystickHandleDistance));

			//Joystick moves when player drags past its reach
			if (!joystickStaysInFixedPosition) {
				// True only when the raw vector was longer than 1, meaning the finger is outside
				// the circle.
				if (unNormalizedInput.magnitude > inputVector.magnitude) {

					Vector3 bgPos = bgImage.rectTransform.position;

					// Shifts the background by this frame's pointer delta, going through screen
					// space and back to world space.
					Vector2 screenPos = (Vector2)cam.WorldToScreenPoint (bgPos) + ped.delta;
					bgPos = (Vector2)cam.ScreenToWorldPoint (screenPos);


					// The bounds keep half the background's size, scaled by the parent, inside the
					// camera view on both axes.
					screenMin = cam.ViewportToWorldPoint (new Vector3 (0, 0, 0));
					screenMax = cam.ViewportToWorldPoint (new Vector3 (1, 1, 0));
					bgPos.x = Mathf.Clamp (bgPos.x, screenMin.x + bgImage.rectTransform.sizeDelta.x/2 * 
						bgImage.transform.parent.localScale.x, screenMax.x - bgImage.rectTransform.sizeDelta.x/2 * 
						bgImage.transform.parent.localScale.x);
					bgPos.y = Mathf.Clamp (bgPos.y, screenMin.y + bgImage.rectTransform.sizeDelta.y/2 * 
						bgImage.transform.parent.localScale.x, screenMax.y - bgImage.rectTransform.sizeDelta.y/2 * 
						bgImage.transform.parent.localScale.x);

					if (joystickStaysUnderPointer == false) {
						bgImage.rectTransform.position = bgPos;
					}
				}
			}
		}
	}


    public virtual void OnPointerDown(PointerEventData ped) {
        AndroidModel.AdInjectLog("xxz   LeftJoystick::OnPointerDown");
        if (PlayerGlobalSettings.Instance.ControlsType != (int)ControlsType.Cross)
        {
            bgImage.color = highlightColor;
            joystickKnobImage.color = highlightColor;
        }
        // Treating the press as a drag gives a direction from a tap without waiting for movement.
        OnDrag(ped);
	}




    public virtual void OnPointerUp(PointerEventData ped) {
        AndroidModel.AdInjectLog("xxz   LeftJoystick::OnPointerUp");
        // Only inputVector is cleared; inputVectorNotReset keeps the last drag direction.
        inputVector = Vector3.zero;

        joystickKnobImage.rectTransform.anchoredPosition = Vector3.zero;
        bgImage.rectTransform.anchoredPosition = bgImageStartPosition;

        if (PlayerGlobalSettings.Instance.ControlsType != (int)ControlsType.Cross)
        {
            bgImage.color = startColor;
            joystickKnobImage.color = startColor;
		}
	}




	/*
        Use these two methods for Joystick input. GetInputDirection should be used when you want to reset
        the direction to 0 (stop moving the player if the joystick is being used to move). GetInputDirNotReset should
        be used when you want to keep the vector intact.*/

	public Vector2 GetInputDirection() {
        AndroidModel.AdInjectLog("xxz   LeftJoystick::GetInputDirection");
        // The z value is dropped by the conversion to the Vector2 return type.
        return new Vector3(inputVector.x, inputVector.y);

	}

	public Vector3 GetInputDirNotReset() {
        AndroidModel.AdInjectLog("xxz   LeftJoystick::GetInputDirNotReset");
        return new Vector3(inputVectorNotReset.x, inputVectorNotReset.y, 0.0f);

    }




}
