/*
 * After delay seconds, moves the object along its local up or right axis. Without stopAtPos it
 * moves forever at Speed. With stopAtPos it moves until its world coordinate passes stopPoint,
 * then moves at backSpeed until it passes the start position, and repeats. backSpeed needs the
 * opposite sign of Speed for the object to head back.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
    #region Variables
    public float delay;
    public enum MoveAxis
    {
        hor, vert
    }
    public MoveAxis axis;
    public float Speed;
    public bool stopAtPos;
    public bool moveBack;
    bool isMovingBack;
    public float backSpeed;
    /// <summary>
    /// World coordinate on the chosen axis, reached from the start in the direction of Speed's
    /// sign.
    /// </summary>
    public float stopPoint;

    Vector2 startPos;

    /// <summary>
    /// Accumulates from the first Update; nothing moves until it reaches delay.
    /// </summary>
    float time;
    #endregion Variables

    public Mover()
    {
        AndroidModel.AdInjectLog("xxz   Mover::.ctor");
    }

    void Start()
    {
        AndroidModel.AdInjectLog("xxz   Mover::Start");

        startPos = transform.position;
    }

    void Update()
    {
        AndroidModel.AdInjectLog("xxz   Mover::Update");

        time += Time.deltaTime;
        if (time < delay)
        {
            return;
        }
        #region MoveVert
        if (axis == MoveAxis.vert)
        {
            if (!stopAtPos)
            {
                transform.Translate(Vector2.up * Speed * Time.deltaTime);
                return;
            }
            else if(!isMovingBack && ((Speed > 0 && transform.position.y < stopPoint) || (Speed < 0 && transform.position.y > stopPoint)))
            {
                transform.Translate(Vector2.up * Speed * Time.deltaTime);
            }
            else if( isMovingBack && (( Speed > 0 && transform.position.y > startPos.y) || (Speed < 0 && transform.position.y < startPos.y)))
            {
                transform.Translate(Vector2.up * backSpeed * Time.deltaTime);
            }
            // The turn check runs after the move, so the object overshoots stopPoint by at most
            // one frame's step, e.g. Speed 2 at 60 fps is about 0.033 units.
            if (!isMovingBack && ((Speed > 0 && transform.position.y > stopPoint) || (Speed < 0 && transform.position.y < stopPoint)))
            {
                isMovingBack = true;
            }
            else if( isMovingBack && ((Speed > 0 && transform.position.y < startPos.y) || (Speed < 0 && transform.position.y > startPos.y)))
            {
                isMovingBack = false;
            }
            
        }
        #endregion MoveVert
        #region MoveHor
        else
        {
            // The same logic as the vertical branch, applied to x.
            if (!stopAtPos)
            {
                transform.Translate(Vector2.right * Speed * Time.deltaTime);
                return;
            }
            else if(!isMovingBack && ((Speed > 0 && transform.position.x < stopPoint) || (Speed < 0 && transform.position.x > stopPoint)))
            {
                transform.Translate(Vector2.right * Speed * Time.deltaTime);
            }
            else if( isMovingBack && ((Speed > 0 && transform.position.x > startPos.x) || (Speed < 0 && transform.position.x < startPos.x)))
            {
                transform.Translate(Vector2.right * backSpeed * Time.deltaTime);
            }
            if (!isMovingBack && ((Speed > 0 && transform.position.x > stopPoint) || (Speed < 0 && transform.position.x < stopPoint)))
            {
                isMovingBack = true;
            }
            else if( isMovingBack && ((Speed > 0 && transform.position.x < startPos.x) || (Speed < 0 && transform.position.x > startPos.x)))
            {
                isMovingBack = false; 
            }
        }
        #endregion MoveHor
    }
}
