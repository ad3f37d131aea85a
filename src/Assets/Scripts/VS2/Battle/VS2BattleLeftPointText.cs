/*
 * Shows the player-0 building's point count as text each frame once that building exists.
 */
using UnityEngine;
using UnityEngine.UI;

class VS2BattleLeftPointText : MonoBehaviour
{
    bool start;

    void Update()
    {
        if (VS2BattleMain.instance.player0Building != null)
        {
            GetComponent<Text>().text =  VS2BattleMain.instance.player0Building.point.ToString();
        }
    }
}
