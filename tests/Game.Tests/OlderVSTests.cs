using UnityEngine;
using Xunit;

// Jobs of the older VS screens: the older mission preparation and the older VS battle.
public class OlderVSTests
{
	[Fact]
	public void ThePreparationSavesTheUnitDroppedInASlotAndStartsTheMissionsBattle()
	{
		GameWorld.NewSave();
		VSConfig.missionSelect = 2;
		VSWorldData.playerFleet.UnlockUnit("Human_Tank");
		long fuel = VSWorldData.playerInfo.fuel;
		GameWorld.Scene("VSMissionPrepareMain");
		var prepare = VSMissionPrepareMain.instance;
		var slot = prepare.panelFleetInfo.slotUnits0[1];
		var show = prepare.uiUnitSelect.panelUnitShow.buttonUnitShow;
		show.OnUnitChange("Human_Tank");   // the unit shown in the house, dragged onto the slot
		slot.OnDrop(new UnityEngine.EventSystems.PointerEventData(null) { pointerDrag = show.gameObject });
		Assert.Equal("Human_Tank", slot.slotItem.unitName);
		prepare.OnClickStart();
		EngineLoop.RunFor(3f);
		Assert.Equal("VSBattle", EngineLoop.ActiveScene);
		Assert.Equal(2, VSConfig.missionSelect);
		Assert.Equal(fuel - VSConst.battleFuelCost, VSWorldData.playerInfo.fuel);
		VSWorldData.Load();
		Assert.Equal("Human_Tank", VSWorldData.playerFleet.inUse[1]);
	}

	[Fact]
	public void TheOlderBattleBuildsTheUnitPickedForAWay()
	{
		GameWorld.NewSave();
		VSConfig.missionSelect = 1;
		GameWorld.Scene("VSBattleMain");
		var battle = VSBattleMain.instance;
		Assert.Empty(battle.chlUnits[0][1]);
		battle.ui.buttonPlayer0Ways[1].OnClick();
		battle.ui.buildPanlePlayer0.btnUnit[0].OnClick();
		EngineLoop.RunFor(1f);
		Assert.Empty(battle.chlUnits[0][1]);   // built in its build time, not at once
		EngineLoop.RunFor(4.2f);
		var unit = Assert.Single(battle.chlUnits[0][1]).unit;
		Assert.Equal(VSWorldData.playerFleet.inUse[0], unit.unitName);
		Assert.Equal(VSConst.battleVSmoveChannelPosX[1], unit.position.x);
		Assert.DoesNotContain(GameWorld.Errors, e => e.Contains("VSBattleUI"));   // its hp bars read this battle's bases
	}
}
