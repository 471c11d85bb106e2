/*
 * Makes a sprite rise at verSpeed while rotCurve sways its z-rotation and shifts it sideways
 * around posX. Once it climbs above maxY it jumps back to its start point with a new random scale,
 * horizontal offset and delay. Its random alpha is chosen only once, in Start.
 */
using UnityEngine;

public class LightsRotation : MonoBehaviour
{

    public AnimationCurve rotCurve;
    public float timeMod;
    public float curveMod;
    public float delay;
    public float horCurveMod;
    public float verSpeed;
    public float maxY;
    Vector2 startPoint;
    float posX;
    float startPosX;
    float startDelay;
    SpriteRenderer rend;


    // Start is called before the first frame update
    void Start()
    {
        startPoint = transform.position;
        posX = transform.position.x;
        startDelay = delay;
        startPosX = posX;
        rend = GetComponent<SpriteRenderer>();
        ChangeScale();
        ChangePos();
        ChangeDelay();
        ChangeColor();
    }

    // Update is called once per frame
    void Update()
    {

        // Nothing moves until Time.time passes delay; delay is re-rolled as startDelay plus 0–1 s
        // but still compared with absolute time.
        float time = Time.time - delay;
        if (time >= 0)
        {
            float rot = rotCurve.Evaluate(time * timeMod) * curveMod;
            transform.rotation = Quaternion.Euler(0, 0, rot);

            Vector2 posNew = transform.position;
            // The same curve value drives both rotation and sideways offset, so the tilt and the
            // sway stay in step.
            posNew.x = posX + rotCurve.Evaluate(time * timeMod) * horCurveMod;
            transform.position = posNew;
            // Translate moves along local up, which the rotation just set has tilted.
            transform.Translate(Vector2.up * verSpeed * Time.deltaTime);


            if (transform.position.y > maxY)
            {
                transform.position = startPoint;
                ChangeScale();
                ChangePos();
                ChangeDelay();
                time = 0;
            }
        }
    }

    void ChangeScale()
    {
        float value = Random.Range(0.5f, 1f);
        transform.localScale = Vector3.one * value;
    }

    void ChangePos()
    {
        float value = Random.Range(-2f, 2f);
        // Keeps posX within ±2 of the starting x.
        posX = startPosX + value;
    }

    void ChangeDelay()
    {
        float value = Random.Range(0f, 1f);
        delay = startDelay + value;
    }

    void ChangeColor()
    {
        float value = Random.Range(0.3f, 0.8f);
        rend.color = new Color(1, 1, 1, value);
    }
}
