/*
 * Daily and roulette button references; not marked serializable, so the inspector never shows it.
 */
using UnityEngine.UI;
public struct MenuButtons 
{
    public Button dailyButton;
    public Button rouletteButton;
}
