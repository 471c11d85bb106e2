/*
 * Aligns this object's x with the logo's world x at start, keeping y and z.
 */
using UnityEngine;

public class CharacterPosition : MonoBehaviour
{
    public RectTransform logo;
    private void Start()
    {
        transform.position = new Vector3(logo.position.x, transform.position.y, transform.position.z);
    }
}
