/*
 * Static fields shared program-wide for a pending battle and the current fleet, planet and hero
 * ids, which Init resets to 1.
 */
using UnityEngine;

public class GobalVar {
	public static MapUnitsData.MapUnit battleMapUnit;
	public static int battleLevelId;
	public static MapUnitsData.Type battleType;
	public static int battleFaction;
	public static SectorPosition playerEnterSector;

	public static ulong editFleetId;
	public static ulong curPlanetId;
	public static ulong playerHeroId;

	public static void Init() {
		editFleetId = 1;
		curPlanetId = 1;
		playerHeroId = 1;
	}
}
