/*
 * Each frame, draws the player-0 building's total build-point recovery speed as a bar of '|'
 * characters.
 */
using UnityEngine;
using UnityEngine.UI;

class VS2BattleBuildPointRecoverText : MonoBehaviour
{
    void Update()
    {
        float f0 = VS2BattleMain.instance.player0Building.recoverSpeed + VS2BattleMain.instance.player0Building.techSkillRecoverSpeedAdd;
        float f1 = VS2BattleMain.instance.player0Building.captureRecoverSpeedAdd + VS2BattleMain.instance.player0Building.buffRecoverSpeedAdd;
        // Sums the four speed terms and scales them so 2.5 gives 36 bars, e.g. 5.0 gives 72; the
        // cast truncates.
        int count = (int)((f0 + f1) / 2.5f * 36);

        string str = string.Empty;
        for(int i = 0; i < count; i ++)
        {
            str += '|';
        }

        GetComponent<Text>().text = str;
    }
}
