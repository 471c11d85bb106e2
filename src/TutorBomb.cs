/*
 * Freezes the rigidbody and disables the Bomb component at start, then after delay seconds
 * unfreezes it and enables the bomb.
 */
using UnityEngine;

public class TutorBomb : MonoBehaviour
{
	Rigidbody2D rb;
	Bomb bomb;
	public float delay;

	// Start is called before the first frame update
	void Start()
	{
		rb = GetComponent<Rigidbody2D>();
		bomb = GetComponent<Bomb>();
		bomb.enabled = false;
		rb.constraints = RigidbodyConstraints2D.FreezeAll;
		Invoke(nameof(Enable), delay);
	}
	void Enable()
	{
		rb.constraints = RigidbodyConstraints2D.None;
		bomb.enabled = true;
	}

}
