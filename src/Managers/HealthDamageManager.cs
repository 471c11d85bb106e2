/*
 * Tracks health and damage for each Target in a match and drives the health bars, HP labels and
 * the win and lose panels. When not connected to Photon, Start finds all Targets, binds the player
 * to the left HealthUI and bots to rightHealths in the order they are found, and registers each
 * one in healthDict and damageAmount through FillDamageDict. Health changes arrive as the
 * "updateHealthManager" message in UpdateHealth, which shakes the HP label, handles deaths and
 * broadcasts a result, while Update eases the fill bars every frame. Damage reports come through
 * UpdateDamageAmount, called directly or through the UpdateDamageAmountNetwork RPC, which credits
 * damage to dealers, remembers the last hitter for five seconds and feeds quest statistics that
 * GetCurrentPoints later turns into a score. Once a result panel is broadcast, the shared finished
 * flag stops further death and damage handling.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using PlayFab.ClientModels;
using Ragdoll.Offers;
using Ragdoll.Targets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Managers
{
    public class HealthDamageManager : MonoBehaviour
    {
        /// <summary>
        /// Premium variants of the win icons are used only for the player's row, because bot rows
        /// always get winImage or notWinImage.
        /// </summary>
        public Sprite premiumNoWinImage;
        public Sprite premiumWinImage;

        public Image VipFrameLeft;
        public Image VipFrameRight;

        public Sprite vipFill;
        public Sprite vipFillBG;

        public Sprite fillImg;
        public Sprite fillBGImg;

        public Sprite notWinImage;
        public Sprite winImage;
        public Sprite thisMark;
        

        /// <summary>
        /// shakeValue is the largest random offset on each axis for the HP label shake in
        /// AnimateHP, and shakeTime is how long the move to that offset lasts.
        /// </summary>
        public float shakeValue;
        public float shakeTime;

        public HealthUI leftHealth;
        /// <summary>
        /// Indexed by the order in which bots are found in Start, so it needs at least as many
        /// entries as there are bots in the scene.
        /// </summary>
        public List<HealthUI> rightHealths;

        /// <summary>
        /// Multiplied by Time.deltaTime to give the Lerp factor, so higher values make the bars
        /// reach the real health faster.
        /// </summary>
        public float healthUpdateSpeed;
        
        public bool tutorial;

        /// <summary>
        /// The local player's Target, set in Update once two targets are registered, or fetched on
        /// demand by the getters and stat checks when still null.
        /// </summary>
        internal Target currentPlayerTarg;
        /// <summary>
        /// Links each Target to its HealthUI row and its Health component, and every health read in
        /// this class goes through this map.
        /// </summary>
        internal Dictionary<Target, HealthStruct> healthDict;
        /// <summary>
        /// Per target, the total damage dealt and the last dealer who hit it. Entries are read into
        /// a local, changed and written back.
        /// </summary>
        internal Dictionary<Target, DamageStruct> damageAmount;
        private List<Target> bots;
        /// <summary>
        /// Targets that share damage that has no known source, and a dead player is removed from
        /// this list so it gets no further share.
        /// </summary>
        private List<Target> damageAmountKeys;
        /// <summary>
        /// Set once a win or lose panel is broadcast, after which UpdateHealth skips death handling
        /// and UpdateDamageAmount ignores all damage.
        /// </summary>
        private bool finished;
        internal PhotonView photonView;
        /// <summary>
        /// Makes the first-blood sound play only once for the life of this manager.
        /// </summary>
        private bool firstBlood;
        /// <summary>
        /// Guards the one-time setup in Update so it runs on the first frame with at least two
        /// registered targets.
        /// </summary>
        private bool allTargets;

        /// <summary>
        /// The collections are built in the constructor so that they already exist before Start or
        /// any RPC uses them.
        /// </summary>
        public HealthDamageManager()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::.ctor");
            healthDict = new Dictionary<Target, HealthStruct>();
            damageAmount = new Dictionary<Target, DamageStruct>();
            bots = new List<Target>();
            damageAmountKeys = new List<Target>();
        }
        /// <summary>
        /// Starts a target at zero damage and no last hitter and adds it to the shared-damage list.
        /// Dictionary.Add throws if the same target is registered twice. Online, only the locally
        /// owned target keeps its Mark, coloured with thisMark, and every other Mark is hidden.
        /// </summary>
        internal void FillDamageDict(Target targ)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::FillDamageDict");
            DamageStruct damageStruct = new DamageStruct();
            damageStruct.damageDealt = 0;
            damageStruct.lastPlayerHit = null;
            damageStruct.lastHitRoutine = null;
            damageAmount.Add(targ, damageStruct);
            damageAmountKeys.Add(targ);

            if (PhotonNetwork.IsConnected)
            {
                if (PhotonView.Get(targ).IsMine)
                {
                    targ.GetComponentInChildren<Mark>().SetColor(thisMark);
                }
                else
                {
                    targ.GetComponentInChildren<Mark>().gameObject.SetActive(false);
                }
            }
        }

        private void Start()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::Start");
            // Cached view used for RPC calls that target this manager.
            photonView = PhotonView.Get(this);

            // Targets are bound here only offline, and in a connected session healthDict starts
            // empty in this method.
            if (!PhotonNetwork.IsConnected)
            {
                // Counts bots found so far and picks the next free row in rightHealths.
                int numOfBot = 0;
                Target[] targets = FindObjectsOfType<Target>();
                for (int i = 0; i < targets.Length; i++)
                {
                    HealthStruct healthStruct=new HealthStruct();
                    if (targets[i].type == TargetType.Player)
                    {
                        healthStruct.healthUI = leftHealth;
                        healthStruct.heathClass = targets[i].GetComponent<Ragdoll.HealthSystem.Health>();
                        
                        leftHealth.healthIcon.enabled = true;
                        leftHealth.fillImage.enabled = true;
                        
                        // Premium status switches both the VIP frame and the bar sprites for the
                        // player's row.
                        VipFrameLeft.enabled = PlayerGlobalSettings.Instance.Premium;
                        leftHealth.fillGBImage.sprite = PlayerGlobalSettings.Instance.Premium ? vipFillBG : fillBGImg;
                        leftHealth.fillImage.sprite = PlayerGlobalSettings.Instance.Premium ? vipFill : fillImg;
                        
                        // The tutorial skips the win icons and the extra row images entirely.
                        if (!tutorial)
                        {
                            // Key 1 in matchData decides the player's win icon: a positive value
                            // shows the win sprite, and a missing key or a value of zero or less
                            // shows the no-win sprite.
                            if (PlayerGlobalSettings.Instance.matchData.ContainsKey(1))
                            {
                                if (PlayerGlobalSettings.Instance.matchData[1] > 0)
                                {
                                    leftHealth.win1Icon.sprite = PlayerGlobalSettings.Instance.Premium ? premiumWinImage : winImage;
                                }
                                else
                                {
                                    leftHealth.win1Icon.sprite = PlayerGlobalSettings.Instance.Premium ? premiumNoWinImage : notWinImage;
                                }
                            }
                            else
                            {
                                leftHealth.win1Icon.sprite = PlayerGlobalSettings.Instance.Premium ? premiumNoWinImage : notWinImage;
                            }
                            leftHealth.EnableImages();
                        }

                        targets[i].GetComponentInChildren<Mark>().SetColor(thisMark);
                    }
                    else if (targets[i].type == TargetType.Bot)
                    {
                        healthStruct.healthUI = rightHealths[numOfBot];
                        rightHealths[numOfBot].fillImage.enabled = true;
                        rightHealths[numOfBot].healthIcon.enabled = true;
                        
                        // Only the first bot's row gets a win icon, read from key 2 of matchData
                        // by the same rule as the player's row.
                        if (numOfBot == 0&&!tutorial)
                        {
                            if (PlayerGlobalSettings.Instance.matchData.ContainsKey(2))
                            {
                                if (PlayerGlobalSettings.Instance.matchData[2] > 0)
                                {
                                    rightHealths[numOfBot].win1Icon.sprite = winImage;
                                }
                                else
                                {
                                    rightHealths[numOfBot].win1Icon.sprite = notWinImage;
                                }
                            }
                            else
                            {
                                rightHealths[numOfBot].win1Icon.sprite = notWinImage;
                            }
                            rightHealths[numOfBot].EnableImages();
                        }
                        numOfBot++;
                        healthStruct.heathClass = targets[i].GetComponent<Ragdoll.HealthSystem.Health>();
                        bots.Add(targets[i]);
                    }
                    // The row icon comes from the target's Health component, so each registered
                    // target needs a Health component.
                    healthStruct.healthUI.healthIcon.sprite = healthStruct.heathClass.UIImage;

                    healthDict.Add(targets[i], healthStruct);
                    // Offline, FillDamageDict only records the damage entry, because its Mark
                    // handling runs only when connected.
                    FillDamageDict(targets[i]);
                }
            }
            // SetStart runs online and offline, so every configured row is reset even if no target
            // was bound to it.
            leftHealth.SetStart();
            for (int i = 0; i < rightHealths.Count; i++)
            {
                rightHealths[i].SetStart();
            }
        }
        /// <summary>
        /// Handler for the "updateHealthManager" message. Targets not in healthDict are ignored. A
        /// dead target triggers the death camera and then either the online ownership check or the
        /// offline bot count and player loss logic. CheckBots runs on every call, even after
        /// finished is set.
        /// </summary>
        private void UpdateHealth(Target targ)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::UpdateHealth");
            if (!finished)
            {
                if (healthDict.ContainsKey(targ))
                {
            AnimateHP(targ);
                    if (healthDict[targ].heathClass.health <= 0)
                    {
                        MonoDebug.Log($"{targ.type} dead");
                        if (targ.type == TargetType.Player)
                        {
                            // Removing a dead player from the shared list stops
                            // DamageAmountWithoutDealer from giving it part of any later
                            // unattributed damage.
                            if (damageAmountKeys.Contains(targ))
                            {
                                damageAmountKeys.Remove(targ);
                            }
                        }

                        Messenger<Transform>.Broadcast("updateDeathCamTarget", targ.transform);

                        // Online, the result depends on who owns the dead target. Offline, a dead
                        // bot only shrinks the bot list, and a dead player ends the match as a
                        // loss.
                        if (PhotonNetwork.IsConnected)
                        {
                            MPCheckWin(targ);
                        }
                        else
                        {
                            if (targ.type == TargetType.Bot)
                            {
                                bots.Remove(targ);
                            }
                            else
                            {
                                Messenger<bool>.Broadcast("losePanel", false);
                                finished = true;
                            }
                        }
                    }
                }
                
            }
            // Offline, this is the point where the last bot's death becomes a win.
            CheckBots();
        }
        private void Update()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::Update");
            // Runs once, when at least two targets are registered, and caches the local player's
            // Target before announcing "allTargets".
            if (healthDict.Count >= 2 && !allTargets)
            {
                allTargets = true;
                currentPlayerTarg = Person.Player.LocalPlayerInstance.GetComponent<Target>();

                Messenger.Broadcast("allTargets");

                // In this tutorial scene the label is shaken once and the player's startHealth is
                // set to 100.
                if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
                {
                    AnimateHP(currentPlayerTarg);
                    currentPlayerTarg.GetComponent<Ragdoll.HealthSystem.Health>().startHealth = 100;
                }
            }
            
            foreach (KeyValuePair<Target, HealthStruct> dict in healthDict)
            {
                
                // Eases each bar toward health divided by 100. For example, with health 60 the
                // target is 0.6, and with fill 1.0, speed 5 and a frame of 0.02 s the factor is
                // 0.1, so the fill becomes 0.96. A bar whose fill is already 0 is left alone.
                if (dict.Value.healthUI.fillImage.fillAmount != 
                    dict.Value.heathClass.health / 100&&
                    dict.Value.healthUI.fillImage.fillAmount > 0)
                {
                    dict.Value.healthUI.fillImage.fillAmount = Mathf.Lerp(dict.Value.healthUI.fillImage.fillAmount,
                        dict.Value.heathClass.health / 100, healthUpdateSpeed * Time.deltaTime);
                }

                if (dict.Value.healthUI.hp != null)
                {
                    if (
                        dict.Value.healthUI.hp.text !=
                        dict.Value.heathClass.health.ToString())
                    {
                        // The label shows health rounded to a whole number, and health at or below
                        // zero shows 0.
                        if (dict.Value.heathClass.health > 0)
                        {
                            dict.Value.healthUI.hp.text =
                                Mathf.RoundToInt(dict.Value.heathClass.health).ToString();
                        }
                        else
                        {
                            dict.Value.healthUI.hp.text = 0.ToString();
                        }
                    }
                }
            }
        }

        
        /// <summary>
        /// Shakes a target's HP label and tints it by health. Any running animation is cancelled
        /// first so shakes do not stack. The tint goes to (1, h/100, h/100), so 100 health is
        /// white, 50 is (1, 0.5, 0.5) and 0 is pure red. A label without hpS is skipped. The caller
        /// must pass a target that is in healthDict.
        /// </summary>
        internal void AnimateHP(Target targ)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::AnimateHP");
            var sl = healthDict[targ].healthUI.hpS;
            if (sl == null)
            {
                return;
            }

            if (sl.isAnimating)
            {
                sl.CancelAnimations();
            }

            // Each axis gets an independent offset in the range of plus or minus shakeValue, so a
            // shakeValue of 5 moves the label up to 5 units each way.
            float shakeX = Random.Range(-shakeValue, shakeValue);
            float shakeY = Random.Range(-shakeValue, shakeValue);
            var targetPos = sl.position + new Vector2(shakeX, shakeY);
            
            sl.Animate(0.1f, () =>
            {
                sl.color = new Color(1f, healthDict[targ].heathClass.health /100,
                    healthDict[targ].heathClass.health /100);
            }, null);
            
            // After moving to the random offset, the last callback snaps the label back to the
            // row's startPos over 0.01 s, so repeated hits do not leave the label drifting.
            sl.Animate(shakeTime, () =>
            {
                sl.position = targetPos;
            }, () =>
            {
                sl.Animate(0.01f, () =>
                {
                    sl.position = healthDict[targ].healthUI.startPos;
                }, null);
            });
        }
        /// <summary>
        /// Online only: the local client loses if the dead target is one it owns and wins
        /// otherwise, and either way the match is marked finished.
        /// </summary>
        private void MPCheckWin(Target targ)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::MPCheckWin");
            if (PhotonNetwork.IsConnected)
            {
                if (PhotonView.Get(targ.gameObject).Owner == PhotonNetwork.LocalPlayer)
                {
                    Messenger<bool>.Broadcast("losePanel", false);
                }
                else
                {
                    Messenger<bool>.Broadcast("winPanel", false);
                }

                finished = true;
            }
        }
        /// <summary>
        /// Offline and outside the tutorial, an empty bot list broadcasts the win panel and
        /// finishes the match.
        /// </summary>
        private void CheckBots()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::CheckBots");
            if (!PhotonNetwork.IsConnected&&bots.Count <= 0&&!tutorial)
            {
                Messenger<bool>.Broadcast("winPanel", false);
                finished = true;
            }
        }
        
        /// <summary>
        /// Network entry point for damage. Negative, NaN or infinite damage is dropped. A dealerID
        /// of -2 means there is no dealer, which sends the damage down the path for damage with no
        /// dealer. An unknown view ID, a view without a Target, or a taker missing from healthDict
        /// drops the call before UpdateDamageAmount, which would otherwise throw on the dictionary
        /// lookup.
        /// </summary>
        [PunRPC]
        private void UpdateDamageAmountNetwork(int dealerID, int takerID, float damage)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::UpdateDamageAmountNetwork");

            if (float.IsNaN(damage) || float.IsInfinity(damage) || damage < 0f)
            {
                return;
            }

            Target dealer;
            if (dealerID != -2)
            {
                PhotonView dealerView = PhotonView.Find(dealerID);
                if (dealerView == null)
                {
                    return;
                }
                dealer = dealerView.GetComponent<Target>();
                if (dealer == null)
                {
                    return;
                }
            }
            else
            {
                dealer = null;
            }

            PhotonView takerView = PhotonView.Find(takerID);
            if (takerView == null)
            {
                return;
            }

            var taker = takerView.GetComponent<Target>();
            if (taker == null || !healthDict.ContainsKey(taker))
            {
                return;
            }

            UpdateDamageAmount(dealer, taker, damage);
        }
        /// <summary>
        /// Records a hit only while the match is running, outside the tutorial, and while the taker
        /// still has health above 0. The taker must be in healthDict. Credited damage is capped at
        /// the taker's remaining health, so 50 damage against 30 health credits 30. A hit that
        /// leaves zero or less health also runs the kill statistics before any damage is credited.
        /// </summary>
        internal void UpdateDamageAmount(Target damageDealer, Target damageTaker, float damage)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::UpdateDamageAmount");
            if (!finished && !tutorial)
            {
                if (damageTaker == null)
                {
                    return;
                }

                if (healthDict[damageTaker].heathClass.health > 0f)
                {
                    float dmg;
                    
                    if (healthDict[damageTaker].heathClass.health - damage > 0)
                    {
                        dmg = damage;
                    }
                    else
                    {
                        KillWithLowHp(damageDealer, damageTaker);
                        
                        // The gun statistics compare against currentPlayerTarg, so the local
                        // player's kills and deaths are counted only after that field is set.
                        if (damageDealer == currentPlayerTarg)
                        {
                            CheckLocalPlayerKillWeapon();
                        }
                        if (damageTaker == currentPlayerTarg)
                        {
                            CheckOtherPlayerKillWeapon();
                        }
                        CheckIfDeathByTrap(damageDealer, damageTaker);

                        dmg = healthDict[damageTaker].heathClass.health;
                    }

                    // With a known dealer, the dealer's total grows, and the taker records the
                    // dealer as its last hitter for the next five seconds.
                    if (damageDealer != null)
                    {

                        if (damageAmount.ContainsKey(damageDealer))
                        {
                            DamageStruct damageStruct = damageAmount[damageDealer];
                            damageStruct.damageDealt += dmg;
                            damageAmount[damageDealer] = damageStruct;
                        }

                        if (damageAmount.ContainsKey(damageTaker))
                        {
                            // The first-blood sound is tied to the first hit with a known dealer
                            // on a tracked taker, whether or not that hit kills.
                            if (!firstBlood)
                            {
                                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.firstBlood);
                                firstBlood = true;
                            }
                            DamageStruct damageStruct = damageAmount[damageTaker];
                            damageStruct.lastPlayerHit = damageDealer;
                            
                            // Stopping the old timer means only the newest five-second window
                            // clears lastPlayerHit. Otherwise an older timer could clear a fresh
                            // hitter early.
                            if (damageStruct.lastHitRoutine != null)
                            {
                                StopCoroutine(damageStruct.lastHitRoutine);
                            }
                            damageStruct.lastHitRoutine = StartCoroutine(UpdateLastPlayerHit(damageTaker));
                            damageAmount[damageTaker] = damageStruct;
                        }
                    }
                    else
                    {
                        // Damage with no dealer, such as from the RPC with dealerID -2, is
                        // credited by DamageAmountWithoutDealer.
                        DamageAmountWithoutDealer(damageTaker, dmg);
                    }
                }
            }
        }

        /// <summary>
        /// Credits damage that has no dealer. If the taker was hit by someone in the last five
        /// seconds, that hitter gets all of it, and a kill counts as a trap kill. Otherwise it is
        /// split evenly over damageAmountKeys except the taker. For example, with three keys and 30
        /// damage, each of the other two gets 15.
        /// </summary>
        private void DamageAmountWithoutDealer(Target taker, float damage)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::DamageAmountWithoutDealer");
            Target shooter;
            if (damageAmount.ContainsKey(taker))
            {
                shooter = damageAmount[taker].lastPlayerHit;
            }
            else
            {
                shooter = null;
            }

            if (shooter != null)
            {
                if (damageAmount.ContainsKey(shooter))
                {
                    DamageStruct damageStruct = damageAmount[shooter];
                    damageStruct.damageDealt += damage;
                    damageAmount[shooter] = damageStruct;

                    // The damage passed in is already capped at the remaining health, so this is
                    // true only when the hit takes exactly the last of the taker's health.
                    if (healthDict[taker].heathClass.health - damage <= 0f)
                    {
                        KillWithTrap(taker);
                    }
                }
            }
            else
            {
                float dmg = damage / (damageAmountKeys.Count - 1);

                foreach (Target bot in damageAmountKeys)
                {
                    if (bot != taker)
                    {
                        DamageStruct damageStruct = damageAmount[bot];
                        damageStruct.damageDealt += dmg;
                        damageAmount[bot] = damageStruct;
                    }
                }
            }
        }
        
        /// <summary>
        /// Five seconds after the latest hit with a known dealer, the taker forgets its last
        /// hitter, so later damage with no dealer is shared out instead. WaitForSeconds uses scaled
        /// time.
        /// </summary>
        private IEnumerator UpdateLastPlayerHit(Target damageTaker)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::UpdateLastPlayerHit");
            yield return new WaitForSeconds(5f);

            if (damageAmount.ContainsKey(damageTaker))
            {
                DamageStruct damageStruct = damageAmount[damageTaker];
                damageStruct.lastPlayerHit = null;
                damageStruct.lastHitRoutine = null;
                damageAmount[damageTaker] = damageStruct;
            }
        }
        /// <summary>
        /// Counts the killedInAir stat when the local player dies with no dealer. Like the other
        /// stat checks here, it runs only when a CustomOffer instance exists and IsOneMoreChance is
        /// false.
        /// </summary>
        private void CheckIfDeathByTrap(Target shooter, Target prey)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::CheckIfDeathByTrap");
            if (CustomOffer.instance != null && !CustomOffer.instance.IsOneMoreChance())
            {
                if (currentPlayerTarg == null)
                {
                    currentPlayerTarg = Person.Player.LocalPlayerInstance.GetComponent<Target>();
                }
            
                if (shooter == null && prey != null)
                {
                    if (prey == currentPlayerTarg)
                    {
                        PlayFabStats.instance.IncrementLocalStat(StatName.killedInAir);
                    }
                }
            }
        }

        private void CheckLocalPlayerKillWeapon()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::CheckLocalPlayerKillWeapon");
            if (CustomOffer.instance != null && !CustomOffer.instance.IsOneMoreChance())
            {
                // The gun recorded is whatever gunRB the local player holds at the moment of the
                // kill, stored by its object name.
                GunPosition playerGun = currentPlayerTarg.GetComponent<GunPosition>();
                if (playerGun != null)
                {
                    if (playerGun.gunRB != null)
                    {
                        DailyQuestData.Instance.AddStatistic(DailyStatName.killWithGun, playerGun.gunRB.name);
                    }
                }
            }
        }
        
        private void CheckOtherPlayerKillWeapon()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::CheckOtherPlayerKillWeapon");
            if (CustomOffer.instance != null && !CustomOffer.instance.IsOneMoreChance())
            {
                // The killer's gun is taken from FindOtherTarget, which is the first registered
                // target other than the local player and not necessarily the target that dealt the
                // damage.
                GunPosition otherPlayerGun = FindOtherTarget().GetComponent<GunPosition>();

                if (otherPlayerGun != null)
                {
                    if (otherPlayerGun.gunRB != null)
                    {
                        DailyQuestData.Instance.AddStatistic(DailyStatName.killedByGun, otherPlayerGun.gunRB.name);
                    }
                }
            }
        }
        
        private void KillWithLowHp(Target shooter, Target prey)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::KillWithLowHp");
            if (CustomOffer.instance != null && !CustomOffer.instance.IsOneMoreChance())
            {
                if (shooter != null && prey != null)
                {
                    if (shooter == currentPlayerTarg)
                    {
                        // A kill by the local player counts as a low-HP kill when the player's own
                        // health is 10 or less at that moment.
                        if (GetCurrentPlayerHealth() <= 10)
                        {
                            DailyQuestData.Instance.AddStatistic(DailyStatName.killLowHp);
                        }
                    }
                }
            }
        }
        
        private void KillWithTrap(Target taker)
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::KillWithTrap");
            if (CustomOffer.instance != null && !CustomOffer.instance.IsOneMoreChance())
            {
                // Any trap kill of a target other than the local player counts toward
                // killWithTrap.
                if (taker != currentPlayerTarg)
                {
                    DailyQuestData.Instance.AddStatistic(DailyStatName.killWithTrap);
                }
            }
        }
        
        /// <summary>
        /// Returns the local player's total damage dealt, or -1 when the player has no damage
        /// entry. The player's Target is resolved on demand if it is not cached.
        /// </summary>
        public float GetCurrentPlayerDamage()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::GetCurrentPlayerDamage");
            if (currentPlayerTarg == null)
            {
                currentPlayerTarg = Person.Player.LocalPlayerInstance.GetComponent<Target>();
            }

            if (damageAmount.ContainsKey(currentPlayerTarg))
            {
                return damageAmount[currentPlayerTarg].damageDealt;
            }

            return -1f;
        }
        
        /// <summary>
        /// Returns the local player's current health, or -1 when the player is not in healthDict.
        /// </summary>
        public float GetCurrentPlayerHealth()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::GetCurrentPlayerHealth");
            if (currentPlayerTarg == null)
            {
                currentPlayerTarg = Person.Player.LocalPlayerInstance.GetComponent<Target>();
            }

            if (healthDict.ContainsKey(currentPlayerTarg))
            {
                return healthDict[currentPlayerTarg].heathClass.health;
            }

            return -1f;
        }
        
        /// <summary>
        /// Scores the round as damage dealt divided by (100 minus the local player's health, plus
        /// 25), times 65, with a floor of 30. For example, 150 damage with the player at 40 health
        /// gives 150 / 85 × 65, about 114.7, which rounds to 115. An unhurt player with 100 damage
        /// gets 100 / 25 × 65 = 260. Any scene whose name starts with "Tutorial" gets a fixed 520.
        /// </summary>
        internal int GetCurrentPoints()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::GetCurrentPoints");
            if (SceneManager.GetActiveScene().name.StartsWith("Tutorial"))
            {
                return 520;
            }
            
            var damageDone = GetCurrentPlayerDamage();
            // The variable named enemyHp holds how much health the local player has lost, not an
            // enemy's health.
            var enemyHp = 100 - GetCurrentPlayerHealth();
            
            var part1 = damageDone / (enemyHp + 25);
            var part2 = part1 * 65;
            if (part2 < 30)
            {
                return 30;
            }
            return Mathf.RoundToInt(part2);
        }
        
        internal Transform FindOtherTarget()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::FindOtherTarget");
            // Picks the first healthDict entry whose key is not the local player, in dictionary
            // enumeration order.
            return healthDict.FirstOrDefault(x => x.Key != currentPlayerTarg).Key.transform;
        }
        
        private void OnEnable()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::OnEnable");
            // The health listener is active only while this component is enabled, and it is paired
            // with the removal in OnDisable.
            Messenger<Target>.AddListener("updateHealthManager", UpdateHealth);
        }
        private void OnDisable()
        {
            AndroidModel.AdInjectLog("xxz   HealthDamageManager::OnDisable");

            Messenger<Target>.RemoveListener("updateHealthManager", UpdateHealth);
            // Label animations are cancelled on disable so no shake or colour callbacks keep
            // running on the rows.
            if (leftHealth.hpS!=null)
            {
                leftHealth.hpS.CancelAnimations();
            }

            for (int i = 0; i < rightHealths.Count; i++)
            {
                if (rightHealths[i].hpS!=null)
                {
                    rightHealths[i].hpS.CancelAnimations();
                }
            }

            
        }
    }
}
