/*
 * Moves this object horizontally to the left edge of a camera's view. In single mode it does this
 * once at start from the Cinemachine lens; in forTwo mode it does it every frame from cam2 and
 * deactivates itself once the Health reaches zero.
 */
using Cinemachine;
using Ragdoll.HealthSystem;
using UnityEngine;

public class TutorColliderSetter : MonoBehaviour
{
    public CinemachineVirtualCamera cam;
    public bool forTwo;
    public Camera cam2;
    [SerializeField]
    internal Health health;

    // Start is called before the first frame update
    void Start()
    {
        if (!forTwo)
        {
            float aspect = (float)Screen.width / (float)Screen.height;
            float lens = cam.m_Lens.OrthographicSize;
            // Half the visible width is aspect times orthographic size; at 1920x1080 with size 5
            // that is about 8.9 units left of the camera.
            float width = aspect * lens;
            transform.position = new Vector3(cam.transform.position.x - width, transform.position.y, transform.position.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (forTwo)
        {
            if(health.health <= 0)
            {
                gameObject.SetActive(false);
            }
            float aspect = (float)Screen.width / (float)Screen.height;
            float lens = cam2.orthographicSize;
            float width = aspect * lens;
            transform.position = new Vector3(cam2.transform.position.x - width, transform.position.y, transform.position.z);
        }
    }
}
