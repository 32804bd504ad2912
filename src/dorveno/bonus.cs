/*
 * A pickup point that shows one entry from m_types, either random or fixed by fixedBonusId, and
 * maps that entry's object name to a bonus record. A tank that touches the trigger and stands
 * within radius receives the record's weapon through TryPickUpWeapon. A successful pickup hides
 * the view, stores the pickup time and clears haveBonus. Update then generates a new bonus once
 * cooldown seconds have passed. Awake hides the view and generates a bonus at once only when
 * haveBonus starts true.
 */
using UnityEngine;
using dorveno;
using dorveno.bullets;
using System;
using LevelObjects;

namespace dorveno
{
    public class bonus : sceneobject
    {
        public int bonusId = 0;
        public bool haveBonus = false;
        public bool notmyBonus = false;
        public float cooldown = 0;
        public float radius = 0;
        public Transform m_view;
        public Transform[] m_types;

        StaticData.Bonuses.Bonus applyBonus;
        float m_fGenTime = 0;

        /// <summary>
        /// -1 means a random pick on each generation; any other value is used directly as the index
        /// into m_types.
        /// </summary>
        public int fixedBonusId = -1;

        protected override void Awake()
        {
            base.Awake();
            m_view.gameObject.SetActive(false);

            if (haveBonus)
            {
                GenRandomBonus();
            }
        }

        void Update()
        {
            // m_fGenTime holds the pickup time, so a pickup at 30 s with cooldown 10 regenerates
            // on the first frame after 40 s. Starting with haveBonus false, m_fGenTime is 0, so
            // the first bonus appears once Time.time passes cooldown.
            if (!haveBonus && (Time.time - m_fGenTime) > cooldown)
            {
                GenRandomBonus();
            }
        }



        void OnTriggerEnter(Collider col)
        {
            if (!haveBonus) return;

            tankobject tank = null;
            try
            {
                // Looks on the collider's own object first, then on its parent; an exception from
                // this lookup is logged and leaves tank null.
                tank = col.GetComponent<tankobject>() ?? col.transform.parent.GetComponent<tankobject>();
            }
            catch (Exception e)
            {
                print("TRY CATCH ERROR: " + e.Message);
            }
            if (tank == null) return;

            if (!TryPickUp(tank)) return;
        }

        public bool TryPickUp(sceneobject who)
        {
            if (!haveBonus) return false;


            // Distance is measured between transform positions, so a trigger contact alone does
            // not guarantee a pickup.
            float dist = (who.transform.position - transform.position).magnitude;
            if (dist > radius) return false;

            tankobject tank = who as tankobject;
            if (tank == null) return false;


            // If the tank refuses the weapon, the bonus stays visible and available.
            if(!tank.TryPickUpWeapon(applyBonus.m_recordWeapon.id.Value))
                return false;

            m_view.gameObject.SetActive(false);
            m_fGenTime = Time.time;
            haveBonus = false;

            return true;

        }

        private StaticData.Bonuses.Bonus getAppplyedBonusById(int id)
        {
            if (m_types[id] == null) return null;
            // The record is chosen by the view object's name, so renaming a child of m_types
            // changes the bonus; any unmatched name falls back to the "base" record.
            switch (m_types[id].name)
            {
                case "gun":
                        return StaticData.Bonuses.BonusDb.getByWeaponName("speed_gun");
                case "shootgun":
                        return StaticData.Bonuses.BonusDb.getByWeaponName("shootgun");
                case "sniper":
                        return StaticData.Bonuses.BonusDb.getByWeaponName("sniper");
                case "speed":
                        return StaticData.Bonuses.BonusDb.getByWeaponName("alt_add_speed");
                case "hp":
                        return StaticData.Bonuses.BonusDb.getByWeaponName("alt_add_hp");
                case "shield":
                        return StaticData.Bonuses.BonusDb.getByWeaponName("alt_shield");
                case "mine":
                        return StaticData.Bonuses.BonusDb.getByWeaponName("alt_mine");
                case "x2":
                        return StaticData.Bonuses.BonusDb.getByWeaponName("alt_add_damage_mult");
                default:
                        return StaticData.Bonuses.BonusDb.getByWeaponName("base");
            }
        }

        void GenRandomBonus()
        {
            if (fixedBonusId != -1)
                bonusId = fixedBonusId;
            else
             bonusId = UnityEngine.Random.Range(0, m_types.Length);
            foreach (var typeView in m_types)
                typeView.gameObject.SetActive(false);

            m_types[bonusId].gameObject.SetActive(true);

            applyBonus = getAppplyedBonusById(bonusId);

            m_view.gameObject.SetActive(true);
            haveBonus = true;
            m_fGenTime = 0;
        }
    }
}
