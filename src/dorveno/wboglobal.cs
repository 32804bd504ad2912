/*
 * Keeps the player's saved game state in one lazily created GameData object, reached through the
 * static GData property and stored as XML under the PlayerPrefs key "save". GData first asks
 * GameDataLoader to deserialize that string. When nothing is stored or parsing fails, it builds a
 * default profile that wipes PlayerPrefs and saves itself, and in every case it then stamps the
 * current format version. Purchases, grants and currency changes call Save at once, and currency
 * changes also raise Global.Instance.MoneyChangeEvent. Prices and unlock rules come from the
 * tables in StaticDb.Instance, and every GameData instance listens to scene loads and unloads to
 * send a LeaveScene analytics event with the time spent. A separate static helper keeps one local
 * notification pending at a time, cancelling the previous one by its stored id.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace dorveno {
    /// <summary>
    /// Unity component that holds the save data types; GData and StartLocalNotification are static,
    /// so they need no instance of the component.
    /// </summary>
    public class wboglobal : MonoBehaviour {
        /// <summary>
        /// A cost as an amount plus the currency it is paid in. The price lookups always return
        /// one, with count 0 in silver coins when nothing positive is found.
        /// </summary>
        public class Price {
            public int count;
            public ptype type;
            public Price(int _count, ptype pt) {
                count = _count;
                type = pt;
            }
        }

        /// <summary>
        /// Upgrade level of one tank, matched by dbid. increaseTankUpgrade creates entries at level
        /// 1, and getTankUpgrade returns 0 when no entry exists.
        /// </summary>
        [Serializable]
        public class TankUpgrade {
            public int dbid;
            public int upgradelevel = 1;
        }

        /// <summary>
        /// Per-dungeon record of waves sent and wins, matched by dbid. The set and increment
        /// methods below add a record only when none matches the id.
        /// </summary>
        [Serializable]
        public class WaveProgress {
            public int dbid;
            public int wavesended;
            public int wins;
        }

        /// <summary>
        /// Serializable player profile. XmlSerializer writes only its public fields, so sceneTimes
        /// and the static CODE_VERSION never reach the save string, and the public field names
        /// become the XML element names that loading matches against.
        /// </summary>
        [Serializable]
        public class GameData {
            /// <summary>
            /// Current save format number; PostConvertVersion copies it into m_version after each
            /// load.
            /// </summary>
            private static int CODE_VERSION = 1;

            /// <summary>
            /// Stored format number, compared against CODE_VERSION by PostConvertVersion. It keeps
            /// this initializer value of 1 when a save string omits it, because deserialization
            /// runs the constructor first.
            /// </summary>
            public int m_version = 1;

            public int m_sound;
	        public int m_AdditionalEnv;
	        public int m_ControlId;
            public int m_qualityLevel = 2;
            public bool isafirstenter = true;

            public DateTime saleEndDT;
            public int goldcube;
            public int silvercoin;
            public int energycoin;

            /// <summary>
            /// The parameterless IsPlayerHave, Give, TryBuy and price overloads act on
            /// selectedDBID, selectedDungeonDBID, selectedTowerDBID and selectedSeasonDBID instead
            /// of on an argument.
            /// </summary>
            public int selectedID;
            public int selectedDBID;
            /// <summary>
            /// These start at -1, while the current selections above start at 0.
            /// </summary>
            public int lastselectedDBID = -1;
            public int lastselectedID = -1;
            public int selectedDungeonID;
            public int selectedDungeonDBID;
            public int lastDungeonselectedDBID = -1;
            public int lastDungeonselectedID = -1;
            public int selectedTowerID;
            public int selectedTowerDBID;
            public int selectedSeasonDBID;
            public int wininarow;
            public DateTime firstentertime = new DateTime();

            /// <summary>
            /// Owned tank ids. The Give and TryBuy methods check membership first, so they never
            /// add an id twice.
            /// </summary>
            public List<int> avaliableTanksDBID = new List<int>();
            public List<TankUpgrade> tankUpgrades = new List<TankUpgrade>();

            public List<WaveProgress> dungeonProgress = new List<WaveProgress>();
            public List<int> avaliableDungeonsDBID = new List<int>();
            public List<int> avaliableTowersDBID = new List<int>();
            public List<int> avaliableSeasonsDBID = new List<int>();
            public List<int> stopblinkingSeasonsDBID = new List<int>();
            public List<int> notavailableSaleKITID = new List<int>();

            public int currentSale = -1;

            public bool isshowedrate;
            public int fbShare;

            public int achievedTankDBID = -1;
            public int enteredSeasonDBID = -1;

            public bool helpClickSetupTower;
            /// <summary>
            /// Tower ids in pack slots. The default profile creates six, and a negative value marks
            /// an empty slot. Slots are overwritten in place rather than added or removed, so
            /// positions stay stable.
            /// </summary>
            public List<int> activeTowerPack = new List<int>();

            /// <summary>
            /// new DateTime() is DateTime.MinValue, which is also the value clearData assigns here.
            /// </summary>
            public DateTime last_reward_geted = new DateTime();
            public int rewarded_day = 0;
            public List<int> getedRewardsID = new List<int>();

            public int rewarded_week = 1;

            public int expirience = 0;
            
            public List<int> givedExpReward = new List<int>();

            /// <summary>
            /// Time.time at which each non-dungeon scene was last loaded, read back on unload. It
            /// is private, so it is never saved.
            /// </summary>
            private Dictionary<string, float> sceneTimes = new Dictionary<string, float>();

            /// <summary>
            /// XmlSerializer needs this public parameterless constructor and runs it on every
            /// deserialize. Loaded profiles and default ones (through this()) therefore both
            /// subscribe to the scene events.
            /// </summary>
            public GameData() {
                SceneManager.sceneUnloaded += SceneManagerOnSceneUnloaded;
                SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
            }

            private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
                // Dictionary.Add throws on an existing key, so a reloaded scene's old start time
                // is removed first.
                if (sceneTimes.ContainsKey(scene.name))
                    sceneTimes.Remove(scene.name);
                // Scenes whose names start with "dungeon" are not timed, and the unload handler
                // skips them too.
                if (scene.name.StartsWith("dungeon"))
                    return;
                sceneTimes.Add(scene.name, Time.time);
            }

            private void SceneManagerOnSceneUnloaded(Scene scene) {
                if (scene.name.StartsWith("dungeon"))
                    return;
                // Without a recorded start, for example for a scene loaded before this object
                // subscribed, the time sent is Time.time since startup rather than time spent in
                // the scene.
                if (sceneTimes.ContainsKey(scene.name)) {
                    // The duration is rounded to one decimal. For example, a scene loaded at 12.34
                    // s and left at 47.9 s reports 35.6.
                    Debug.Log("LeaveScene analytics event! (" + scene.name + " : " + Math.Round(Time.time - sceneTimes[scene.name], 1) + " )");
                    Analytics.CustomEvent("LeaveScene", new Dictionary<string, object> {
                        {"name", scene.name},
                        {"time", Math.Round(Time.time - sceneTimes[scene.name], 1)}
                    });
                }
                else {
                    Debug.Log("LeaveScene analytics event! (" + scene.name + " : " + Math.Round(Time.time, 1) + " )");
                    Analytics.CustomEvent("LeaveScene", new Dictionary<string, object> {
                        {"name", scene.name},
                        {"time", Math.Round(Time.time, 1)}
                    });
                }
            }

            /// <summary>
            /// Builds the starting profile. It deletes any save.xml in persistentDataPath and every
            /// PlayerPrefs key, sets the starter values, and saves, so the new profile replaces
            /// whatever was stored.
            /// </summary>
            public GameData(bool bLoadDefault) : this() {
                File.Delete(Application.persistentDataPath + @"\save.xml");
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();

                goldcube = 10;
                silvercoin = 200;
                avaliableTanksDBID.Add(44);
                avaliableDungeonsDBID.Add(2);
                avaliableTowersDBID.Add(1);
                // Tower 1 takes the first of six pack slots. The other five hold -1, meaning
                // empty, for AddTowerToPack to fill.
                activeTowerPack.Add(1);
                activeTowerPack.Add(-1);
                activeTowerPack.Add(-1);
                activeTowerPack.Add(-1);
                activeTowerPack.Add(-1);
                activeTowerPack.Add(-1);
                wininarow = 0;
                isshowedrate = false;
                // Saving here means the "save" string exists again before GData hands this object
                // out.
                Save();
            }


            /// <summary>
            /// Runs after every GData creation. When the versions match it does nothing; otherwise
            /// it only stamps the current number and leaves the loaded field values as they are.
            /// </summary>
            public void PostConvertVersion() {
                if ( CODE_VERSION == m_version ) {
                    return;
                }

                // no more update
                m_version = CODE_VERSION;
            }

            /// <summary>
            /// Serializes the whole profile to XML and stores it under "save", the key LoadInstance
            /// reads. Any exception is logged and caught here, so callers are not told when saving
            /// fails.
            /// </summary>
            public void Save() {
                try {
                    XmlSerializer serializer = new XmlSerializer(typeof(GameData));

                    string data = string.Empty;
                    using (StringWriter writer = new StringWriter()) {
                        serializer.Serialize(writer, this);
                        data = writer.ToString();
                    }

                    PlayerPrefs.SetString("save", data);
                    PlayerPrefs.Save();
                }
                catch (Exception e) {
                    print("TRY CATCH ERROR: " + e.Message);
                }
            }

            /// <summary>
            /// Does the same reset of progress as GameData(true) but on the live instance:
            /// currencies, owned items, upgrades, dungeon progress, daily and experience rewards.
            /// Settings, selections, the sale and starter-kit fields keep their current values.
            /// </summary>
            public bool clearData() {
                // As in GameData(true), the file and every PlayerPrefs key are removed first,
                // including push.start, which StartLocalNotification reads.
                File.Delete(Application.persistentDataPath + @"\save.xml");
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();

                // Lists are cleared before the starter entries are re-added, so owned items match
                // a fresh profile: tank 44, dungeon 2, tower 1 and no seasons.
                avaliableTanksDBID.Clear();
                goldcube = 10;
                silvercoin = 200;
                avaliableTanksDBID.Add(44);
                dungeonProgress.Clear();
                avaliableSeasonsDBID.Clear();
                avaliableDungeonsDBID.Clear();
                avaliableDungeonsDBID.Add(2);
                avaliableTowersDBID.Clear();
                avaliableTowersDBID.Add(1);
                activeTowerPack.Clear();
                activeTowerPack.Add(1);
                activeTowerPack.Add(-1);
                activeTowerPack.Add(-1);
                activeTowerPack.Add(-1);
                activeTowerPack.Add(-1);
                activeTowerPack.Add(-1);
                wininarow = 0;
                isshowedrate = false;
                energycoin = 0;
                tankUpgrades.Clear();
                stopblinkingSeasonsDBID.Clear();
                achievedTankDBID = -1;
                enteredSeasonDBID = -1;
                last_reward_geted = new DateTime();
                rewarded_day = 0;
                getedRewardsID.Clear();
                rewarded_week = 1;
                expirience = 0;
                givedExpReward.Clear();
                Save();
                return true;
            }

            /// <summary>
            /// Logs owned tank ids joined by commas; for example, [44, 7] logs "Player tanks: 44,
            /// 7". The counter keeps the separator off the first id, and an empty list logs only
            /// the prefix.
            /// </summary>
            public void debugtanks() {
                string sindbids = string.Empty;
                int cntr = 0;
                foreach(int i in avaliableTanksDBID) {
                    if (cntr == 0)
                        sindbids += i;
                    else
                        sindbids += ", " + i;
                    cntr++;
                }
                Debug.Log("Player tanks: " + sindbids);
            }

            /// <summary>
            /// Puts an owned tower into the first empty (negative) slot. Nothing happens when the
            /// tower is not owned, is already in the pack, or every slot is taken, and it saves
            /// only when a slot changes.
            /// </summary>
            public void AddTowerToPack(int towerID) {
                if (!IsPlayerHaveTower(towerID))
                    return;
                if (activeTowerPack.Contains(towerID))
                    return;
                // The Count check skips the loop when no slot is free. For example, pack [1, 5,
                // -1, -1, -1, -1] with tower 8 becomes [1, 5, 8, -1, -1, -1].
                if (activeTowerPack.Count(t => t < 0) > 0) {
                    for (int i = 0; i < activeTowerPack.Count; i++) {
                        if (activeTowerPack[i] < 0) {
                            activeTowerPack[i] = towerID;
                            Save();
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// Empties the first slot holding towerID by writing -1 instead of removing it, so the
            /// pack keeps its length and the other towers keep their positions. It saves only when
            /// the tower was found.
            /// </summary>
            public void RemoveTowerFromPack(int towerID) {
                if (!activeTowerPack.Contains(towerID))
                    return;
                for (int i = 0; i < activeTowerPack.Count; i++) {
                    if (activeTowerPack[i] == towerID) {
                        activeTowerPack[i] = -1;
                        Save();
                        return;
                    }
                }
            }

            public bool IsInPack(int towerID) {
                return activeTowerPack.Contains(towerID);
            }

            /// <summary>
            /// The parameterless overloads test the current selection id and the others test the
            /// given id; all of them only check list membership.
            /// </summary>
            public bool IsPlayerHaveTank() {
                return avaliableTanksDBID.Contains(selectedDBID);
            }

            public bool IsPlayerHaveTank(int dbid) {
                return avaliableTanksDBID.Contains(dbid);
            }

            public bool IsPlayerHaveDungeon() {
                return avaliableDungeonsDBID.Contains(selectedDungeonDBID);
            }

            public bool IsPlayerHaveDungeon(int dbid) {
                return avaliableDungeonsDBID.Contains(dbid);
            }

            public bool IsPlayerHaveSeason() {
                return avaliableSeasonsDBID.Contains(selectedSeasonDBID);
            }

            public bool IsPlayerHaveSeason(int dbid) {
                return avaliableSeasonsDBID.Contains(dbid);
            }

            public bool IsPlayerHaveTower() {
                return avaliableTowersDBID.Contains(selectedTowerDBID);
            }

            public bool IsPlayerHaveTower(int dbid) {
                return avaliableTowersDBID.Contains(dbid);
            }

            /// <summary>
            /// Currency changes save first and then call MoneyChangeEvent when it has subscribers,
            /// so listeners run after the new balance is stored.
            /// </summary>
            public void AddGoldCubes(int gold) {
                goldcube += gold;
                Save();
                if (Global.Instance.MoneyChangeEvent != null)
                    Global.Instance.MoneyChangeEvent();
            }
            public void AddSilverCoins(int silver) {
                silvercoin += silver;
                Save();
                if (Global.Instance.MoneyChangeEvent != null)
                    Global.Instance.MoneyChangeEvent();
            }
            public void AddEnergyCoins(int energy) {
                energycoin += energy;
                Save();
                if (Global.Instance.MoneyChangeEvent != null)
                    Global.Instance.MoneyChangeEvent();
            }

            /// <summary>
            /// Subtracts without checking the balance. The TryBuy methods compare against
            /// cost.count before calling these.
            /// </summary>
            public void RemoveGoldCubes(int gold) {
                goldcube -= gold;
                Save();
                if (Global.Instance.MoneyChangeEvent != null)
                    Global.Instance.MoneyChangeEvent();
            }
            public void RemoveSilverCoins(int silver) {
                silvercoin -= silver;
                Save();
                if (Global.Instance.MoneyChangeEvent != null)
                    Global.Instance.MoneyChangeEvent();
            }
            public void RemoveEnergyCoins(int energy) {
                energycoin -= energy;
                Save();
                if (Global.Instance.MoneyChangeEvent != null)
                    Global.Instance.MoneyChangeEvent();
            }

            /// <summary>
            /// True when the balance covers count; an equal balance is enough.
            /// </summary>
            public bool isEnoughGoldCubes(int count) {
                return goldcube >= count;
            }
            public bool isEnoughSilverCoins(int count) {
                return silvercoin >= count;
            }
            public bool isEnoughEnergyCoins(int count) {
                return energycoin >= count;
            }

            /// <summary>
            /// Sets energy to 0 without saving or raising MoneyChangeEvent, so the change is stored
            /// only by a later Save.
            /// </summary>
            public void ClearEnergy() {
                energycoin = 0;
            }

            /// <summary>
            /// Grants an item for free. It returns false and changes nothing when the item is
            /// already owned, and true after adding and saving.
            /// </summary>
            public bool GiveTank() {
                if (IsPlayerHaveTank())
                    return false;
                avaliableTanksDBID.Add(selectedDBID);
                Save();
                return true;
            }

            public bool GiveTank(int dbid) {
                if (IsPlayerHaveTank(dbid))
                    return false;
                avaliableTanksDBID.Add(dbid);
                Save();
                return true;
            }

            public bool GiveDungeon() {
                if (IsPlayerHaveDungeon())
                    return false;
                avaliableDungeonsDBID.Add(selectedDungeonDBID);
                Save();
                return true;
            }

            public bool GiveDungeon(int dbid) {
                if (IsPlayerHaveDungeon(dbid))
                    return false;
                avaliableDungeonsDBID.Add(dbid);
                Save();
                return true;
            }

            public bool GiveSeason() {
                if (IsPlayerHaveSeason())
                    return false;
                avaliableSeasonsDBID.Add(selectedSeasonDBID);
                Save();
                return true;
            }

            public bool GiveSeason(int dbid) {
                if (IsPlayerHaveSeason(dbid))
                    return false;
                avaliableSeasonsDBID.Add(dbid);
                Save();
                return true;
            }

            /// <summary>
            /// Charges the selected tank's price in the currency GetTankPrice picked. It returns
            /// true without charging when the tank is already owned, and false with nothing changed
            /// when the balance is short. A price of 0 silver, which a missing id also yields,
            /// passes the check for any non-negative silver balance.
            /// </summary>
            public bool TryBuyTank() {
                if (IsPlayerHaveTank())
                    return true;
                Price cost = GetTankPrice();
                // Any price type other than GOLDCUBE is paid in silver coins.
                if (cost.type == ptype.GOLDCUBE) {
                    if (goldcube >= cost.count) {
                        // The id is added before the currency call, so that call's own Save and
                        // MoneyChangeEvent already see the tank as owned.
                        avaliableTanksDBID.Add(selectedDBID);
                        RemoveGoldCubes(cost.count);
                        Save();
                        return true;
                    }
                }
                else {
                    if (silvercoin >= cost.count) {
                        avaliableTanksDBID.Add(selectedDBID);
                        RemoveSilverCoins(cost.count);
                        Save();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Same flow as TryBuyTank, for the given tank id instead of the selection.
            /// </summary>
            public bool TryBuyTank(int dbid) {
                if (IsPlayerHaveTank(dbid))
                    return true;
                Price cost = GetTankPrice(dbid);
                if (cost.type == ptype.GOLDCUBE) {
                    if (goldcube >= cost.count) {
                        avaliableTanksDBID.Add(dbid);
                        RemoveGoldCubes(cost.count);
                        Save();
                        return true;
                    }
                } else {
                    if (silvercoin >= cost.count) {
                        avaliableTanksDBID.Add(dbid);
                        RemoveSilverCoins(cost.count);
                        Save();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Same flow as TryBuyTank, using selectedDungeonDBID and the dungeon table price.
            /// </summary>
            public bool TryBuyDungeon() {
                if (IsPlayerHaveDungeon())
                    return true;
                Price cost = GetDungeonPrice();
                if (cost.type == ptype.GOLDCUBE) {
                    if (goldcube >= cost.count) {
                        avaliableDungeonsDBID.Add(selectedDungeonDBID);
                        RemoveGoldCubes(cost.count);
                        Save();
                        return true;
                    }
                }
                else {
                    if (silvercoin >= cost.count) {
                        avaliableDungeonsDBID.Add(selectedDungeonDBID);
                        RemoveSilverCoins(cost.count);
                        Save();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Same flow, for the given dungeon id.
            /// </summary>
            public bool TryBuyDungeon(int dbid) {
                if (IsPlayerHaveDungeon(dbid))
                    return true;
                Price cost = GetDungeonPrice(dbid);
                if (cost.type == ptype.GOLDCUBE) {
                    if (goldcube >= cost.count) {
                        avaliableDungeonsDBID.Add(dbid);
                        RemoveGoldCubes(cost.count);
                        Save();
                        return true;
                    }
                } else {
                    if (silvercoin >= cost.count) {
                        avaliableDungeonsDBID.Add(dbid);
                        RemoveSilverCoins(cost.count);
                        Save();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Same flow, using selectedTowerDBID and the tower table price.
            /// </summary>
            public bool TryBuyTower() {
                if (IsPlayerHaveTower())
                    return true;
                Price cost = GetTowerPrice();
                if (cost.type == ptype.GOLDCUBE) {
                    if (goldcube >= cost.count) {
                        avaliableTowersDBID.Add(selectedTowerDBID);
                        RemoveGoldCubes(cost.count);
                        Save();
                        return true;
                    }
                }
                else {
                    if (silvercoin >= cost.count) {
                        avaliableTowersDBID.Add(selectedTowerDBID);
                        RemoveSilverCoins(cost.count);
                        Save();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Same flow, for the given tower id.
            /// </summary>
            public bool TryBuyTower(int dbid) {
                if (IsPlayerHaveTower(dbid))
                    return true;
                Price cost = GetTowerPrice(dbid);
                if (cost.type == ptype.GOLDCUBE) {
                    if (goldcube >= cost.count) {
                        avaliableTowersDBID.Add(dbid);
                        RemoveGoldCubes(cost.count);
                        Save();
                        return true;
                    }
                } else {
                    if (silvercoin >= cost.count) {
                        avaliableTowersDBID.Add(dbid);
                        RemoveSilverCoins(cost.count);
                        Save();
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Scans the vehicle table for the row whose id equals selectedDBID. A positive gold
            /// price wins over any silver price: gold 0 with silver 150 gives 150 SILVERCOIN, and
            /// gold 5 with silver 150 gives 5 GOLDCUBE.
            /// </summary>
            public Price GetTankPrice() {
                foreach (var veh in StaticDb.Instance.vehicle) {
                    if (veh.Value.id.Value == selectedDBID) {
                        if (veh.Value.price_goldcube.Value > 0) {
                            return new Price(veh.Value.price_goldcube.Value, ptype.GOLDCUBE);
                        }
                        if (veh.Value.price_silvercoin.Value > 0) {
                            return new Price(veh.Value.price_silvercoin.Value, ptype.SILVERCOIN);
                        }
                        // Neither price is positive, so the item is reported as free in silver.
                        return new Price(0, ptype.SILVERCOIN);
                    }
                }
                // A missing id also reports 0 silver, so callers cannot tell it apart from a free
                // item.
                return new Price(0, ptype.SILVERCOIN);
            }

            /// <summary>
            /// Same lookup as GetTankPrice, for the given id.
            /// </summary>
            public Price GetTankPrice(int dbid) {
                foreach (var veh in StaticDb.Instance.vehicle) {
                    if (veh.Value.id.Value == dbid) {
                        if (veh.Value.price_goldcube.Value > 0) {
                            return new Price(veh.Value.price_goldcube.Value, ptype.GOLDCUBE);
                        }
                        if (veh.Value.price_silvercoin.Value > 0) {
                            return new Price(veh.Value.price_silvercoin.Value, ptype.SILVERCOIN);
                        }
                        return new Price(0, ptype.SILVERCOIN);
                    }
                }
                return new Price(0, ptype.SILVERCOIN);
            }

            /// <summary>
            /// Same gold-before-silver rule, applied to the dungeon table and selectedDungeonDBID.
            /// </summary>
            public Price GetDungeonPrice() {
                foreach (var dungeon in StaticDb.Instance.dungeon) {
                    if (dungeon.Value.id.Value == selectedDungeonDBID) {
                        if (dungeon.Value.price_goldcube.Value > 0) {
                            return new Price(dungeon.Value.price_goldcube.Value, ptype.GOLDCUBE);
                        }
                        if (dungeon.Value.price_silvercoin.Value > 0) {
                            return new Price(dungeon.Value.price_silvercoin.Value, ptype.SILVERCOIN);
                        }
                        return new Price(0, ptype.SILVERCOIN);
                    }
                }
                return new Price(0, ptype.SILVERCOIN);
            }

            /// <summary>
            /// Same rule on the dungeon table for the given id.
            /// </summary>
            public Price GetDungeonPrice(int dbid) {
                foreach (var dungeon in StaticDb.Instance.dungeon) {
                    if (dungeon.Value.id.Value == dbid) {
                        if (dungeon.Value.price_goldcube.Value > 0) {
                            return new Price(dungeon.Value.price_goldcube.Value, ptype.GOLDCUBE);
                        }
                        if (dungeon.Value.price_silvercoin.Value > 0) {
                            return new Price(dungeon.Value.price_silvercoin.Value, ptype.SILVERCOIN);
                        }
                        return new Price(0, ptype.SILVERCOIN);
                    }
                }
                return new Price(0, ptype.SILVERCOIN);
            }

            /// <summary>
            /// Same rule on the tower table for selectedTowerDBID.
            /// </summary>
            public Price GetTowerPrice() {
                foreach (var tower in StaticDb.Instance.tower) {
                    if (tower.Value.id.Value == selectedTowerDBID) {
                        if (tower.Value.price_goldcube.Value > 0) {
                            return new Price(tower.Value.price_goldcube.Value, ptype.GOLDCUBE);
                        }
                        if (tower.Value.price_silvercoin.Value > 0) {
                            return new Price(tower.Value.price_silvercoin.Value, ptype.SILVERCOIN);
                        }
                        return new Price(0, ptype.SILVERCOIN);
                    }
                }
                return new Price(0, ptype.SILVERCOIN);
            }

            /// <summary>
            /// Same rule on the tower table for the given id.
            /// </summary>
            public Price GetTowerPrice(int dbid) {
                foreach (var tower in StaticDb.Instance.tower) {
                    if (tower.Value.id.Value == dbid) {
                        if (tower.Value.price_goldcube.Value > 0) {
                            return new Price(tower.Value.price_goldcube.Value, ptype.GOLDCUBE);
                        }
                        if (tower.Value.price_silvercoin.Value > 0) {
                            return new Price(tower.Value.price_silvercoin.Value, ptype.SILVERCOIN);
                        }
                        return new Price(0, ptype.SILVERCOIN);
                    }
                }
                return new Price(0, ptype.SILVERCOIN);
            }

            /// <summary>
            /// Changes an owned tank's level by inc, which may be negative; unowned tanks are
            /// ignored. It does not call Save.
            /// </summary>
            public void increaseTankUpgrade(int tankDBID, int inc = 1) { //или уменьшить
                if (!IsPlayerHaveTank(tankDBID)) { //if player have tank with this dbid
                    return;
                }
                foreach (var tu in tankUpgrades) {
                    if (tu.dbid == tankDBID) {
                        tu.upgradelevel = tu.upgradelevel + inc;
                        return;
                    }
                }
                // The first call for a tank creates its entry at level 1 without applying inc. For
                // example, two calls with inc 1 give level 1 and then level 2.
                tankUpgrades.Add(new TankUpgrade() { dbid = tankDBID, upgradelevel = 1 });
            }

            /// <summary>
            /// Returns 0 when the tank is not owned or has no entry; a stored entry returns its
            /// level, which starts at 1.
            /// </summary>
            public int getTankUpgrade(int tankDBID) {
                if (!IsPlayerHaveTank(tankDBID)) { //if player have tank with this dbid
                    return 0;
                }
                foreach (var tu in tankUpgrades) {
                    if (tu.dbid == tankDBID) {
                        return tu.upgradelevel;
                    }
                }
                return 0;
            }

            /// <summary>
            /// Overwrites wavesended, creating the record with 0 wins when it is missing. The
            /// progress and win setters here do not call Save.
            /// </summary>
            public void setDungeonProgress(int dungeonDBID, int progress) {
                foreach (var dp in dungeonProgress) {
                    if (dp.dbid == dungeonDBID) {
                        dp.wavesended = progress;
                        return;
                    }
                }
                dungeonProgress.Add(new WaveProgress() { dbid = dungeonDBID, wavesended = progress });
            }

            /// <summary>
            /// A dungeon without a record reports 0, the same as one with no waves sent.
            /// </summary>
            public int getDungeonProgress(int dungeonDBID) {
                foreach (var dp in dungeonProgress) {
                    if (dp.dbid == dungeonDBID) {
                        return dp.wavesended;
                    }
                }
                return 0;
            }

            /// <summary>
            /// Overwrites the win count, creating the record with 0 waves when it is missing.
            /// </summary>
            public void setDungeonWins(int dungeonDBID, int cwins) {
                foreach (var dp in dungeonProgress) {
                    if (dp.dbid == dungeonDBID) {
                        dp.wins = cwins;
                        return;
                    }
                }
                dungeonProgress.Add(new WaveProgress() { dbid = dungeonDBID, wins = cwins });
            }

            /// <summary>
            /// Adds one win and starts a new record at 1 when none exists. UnlockDungeons compares
            /// this count with the previous dungeon's wins_fornextunlock.
            /// </summary>
            public void incDungeonWins(int dungeonDBID) {
                foreach (var dp in dungeonProgress) {
                    if (dp.dbid == dungeonDBID) {
                        dp.wins = dp.wins + 1;
                        Debug.Log("Dungeon [" + dungeonDBID + "] wins = " + dp.wins);
                        return;
                    }
                }
                dungeonProgress.Add(new WaveProgress() { dbid = dungeonDBID, wins = 1 });
            }

            public int getDungeonWins(int dungeonDBID) {
                foreach (var dp in dungeonProgress) {
                    if (dp.dbid == dungeonDBID) {
                        return dp.wins;
                    }
                }
                return 0;
            }

            /// <summary>
            /// A season counts as finished when each of its dungeons with show_in_game above 0 has
            /// at least one win. For example, three shown dungeons with wins 2, 0 and 1 give false.
            /// </summary>
            public bool isSeasonFinish(int seasonDBID) {
                int totalshowed = 0;
                int totalfinished = 0;
                foreach(var dungeon in StaticDb.Instance.dungeon) {
                    if (dungeon.Value.season_id.Value != seasonDBID)
                        continue;
                    if (dungeon.Value.show_in_game.Value <= 0) //only showed dungeons
                        continue;
                    WaveProgress myprog = dungeonProgress.FirstOrDefault(prgrs => prgrs.dbid == dungeon.Value.id.Value);
                    if (myprog != null && myprog.wins > 0) {
                        totalfinished++;
                    }
                    totalshowed++;
                }
                // The totalshowed > 0 test keeps a season with no shown dungeons from counting as
                // finished.
                if (totalshowed > 0 && totalfinished == totalshowed)
                    return true;
                return false;
            }

            /// <summary>
            /// Grants every season with a negative prev_id, and each other season whose prev_id
            /// season is finished. GiveSeason saves on each grant, and the final Save runs even
            /// when nothing changed. One pass is enough because the rule reads dungeon wins, not
            /// whether the earlier season is owned.
            /// </summary>
            public void UnlockSeasons() {
                foreach (var season in StaticDb.Instance.seasons) {
                    if (season.Value.prev_id.Value >= 0) {
                        if(isSeasonFinish(season.Value.prev_id.Value)){
                            Debug.Log("Season [" + season.Value.prev_id.Value + "] finished. Unlock next [" + season.Value.id.Value + "].");
                            GiveSeason(season.Value.id.Value);
                        }
                    }
                    else {
                        GiveSeason(season.Value.id.Value);
                    }
                }
                Save();
            }

            /// <summary>
            /// Grants each dungeon whose predecessor allows it: no predecessor (negative prev_id),
            /// a hidden predecessor, a predecessor with wins_fornextunlock 0, or one whose win
            /// count reaches its positive wins_fornextunlock. For example, if the previous dungeon
            /// needs 3 wins, 2 wins unlock nothing and 3 wins unlock the next. A shown predecessor
            /// with a negative wins_fornextunlock grants nothing.
            /// </summary>
            public void UnlockDungeons() {
                foreach (var dungeon in StaticDb.Instance.dungeon) {
                    if (dungeon.Value.prev_id.Value >= 0) {
                        // The predecessor row is looked up by using prev_id as a key of the
                        // dungeon table.
                        if(StaticDb.Instance.dungeon[dungeon.Value.prev_id.Value].show_in_game.Value > 0) { //only previous shows dungeons
                            if (StaticDb.Instance.dungeon[dungeon.Value.prev_id.Value].wins_fornextunlock.Value > 0) { //если для открытия предыдущего подземелья нужно винов больше нуля
                                if(getDungeonWins(dungeon.Value.prev_id.Value) >= StaticDb.Instance.dungeon[dungeon.Value.prev_id.Value].wins_fornextunlock.Value) { //и у меня подземелья столько же или больше открыты
                                    GiveDungeon(dungeon.Value.id.Value); //то мы открываем следующий данж
                                }
                            }
                            else if (StaticDb.Instance.dungeon[dungeon.Value.prev_id.Value].wins_fornextunlock.Value == 0) {
                                GiveDungeon(dungeon.Value.id.Value);
                            }
                        }
                        else {
                            GiveDungeon(dungeon.Value.id.Value);
                        }
                    }
                    else {
                        GiveDungeon(dungeon.Value.id.Value);
                    }
                }
                Save();
            }

            /// <summary>
            /// Formats seconds as H:MM:SS when there is an hour part, otherwise as M:SS with the
            /// minutes unpadded. For example, 3725 gives "1:02:05", 600 gives "10:00" and 7 gives
            /// "0:07".
            /// </summary>
            public string Time2Str(int iTime) {
                int iSec = 0;
                int iMinutes = 0;
                int iHours = 0;
                int currentTime = iTime;

                if (currentTime >= 3600) {
                    iHours = currentTime / 3600;
                    currentTime -= iHours * 3600;
                }

                if (currentTime >= 60) {
                    iMinutes = currentTime / 60;
                    currentTime -= iMinutes * 60;
                }

                iSec = currentTime;

                string sTime = string.Empty;
                if (iHours > 0) {
                    sTime = iHours.ToString() + ":";
                }
                // Minutes get a leading zero only after an hour part.
                if (iMinutes < 10 && iHours > 0) {
                    sTime += "0" + iMinutes.ToString() + ":";
                } else {
                    sTime += iMinutes.ToString() + ":";
                }
                // Seconds under 10 are padded on both paths. This path returns early when a minute
                // or hour part exists, and the next check pads the rest, so non-negative input
                // always shows two second digits.
                if (iSec < 10) {
                    if (iMinutes > 0 || iHours > 0) {
                        sTime += "0" + iSec.ToString();
                        return sTime;
                    }
                }
                if (iSec < 10) {
                    sTime += "0" + iSec.ToString();
                } else {
                    sTime += iSec.ToString();
                }

                return sTime;
            }

            /// <summary>
            /// Returns 0 to 3 stars, scaled by the share of howendToAllStars reached and capped at
            /// the full share. Any non-zero share up to a third rounds up to 1 star. Higher shares
            /// round down, for example 5 of 9 gives 1.67, which becomes 1. A howendToAllStars of 0
            /// or less gives 0.
            /// </summary>
            public int getStarCount(int endCounter, int howendToAllStars) {
                if (endCounter == 0 || howendToAllStars <= 0)
                    return 0;
                float counter = endCounter;
                // Overshoot is capped, so 12 of 9 scores like 9 of 9 and gives 3 stars.
                if (counter > howendToAllStars)
                    counter = howendToAllStars;
                float res = (counter * 3f) / howendToAllStars;
                // For example, 2 of 9 gives 0.67, which is raised to 1 here, and 3 of 9 gives
                // exactly 1.
                if (res > 0f && res <= 1f)
                    return Mathf.CeilToInt(res);
                return Mathf.FloorToInt(res);
            }

            /// <summary>
            /// Draws from the global Unity RNG as it runs, so each call is a fresh chance. The hit
            /// window is percent wide inside 0 to 100, which gives roughly a percent/100 chance.
            /// </summary>
            public bool IsLucky(float percent) {
                // The window's centre is drawn so the whole window fits inside 0 to 100. With
                // percent 20, the centre falls between 10 and 90 and rnd must land within 10 of
                // it; with percent 100, the centre is 50 and any rnd hits.
                float wanted = UnityEngine.Random.Range(percent / 2f, 100f - percent / 2f);
                float rnd = UnityEngine.Random.Range(0f, 100f);
                return rnd >= wanted - percent / 2f && rnd <= wanted + percent / 2f;
            }
        }

        /// <summary>
        /// Reads the profile back from the "save" PlayerPrefs string. It returns null when the key
        /// is missing or empty, and also when deserializing throws, after logging the message.
        /// GData then replaces the result with a fresh default profile, which deletes the stored
        /// data.
        /// </summary>
        public class GameDataLoader {
            public static GameData LoadInstance() {
                try {
                    string sData = PlayerPrefs.GetString("save", string.Empty);
                    if (sData.Length > 0) {
                        XmlSerializer serializer = new XmlSerializer(typeof(GameData));
                        using (StringReader reader = new StringReader(sData)) {
                            return (GameData)serializer.Deserialize(reader);
                        }
                    }
                }
                catch (Exception e) {
                    MonoBehaviour.print("TRY CATCH ERROR: " + e.Message);
                }

                return null;
            }
        }

        /// <summary>
        /// The two currencies a Price can use. TryBuy pays GOLDCUBE from goldcube and the other
        /// value from silvercoin.
        /// </summary>
        public enum ptype {
           GOLDCUBE,
           SILVERCOIN
        }

        /// <summary>
        /// Created on the first GData read and reused afterwards; clearData resets this same object
        /// in place.
        /// </summary>
        private static GameData instance;
        /// <summary>
        /// The first access loads, falls back to defaults, and stamps the version. Later reads
        /// return the cached object without touching PlayerPrefs.
        /// </summary>
        public static GameData GData {
            get {
                if ( instance != null ) {
                    return instance;
                }

                instance = GameDataLoader.LoadInstance();

                if ( instance == null ) {
                    instance = new GameData( true );
                }

                instance.PostConvertVersion();

                return instance;
            }
        }

        /// <summary>
        /// Keeps one pending notification. It cancels the id stored under push.start, if any,
        /// schedules the new one after the given seconds, and stores its id for the next call. The
        /// return value is the id from the notification controller.
        /// </summary>
        public static int StartLocalNotification(string caption, string message, int seconds) {
            if (PlayerPrefs.HasKey("push.start")) {
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.CancelLocalNotification(PlayerPrefs.GetInt("push.start", 0));
            }
            int notificationId = SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(caption, message, seconds);
            PlayerPrefs.SetInt("push.start", notificationId);
            PlayerPrefs.Save();
            return notificationId;
        }
    }
}
