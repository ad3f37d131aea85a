/*
 * Spawns the player's towers for a mission and checks how many survive. OnStart parses the
 * parameters and builds one tower in channel 1, or one in each of channels 0 to 2. Each tower gets
 * a tower AI that is appended to side 0's channel list. QuestCompleteTest counts the towers that
 * still compare unequal to null.
 */
using UnityEngine;
using System.Collections.Generic;

class MEMyTower : MissionEvent
{
	bool onAllChl;
	string towerName;
	List<Unit> towerList = new List<Unit> ();

	public override void OnStart (VSMissionData.Mission mission, string paramStr)
	{
		// Field 0 is ignored, and fewer than three fields throws. For "a,b,no", one tower named b
		// goes in channel 1.
		var ss = paramStr.Split (',');
		towerName = ss [1];
		onAllChl = ss [2] == "yes";

		if (onAllChl) {
			towerList.Add (_CreateTower (0));
			towerList.Add (_CreateTower (1));
			towerList.Add (_CreateTower (2));
		} else {
			towerList.Add (_CreateTower (1));
		}
	}

	Unit _CreateTower (int chl)
	{
		var unit = UnitManager.CreateSimpleUnit (true, towerName, VSWorldData.playerFleet.baseInfo.level, VSWorldData.playerFleet.baseInfo.star, 1);
		unit.isSpecial = true;
		float posX = VSConst.battleVSmoveChannelPosX [chl];
		unit.transform.position = new Vector3 (posX, -500, 0);
		unit.transform.up = Vector3.up;

		VSUnitAI_Tower ai = unit.gameObject.AddComponent<VSUnitAI_Tower> ();
		ai.Init (0, chl);

		VS2BattleMain.instance.chlUnits [0] [chl].AddLast (ai);

		return unit;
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
			return count >= param;
		}
		return false;
	}

}
