/*
 * Once move is set, slides this object down at speed units per second until its y falls below
 * endPos; the last step can overshoot endPos.
 */
using UnityEngine;

public class TutorialWallAnim : MonoBehaviour
{
	public float speed;
	internal bool move;
	public float endPos;

    void Update()
    {
		AndroidModel.AdInjectLog("xxz   TutorialWallAnim::Update");
        if(move && transform.position.y >= endPos)
        {
            transform.Translate(Vector2.down * speed * Time.deltaTime);
        }
    }

    public TutorialWallAnim()
    {
		AndroidModel.AdInjectLog("xxz   TutorialWallAnim::.ctor");
    }
}
