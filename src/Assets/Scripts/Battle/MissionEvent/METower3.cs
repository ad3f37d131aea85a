/*
 * Spawns three enemy towers per channel for a mission and reports how many have been destroyed.
 * OnStart reads the tower name and the channel flag. It calls _CreateTower for channel 1 alone or
 * for channels 0 to 2, giving three or nine towers. Each tower uses the mission's level, star and
 * faction, faces down, and registers its tower AI in side 1's channel list.
 */
using UnityEngine;
using System.Collections.Generic;

class METower3 : MissionEvent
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
			_CreateTower (0, mission);
			_CreateTower (1, mission);
			_CreateTower (2, mission);
		} else {
			_CreateTower (1, mission);
		}
	}

	/// <summary>
	/// Stacks the three towers at y 1000, 550 and 100 in the same channel; all three are added to
	/// towerList so the kill test covers them.
	/// </summary>
	void _CreateTower (int chl, VSMissionData.Mission mission)
	{
		var unit = UnitManager.CreateSimpleUnit (false, towerName, mission.level, mission.star, mission.faction);
		unit.isSpecial = true;
		float posX = VSConst.battleVSmoveChannelPosX [chl];
		unit.transform.position = new Vector3 (posX, 1000, 0);
		unit.transform.up = -Vector3.up;

		VSUnitAI_Tower ai = unit.gameObject.AddComponent<VSUnitAI_Tower> ();
		ai.Init (1, chl);

		VS2BattleMain.instance.chlUnits [1] [chl].AddLast (ai);

		towerList.Add (unit);

		var unit2 = UnitManager.CreateSimpleUnit (false, towerName, mission.level, mission.star, mission.faction);
		unit2.isSpecial = true;
		float posX2 = VSConst.battleVSmoveChannelPosX [chl];
		unit2.transform.position = new Vector3 (posX2, 550, 0);
		unit2.transform.up = -Vector3.up;

		VSUnitAI_Tower ai2 = unit2.gameObject.AddComponent<VSUnitAI_Tower> ();
		ai2.Init (1, chl);

		VS2BattleMain.instance.chlUnits [1] [chl].AddLast (ai2);
		towerList.Add (unit2);

		var unit3 = UnitManager.CreateSimpleUnit (false, towerName, mission.level, mission.star, mission.faction);
		unit3.isSpecial = true;
		float posX3 = VSConst.battleVSmoveChannelPosX [chl];
		unit3.transform.position = new Vector3 (posX3, 100, 0);
		unit3.transform.up = -Vector3.up;

		VSUnitAI_Tower ai3 = unit3.gameObject.AddComponent<VSUnitAI_Tower> ();
		ai3.Init (1, chl);

		VS2BattleMain.instance.chlUnits [1] [chl].AddLast (ai3);
		towerList.Add (unit3);
	}

	public override void OnUpdate ()
	{
	}

	public override bool QuestCompleteTest (QuestType questType, int param)
	{
		if (questType == QuestType.EnemyTowerKill) {
			int killCount = 0;
			foreach (var unit in towerList) {
				if (unit == null) {
					killCount++;
				}
			}
			// With nine towers and a param of 9, every tower must be gone, since null entries are
			// what count as kills.
			return killCount >= param;
		}
		return false;
	}

}
