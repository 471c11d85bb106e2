/*
 * Moves a physics platform through a list of waypoints, pausing at each one, in one of several
 * MoveModes. Start fixes the route once: an optional random start index and direction, picked by
 * the master and shared by RPC, and then the return leg for thereAndBack. FixedUpdate moves the
 * platform only after "startSpawn", only on the master or offline, and only while
 * platformToDestroy is absent or inactive. Buttons can either hold the movement or latch it on.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class WayPointPhysicsMover : MonoBehaviour {

	//Fields
	public Rigidbody2D platform;
	public Rigidbody2D platformToDestroy;
	public OnOffButton[] buttons;
	public bool moveWhilePressed;
	public List<Transform> myWaypoints;
	public float moveSpeed = 5f;
	public float waitAtWaypointTime = 1f;
	public MoveMode mode;
	public bool reverse;
	public bool randomReverse;
	public bool startAtRandomWP;

	PhotonView photonView;
	int _myWaypointIndex;
	float _moveTime;
	bool _moving = true;
	bool movingBack;

    bool startMove;


    void Start () 
	{
		photonView= GetComponent<PhotonView>();
		_moveTime = 0f;
		if (buttons.Length!=0)
		{
			_moving = false;
		}
		else
        {
			_moving = true;
        }
		if (startAtRandomWP)
		{
			int r= Random.Range(0, myWaypoints.Count);
			if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
			{
				photonView.RPC("SetRandomWP", RpcTarget.All, r);
            }
            else
            {
				SetRandomWP(r);
            }
		}
		// Reversal must happen before SetThereAndBack so that the appended return leg mirrors the
		// final order.
		if (!randomReverse)
		{
			if (reverse)
			{
				myWaypoints.Reverse();
			}
		}
        else
		{
			int i = UnityEngine.Random.Range(0, 2);
			if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
			{
				photonView.RPC("SetRandomReverse", RpcTarget.All,i);
			}
			else
			{
				SetRandomReverse(i);
			}
		}
		SetThereAndBack();

	}
	void SetThereAndBack()
    {
		if (mode == MoveMode.thereAndBack)
		{
			// Appends the route backwards without its last point: [A, B, C] becomes [A, B, C, B,
			// A].
			List<Transform> list = new List<Transform>();
			list.AddRange(myWaypoints);
			list.Reverse();
			for (int i = 0; i < list.Count; i++)
			{
				if (i == 0)
					continue;
				myWaypoints.Add(list[i]);
			}
		}
	}
	[PunRPC]
	void SetRandomWP(int i)
	{
		_myWaypointIndex = i;
	}

	[PunRPC]
	void SetRandomReverse(int i)
	{
		if(i == 1)
			myWaypoints.Reverse();
	}

    void FixedUpdate()
    {
        if (!startMove || platform == null)
            return;
        if (PhotonNetwork.IsConnected && !PhotonNetwork.IsMasterClient)
            return;

        CheckButtons();

		if (Time.time >= _moveTime)
		{
			if ((platformToDestroy != null && !platformToDestroy.gameObject.activeInHierarchy) || platformToDestroy == null)
			{
				Movement(); 
			}
		}
	}
	void Movement()
	{
		if (myWaypoints.Count != 0)
		{
			if (_moving)
			{
				// Each physics step moves at most moveSpeed × fixedDeltaTime, e.g. 5 × 0.02 = 0.1
				// units, and a waypoint counts as reached within 0.1 units.
				Vector2 p = Vector2.MoveTowards(platform.position, myWaypoints[_myWaypointIndex].position, moveSpeed * Time.fixedDeltaTime);
				platform.MovePosition(p);

				//Waypoint Reached, Keep Moving
				if (Vector3.Distance(myWaypoints[_myWaypointIndex].position, platform.position) <= 0.1f)
				{
					// pingPong steps the index in its current direction and other modes always
					// step forward; every waypoint reached also sets _moveTime, so FixedUpdate
					// waits waitAtWaypointTime before moving again.
					if (mode != MoveMode.pingPong){
						_myWaypointIndex++;
					}
					else{
						if (movingBack)
							_myWaypointIndex--;
						else
							_myWaypointIndex++;
					}	

					//Waits at waypoint
					_moveTime = Time.time + waitAtWaypointTime;
				}
                if (mode != MoveMode.pingPong)
                {
					// thereAndBack and thereAndTeleport return the index to 0 and stop _moving
					// (thereAndTeleport puts the platform back on waypoint 0 at once), while
					// resetAtEnd keeps going on to waypoint 0.
					if (_myWaypointIndex >= myWaypoints.Count)
					{
						//Resets on the first waypoint if end is reached
						if (mode == MoveMode.resetAtEnd)
						{
							_myWaypointIndex = 0;
						}

						else if (mode == MoveMode.thereAndBack)
						{
							_myWaypointIndex = 0;
							_moving = false;
						}
						else if (mode == MoveMode.thereAndTeleport)
						{
							_myWaypointIndex = 0;
							platform.position = myWaypoints[_myWaypointIndex].position;
							_moving = false;
						}

						else if (mode == MoveMode.thereAndDisable)
						{
							// The index is left past the end; offline the platform and this
							// component are switched off, while the master destroys this networked
							// object.
							_moving = false;
							if (!PhotonNetwork.IsConnected)
							{
								platform.gameObject.SetActive(false);
								this.enabled = false;
							}
                            else if (PhotonNetwork.IsMasterClient)
                            {
								PhotonNetwork.Destroy(this.gameObject);
                            }
							

						}
					}
                }
                else
                {
					if (_myWaypointIndex >= myWaypoints.Count)
					{
						// With waypoints 0, 1 and 2 the index runs 0, 1, 2, then 3 becomes 1, then
						// 0, and then -1 becomes 1 again.
						_myWaypointIndex = myWaypoints.Count - 2;
						movingBack = true;
						return;
					}
					if (_myWaypointIndex <= -1)
					{
						_myWaypointIndex = 1;
						movingBack = false;
					}

				}
 							
			}
		}
	}
	void CheckButtons()
	{
		bool gate = false;
		if (buttons.Length != 0)
		{
			
			foreach (OnOffButton b in buttons)
			{
				if (b.isOn)
				{
					gate = true;
					break;
				}
				else
				{
					gate = false;
				}
			}


		}
		// In latched mode any button that reads on sets _moving true again, which also restarts a
		// platform that stopped at the end of its route.
		if (moveWhilePressed)
		{
			_moving = gate;
		}
		else if (gate)
		{
			_moving = true;
		}
	}

    void OnStart()
    {
		startMove = true;
    }

    private void OnEnable()
    {
		Messenger.AddListener("startSpawn", OnStart);
    }

    private void OnDisable()
    {
		Messenger.RemoveListener("startSpawn", OnStart);
    }
}
