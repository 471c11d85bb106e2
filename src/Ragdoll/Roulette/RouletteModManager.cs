/*
 * Moves the roulette's odds with what the player does. Watching an ad raises the bonus of every
 * group's rare prizes; playing with people raises the premium and energy bonuses; buying a hero
 * raises the skin bonus and makes the donate exponent actual for a while; every few losses in a row
 * raise the energy and elite bonuses. RouletteTable adds these bonuses to the base chances of the
 * items (so they shift the odds inside a group), and a prize that is won spends its bonus: the
 * Decrease methods set it back to zero, and a won premium waits premiumWonHours before its bonus
 * counts again. The bonuses are saved beside the roulette's tries and goods.
 */
using System;
using UnityEngine;

namespace Ragdoll.Roulette
{
    internal class RouletteModManager : MonoBehaviour
    {
        internal static RouletteModManager instance;

        [SerializeField] private float adsStep = 0.5f;
        [SerializeField] private float playWithPeopleStep = 0.25f;
        [SerializeField] private float purchaseStep = 0.5f;
        [SerializeField] private float looseStep = 0.5f;
        [SerializeField] private int loosesInRow = 3;
        [SerializeField] private float maxChance = 5f;
        [SerializeField] private float donateHours = 72f;
        [SerializeField] private float premiumWonHours = 24f;

        private ModsData data = new ModsData();

        [Serializable]
        private class ModsData
        {
            public float premium;
            public float energy;
            public float elite;
            public float skin;
            public float[] showedAds = new float[Enum.GetValues(typeof(GroupType)).Length];
            public int looses;
            public long purchaseTime;
            public long onePAWonTime;
            public long threePAWonTime;
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                data = LoadManager.Load(data, "RouletteMods", SavePath());
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        #region Chances
        internal bool IsDonateActual()
        {
            return data.purchaseTime != 0 && DateTime.UtcNow.Ticks - data.purchaseTime < TimeSpan.FromHours(donateHours).Ticks;
        }

        internal bool GetOnePAWonTime()
        {
            return IsWonTimeOver(data.onePAWonTime);
        }

        internal bool GetThreePAWonTime()
        {
            return IsWonTimeOver(data.threePAWonTime);
        }

        internal float PremiumChance()
        {
            return data.premium;
        }

        internal float EnergyChance()
        {
            return data.energy;
        }

        internal float EliteChance()
        {
            return data.elite;
        }

        internal float SkinChance()
        {
            return data.skin;
        }

        internal float AddShowedAdsChanceToRare(GroupType groupType)
        {
            return data.showedAds[(int)groupType];
        }
        #endregion

        #region Won prizes
        internal void DecreaseShowedAdsChance(GroupType groupType)
        {
            data.showedAds[(int)groupType] = 0;
            Save();
        }

        internal void DecreaseOnePremium()
        {
            data.premium = 0;
            data.onePAWonTime = DateTime.UtcNow.Ticks;
            Save();
        }

        internal void DecreaseThreePremium()
        {
            data.premium = 0;
            data.threePAWonTime = DateTime.UtcNow.Ticks;
            Save();
        }

        internal void DecreaseEnergy()
        {
            data.energy = 0;
            Save();
        }

        internal void DecreaseElite()
        {
            data.elite = 0;
            Save();
        }

        internal void DecreaseSkin()
        {
            data.skin = 0;
            Save();
        }
        #endregion

        #region Player's events
        internal void OnAdsShowed()
        {
            for (int i = 0; i < data.showedAds.Length; i++)
            {
                data.showedAds[i] = Raise(data.showedAds[i], adsStep);
            }
            Save();
        }

        internal void OnPlayWithPeople()
        {
            data.premium = Raise(data.premium, playWithPeopleStep);
            data.energy = Raise(data.energy, playWithPeopleStep);
            Save();
        }

        internal void OnPurchaseCharacter()
        {
            data.purchaseTime = DateTime.UtcNow.Ticks;
            data.skin = Raise(data.skin, purchaseStep);
            Save();
        }

        internal void OnLooseCount(bool isWin)
        {
            if (isWin)
            {
                data.looses = 0;
            }
            else
            {
                data.looses++;
                if (data.looses % loosesInRow == 0)
                {
                    data.energy = Raise(data.energy, looseStep);
                    data.elite = Raise(data.elite, looseStep);
                }
            }
            Save();
        }
        #endregion

        private bool IsWonTimeOver(long wonTime)
        {
            return DateTime.UtcNow.Ticks - wonTime >= TimeSpan.FromHours(premiumWonHours).Ticks;
        }

        private float Raise(float chance, float step)
        {
            return Mathf.Min(chance + step, maxChance);
        }

        private string SavePath()
        {
            return Application.persistentDataPath + "/Save/Roulette/";
        }

        private void Save()
        {
            data = LoadManager.Save(data, "RouletteMods", SavePath());
        }
    }
}
