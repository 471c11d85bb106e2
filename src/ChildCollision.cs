/*
 * Tracks whether this object is touching a collider tagged platSide or a collider on a walkable
 * layer, and keeps the most recent collision for other components to read. The flags are plain
 * booleans, not counts. Any matching exit clears them, even while another matching contact
 * remains.
 */
using UnityEngine;

public class ChildCollision : MonoBehaviour
{
    internal bool touchWalkable;
    internal bool touchSide;
    internal Collision2D collision;

    const string platSide = "platSide";

    public ChildCollision()
    {
        AndroidModel.AdInjectLog("xxz   ChildCollision::.ctor");
    }

    // OnCollision
    void OnCollisionEnter2D(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   ChildCollision::OnCollisionEnter2D");
        collision = other;
        if( other.gameObject.CompareTag(platSide) )
        {
            touchSide = true;
        }
        // The layer test passes only when the other object's layer bit is already in
        // walkableLayer. For example, with mask 8 (layer 3), a layer-3 object gives 8|8 = 8, which
        // is equal, while a layer-4 object gives 8|16 = 24, which is not.
        if (GlobalController.instance.gameSettings.layerMask.walkableLayer.value
        == (GlobalController.instance.gameSettings.layerMask.walkableLayer 
        | (1 << other.gameObject.layer)))
        {
            touchWalkable = true;
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   ChildCollision::OnCollisionExit2D");
        if( other.gameObject.CompareTag(platSide) )
        {
            touchSide = false;
        }
        if (GlobalController.instance.gameSettings.layerMask.walkableLayer.value
        == (GlobalController.instance.gameSettings.layerMask.walkableLayer 
        | (1 << other.gameObject.layer)))
        {
            touchWalkable = false;
        }
        // Cleared on every exit, whatever the tag or layer, so collision is null after any contact
        // ends.
        collision = null;
    }
}
