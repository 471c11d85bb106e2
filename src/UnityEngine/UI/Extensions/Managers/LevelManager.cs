/*
 * Creates a temporary object that survives scene changes, shows the "Load" scene either directly
 * or through FaderToLevel's fade, waits three seconds, then passes the level index to onPlayGame
 * and destroys itself. While the object exists, every loaded scene hands the stored id to
 * AvatarManager. When the load was started with canBackspace, Escape cancels it and returns to
 * "Menu", but only if CustomMenu is at least 4.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityEngine.UI.Extensions.Managers
{
	internal class LevelManager : MonoBehaviour
	{
		internal static OnPlayGame onPlayGame;
		internal int id;

		Scene scene;

		bool isLoading;

		void Awake()
		{
			scene = SceneManager.GetSceneByName("Load");
		}

		void Start()
		{
			SceneManager.sceneLoaded += OnLevelFinishedLoading;
		}

		void OnDestroy()
		{
			SceneManager.sceneLoaded -= OnLevelFinishedLoading;
		}

		void Update()
		{
			if (isLoading)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					if (PlayerGlobalSettings.Instance.CustomMenu >= 4)
					{
						Cansel(true);
					}
				}
			}
		}

		internal void Cansel(bool useLoadScene = false)
		{
			// Stopping the coroutine first keeps onPlayGame from firing after a cancel.
			StopAllCoroutines();

			isLoading = false;
			if (useLoadScene)
			{
				SceneManager.LoadScene("Menu");
			}
			Destroy(gameObject);
		}

		internal static void LoadGame(int index)
		{
			GameObject g = new GameObject("LevelManager");
			LevelManager manager = g.AddComponent<LevelManager>();
			manager.StartCoroutine(manager.InnerLoad(index));
		}

		/// <summary>
		/// LoadGame relies on InnerLoad's default of true, while this method defaults to false and
		/// so takes the fade path.
		/// </summary>
		internal static void LoadGameWithFader(int index, bool canBackspace = false)
		{
			GameObject g = new GameObject("LevelManager");
			LevelManager manager = g.AddComponent<LevelManager>();
			manager.StartCoroutine(manager.InnerLoad(index, canBackspace));
		}

		IEnumerator InnerLoad(int index, bool canBackspace = true)
		{
			if (canBackspace)
			{
				isLoading = true;
			}

			// Needed so the waiting coroutine survives the switch to "Load".
			DontDestroyOnLoad(gameObject);
			id = index;

			if (canBackspace)
			{
				SceneManager.LoadScene("Load");
			}
			else
			{
				FindObjectOfType<FaderToLevel>().FadeToLevel("Load");
			}

			yield return new WaitForSeconds(3);

			if (onPlayGame != null)
			{
				onPlayGame.Invoke(index);
			}

			isLoading = false;
			Destroy(gameObject);
		}

		void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
		{
			AvatarManager manager = FindObjectOfType<AvatarManager>();
			// For ids 2 and 5, SetLevelID is skipped.
			if (id != 2 && id != 5)
			{
				manager.SetLevelID(id);
			}
		}
	}
}
