using System.IO;
using System.Xml;

// 旧界面的新游戏: nothing in the first commit makes the older screens' data. On a save without it: the player's unit 0
// from Player's current unit, PlayerData's planets, map units, player info and unit house, and the world of WorldData
// (those planets, and the fleets of WorldMapMain.RandomCreate). What is saved (unit 0, the world) a later start reads back.
public class OlderNewGame
{
    public const string saveName = "Save2";   // the world map's save (WorldMapMain.Awake)

    public static void Start()
    {
        if (PlayerData.playerInfo != null)
        {
            return;
        }
        if (!VSUtils.IsFileExists("Unit/Unit_0"))
        {
            Directory.CreateDirectory(Common.GetSavePath() + "/Unit");
            var unit = (XmlDocument)PrefabUnitDefine.GetUnitDoc(Player.currentUnitName).Clone();
            ((XmlElement)unit.SelectSingleNode("/Unit/Info")).SetAttribute("name", Player.currentUnitName);   // the name CustomUnit reads
            VSUtils.SaveToSave(unit, "Unit/Unit_0");
        }
        string savePath = Common.GetDataPath() + "/" + saveName;
        PlayerData.playerInfo = new PlayerInfoData();
        PlayerData.warehouse = new WarehouseData();
        PlayerData.RandomPlanets(saveName);
        PlayerData.unitHouse = UnitHouseData.Load(savePath + "/UnitHouse.xml");
        PlayerData.InitMapUnit();
        WorldData.Load(saveName);
        if (WorldData.fleets.Count == 0)
        {
            foreach (PlanetData p in PlayerData.planets.Values)
            {
                p.unitHouseData = UnitHouseData.Load(savePath + "/Planet/UnitHouse_" + p.planetId + ".xml");
                WorldData.planets.Add(p.planetId, p);
            }
            WorldMapMain.RandomCreate();
            WorldData.Save();
        }
    }
}
