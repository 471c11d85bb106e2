/*
 * Hides a tutorial hint object on the first press of its UI element, through the pointer handler
 * or a first-touch check in Update. A move type also calls the tutorial joystick's AfterMove, and
 * a jump type logs tutorial step 2. Update keeps the hint's child images at the colors captured in
 * Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorJoystDisable : MonoBehaviour, IPointerDownHandler
{
	public TutorType type;
	public GameObject animObject;
	public TutorialJoystick tutorCon;
	public enum TutorType
	{
		fire,
		jump,
		move
	}
	Image[] images;
	Color[] colors;
	/// <summary>
	/// Tutor2jump clears this flag so the hint can fire again.
	/// </summary>
	internal bool used;

	// Start is called before the first frame update
	void Start()
	{
		images = animObject.GetComponentsInChildren<Image>();
		colors = new Color[images.Length];
		for (int i = 0; i < images.Length; i++)
		{
			colors[i] = images[i].color;
		}
	}

	public void OnPointerDown(PointerEventData ped)
	{
		PointerDown();
	}

	private void PointerDown()
	{
		if (!used)
		{
			animObject.SetActive(false);
			if (type == TutorType.move)
			{
				tutorCon.AfterMove();
			}
			else if(type == TutorType.jump)
			{
				AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(2);
			}
			used = true;
		}

	}

	void Update()
	{
		if (images.Length == 0 && !animObject.activeSelf)
		{
			return;
		}
		for (int i = 0; i < images.Length; i++)
		{
			if (images[i].color != colors[i])
			{
				images[i].color = colors[i];
			}
		}
		// Only the first touch is checked, and only on the frame it begins.
		if (Input.touchCount > 0)
		{
			var tc = Input.GetTouch(0);
			if (tc.phase == TouchPhase.Began)
			{
				if (EventSystem.current.IsPointerOverGameObject() && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)transform, tc.position, GetComponentInParent<Canvas>().worldCamera))
				{
					PointerDown();
				}
			}
		}
	}
}
