/*
 * In the Menu scene only, briefly activates each pack banner at zero scale, then deactivates it
 * with its scale back at one, so activation happens without the banner ever being visible.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PackEnabler : MonoBehaviour
{
	public Pack[] packs;

	void Awake()
	{
		AndroidModel.AdInjectLog("xxz   PackEnabler::Awake");
		if(SceneManager.GetActiveScene().name == "Menu")
		{
			foreach(Pack p in packs)
			{
				p.banner.transform.localScale = Vector3.zero;
				p.banner.SetActive(true);
			}
			foreach(Pack p in packs)
			{
				p.banner.SetActive(false);
				p.banner.transform.localScale = Vector3.one;
			}
		}
	}

	public PackEnabler()
	{
		AndroidModel.AdInjectLog("xxz   PackEnabler::.ctor");
	}
}
