/*
 * Holds the active save's game state in static fields and manages the save folders on disk.
 * RandomPlanets starts a new save: it sets curSaveName, creates the save folder with a Planet
 * subfolder, and fills planets with up to 16 neutral planets spread over a 50 by 40 sector grid.
 * InitMapUnit builds the starting map unit list. Save writes every faction, planet and data
 * object, but only once a save name is set. Delete removes a save folder, and when that save is
 * the active one it also clears the in-memory state.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
    /// <summary>
    /// unitHouse, playerInfo and mapUnits start null. InitMapUnit sets mapUnits, and the other two
    /// must be assigned before Save runs with a save name, because Save calls Save on each of them.
    /// </summary>
    public static UnitHouseData unitHouse;
    public static PlayerInfoData playerInfo;
    public static MapUnitsData mapUnits;
    /// <summary>
    /// Only RandomPlanets sets this and only Delete resets it to empty. Save does nothing while it
    /// is null or empty.
    /// </summary>
    public static string curSaveName
    {
        get;
        private set;
    }
    public static CustomUnitData customUnits = new CustomUnitData();
    public static Dictionary<int, FactionData> factions = new Dictionary<int, FactionData>();
    public static Dictionary<int, PlanetData> planets = new Dictionary<int, PlanetData>();
    public static WarehouseData warehouse = new WarehouseData();

    public static void Load(string saveName)
    {
        return;
    }

    public static void Clear()
    {
        unitHouse = null;
        playerInfo = null;
        mapUnits = null;
        warehouse = null;
        // The dictionaries are emptied in place rather than replaced, so code that holds a
        // reference to factions or planets still sees the same objects, now empty.
        factions.Clear();
        planets.Clear();
    }

    public static void Delete(string saveName)
    {
        // Deleting the active save also drops its in-memory state. Emptying curSaveName makes
        // later Save calls return early, so they never reach the fields that Clear set to null.
        if (curSaveName == saveName)
        {
            Clear();
            curSaveName = string.Empty;            
        }

        string savePath = Common.GetDataPath() + "/" + saveName;
        if (Directory.Exists(savePath))
        {
            // The recursive delete removes the whole save folder, including subfolders such as
            // Planet.
            Directory.Delete(savePath, true);
        }
    }

    public static void Save()
    {
        if (curSaveName == null ||
            curSaveName == string.Empty)
        {
            return;
        }

        foreach (FactionData factionData in factions.Values)
        {
            factionData.Save();
        }

        foreach (PlanetData planetData in planets.Values)
        {
            planetData.Save();
        }
        unitHouse.Save();
        playerInfo.Save();
        mapUnits.Save();
        warehouse.Save();
    }

    public static void InitMapUnit()
    {
        mapUnits = new MapUnitsData();

        //create player
        var p = new MapUnitsData.MapUnit();
        p.type = MapUnitsData.Type.Player;
        // Positions are the centers of grid sectors. The player starts at sector (20, 15) and the
        // single level unit at (8, 8).
        p.position = new SectorPosition(20, 15).center;
        p.angle = 0;
        p.faction = (int)Common.ReservedFactionID.PLAYER;
        mapUnits.mapUnitList.Add(p);

        //create enemy
        var e = new MapUnitsData.MapUnit();
        e.type = MapUnitsData.Type.Level;
        e.position = new SectorPosition(8, 8).center;
        e.angle = 0;
        e.levelId = (int)Common.ReservedLevelID.BASE_RESCUE;
        e.faction = (int)Common.ReservedFactionID.FRIEND_ENEMY;
        e.unitName = "Red-Heavy-Transport";
        mapUnits.mapUnitList.Add(e);


        //create pirates
        for (int i = 0; i < 5; i++)
        {
            var l = new MapUnitsData.MapUnit();
            l.type = MapUnitsData.Type.Pirate;
            // Integer Random.Range excludes its upper bound, so pirate sectors fall in x 0 to 50
            // and y 0 to 40. Several pirates can land on the same sector.
            l.position = new SectorPosition(UnityEngine.Random.Range(0, 51), UnityEngine.Random.Range(0, 41)).center;
            l.angle = 0;
            l.faction = (int)Common.ReservedFactionID.PIRATE;
            l.unitName = "Red-Heavy-Transport";
            mapUnits.mapUnitList.Add(l);
        }

    }

    public static void RandomPlanets(String saveName)
    {
        curSaveName = saveName;
        string savePath = Common.GetDataPath() + "/" + saveName;
        Directory.CreateDirectory(savePath + "/Planet");

        var sprites = Resources.LoadAll<Texture>("Planet/Image");
        System.Int32 spriteCount = sprites.Length;

        System.Int32 planetNum = 16;
        // Occupancy grid over the 50 by 40 sector map. A cell marked true may not hold a new
        // planet center.
        bool[,] boolArray = new bool[50, 40];
        for (System.Int32 i = 0; i < 50; i++)
        {
            for (System.Int32 j = 0; j < 40; j++)
            {
                boolArray[i, j] = false;
            }
        }

        for (int i = 0; i < planetNum; i++)
        {
            int x;
            int y;
            int tryNum = 0;

            while (true)
            {
                x = UnityEngine.Random.Range(0, 50);
                y = UnityEngine.Random.Range(0, 40);
                if (boolArray[x, y] == false)
                {
                    break;
                }
                tryNum++;
                // After 1001 failed draws for one planet, the method returns. The planets already
                // added stay, and the remaining ones are never created.
                if (tryNum > 1000)
                {
                    return;
                }
            }

            for (System.Int32 k = Mathf.Max(x - 2, 0); k <= Mathf.Min(49, x + 2); k++)
            {
                for (System.Int32 l = Mathf.Max(y - 2, 0); l <= Mathf.Min(39, y + 2); l++)
                {
                    // Marks every cell within Manhattan distance 2 of the new center, clipped to
                    // the grid, so later centers are at least 3 steps away. For example, a planet
                    // at (0, 0) blocks (0,0), (1,0), (2,0), (0,1), (1,1) and (0,2).
                    if ((Mathf.Abs(k - x) + Mathf.Abs(l - y)) <= 2)
                    {
                        boolArray[k, l] = true;                        
                    }
                }
            }

            PlanetData p = new PlanetData();
            p.faction = (int)Common.ReservedFactionID.NEUTRAL;
            p.planetId = i + 1;
            p.name = "Planet" + (i + 1);
            // Integer Range with max spriteCount+1 picks an image number from 1 to spriteCount,
            // which is stored as text.
            p.image = UnityEngine.Random.Range(1, spriteCount+1).ToString();
            p.sector = new SectorPosition(x, y);
            p.size = 1;
            // Keys run from 1 to 16. Dictionary.Add throws if planets already holds one of them,
            // so planets must be empty before this runs, for example after Clear.
            planets.Add(i + 1, p);
        }

    }

}
