/*
 * Image and text for the roulette timer; not marked serializable.
 */
using UnityEngine;
using UnityEngine.UI;
public struct RouletteUITimer 
{
    public Image img;
    public Text text;
}
