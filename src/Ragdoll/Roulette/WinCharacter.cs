/*
 * Spawns a hero's win pose under a UI parent. It finds the prefab mapped to the hero type,
 * instantiates and scales it, picks the girl or man animator controller and fires the win trigger.
 * DestroyCharacter later removes the spawned object through its Animator.
 */
using Anima2D;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Ragdoll.Roulette
{
    internal class WinCharacter : MonoBehaviour
    {
        [SerializeField] RuntimeAnimatorController girlAnimCon, manAnimCon;
        [SerializeField] RectTransform parent;
        [SerializeField] List<CharAvatar> chars = new List<CharAvatar>();
        Animator anim;
        GameObject character;

        [System.Serializable]
        class CharAvatar
        {
            [SerializeField] internal UnityEngine.UI.Extensions.CharacterStore.HeroType heroType;
            [SerializeField] internal GameObject character;
        }
        internal void SetCharacter(UnityEngine.UI.Extensions.CharacterStore.HeroType typeToViz)
        {
            // Uses the first chars entry whose heroType matches.
            SetCharacterGO(typeToViz, chars.Find(a => a.heroType == typeToViz).character);
        }
        void SetCharacterGO(UnityEngine.UI.Extensions.CharacterStore.HeroType typeToViz, GameObject go)
        {
            var characterGO = Instantiate(go, Vector3.zero, Quaternion.identity, parent.transform);
            // The prefab is scaled 95 times and the parent 9 times, then the prefab is lifted 15
            // local units.
            characterGO.transform.localScale = new Vector3(95, 95, 95);
            parent.transform.localScale = Vector3.one * 9;
            characterGO.transform.localPosition = Vector3.zero;
            characterGO.transform.localPosition = Vector3.up * 15;
            anim = characterGO.GetComponent<Animator>();
            if (PlayerGlobalSettings.Instance != null)
            {
                // Without PlayerGlobalSettings, the man controller is the fallback.
                if (PlayerGlobalSettings.Instance.IsGirl(typeToViz))
                {
                    anim.runtimeAnimatorController = girlAnimCon;
                }
                else
                {
                    anim.runtimeAnimatorController = manAnimCon;
                }
            }
            else
                anim.runtimeAnimatorController = manAnimCon;

            // Moves every sprite mesh into the GameOverCharacter sorting layer.
            foreach (var item in characterGO.GetComponentsInChildren<SpriteMeshInstance>())
            {
                item.sortingLayerName = "GameOverCharacter";
            }
            anim.SetTrigger("win");
            anim.enabled = true;
        }
        /// <summary>
        /// Only the most recent spawn is kept in anim, so an earlier SetCharacter instance stays in
        /// place.
        /// </summary>
        internal void DestroyCharacter()
        {
            if (anim != null)
                Destroy(anim.gameObject);
        }
    }
}
