/*
 * Draws the building's total skill recovery speed as a row of '|' characters, rebuilt every frame.
 */
using UnityEngine;
using UnityEngine.UI;

class VS2BattleSkillPointRecoverText : MonoBehaviour
{
	private void Update()
	{
		float fSkillRecoverSpeed = VS2BattleMain.instance.player0Building.skillRecoverSpeed + VS2BattleMain.instance.player0Building.techSkillRecoverSpeedAdd;
		float fSkillRecoverSpeedAdd = VS2BattleMain.instance.player0Building.captureSkillRecoverSpeedAdd + VS2BattleMain.instance.player0Building.buffSkillRecoverSpeedAdd;

		// The total speed is scaled by 36 and truncated: 0.5 gives 18 bars.
		int count = (int)((fSkillRecoverSpeed + fSkillRecoverSpeedAdd) / 1 * 36);
		string text = string.Empty;
		for (int i = 0; i < count; i++)
		{
			text += "|";
		}
		GetComponent<Text>().text = text;
	}
}
