/*
 * Moves this UI image to the world x and y of a followed RectTransform each frame, keeping its own
 * z and never letting its local y go below zero. It is tinted white while the animator plays the
 * swipe or finger-up clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandleAnimFollow : MonoBehaviour
{
	[SerializeField]
	private RectTransform toFollow;
	[SerializeField]
	private Animator anim;
	[SerializeField]
	private Image thisImage;
	Color startColor;

	void Start()
	{
		AndroidModel.AdInjectLog("xxz   HandleAnimFollow::Start");
		startColor = thisImage.color;
	}

	void Update()
	{
		AndroidModel.AdInjectLog("xxz   HandleAnimFollow::Update");
		if(!toFollow.gameObject.activeInHierarchy || !anim.gameObject.activeInHierarchy)
		{
			return;
		}

		transform.position = new Vector3(toFollow.position.x, toFollow.position.y, transform.position.z);
		Vector3 pos = transform.localPosition;

		if(pos.y < 0f)
		{
			pos.y = 0f;
		}

		transform.localPosition = pos;
		// Any other clip restores the colour captured in Start.
		if(anim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "FingerSwype" ||
			anim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "fingerUp")
		{
			thisImage.color = Color.white;
		}
		else
		{
			thisImage.color = startColor;
		}
	}

	public HandleAnimFollow()
	{
		AndroidModel.AdInjectLog("xxz   HandleAnimFollow::.ctor");
	}
}
