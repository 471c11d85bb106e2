/*
 * Watches this object's Health and, the first time it drops to zero or below, logs a step for the
 * matching tutorial scene, hands the view from the follow camera to the death camera, swaps the
 * guide arrows and starts the wall moving.
 */
using UnityEngine;
using Cinemachine;
using Ragdoll.HealthSystem;

public class HealthTutor : MonoBehaviour
{
	public GameObject thisArrow;
	public GameObject nextArrow;
	public CinemachineVirtualCamera followCam;
	public CinemachineVirtualCamera deathCam;
	public TutorialWallAnim wall;
	Health player;
	bool dead;

	void Start()
	{
		AndroidModel.AdInjectLog("xxz   HealthTutor::Start");
		player = GetComponent<Health>();
	}

	void Update()
	{
		AndroidModel.AdInjectLog("xxz   HealthTutor::Update");
		// dead limits this block to a single run, because health can stay at or below zero for
		// many frames.
		if(player.health <= 0f && !dead)
		{
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial 1")
			{
				AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(4);
			}

			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial 2")
			{
				AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(8);
			}

			if(followCam != null)
			{
				followCam.enabled = false;
			}
			
			if(deathCam != null)
			{
				deathCam.enabled = true;
			}
			
			if(thisArrow != null)
			{
				thisArrow.SetActive(false);
			}
			
			if(nextArrow != null)
			{
				nextArrow.SetActive(true);
			}
			
			if(wall != null)
			{
				wall.move = true;
			}

			dead = true;
		}
	}

	/// <summary>
	/// Repeats the camera and arrow switch without logging, without moving the wall and without
	/// setting dead.
	/// </summary>
	void OnDisable()
	{
		AndroidModel.AdInjectLog("xxz   HealthTutor::OnDisable");
		if(followCam != null)
		{
			followCam.enabled = false;
		}
		
		if(deathCam != null)
		{
			deathCam.enabled = true;
		}
		
		if(thisArrow != null)
		{
			thisArrow.SetActive(false);
		}
		
		if(nextArrow != null)
		{
			nextArrow.SetActive(true);
		}
	}

	public HealthTutor()
	{
		AndroidModel.AdInjectLog("xxz   HealthTutor::.ctor");
	}
}
