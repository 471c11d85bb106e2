/*
 * Reports whether any touch lies on the right half of the screen, recomputed every frame. Touch
 * reading starts only after a "startSpawn" message arrives through Messenger, which calls onStart
 * while the component is enabled. Other scripts read the internal flags, which are valid only for
 * the current frame.
 */
using UnityEngine;

public class SwipeDetector : MonoBehaviour
{
	int touchId;

	[SerializeField]
	private bool detectSwipeOnlyAfterRelease = false;
	[SerializeField]
	private float minDistYSwipeJump = 20;
	public float minMagnMoveJump;
	public float buttonWidthPart;

	internal bool swipedUp = false;
	internal bool leftPressed = false;
	internal bool rightPressed = false;
	internal bool rightSidePressed = false;

	internal Vector2 swipeDir = Vector2.zero;

	Touch[] touches;
	bool startDetection = false;

	InputType type;

	public SwipeDetector()
	{
		AndroidModel.AdInjectLog( "xxz   SwipeDetector::.ctor" );
	}

	void Update()
	{
		AndroidModel.AdInjectLog( "xxz   SwipeDetector::Update" );

		type = ( InputType )PlayerGlobalSettings.Instance.ControlsType;

		// All flags and the direction are cleared first, so a press counts only in the frame it is
		// seen.
		swipedUp = leftPressed = rightPressed = rightSidePressed = false;
		swipeDir = Vector2.zero;



		if( startDetection )
		{
			touches = Input.touches;

			for( int i = 0; i < touches.Length; i++ )
			{
				// Screen.width / 2 is integer division: on a 1080-wide screen, x must be over 540
				// and under 1080. The first matching touch ends Update early.
				if( touches[ i ].position.x > Screen.width / 2 && touches[ i ].position.x < Screen.width )
				{
					rightSidePressed = true;
					return;
				}
				else
				{
					rightSidePressed = false;
				}
			}
		}


	}

	void onStart()
	{
		AndroidModel.AdInjectLog( "xxz   SwipeDetector::onStart" );
		startDetection = true;
	}

	private void OnEnable()
	{
		AndroidModel.AdInjectLog( "xxz   SwipeDetector::OnEnable" );
		Messenger.AddListener( "startSpawn", onStart );
	}

	private void OnDisable()
	{
		AndroidModel.AdInjectLog( "xxz   SwipeDetector::OnDisable" );
		Messenger.RemoveListener( "startSpawn", onStart );
	}
}
