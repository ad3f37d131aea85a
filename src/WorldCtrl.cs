using System.Collections.Generic;
using UnityEngine;

public class WorldCtrl {
    public WorldSectorCtrl[,] sectorCtrls = new WorldSectorCtrl[100, 80];

    public WorldCtrl() {
        for (int i = 0; i < 100; ++i) {
            for (int k = 0; k < 80; ++k) {
                sectorCtrls[i, k] = new WorldSectorCtrl();
            }
        }
    }

    // return 是否需要战斗，应该切换状态
    public bool OnUpdate() {
        bool shouldChangeState = false;
        foreach (var fleet in WorldData.fleets.Values) {
            fleet.fleetCtrl.OnUpdateAI();
        }
        foreach (var fleet in WorldData.fleets.Values) {
            fleet.fleetCtrl.OnUpdate();
        }
        for (int x = 0; x < 100; ++x) {
            for (int y = 0; y < 80; ++y) {
                sectorCtrls[x, y].curFleets.Clear();
            }
        }
        foreach (var fleet in WorldData.fleets.Values) {
            var sector = fleet.worldSector;
            sectorCtrls[sector.x, sector.y].curFleets.Add(fleet);
        }
        for (int x = 0; x < 100; ++x) {
            for (int y = 0; y < 80; ++y) {
                if (sectorCtrls[x, y].OnUpdate(x, y)) {
                    shouldChangeState = true;
                }
            }
        }
        return shouldChangeState;
    }
}

public class WorldSectorCtrl {
    public bool inBattle;
    public SectorPosition sector;
    public List<FleetData> curFleets = new List<FleetData>();
    public List<FleetData> lastFleets = new List<FleetData>();

    public void SimulateBattleUpdate() {
    }

    public bool OnUpdate(int x, int y) {
        bool shouldChangeState = false;
        if (curFleets.Count > 0) {
            Dictionary<int, int> factionValues = new Dictionary<int, int>();
            foreach (var fleet in curFleets) {
                if (factionValues.ContainsKey(fleet.faction)) {
                    factionValues[fleet.faction]++;
                } else {
                    factionValues.Add(fleet.faction, 1);
                }
            }
            if (factionValues.Count > 1) {
                inBattle = true;
                if (_IsPlayerIn()) {
                    shouldChangeState = true;
                } else {
                    SimulateBattleUpdate();
                }
            } else {
                inBattle = false;
            }
        }
        return shouldChangeState;
    }

    // 是否有玩家的舰队在扇区内
    private bool _IsPlayerIn() {
        bool inPlayerFleet = false;
        foreach (var fleet in curFleets) {
            if (fleet.commanderHeroId == GobalVar.playerHeroId) {
                inPlayerFleet = true;
                break;
            }
        }
        return inPlayerFleet;
    }

    // 是否在扇区内部发生了冲突
    private bool _IsInSectorInnerRegion(FleetData fleet) {
        var sectorPos = SectorPosition.Get(fleet.worldPosition);
        Bounds bound = new Bounds(sectorPos.center, new Vector2(400f, 400f));
        return bound.Contains(fleet.worldPosition);
    }
}
