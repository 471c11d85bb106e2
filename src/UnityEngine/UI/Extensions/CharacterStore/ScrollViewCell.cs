/*
 * Store scroll cell for one character. UpdateContent binds the character and its sprite and links
 * the character back to this cell. UpdatePosition holds a paused scroll animation at the cell's
 * place in the list. PlayEffect shows a short plain or epic effect that a coroutine turns off
 * again.
 */
using System.Collections;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    public class ScrollViewCell : FancyScrollViewCell<CellDto>
    {
        [SerializeField] private Animator animator;
        [SerializeField] internal Character person;
        [SerializeField] internal Image img;
        [SerializeField] private GameObject effect;
        [SerializeField] private ParticleSystem EpicGlow;
        [SerializeField] private ParticleSystem EpicEffect;
        private float lastPosition;
        /// <summary>
        /// Hash of the "scroll" animator state, computed once in the constructor.
        /// </summary>
        private readonly int scrollStateHash;

        private void OnEnable()
        {
            global::AndroidModel.AdInjectLog("xxz   ScrollViewCell::OnEnable");
            // Re-applies the last position so the held pose comes back after the object is
            // reactivated.
            UpdatePosition(lastPosition);
        }

        public override void UpdateContent(CellDto itemData)
        {
            global::AndroidModel.AdInjectLog("xxz   ScrollViewCell::UpdateContent");
            person = itemData.person;
            person.cell = this;
            img.sprite = person.GetCorrectSprite();
            // The glow runs only for a special character that is unlocked; otherwise it is stopped
            // and hidden.
            if (person.GetData().isSpecial && person.GetData().isUnlocked)
            {
                EpicGlow.gameObject.SetActive(true);
                EpicGlow.Play();
            }
            else
            {
                EpicGlow.Stop();
                EpicGlow.gameObject.SetActive(false);
            }
        }

        public override void UpdatePosition(float position)
        {
            global::AndroidModel.AdInjectLog("xxz   ScrollViewCell::UpdatePosition");
            // Normalized time is set to the scroll position and speed 0 holds that frame, so the
            // pose follows scrolling instead of playing on its own.
            animator.Play(scrollStateHash, -1, position);
            animator.speed = 0f;
            lastPosition = position;
        }

        internal void PlayEffect(bool isSpecial)
        {
            global::AndroidModel.AdInjectLog("xxz   ScrollViewCell::PlayEffect");
            if (!isSpecial)
            {
                effect.SetActive(true);
                EpicEffect.gameObject.SetActive(false);
                EpicGlow.gameObject.SetActive(false);
            }
            else
            {
                EpicEffect.gameObject.SetActive(true);
                EpicEffect.Play();
                EpicGlow.gameObject.SetActive(true);
                EpicGlow.Play();
            }
            StartCoroutine(EffectOff(isSpecial));
        }

        private IEnumerator EffectOff(bool isSpecial)
        {
            global::AndroidModel.AdInjectLog("xxz   ScrollViewCell::EffectOff");
            if (!isSpecial)
            {
                yield return new WaitForSeconds(1f);
                effect.SetActive(false);
            }
            else
            {
                // The epic effect stays for one glow duration, and the glow itself is left
                // running.
                yield return new WaitForSeconds(EpicGlow.main.duration);
                EpicEffect.Stop();
                EpicEffect.gameObject.SetActive(false);
            }
        }

        public ScrollViewCell()
        {
            global::AndroidModel.AdInjectLog("xxz   ScrollViewCell::.ctor");
            scrollStateHash = Animator.StringToHash("scroll");
        }
    }
}
