/*
 * Holds boost tuning as a ScriptableObject asset made from the editor's Create menu: a gravity
 * value, four shield variants each with its own stat struct, and single values for the first aid,
 * antigravity, jet and ameba boosts.
 */
using System;
using UnityEngine;

namespace Ragdoll.Boosts {
    [CreateAssetMenu]
    internal class BoostData : ScriptableObject {
        /// <summary>
        /// SerializeField lets Unity save and show these internal fields in the inspector even
        /// though they are not public.
        /// </summary>
        [SerializeField] internal float gravity;

        /// <summary>
        /// Headers only group fields in the inspector; they do not change the stored data.
        /// </summary>
        [Header("Shields")]
        [SerializeField] internal Basic BasicShield;
        [SerializeField] internal Lightning LightningShield;
        [SerializeField] internal Spines SpinesShield;
        [SerializeField] internal Mirror MirrorShield;

        /// <summary>
        /// These initial values only apply to a newly created asset; values saved in the asset
        /// replace them.
        /// </summary>
        [Header("First Aid")]
        [SerializeField] internal float firstAidHp = 25f;
        [Header("Antigravity boost")]
        [SerializeField] internal float antigravityWorkTime = 15f;
        [Header("Jet boost")]
        [SerializeField] internal float jetWorkTime = 15f;
        [Header("Ameba")]
        [SerializeField] internal float amebaHp = 50f;
        [SerializeField] internal float amebaSpeed = 250f;
        [SerializeField] internal float amebaWorkTime = 8f;
        [SerializeField] internal float amebaDamage = 90f;

        /// <summary>
        /// Serializable so Unity stores the struct inline inside the asset; every shield struct
        /// here repeats hp, absorb and workTime, and the others add their own extra fields.
        /// </summary>
        [Serializable]
        internal struct Basic {
            [SerializeField] internal float hp;
            [SerializeField] internal float absorb;
            [SerializeField] internal float workTime;
        }

        [Serializable]
        internal struct Lightning {
            [SerializeField] internal float hp;
            [SerializeField] internal float absorb;
            [SerializeField] internal float workTime;
            [SerializeField] internal float force;
            [SerializeField] internal float damage;
        }

        [Serializable]
        internal struct Mirror {
            [SerializeField] internal float hp;
            [SerializeField] internal float absorb;
            [SerializeField] internal float workTime;
            [SerializeField] internal float force;
            [SerializeField] internal float reflection;
        }

        [Serializable]
        internal struct Spines {
            [SerializeField] internal float hp;
            [SerializeField] internal float distance;
            [SerializeField] internal float absorb;
            [SerializeField] internal float workTime;
            [SerializeField] internal float damage;
        }
    }
}
