/*
 * Builds static bonus lists from the weapon records of the StaticDb instance. The BonusDb static
 * constructor runs on first use of the class and looks up each named weapon through
 * getByWeaponName. It fills m_bonuses in the listed order and puts the revive bonus, flagged for
 * automatic use, in m_fixedBonuses.
 */
using System;
using System.Collections.Generic;

namespace StaticData.Bonuses
{
    public class Bonus
    {
        public weapon m_recordWeapon = null;
        public bool m_bAutoUse = false;

        public Bonus() {}
    }

    public class BonusDb
    {
        public static List<Bonus> m_bonuses = new List<Bonus>();
        public static List<Bonus> m_fixedBonuses = new List<Bonus>();

        static BonusDb()
        { 
            // A name with no matching weapon adds a null entry.
            m_bonuses.Add(getByWeaponName("base"));
            m_bonuses.Add(getByWeaponName("shootgun"));
            m_bonuses.Add(getByWeaponName("sniper"));
            m_bonuses.Add(getByWeaponName("alt_add_speed"));
            m_bonuses.Add(getByWeaponName("alt_add_hp"));
            m_bonuses.Add(getByWeaponName("alt_shield"));
            m_bonuses.Add(getByWeaponName("alt_mine"));
            m_bonuses.Add(getByWeaponName("speed_gun"));
            m_bonuses.Add(getByWeaponName("alt_add_damage_mult"));

            Bonus reviveBonus = getByWeaponName("alt_revive_objects");
            reviveBonus.m_bAutoUse = true;
            m_fixedBonuses.Add(reviveBonus);
        }

        /// <summary>
        /// Scans the weapon records and compares each name case-sensitively. It wraps the first
        /// match in a new Bonus on every call, or returns null if none matches.
        /// </summary>
        public static Bonus getByWeaponName(string strWeapon)
        {
            foreach (KeyValuePair<long, weapon> kp in StaticDb.Instance.weapon)
            {
                if(kp.Value.name.Value.Equals(strWeapon))
                    return new Bonus() { m_recordWeapon = kp.Value };
            }
            return null;
        }
    }
}
