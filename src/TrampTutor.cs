/*
 * On a collision with a "body" or "enemyBody" layer object, hides toDisable if it is active and
 * launches the parent Itrampoline chest along forceDir at velocity. It then starts a coroutine
 * that eases the time scale from 1 to endTimeScale over changeTime.
 */
using Person;
using System.Collections;
using UnityEngine;

public class TrampTutor : MonoBehaviour
{
	public Vector2 forceDir;
	public float velocity;
	public float endTimeScale;
	public float changeTime;
	public bool multipleCollision;
	public GameObject toDisable;
	bool collided;

	private void OnCollisionEnter2D(Collision2D other)
	{
		if(!collided && (other.gameObject.layer == LayerMask.NameToLayer("body")
			|| other.gameObject.layer == LayerMask.NameToLayer("enemyBody")))
		{
			//Если активен объект, скалер, до выключаем его
			if (toDisable != null)
			{
				if (toDisable.activeInHierarchy)
					toDisable.SetActive(false);
			}

			// With multipleCollision set, every qualifying hit relaunches and starts another
			// time-scale coroutine.
			if (!multipleCollision)
				collided = true;
			var player = other.gameObject.GetComponentInParent<Itrampoline>();
			player.ChestRB().velocity = forceDir.normalized * velocity;
			StartCoroutine(ChangeTimeScale());
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(transform.position, (Vector2)transform.position + forceDir);
	}

	IEnumerator ChangeTimeScale()
	{
		float t = 0;
		while (t < 1)
		{
			t += (Time.deltaTime / changeTime);
			Time.timeScale = Mathf.Lerp(1f, endTimeScale, t);
			// Scales the physics step with the time scale so physics stays smooth in slow motion;
			// at 0.5 the step becomes 0.01.
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
			yield return null;
		}
		Time.timeScale = endTimeScale;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
