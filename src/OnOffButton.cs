/*
 * Floor switch that turns on while a body-layer collider touches its trigger and turns off shortly
 * after the body leaves. Enter and stay fire ButtonPressed, set isOn and show onSprite. Exit
 * starts a short coroutine that shows offSprite and clears isOn.
 */
using UnityEngine;
using System.Collections;

public class OnOffButton : MonoBehaviour
{
    public Sprite onSprite;
    public Sprite offSprite;
    SpriteRenderer rend;
    internal bool isOn = false;
    /// <summary>
    /// Starts with an empty delegate, so raising the event with no subscribers does not throw.
    /// </summary>
    public event System.Action ButtonPressed = delegate { };

    public OnOffButton()
    {
        AndroidModel.AdInjectLog("xxz   OnOffButton::.ctor");
    }

    void Start()
    {
        AndroidModel.AdInjectLog("xxz   OnOffButton::Start");
        rend = GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        AndroidModel.AdInjectLog("xxz   OnOffButton::OnTriggerEnter2D");
        // A layer is in the body mask when OR-ing its bit leaves the mask unchanged. For layer 8,
        // 1 << 8 is 256; the mask stays equal only if it already has 256.
        if( GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == ( GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value | 1 << other.gameObject.layer ) )
        {
            ButtonPressed();
            // Cancels a pending SetOff, so a body that re-enters within 0.1 s keeps the switch on.
            StopAllCoroutines();
            isOn = true;
            if (rend.sprite != onSprite)
            {
                rend.sprite = onSprite;
            }
        }
        
    }
    /// <summary>
    /// Runs the enter logic every physics step, so ButtonPressed fires repeatedly while a body
    /// rests here.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        AndroidModel.AdInjectLog("xxz   OnOffButton::OnTriggerStay2D");
        OnTriggerEnter2D(other);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        AndroidModel.AdInjectLog("xxz   OnOffButton::OnTriggerExit2D");
        if( GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == ( GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value | 1 << other.gameObject.layer ) )
        {
            StopAllCoroutines();
            StartCoroutine(SetOff());
        }
    }


    IEnumerator SetOff()
    {
        AndroidModel.AdInjectLog("xxz   OnOffButton::SetOff");
        // The short wait lets a body that only bounces off keep the switch lit.
        yield return new WaitForSeconds(0.1f);
        if (rend.sprite != offSprite)
        {
            rend.sprite = offSprite;
            // isOn is cleared only when the sprite was not already off.
            isOn = false;
        }
        
    }
}
