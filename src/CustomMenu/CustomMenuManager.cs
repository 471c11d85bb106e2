/*
 * The guided menu after the tutorial levels (PlayerGlobalSettings.CustomMenu 0 to 4): a blocker
 * dims the menu while a pointer shows the button of the current step (0 the daily reward, 1 the
 * roulette, 2 the store's bot mode, 3 the roulette again). TurnClaim points at the claim button of
 * the daily reward or of the roulette's prize; in the store the down arrow points at Sailor Moon's
 * buttons. Claim ends the current step: the pointers go off, the step is saved one higher and the
 * next step's pointer comes on.
 */
using UnityEngine;

namespace CustomMenu
{
    internal class CustomMenuManager : MonoBehaviour
    {
        [SerializeField] private GameObject blocker;
        [Tooltip("The pointer of each guided step, by CustomMenu.")]
        [SerializeField] private GameObject[] stepPointers;
        [SerializeField] private GameObject dailyClaimPointer;
        [SerializeField] private GameObject rouletteClaimPointer;
        [SerializeField] private RectTransform downArrow;

        internal void Turn(bool isOn)
        {
            GameObject pointer = CurrentPointer();
            blocker.SetActive(isOn && pointer != null);
            if (pointer != null)
            {
                pointer.SetActive(isOn);
            }
        }

        internal void TurnClaim(bool isDaily, bool isOn)
        {
            if (isDaily)
            {
                dailyClaimPointer.SetActive(isOn);
            }
            else
            {
                rouletteClaimPointer.SetActive(isOn);
            }
        }

        internal void TurnForShopOn()
        {
            Turn(false);
            downArrow.gameObject.SetActive(true);
        }

        internal void SetDowndArrowSM(float y)
        {
            downArrow.anchoredPosition = new Vector2(downArrow.anchoredPosition.x, y);
        }

        internal void Claim()
        {
            Turn(false);
            dailyClaimPointer.SetActive(false);
            rouletteClaimPointer.SetActive(false);
            downArrow.gameObject.SetActive(false);

            PlayerGlobalSettings.Instance.CustomMenu++;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();

            Turn(true);
        }

        private GameObject CurrentPointer()
        {
            int step = PlayerGlobalSettings.Instance.CustomMenu;
            if (step >= 0 && step < stepPointers.Length)
            {
                return stepPointers[step];
            }
            return null;
        }
    }
}
