/*
 * Draws a gun ray as a segmented line and fades it out. DrawLine casts a ray along the object's
 * right axis, shapes the LineRenderer and the end of the EdgeCollider2D to the hit distance, and
 * then starts FadeLine. FadeLine shows a thin line, switches to the thick style, enables the
 * collider and shrinks the width to zero before deactivating the object. While the collider is on,
 * bodies it touches get an impulse of lineForce along the ray.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is for raycasting visible thick and thin ray for gun
/// </summary>
public class LineDrawer : MonoBehaviour
{
    public Gradient thinGrad;
    public float thinWidth;
    public float thinTime;
    public Material[] thickMat;
    public Material thinLineMat;
    public float fadeTime;
    public float rayLenght;
    public float maxSegmentLenght;
    public LayerMask layersToHit;
    private LineRenderer line;
    private EdgeCollider2D col;
    [HideInInspector]
    public float lineForce;
    float startWidth;
    private LayerMask newLayers;
    private Gradient startColor;

    void Awake()
    {
        AndroidModel.AdInjectLog("xxz   LineDrawer::Awake");
        line = GetComponent<LineRenderer>();
        col = GetComponent<EdgeCollider2D>();
        // Width and gradient are stored so the thick style and each new enable can restore them
        // after a fade has changed them.
        startWidth = line.startWidth;
        startColor = line.colorGradient;
    }

    void OnEnable()
    {
        AndroidModel.AdInjectLog("xxz   LineDrawer::OnEnable");
        // The collider stays off until the thin phase ends, so the ray only pushes bodies from the
        // thick phase on.
        col.enabled = false;
        line.startWidth = startWidth;
    }

    public void DrawLine(LayerMask layer)
    {
        AndroidModel.AdInjectLog("xxz   LineDrawer::DrawLine");
        if (layer == GlobalController.instance.gameSettings.layerMask.playerBulletLayer)
        {
            // Clears bit 31 from layersToHit when the given layer is the player bullet layer and
            // bit 30 otherwise, so each ray ignores one of those two layers.
            newLayers = layersToHit & ~(1 << 31);
        }
        else
        {
            newLayers = layersToHit & ~(1 << 30);
        }
        // Trigger colliders are excluded for this single cast only, and the global setting is set
        // back to true right after.
        Physics2D.queriesHitTriggers = false;
        RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, rayLenght, newLayers);
        Physics2D.queriesHitTriggers = true;
        SetLineSegments(hit);
        StartCoroutine(FadeLine());
    }


    private void SetLineSegments(RaycastHit2D hit)
    {
        AndroidModel.AdInjectLog("xxz   LineDrawer::SetLineSegments");
        float distNum;
        if (hit)
        {
            distNum = Vector2.Distance(transform.position, hit.point);
        }
        else
        {
            distNum = rayLenght;
        }
        //Lenght divided per segment 
        int numOfSegments = Mathf.RoundToInt(distNum / maxSegmentLenght);
        if (numOfSegments < 1)
        {
            numOfSegments = 1;
        }

        float segLenght = distNum / numOfSegments;

        //Get positions of each segment
        Vector3[] segmentsArr = new Vector3[numOfSegments + 1];
        for (int i = 0; i < numOfSegments + 1; i++)
        {
            segmentsArr[i] = new Vector3(segLenght * i, 0, 0);
        }
        //set count of segment
        line.positionCount = (numOfSegments + 1);
        //set this point to line renderer
        line.SetPositions(segmentsArr);

        //set edge collider points to final collide of ray
        Vector2[] edges = col.points;
        edges[1] = segmentsArr[segmentsArr.Length - 1] + new Vector3(1, 0); //add one more for moving effects while kick/knockback of gun
        col.points = edges;
    }

    private void SetThinLine()
    {
        AndroidModel.AdInjectLog("xxz   LineDrawer::SetThinLine");
        line.colorGradient = thinGrad;
        line.startWidth = thinWidth;
        line.material = thinLineMat;
    }

    private void SetThickLine()
    {
        AndroidModel.AdInjectLog("xxz   LineDrawer::SetThickLine");
        line.colorGradient = startColor;
        line.startWidth = startWidth;
        line.materials = thickMat;
    }

    IEnumerator FadeLine()
    {
        AndroidModel.AdInjectLog("xxz   LineDrawer::FadeLine");
        SetThinLine();
        // The thin style lasts thinTime seconds before the fade begins.
        yield return new WaitForSeconds(thinTime);
        SetThickLine();
        col.enabled = true;
        float time = 0;

        while (time < 1)
        {
            // time runs from 0 to 1 over fadeTime seconds, so with fadeTime 0.5 the width halves
            // after 0.25 seconds and reaches zero after about 0.5.
            time += Time.deltaTime / fadeTime;
            line.startWidth = startWidth - startWidth * time;
            yield return null;
        }
        gameObject.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        AndroidModel.AdInjectLog("xxz   LineDrawer::OnCollisionEnter2D");
        if (other.rigidbody != null)
        {
            other.rigidbody.AddForce(transform.right * lineForce, ForceMode2D.Impulse);
        }
    }

    public LineDrawer()
    {
        AndroidModel.AdInjectLog("xxz   LineDrawer::.ctor");
    }
}
