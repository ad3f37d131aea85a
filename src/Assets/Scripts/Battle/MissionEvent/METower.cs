/*
 * Spawns enemy towers for a mission and reports how many have been destroyed. OnStart builds one
 * tower in channel 1, or one per channel 0 to 2, using the mission's level, star and faction. Each
 * tower faces down at y 400, and its tower AI joins side 1's channel list.
 */
using UnityEngine;
using System.Collections.Generic;

class METower : MissionEvent
{
	bool onAllChl;
	string towerName;
	List<Unit> towerList = new List<Unit> ();

	public override void OnStart (VSMissionData.Mission mission, string paramStr)
	{
		var ss = paramStr.Split (',');
		towerName = ss [1];
		onAllChl = ss [2] == "yes";

		if (onAllChl) {
			towerList.Add (_CreateTower (0, mission));
			towerList.Add (_CreateTower (1, mission));
			towerList.Add (_CreateTower (2, mission));
		} else {
			towerList.Add (_CreateTower (1, mission));
		}
	}

	Unit _CreateTower (int chl, VSMissionData.Mission mission)
	{
		var unit = UnitManager.CreateSimpleUnit (false, towerName, mission.level, mission.star, mission.faction);
		unit.isSpecial = true;
		float posX = VSConst.battleVSmoveChannelPosX [chl];
		unit.transform.position = new Vector3 (posX, 400, 0);
		unit.transform.up = -Vector3.up;

		VSUnitAI_Tower ai = unit.gameObject.AddComponent<VSUnitAI_Tower> ();
		ai.Init (1, chl);

		VS2BattleMain.instance.chlUnits [1] [chl].AddLast (ai);

		return unit;
	}

	public override void OnUpdate ()
	{
	}

	public override bool QuestCompleteTest (QuestType questType, int param)
	{
		// Destroyed towers are counted as null entries; three towers with two gone give a
		// killCount of 2.
		if (questType == QuestType.EnemyTowerKill) {
			int killCount = 0;
			foreach (var unit in towerList) {
				if (unit == null) {
					killCount++;
				}
			}
			return killCount >= param;
		}
		return false;
	}

}
