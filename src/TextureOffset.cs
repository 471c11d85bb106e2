/*
 * Scrolls the renderer's _MainTex horizontally at speed units per second and resets the offset to
 * zero on disable.
 */
using UnityEngine;

public class TextureOffset : MonoBehaviour
{
    Renderer rend;
    public float speed;
    Vector2 offset;

    private void Start()
    {
        rend = GetComponent<Renderer>();
    }
    // Update is called once per frame
    void Update()
    {
        // rend.material gives this renderer its own material instance, so the scroll does not
        // affect other renderers.
        offset = rend.material.GetTextureOffset("_MainTex");
        offset.x += speed * Time.deltaTime;
        rend.material.SetTextureOffset("_MainTex", offset);
    }

    private void OnDisable()
    {
        // rend is null if the object is disabled before Start has run.
        if (rend != null)
        {
            rend.material.SetTextureOffset("_MainTex", Vector2.zero);
        }
    }
}
