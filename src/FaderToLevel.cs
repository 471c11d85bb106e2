/*
 * Fades a full-screen overlay in, then loads a scene asynchronously while a fill image shows
 * loading progress. Outside a match the scene loads through SceneManager; in an online match it
 * loads through Photon, where only the master client starts the load. Start hides the overlay and
 * disables its raycaster until FadeToLevel or LoadWithoutFade turns both back on, so the overlay
 * blocks touches only during a transition. FadeToLevel animates every SLayout found under the
 * overlay, and the first one's completion callback starts the LoadScene coroutine.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class FaderToLevel : MonoBehaviour {

	public GraphicRaycaster raycaster;
	public GameObject image;
	public float fadeTime;
	public Image fill;
	public bool notDisableImage;

	/// <summary>
	/// Collected once in Awake, so SLayout children added under image later are neither animated
	/// nor cancelled.
	/// </summary>
	private SLayout[] sl;

	public FaderToLevel()
	{
		AndroidModel.AdInjectLog("xxz   FaderToLevel::.ctor");
		fadeTime = 0.5f;
	}

	void Awake()
	{ 
		AndroidModel.AdInjectLog("xxz   FaderToLevel::Awake");
		sl = image.GetComponentsInChildren<SLayout>();
	}

	void Start()
	{
		AndroidModel.AdInjectLog("xxz   FaderToLevel::Start");
		// Without an assigned raycaster, the overlay is not hidden here and the load methods below
		// return at once.
		if (raycaster == null)
		{
			return;
		}

		raycaster.enabled = false;

		if (!notDisableImage)
		{
			image.SetActive(false);
		}
	}

	internal void FadeToLevel(string level, bool multi = false, bool multiRestart = false)
	{
		AndroidModel.AdInjectLog("xxz   FaderToLevel::FadeToLevel");
		if (raycaster == null)
		{
			return;
		}

		raycaster.enabled = true;

		image.SetActive(true);

		for (int i = 0; i < sl.Length; i++)
		{
			if (i == 0)
			{
				// Only the first layout's completion callback starts loading, so the scene loads
				// once after fadeTime, not once per child.
				sl[i].Animate(fadeTime, delegate
				{
					sl[i].color = new Color(0.172549f, 0.08627451f, 0.3490196f, 1f);
				}, delegate
				{
					StartCoroutine(LoadScene(level, multi, multiRestart));
				});
			}
			else
			{
				sl[i].Animate(fadeTime, delegate
				{
					sl[i].color = new Color(1f, 1f, 1f, 1f);
				}, null);
			}
		}
	}

	internal void LoadWithoutFade(string sceneName, bool multi = false)
	{
		AndroidModel.AdInjectLog("xxz   FaderToLevel::LoadWithoutFade");
		if (raycaster == null)
		{
			return;
		}

		raycaster.enabled = true;

		image.SetActive(true);

		StartCoroutine(LoadScene(sceneName, multi));
	}

	private IEnumerator LoadScene(string sceneName, bool multi = false, bool multiRestart = false)
	{
		AndroidModel.AdInjectLog("xxz   FaderToLevel::LoadScene");
		// Low priority slows background loading in favour of keeping frames smooth while the
		// progress bar animates.
		Application.backgroundLoadingPriority = ThreadPriority.Low;

		if (!multi)
		{
			AsyncOperation progress = SceneManager.LoadSceneAsync(sceneName);


			while (!progress.isDone)
			{
				fill.fillAmount = progress.progress;

				yield return null;
			}

			progress = null;
		}
		else
		{
			// The other clients do not call LoadLevel and only mirror Photon's progress below.
			if (PhotonNetwork.IsMasterClient)
			{
				PhotonNetwork.LoadLevel(sceneName);
			}

			fill.fillAmount = 0;

			// A restart stops here and leaves the bar at zero.
			if (multiRestart)
			{
				yield break;
			}

			// Polls once per frame until Photon reports the level fully loaded.
			while (PhotonNetwork.LevelLoadingProgress < 1)
			{
				fill.fillAmount = PhotonNetwork.LevelLoadingProgress;

				yield return null;
			}
		}

		yield break;
	}

	private void CancelAnimations()
	{
		AndroidModel.AdInjectLog("xxz   FaderToLevel::CancelAnimations");
		foreach (SLayout s in sl)
		{
			if (s.isAnimating)
			{
				s.CancelAnimations();
			}
		}
	}

	void OnDestroy()
	{
		AndroidModel.AdInjectLog("xxz   FaderToLevel::OnDestroy");
		CancelAnimations();
	}

	void OnDisable()
	{
		AndroidModel.AdInjectLog("xxz   FaderToLevel::OnDisable");
		CancelAnimations();
	}
}
