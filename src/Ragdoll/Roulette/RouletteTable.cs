/*
 * Runs a prize wheel: it rolls a weighted reward, fills the wheel's card images, and on claim
 * converts rewards the player cannot use into coins or souls. AwakeTable starts the TableRun
 * coroutine. That coroutine builds ranges through PickItem and ValidateTable, chooses locked
 * heroes from the saved character data that DataSet loads, and sets the card sprites. The card at
 * allCards.Count - 2 shows the reward. GetItem must follow that run, since it consumes pickedItem
 * and reads pickedCharacter and pickedSpecialCharacter. The exchange methods rewrite that same
 * card so the wheel matches what is paid out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Collect;
using UnityEngine.SceneManagement;
using Ragdoll.Roulette;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;
using UnityEngine.UI.Extensions;

namespace Ragdoll.Roulette
{
    [Serializable]
    public class RouletteTable
    {
        /// <summary>
        /// Coin amounts that ExchangeEnergyForCoins pays instead of 1, 2, 3, or 4 and more energy.
        /// </summary>
        [SerializeField] private ExchangePricing exchangePricing;
        /// <summary>
        /// Weighted reward groups; ValidateTable writes their cumulative ranges in list order, so
        /// reordering changes which random numbers land on which group.
        /// </summary>
        [SerializeField] internal List<Group> groups = new List<Group>();
        /// <summary>
        /// Card images on the wheel; the second to last is the landing card that shows the reward,
        /// so the list needs at least two entries.
        /// </summary>
        [SerializeField] private List<UnityEngine.UI.Image> allCards = new List<UnityEngine.UI.Image>();
        /// <summary>
        /// Heroes whose saved unlock state DataSet loads; after the preferred hero, their order
        /// decides which locked hero is chosen.
        /// </summary>
        [SerializeField] private List<HeroType> charsToReward = new List<HeroType>();

        /// <summary>
        /// Locked regular hero chosen by TableRun; ExchangeCharacter reads it when a common skin
        /// cannot be given.
        /// </summary>
        private CharacterObject pickedCharacter;
        private CharacterObject pickedSpecialCharacter;
        /// <summary>
        /// Set by GetRandomLevelPack; closedLevelPack keeps its previous value when every pack is
        /// already open.
        /// </summary>
        internal bool hasClosedLevelPack;
        internal int closedLevelPack;
        internal Item pickedItem;

        /// <summary>
        /// Sum of all base group chances from the last ValidateTable; PickItem uses it as the upper
        /// bound of the group roll.
        /// </summary>
        private float totalChanceHelperG;

        /// <summary>
        /// Serialized pairing of a hero type with its sprite for the inspector.
        /// </summary>
        [Serializable]
        private class Avatar
        {
            [SerializeField] private HeroType type;
            [SerializeField] private Sprite sprite;

            internal HeroType GetCharacterType() => type;
            internal Sprite GetSprite() => sprite;
        }

        [Serializable]
        private class LevelPackAvatar
        {
            [SerializeField] private LevelPackType type;
            [SerializeField] private Sprite sprite;
            internal LevelPackType GetLevelPackType() => type;
            internal Sprite GetSprite() => sprite;
        }

        /// <summary>
        /// Lays each group's items end to end on one number line and the groups on another, so one
        /// random number per line picks a winner. Example: items with chances 1 and 3 get ranges
        /// [0,1] and [1,4], and the group's totalChanceHelperI is 4; groups with chances 2 and 3
        /// get [0,2] and [2,5].
        /// </summary>
        private void ValidateTable()
        {
            float groupsTotal = 0;
            foreach (var G in groups)
            {
                float itemsTotal = 0;
                foreach (var item in G.itemsInGroup)
                {
                    float AdChance = 0;
                    // Without a RouletteModManager instance every bonus stays zero and only base
                    // chances count.
                    if (RouletteModManager.instance != null)
                    {
                        // Only the first matching branch adds a bonus. A 奖金 item with a count
                        // other than 1 or 3, or whose won-time check fails, gets nothing from this
                        // chain.
                        if (item.groupType == GroupType.奖金 && item.count == 1 &&
                            RouletteModManager.instance.GetOnePAWonTime())
                            AdChance += RouletteModManager.instance.PremiumChance();
                        else if (item.groupType == GroupType.奖金 && item.count == 3 &&
                            RouletteModManager.instance.GetThreePAWonTime())
                            AdChance += RouletteModManager.instance.PremiumChance();
                        else if (item.groupType == GroupType.能量)
                            AdChance += RouletteModManager.instance.EnergyChance();
                        else if (item.groupType == GroupType.史诗皮肤和关卡礼包)
                            AdChance += RouletteModManager.instance.EliteChance();
                        else if (item.groupType == GroupType.皮肤)
                            AdChance += RouletteModManager.instance.SkinChance();

                        // Rare items get a further bonus on top of any group bonus above.
                        if (item.itemType == ItemType.rare)
                            AdChance += RouletteModManager.instance.AddShowedAdsChanceToRare(item.groupType);
                    }

                    item.rangeFrom = itemsTotal;
                    itemsTotal += item.Chance() + AdChance;
                    item.rangeTo = itemsTotal;
                }

                // Group ranges use G.Chance() only, so ad bonuses shift odds within a group but
                // never between groups.
                G.rangeFrom = groupsTotal;
                groupsTotal += G.Chance();
                G.rangeTo = groupsTotal;
                G.totalChanceHelperI = itemsTotal;
            }

            totalChanceHelperG = groupsTotal;

            // Percents need the finished totals, so a second pass fills them; the item percent
            // divides the base chance by the boosted group total.
            foreach (var G in groups)
            {
                G.percent = G.Chance() / totalChanceHelperG * 100;
                foreach (var item in G.itemsInGroup)
                {
                    item.percent = item.Chance() / G.totalChanceHelperI * 100;
                }
            }
        }

        private void InitializeAllGroups()
        {
            foreach (var group in groups)
            {
                group.GroupAssetInitialization();
            }
        }

        /// <summary>
        /// Everything up to the first yield runs inside StartCoroutine, so pickedItem and
        /// pickedCharacter are already set when AwakeTable returns. The special hero, the level
        /// pack and the card sprites follow one frame later.
        /// </summary>
        private System.Collections.IEnumerator TableRun()
        {
            InitializeAllGroups();
            pickedItem = PickItem();
            if (IsHasClosedSkin())
            {
                pickedCharacter = GetLockedHeroType();
            }

            yield return null;

            if (IsHasClosedSpecialSkin())
            {
                pickedSpecialCharacter = GetSpecialLockedHeroType();
            }
            GetRandomLevelPack();
            for (int i = 0; i < allCards.Count; i++)
            {
                // If the reward is a skin and no regular hero is still locked, the landing card
                // shows the largest coin sprite. This matches the coins GetItem later pays through
                // ExchangeCharacter.
                if (i == allCards.Count - 2)
                {
                    if (pickedItem.groupType == GroupType.皮肤 && !IsHasClosedSkin())
                    {
                        Group goldCoinsGroup = groups.Find(a => a.groupType == GroupType.金币);
                        int max = goldCoinsGroup.itemsInGroup.Max(a => a.count);
                        allCards[i].sprite = goldCoinsGroup.itemsInGroup.Find(a => a.count >= max).sprite;
                    }
                    else
                    {
                        allCards[i].sprite = pickedItem.sprite;
                    }
                }
                else
                {
                    // Filler cards are drawn uniformly, first a group and then an item, ignoring
                    // weights; integer Random.Range excludes its upper bound.
                    var RNGPickGroup = UnityEngine.Random.Range(0, groups.Count);
                    var RNGPickItem = UnityEngine.Random.Range(0, groups[RNGPickGroup].itemsInGroup.Count);
                    allCards[i].sprite = groups[RNGPickGroup].itemsInGroup[RNGPickItem].sprite;
                }
            }
            yield return null;
        }

        /// <summary>
        /// Walks LevelPackType values in declared order and stops at the first one missing from
        /// OpenedPacks. Example: with values 0, 1 and 2 and packs 0 and 1 opened,
        /// hasClosedLevelPack ends true and closedLevelPack is 2. With all three opened, the flag
        /// ends false.
        /// </summary>
        private void GetRandomLevelPack()
        {
            foreach (LevelPackType item in (LevelPackType[])Enum.GetValues(typeof(LevelPackType)))
            {
                int packType = (int)item;
                if (PlayerGlobalSettings.Instance.OpenedPacks.Exists(a => a == packType))
                {
                    hasClosedLevelPack = false;
                    continue;
                }
                else
                {
                    hasClosedLevelPack = true;
                    closedLevelPack = packType;
                    return;
                }
            }
        }

        /// <summary>
        /// The coroutine runs on mono, so it stops if that object is disabled or destroyed.
        /// </summary>
        internal void AwakeTable(MonoBehaviour mono)
        {
            mono.StartCoroutine(TableRun());
        }

        /// <summary>
        /// Rebuilds the ranges first, so ad bonus changes since the last call are applied. A
        /// CustomMenu of 1 forces the largest coin item and 3 forces the largest energy item; any
        /// other value rolls by weight.
        /// </summary>
        internal Item PickItem()
        {
            ValidateTable();
            if (PlayerGlobalSettings.Instance.CustomMenu == (int)States.Roulette)
            {
                Group group = groups.Find(a => a.groupType == GroupType.金币);
                // Find with count >= max returns the first item that holds the largest count.
                float max = group.itemsInGroup.Max(a => a.count);

                return group.itemsInGroup.Find(a => a.count >= max);
            }

            if (PlayerGlobalSettings.Instance.CustomMenu == (int)States.Gift)
            {
                Group group = groups.Find(a => a.groupType == GroupType.能量);
                float max = group.itemsInGroup.Max(a => a.count);
                Item energyItem = new Item(group.itemsInGroup.Find(a => a.count >= max));
                // The forced energy reward is raised to one above the largest configured count.
                energyItem.count += 1;
                return energyItem;
            }

            // Unity's float Random.Range includes both ends, and a shared boundary lies in both
            // neighbouring ranges. Find returns the earlier range, so with groups [0,2] and [2,5]
            // a roll of exactly 2 picks the first group.
            var pickedNumberG = UnityEngine.Random.Range(0, totalChanceHelperG);
            Group group4Reward = groups.Find(a => a.rangeFrom <= pickedNumberG && a.rangeTo >= pickedNumberG);

            // The second roll stays inside the chosen group and uses its boosted total.
            var pickedNumberI = UnityEngine.Random.Range(0, group4Reward.totalChanceHelperI);
            Item itemToReward = group4Reward.itemsInGroup.Find(a => a.rangeFrom <= pickedNumberI && a.rangeTo >= pickedNumberI);

            if (itemToReward != null)
            {
                return itemToReward;
            }

            // If no item range contains the roll, the method falls back to the first item with the
            // highest base Chance.
            return group4Reward.itemsInGroup.Find(a => a.Chance() == group4Reward.itemsInGroup.Max(b => b.Chance()));
        }

        /// <summary>
        /// Returns a copy of the picked reward and clears pickedItem, so a new PickItem or
        /// AwakeTable run is needed before the next call. An EnergyCount of 5 or more with
        /// CustomMenu at least 5 turns an energy reward into coins.
        /// </summary>
        internal Item GetItem(int EnergyCount)
        {
            Item result = new Item(pickedItem);
            pickedItem = null;

            if (result.groupType == GroupType.能量)
            {
                if (EnergyCount >= 5 && PlayerGlobalSettings.Instance.CustomMenu >= 5)
                {
                    return ExchangeEnergyForCoins(result);
                }
                return result;
            }

            // A skin is swapped only when no regular hero is still locked (a rare one also when no
            // special hero is): a common skin uses pickedCharacter and a rare one uses
            // pickedSpecialCharacter. Any other skin is returned as rolled.
            if (result.groupType == GroupType.皮肤)
            {
                if (result.itemType == ItemType.common && !IsHasClosedSkin())
                {
                    return ExchangeCharacter(pickedCharacter, result);
                }
                else if(result.itemType == ItemType.rare && (!IsHasClosedSkin() || !IsHasClosedSpecialSkin()))
                {
                    return ExchangeCharacter(pickedSpecialCharacter, result);
                }
                return result;
            }

            return result;
        }

        /// <summary>
        /// Rewrites the item in place. A special hero becomes 300 of the 灵力 group as souls, and any
        /// other hero becomes 2700 coins, each with the sprite of its group's largest item. Both
        /// paths update the landing card.
        /// </summary>
        internal Item ExchangeCharacter(CharacterObject charToExchange, Item itemForExchange)
        {
            if (charToExchange != null && charToExchange.isSpecial)
            {
                Group group = groups.Find(a => a.groupType == GroupType.灵力);
                itemForExchange.groupType = GroupType.灵力;
                itemForExchange.type = RewardType.souls;
                itemForExchange.count = 300;
                int max = group.itemsInGroup.Max(a => a.count);
                itemForExchange.sprite = group.itemsInGroup.Find(a => a.count >= max).sprite;
                allCards[allCards.Count - 2].sprite = itemForExchange.sprite;
                return itemForExchange;
            }
            else
            {
                Group group = groups.Find(a => a.groupType == GroupType.金币);
                itemForExchange.groupType = GroupType.金币;
                itemForExchange.type = RewardType.coins;
                itemForExchange.count = 2700;
                int max = group.itemsInGroup.Max(a => a.count);
                itemForExchange.sprite = group.itemsInGroup.Find(a => a.count >= max).sprite;
            }
            allCards[allCards.Count - 2].sprite = itemForExchange.sprite;
            return itemForExchange;
        }

        /// <summary>
        /// Maps the energy count to a price: 1, 2 and 3 each have their own price, and every other
        /// count uses PriceForFourEnergy.
        /// </summary>
        internal Item ExchangeEnergyForCoins(Item itemForExchange)
        {
            Group group = groups.Find(a => a.groupType == GroupType.金币);

            itemForExchange.groupType = GroupType.金币;
            itemForExchange.type = RewardType.coins;
            if (itemForExchange.count == 1)
                itemForExchange.count = exchangePricing.PriceForOneEnergy;
            else if (itemForExchange.count == 2)
                itemForExchange.count = exchangePricing.PriceForTwoEnergy;
            else if (itemForExchange.count == 3)
                itemForExchange.count = exchangePricing.PriceForThreeEnergy;
            else
                itemForExchange.count = exchangePricing.PriceForFourEnergy;

            // The sprite comes from the first coin item in list order whose count reaches the
            // price. With coin items of 100, 500 and 2000 and a price of 300, the 500 item's
            // sprite is used.
            itemForExchange.sprite = group.itemsInGroup.Find(a => a.count >= itemForExchange.count).sprite;
            allCards[allCards.Count - 2].sprite = itemForExchange.sprite;
            return itemForExchange;
        }

        internal CharacterObject GetPickedCharacter() => pickedCharacter;
        internal CharacterObject GetPickedSpecialCharacter() => pickedSpecialCharacter;

        /// <summary>
        /// Builds a new CharacterObject for each hero in charsToReward and loads its saved state
        /// from the character path under the hero type's name. The list holds whatever
        /// LoadManager.Load returns. Each call reloads, so the checks below see the current unlock
        /// state.
        /// </summary>
        private List<CharacterObject> DataSet()
        {
            var dataSet = new List<CharacterObject>();
            var avatarPath = PathManager.GetCharacterPath();
            foreach (var heroType in charsToReward)
            {
                string fileName = heroType.ToString();

                var characterObj = ScriptableObject.CreateInstance<CharacterObject>();
                characterObj.characterType = heroType;
                dataSet.Add(LoadManager.Load(characterObj, fileName, avatarPath));
                // HideAndDontSave keeps the temporary instance out of the hierarchy and out of
                // scene saving.
                characterObj.hideFlags = HideFlags.HideAndDontSave;
            }
            return dataSet;
        }

        private bool IsHasClosedSkin() => DataSet().Exists(a => a.isUnlocked == false && a.isSpecial == false);

        private bool IsHasClosedSpecialSkin() => DataSet().Exists(a => a.isUnlocked == false && a.isSpecial == true);

        /// <summary>
        /// Prefers HeroType.Joker while it is locked, then the first locked non-special hero in
        /// charsToReward order. Joker must be in charsToReward, because its entry is read without a
        /// null check.
        /// </summary>
        private CharacterObject GetLockedHeroType()
        {
            List<CharacterObject> dataSet = new List<CharacterObject>();
            dataSet.AddRange(DataSet());

            CharacterObject pickedCharacter = dataSet.Find(a => a.characterType == HeroType.Joker);

            if(!pickedCharacter.isUnlocked)
                return pickedCharacter;

            return dataSet.Find(a => a.isUnlocked == false && a.isSpecial == false);
        }

        /// <summary>
        /// Same rule for special heroes, preferring HeroType.HarleyQueen, which must likewise be in
        /// charsToReward.
        /// </summary>
        private CharacterObject GetSpecialLockedHeroType()
        {
            List<CharacterObject> dataSet = new List<CharacterObject>();
            dataSet.AddRange(DataSet());

            CharacterObject pickedCharacter = dataSet.Find(a => a.characterType == HeroType.HarleyQueen);

            if (!pickedCharacter.isUnlocked)
                return pickedCharacter;

            return dataSet.Find(a => a.isUnlocked == false && a.isSpecial == true);
        }

        /// <summary>
        /// Coin prices by energy count, read only by ExchangeEnergyForCoins.
        /// </summary>
        [Serializable]
        private struct ExchangePricing
        {
            [SerializeField] internal int PriceForOneEnergy;
            [SerializeField] internal int PriceForTwoEnergy;
            [SerializeField] internal int PriceForThreeEnergy;
            [SerializeField] internal int PriceForFourEnergy;
        }
    }
}
