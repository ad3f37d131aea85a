/*
 * Spawns two player towers per channel and checks how many survive. OnStart parses the tower name
 * and the channel flag. It then calls _CreateTower for channel 1 alone, or for each of channels 0
 * to 2, always with faction 1. Every tower registers its tower AI in side 0's channel list and is
 * kept in towerList for QuestCompleteTest.
 */
using UnityEngine;
using System.Collections.Generic;

class MEMyTower2 : MissionEvent
{
	bool onAllChl;
	string towerName;
	List<Unit> towerList = new List<Unit> ();

	public override void OnStart (VSMissionData.Mission mission, string paramStr)
	{
		var tmpArr = paramStr.Split (',');
		towerName = tmpArr [1];
		onAllChl = tmpArr [2] == "yes";

		if (onAllChl) {
			_CreateTower (0, 1);
			_CreateTower (1, 1);
			_CreateTower (2, 1);
		} else {
			_CreateTower (1, 1);
		}
	}

	/// <summary>
	/// Builds a pair in channel chl at y -1000 and y -400, both using the player fleet's level and
	/// star, so the all-channel case yields six towers.
	/// </summary>
	void _CreateTower (int chl, int faction)
	{
		var unit = UnitManager.CreateSimpleUnit (true, towerName, VSWorldData.playerFleet.baseInfo.level, VSWorldData.playerFleet.baseInfo.star, faction);
		unit.isSpecial = true;
		float posX = VSConst.battleVSmoveChannelPosX [chl];
		unit.transform.position = new Vector3 (posX, -1000, 0);
		unit.transform.up = Vector3.up;

		VSUnitAI_Tower ai = unit.gameObject.AddComponent<VSUnitAI_Tower> ();
		ai.Init (0, chl);

		VS2BattleMain.instance.chlUnits [0] [chl].AddLast (ai);

		towerList.Add (unit);
		var unit2 = UnitManager.CreateSimpleUnit (true, towerName, VSWorldData.playerFleet.baseInfo.level, VSWorldData.playerFleet.baseInfo.star, faction);
		unit2.isSpecial = true;
		float posX2 = VSConst.battleVSmoveChannelPosX [chl];
		unit2.transform.position = new Vector3 (posX2, -400, 0);
		unit2.transform.up = Vector3.up;

		VSUnitAI_Tower ai2 = unit2.gameObject.AddComponent<VSUnitAI_Tower> ();
		ai2.Init (0, chl);

		VS2BattleMain.instance.chlUnits [0] [chl].AddLast (ai2);
		towerList.Add (unit2);
	}

	public override void OnUpdate ()
	{
	}

	public override bool QuestCompleteTest (QuestType questType, int param)
	{
		if (questType == QuestType.TowerLive) {
			int count = 0;
			foreach (var unit in towerList) {
				if (unit != null) {
					count++;
				}
			}
			// With six towers and two destroyed, count is 4, so a param of 4 passes.
			return count >= param;
		}
		return false;
	}

}
