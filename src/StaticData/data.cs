/*
 * Holds static game tables as public fields of a partial class, one dictionary per record type
 * keyed by a long id, plus a list of bot name strings; each collection is created empty along with
 * every Data instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;

namespace StaticData
{
    public partial class Data
    {
        /// <summary>
        /// Each dictionary maps a long id to one record of the matching type; Add throws on an id
        /// already present, while the indexer overwrites it.
        /// </summary>
        public Dictionary<long, bullet> bullet = new Dictionary<long, bullet>();
        public Dictionary<long, bullet_type> bullet_type = new Dictionary<long, bullet_type>();
        public Dictionary<long, daily_reward> daily_reward = new Dictionary<long, daily_reward>();
        public Dictionary<long, dungeon> dungeon = new Dictionary<long, dungeon>();
        public Dictionary<long, exprating_reward> exprating_reward = new Dictionary<long, exprating_reward>();
        public Dictionary<long, interactor> interactor = new Dictionary<long, interactor>();
        public Dictionary<long, prices> prices = new Dictionary<long, prices>();
        public Dictionary<long, seasons> seasons = new Dictionary<long, seasons>();
        public Dictionary<long, text> text = new Dictionary<long, text>();
        /// <summary>
        /// Unlike the other tables, botNames has no id key, so duplicates are kept and entries are
        /// reached by position.
        /// </summary>
        public List<string> botNames = new List<string>();
        public Dictionary<long, tower> tower = new Dictionary<long, tower>();
        public Dictionary<long, tower_upgrades> tower_upgrades = new Dictionary<long, tower_upgrades>();
        public Dictionary<long, vehicle> vehicle = new Dictionary<long, vehicle>();
        public Dictionary<long, waves> waves = new Dictionary<long, waves>();
        public Dictionary<long, weapon> weapon = new Dictionary<long, weapon>();
        public Dictionary<long, weapon_type> weapon_type = new Dictionary<long, weapon_type>();
    }
}
