/*
 * Shop button setup for one level pack: sprites for open, closed and select states, coin and soul
 * buy buttons with their prices, a select button and text, animator and particles.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public struct ButtonSetup
{
    public Image buttonImage;
    public Sprite selectButtonSprite;
    public Sprite openSprite;
    public Sprite closedSprite;
    public Button buyCoinsButton;
    public Button buySoulsButton;
    public Button selectButton;
    public Text selectedText;
    public Animator anim;
    public GameObject particles;
    public LevelPackType type;
    public int coinsPrice;
    public int soulsPrice;
}
