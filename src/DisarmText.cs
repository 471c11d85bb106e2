/*
 * Hides this object as soon as the cached local player's gun position reports a gun rigidbody,
 * that is, once the player holds a gun.
 */
using UnityEngine;
using Person;

public class DisarmText : MonoBehaviour
{
	Player pl;

	void Update()
	{
		AndroidModel.AdInjectLog("xxz   DisarmText::Update");
		if (Player.LocalPlayerInstance != null && pl == null) {
			pl = Player.LocalPlayerInstance.GetComponent<Player>();
		}

		if (pl == null) {
			return;
		}

		// After deactivation Update stops running, so the object stays hidden until something
		// re-enables it.
		if(pl.gunPos.gunRB != null && gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}

	public DisarmText()
	{
		AndroidModel.AdInjectLog("xxz   DisarmText::.ctor");
	}
}
