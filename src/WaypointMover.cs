/*
 * Moves a platform object along a list of waypoint transforms, through Rigidbody2D.MovePosition
 * when it has one and by setting its transform otherwise. Start builds the route: an optional
 * random start waypoint, a fixed or random reversal, and for thereAndBack an appended return leg.
 * Nothing moves until the "startSpawn" message calls OnStart. When connected, only the master
 * client runs movement, and it sends its random choices out by RPC. Each FixedUpdate checks the
 * buttons, the waypoint wait and platformToDestroy, then calls Movement, which steps the index and
 * handles the end of the list according to MoveMode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class WaypointMover : MonoBehaviour
{
    public GameObject platform;
    public GameObject platformToDestroy;
    /// <summary>
    /// When this array is not empty the platform starts stopped, and CheckButtons decides whether
    /// it moves.
    /// </summary>
    public OnOffButton[] buttons;
    public bool moveWhilePressed;

    public List<Transform> myWaypoints;
    public float moveSpeed = 5f;
    public float waitAtWaypointTime = 1f;
    public MoveMode mode;
    public bool reverse;
    public bool randomReverse;
    public bool startAtRandomWP;

    private PhotonView photonView;
    private Rigidbody2D rb;
    private Transform _transform;
    /// <summary>
    /// Target index into myWaypoints. Inside Movement it can briefly equal Count or -1 before the
    /// end-of-list handling corrects it.
    /// </summary>
    private int _myWaypointIndex;
    /// <summary>
    /// Time.time before which Movement is skipped. Each arrival sets it to now plus
    /// waitAtWaypointTime, which makes the platform pause.
    /// </summary>
    private float _moveTime;
    private bool _moving = true;
    /// <summary>
    /// Used only in pingPong mode, where it decides whether the index counts down or up.
    /// </summary>
    private bool movingBack = false;
    private bool startMove = false;
    private bool hasRb = false;

    public WaypointMover()
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::.ctor");
    }

    void Start()
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::Start");
        photonView = GetComponent<PhotonView>();
        rb = platform.GetComponent<Rigidbody2D>();
        if (rb != null) hasRb = true;
        _transform = platform.transform;
        _moveTime = 0f;

        if (buttons.Length != 0)
        {
            _moving = false;
        }
        else
        {
            _moving = true;
        }

        // Random.Range with int arguments excludes the maximum, so rnd is a valid index. On the
        // master it goes to all clients by RPC; otherwise it is applied locally.
        if (startAtRandomWP)
        {
            int rnd = UnityEngine.Random.Range(0, myWaypoints.Count);
            if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
            {
                photonView.RPC("SetRandomWP", RpcTarget.All, rnd);
            }
            else
            {
                SetRandomWP(rnd);
            }
        }

        if (!randomReverse)
        {
            if (reverse) myWaypoints.Reverse();
        }
        else
        {
            // Gives 0 or 1, and SetRandomReverse reverses the list only on 1.
            int rnd = UnityEngine.Random.Range(0, 2);
            if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
            {
                photonView.RPC("SetRandomReverse", RpcTarget.All, rnd);
            }
            else
            {
                SetRandomReverse(rnd);
            }
        }
        // Runs after any reversal, so the return leg mirrors the final order.
        SetThereAndBack();
    }

    private void SetThereAndBack()
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::SetThereAndBack");
        // For [A,B,C] the reversed copy is [C,B,A]. Skipping its first item appends B and A, which
        // gives [A,B,C,B,A].
        if (mode == MoveMode.thereAndBack)
        {
            List<Transform> thereAndBack = new List<Transform>();
            thereAndBack.AddRange(myWaypoints);
            thereAndBack.Reverse();
            for (int i = 0; i < thereAndBack.Count; i++)
            {
                if (i != 0) myWaypoints.Add(thereAndBack[i]);
            }
        }
    }
    [PunRPC]
    private void SetRandomWP(int i)
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::SetRandomWP");
        platform.transform.position = myWaypoints[i].transform.position;
        _myWaypointIndex = i;
    }

    [PunRPC]
    private void SetRandomReverse(int i)
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::SetRandomReverse");
        if (i == 1) myWaypoints.Reverse();
    }

    void FixedUpdate()
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::FixedUpdate");
        // Connected non-master clients return here and never move the platform themselves.
        if (!startMove || _transform == null) return;
        if (PhotonNetwork.IsConnected && !PhotonNetwork.IsMasterClient) return;
        CheckButtons();

        if (Time.time >= _moveTime)
        {
            // Movement runs only when platformToDestroy is unset or is no longer active in the
            // hierarchy.
            if ((platformToDestroy != null && !platformToDestroy.activeInHierarchy) || platformToDestroy == null)
            {
                Movement();
            }
        }
    }

    void Movement()
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::Movement");
        if (myWaypoints.Count != 0 && _moving)
        {
            if (!hasRb)
            {
                // MoveTowards never passes the target. With moveSpeed 5 and a fixed step of 0.02,
                // the platform moves at most 0.1 units per tick.
                _transform.position = Vector3.MoveTowards(_transform.position,
                                                 myWaypoints[_myWaypointIndex].position,
                                                 moveSpeed * Time.fixedDeltaTime);
            }
            else
            {
                // The direction is normalized, so the step size depends only on speed and
                // timestep, not on how far away the target is.
                rb.MovePosition(rb.position + (Vector2)(myWaypoints[_myWaypointIndex].position - _transform.position).normalized * moveSpeed * Time.fixedDeltaTime);
            }

            // Being within 0.1 units counts as reaching the waypoint. The index then moves on and
            // the wait timer starts.
            if (Vector3.Distance(myWaypoints[_myWaypointIndex].position, _transform.position) <= .1f)
            {

                if(mode != MoveMode.pingPong) 
                {
                    _myWaypointIndex ++;
                }
                else
                {
                    if (movingBack)
                    {
                        _myWaypointIndex --;
                    }
                    else
                    {
                        _myWaypointIndex ++;
                    }
                }
                
                _moveTime = Time.time + waitAtWaypointTime;
            }

            //what needs to be done if we reach the end of the waypoints as depending on the mode we need to do some changes
            if (mode != MoveMode.pingPong)
            {
                if (_myWaypointIndex >= myWaypoints.Count)
                {
                    // In "there" mode the route loops back to the first waypoint. In thereAndBack
                    // mode the platform stops at index 0, and only CheckButtons can set _moving
                    // again.
                    if (mode == MoveMode.there)
                    {
                        _myWaypointIndex = 0;
                    }
                    else if(mode == MoveMode.thereAndBack)
                    {
                        _myWaypointIndex = 0;
                        _moving = false;
                    }
                    else if (mode == MoveMode.thereAndTeleport)
                    {
                        // The platform snaps back to the first waypoint and stops.
                        _myWaypointIndex = 0;
                        _transform.position = myWaypoints[_myWaypointIndex].position;
                        _moving = false;
                    }
                    else if (mode == MoveMode.thereAndDisable)
                    {
                        _moving = false;
                        // Offline, the platform and this component are disabled. Online, only the
                        // master destroys this networked object.
                        if (PhotonNetwork.IsConnected == false)
                        {
                            _transform.gameObject.SetActive(false);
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
                // For example, with 4 waypoints, reaching index 4 sets it to 2 and turns back, and
                // reaching -1 sets it to 1 and goes forward. This needs at least two waypoints to
                // give a valid index.
                if (_myWaypointIndex >= myWaypoints.Count)
                {
                    _myWaypointIndex = myWaypoints.Count - 2;
                    movingBack = true;
                }
                else if (_myWaypointIndex <= -1)
                {
                    _myWaypointIndex = 1;
                    movingBack = false;
                }
            }
        }
    }

    void CheckButtons()
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::CheckButtons");
        //check to see if we can start moving based on the states of the buttons attached to the platform
        bool buttonsPressed = false;
        // The platform counts as pressed if any single button is on. With no buttons the flag
        // stays false, so moveWhilePressed would keep the platform stopped.
        if (buttons.Length != 0)
        {
            foreach (OnOffButton button in buttons)
            {
                if (button.isOn)
                {
                    buttonsPressed = true;
                    break;
                }
                else
                {
                    buttonsPressed = false;
                }
            }
        }

        if (moveWhilePressed)
        {
            _moving = buttonsPressed;
        }
        else
        {
            // Without moveWhilePressed, one press starts movement, and releasing the button does
            // not stop it.
            if (buttonsPressed)
            {
                _moving = true;
            }
        }
    }

    private void OnStart()
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::OnStart");
        startMove = true;
    }

    private void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::OnEnable");
        // Listens for the same "startSpawn" message that starts item spawning. OnDisable removes
        // the listener so an inactive object is not called.
        Messenger.AddListener("startSpawn", OnStart);
    }

    private void OnDisable()
    {
        AndroidModel.AdInjectLog("xxz   WaypointMover::OnDisable");
        Messenger.RemoveListener("startSpawn", OnStart);
    }
}
