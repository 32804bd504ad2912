/*
 * Fills the stat bars for the selected tower. Update polls the selected id, and only when it
 * changes and exists in StaticDb does it set each fill to the stat divided by 100 and write the
 * value. For hardness and damage, a saved upgrade level above zero adds an overlay bar and yellow
 * bonus text.
 */
using UnityEngine;
using UnityEngine.UI;

public class tower_params : MonoBehaviour {

	public Image rpHpFill;
    public Image rpHpUpgrade;
	public Text  rpHpValue;
	
	public Image rpAttackRadiusFill;
	public Text  rpAttackRadiusValue;
	
	public Image rpAttackSpeedFill;
	public Text  rpAttackSpeedValue;
	
	public Image rpDamageFill;
    public Image rpDamageUpgrade;
	public Text  rpDamageValue;

	/// <summary>
	/// Starts at -1 to force the first refresh, unless the selection is -1.
	/// </summary>
	int 		lastselDBID = -1;

	// Update is called once per frame
	void Update () {
		if (dorveno.wboglobal.GData.selectedTowerDBID!=lastselDBID)
		{
			lastselDBID = dorveno.wboglobal.GData.selectedTowerDBID;
			// lastselDBID is already updated for an unknown id, so the bars keep their previous
			// values until the selection changes again.
			if (!StaticDb.Instance.tower.ContainsKey(lastselDBID))
				return;
			int lvl = dorveno.wboglobal.GData.getTankUpgrade(lastselDBID);

			rpHpFill.fillAmount = (((StaticDb.Instance.tower[lastselDBID].hardness.Value/(float)(100))));
            if (lvl>0)
            {
                // Each upgrade level adds 2 percent to the overlay, for example a fill of 0.5 at
                // level 3 gives 0.56.
                rpHpUpgrade.fillAmount = rpHpFill.fillAmount + ((lvl*2)/(float)(100));
            }
            else
            {
                rpHpUpgrade.fillAmount = rpHpFill.fillAmount;
            }
			if (lvl>0)
				rpHpValue.text = StaticDb.Instance.tower[lastselDBID].hardness.Value.ToString() +" <color=yellow>+ "+lvl.ToString()+"</color>";
			else
				rpHpValue.text = StaticDb.Instance.tower[lastselDBID].hardness.Value.ToString();
				
			rpAttackRadiusFill.fillAmount = (((StaticDb.Instance.tower[lastselDBID].attackradius.Value/(float)(100))));
            rpAttackRadiusValue.text = StaticDb.Instance.tower[lastselDBID].attackradius.Value.ToString();
				
			rpAttackSpeedFill.fillAmount = (((StaticDb.Instance.tower[lastselDBID].attackspeed.Value/(float)(100))));
            rpAttackSpeedValue.text = StaticDb.Instance.tower[lastselDBID].attackspeed.Value.ToString();
				
			rpDamageFill.fillAmount = (((StaticDb.Instance.tower[lastselDBID].damage.Value/(float)(100))));
            if (lvl>0)
            {
                // Uses the same 2 percent per level as the HP overlay.
                rpDamageUpgrade.fillAmount = rpDamageFill.fillAmount + ((lvl*2)/(float)(100));
            }
            else
            {
                rpDamageUpgrade.fillAmount = rpDamageFill.fillAmount;
            }
			if (lvl>0)
				rpDamageValue.text = StaticDb.Instance.tower[lastselDBID].damage.Value.ToString()+" <color=yellow>+ "+lvl.ToString()+"</color>";
			else
				rpDamageValue.text = StaticDb.Instance.tower[lastselDBID].damage.Value.ToString();
		}
	}
}
