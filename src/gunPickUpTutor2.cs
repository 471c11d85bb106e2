/*
 * The first time an object on layer 31 enters this trigger, enables the assigned camera, swaps the
 * guide arrows and starts the tutorial wall moving; later entries are ignored.
 */
using UnityEngine;
using Cinemachine;

public class GunPickUpTutor2 : MonoBehaviour
{
	public CinemachineVirtualCamera cam;
	public GameObject thisArrow;
	public GameObject nextArrow;
	public TutorialWallAnim wallAnim;
	bool triggered;

	void OnTriggerEnter2D(Collider2D other)
	{
		AndroidModel.AdInjectLog("xxz   GunPickUpTutor2::OnTriggerEnter2D");
		if(other.gameObject.layer == 31 && !triggered)
		{
			cam.enabled = true;

			if(thisArrow != null)
			{
				thisArrow.SetActive(false);
			}

			if(nextArrow != null)
			{
				nextArrow.SetActive(true);
			}

			if(wallAnim != null)
			{
				wallAnim.move = true;
			}

			triggered = true;
		}
	}

	public GunPickUpTutor2()
	{
		AndroidModel.AdInjectLog("xxz   GunPickUpTutor2::.ctor");
	}
}
