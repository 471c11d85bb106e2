/*
 * The mini bank: a small banner, offered when coins or souls run short, that holds the ways to get
 * more (its buttons are the scene's: the souls packs and the shop).
 */
using UnityEngine;

public class MiniBank : MonoBehaviour
{
    public static MiniBank instance;

    public GameObject banner;

    private void Awake()
    {
        instance = this;
    }

    public void OpenBanner()
    {
        AudioManager.instance?.Click();
        banner.SetActive(true);
    }
}
