/*
 * Once the Player on this object has zero or less health, disables every 2D joint on it and its
 * children a single time, so the body parts come apart.
 */
using UnityEngine;
using Person;

public class DissectOnDeath : MonoBehaviour
{
	Player health;
	bool end;

	void Start()
	{
		AndroidModel.AdInjectLog("xxz   DissectOnDeath::Start");
		health = GetComponent<Player>();
	}

	void Update()
	{
		AndroidModel.AdInjectLog("xxz   DissectOnDeath::Update");
		if(health.health <= 0f && !end)
		{
			end = true;

			Joint2D[] joints = GetComponentsInChildren<Joint2D>();

			foreach(Joint2D joint in joints)
			{
				joint.enabled = false;
			}
		}
	}

	public DissectOnDeath()
	{
		AndroidModel.AdInjectLog("xxz   DissectOnDeath::.ctor");
	}
}
