/*
 * Fills a tower's upgrade panel from StaticDb for a tower id and its current upgrade level. The
 * repair price is always shown. If an upgrade record exists for the next level, the panel shows
 * the HP and damage gain, shows the price and enables the upgrade button. Otherwise it hides the
 * price panel and disables the button. Each level's stats are the tower's base values plus that
 * single level's record.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UI;
using StaticData;

public class towersetupupgrade : MonoBehaviour {

    public UnityEngine.UI.Text upgradeBonusFirst;
    public UnityEngine.UI.Text upgradeBonusSecond;
    public UnityEngine.UI.Text upgradePrice;
    public UnityEngine.UI.Text repairPrice;
    public GameObject pnlUpgradePrice;
    public GameObject pnlRevivePrice;

    StaticData.tower m_dbtowerData;

    ButtonContentAnimator m_upgradeBtn;

    public void Init(int dbID, int upgradeLevel) {

        m_dbtowerData = StaticDb.Instance.tower[dbID];

        // The button is looked up once, from the parent of upgradeBonusFirst, and then cached
        // across calls.
        if (m_upgradeBtn == null)
            m_upgradeBtn = upgradeBonusFirst.transform.parent.GetComponent<ButtonContentAnimator>();

        // When no record matches, FirstOrDefault yields a default pair whose Value is null, which
        // the check below treats as fully upgraded.
        var nextUpgrade = StaticDb.Instance.tower_upgrades.FirstOrDefault(t => t.Value.tower_id.Value.Equals(m_dbtowerData.id.Value) && t.Value.upgrade_level.Value == upgradeLevel + 1);

        repairPrice.text= m_dbtowerData.revive_price.Value.ToString();
        if (nextUpgrade.Value != null)
        {
            int price = nextUpgrade.Value.price.Value;
            int newHP = m_dbtowerData.hardness.Value+ nextUpgrade.Value.hardness.Value;
            int newDamage = m_dbtowerData.damage.Value + nextUpgrade.Value.damage.Value;
            int curHp = m_dbtowerData.hardness.Value;
            int curDamage = m_dbtowerData.damage.Value;
            // Gains compare against the current level's record: with base hardness 100, level 1
            // adding 20 and level 2 adding 50, upgradeLevel 1 shows +30. At level 0 the comparison
            // is against the base values.
            if (upgradeLevel > 0)
            {
                var currentUpgrade = StaticDb.Instance.tower_upgrades.FirstOrDefault(t => t.Value.tower_id.Value.Equals(m_dbtowerData.id.Value) && t.Value.upgrade_level.Value == upgradeLevel);
                curHp = m_dbtowerData.hardness.Value  + currentUpgrade.Value.hardness.Value;
                curDamage = m_dbtowerData.damage.Value + currentUpgrade.Value.damage.Value;
            }
            upgradeBonusFirst.text = "+" + (newHP - curHp).ToString();
            upgradeBonusSecond.text ="+" + (newDamage - curDamage).ToString();

            upgradePrice.text = price.ToString();
            pnlUpgradePrice.SetActive(true);
            m_upgradeBtn.interactable = true;
        }
        else
        {
            pnlUpgradePrice.SetActive(false);
            // Disabling the button along with hiding the price stops any further upgrade at the
            // last level.
            m_upgradeBtn.interactable = false;
        }
    }
}
