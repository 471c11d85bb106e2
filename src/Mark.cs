/*
 * Each LateUpdate, places this sprite above the target by yOffset plus 0.7 and turns its up axis
 * away from the target; SetColor swaps the sprite.
 */
using UnityEngine;

public class Mark : MonoBehaviour {
    private float newMarkDelta = 0.7f;
    public float yOffset;
    public Transform target;

    private void LateUpdate() {
        transform.position = new Vector2(target.position.x, target.position.y + yOffset + newMarkDelta);
        transform.up = transform.position - target.position;
    }
    public void SetColor(Sprite spr) {
        GetComponent<SpriteRenderer>().sprite = spr;
    }
}
