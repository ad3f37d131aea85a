/*
 * Stores the map's units (player, levels and pirates) as an XML-serializable list and edits that
 * list: it finds the player entry, swaps a finished level for the next one, and spawns pirates.
 * Random placement uses a 50 by 40 sector grid. Cells within Manhattan distance 2 of any planet in
 * PlayerData.planets or any listed unit are blocked, and a free cell is drawn at random. The
 * chosen cell's center becomes the unit's position.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("MapUnits")]
public class MapUnitsData {
    public enum Type
    {
        Player,
        Level,
        Pirate,
    }

	public class MapUnit {
		[XmlElement("Type")]
		public Type type;
		[XmlElement("Position")]
		public Vector2 position;
		[XmlElement("Angle")]
		public float angle;
		[XmlElement("UnitName")]
		public string unitName;
		[XmlElement("LevelId")]
		public int levelId;
		[XmlElement("Faction")]
		public int faction;
		/// <summary>
		/// Kept out of XML, so this reference is neither written nor restored by serialization.
		/// </summary>
		[XmlIgnore]
		public Unit unit;
	}

	[XmlElement("MapUnit")]
	public List<MapUnit> mapUnitList = new List<MapUnit>();


	/// <summary>
	/// Linear scan that returns the first Player entry, or null when the list has none.
	/// </summary>
	[XmlIgnore]
	public MapUnit player
	{
		get {
			foreach (var u in mapUnitList)
			{
				if (u.type == Type.Player)
				{
					return u;
				}
			}
			return null;
		}
	}

    public void Save()
    {
    }

	public void Remove(MapUnit u)
	{
		mapUnitList.Remove (u);
	}

	/// <summary>
	/// The current level is removed on both paths, and the return value tells whether a successor
	/// was added. For example, levelId 5 adds level 6 and returns true, while levelId 20 gives 21,
	/// which exceeds 20, so it only removes and returns false.
	/// </summary>
	public bool GenerateNextLevel (MapUnit curLevel) {
		int nextLevel = curLevel.levelId + 1;
		if (nextLevel > 20) {
			mapUnitList.Remove (curLevel);
			return false;
		}

		var newLevel = LevelLogic.CreateMapUnit (nextLevel);
		mapUnitList.Add (newLevel);

		mapUnitList.Remove (curLevel);
		return true;
	}


    public Vector2 GetRandomPosition()
    {
        // The dimensions must agree with the clamps to 49 and 39 below, or the marking loops would
        // index out of range.
        bool[,] matrix = new bool[50, 40];
        for (int i = 0; i < 50; i++)
        {
            for (int j = 0; j < 40; j++)
            {
                matrix[i, j] = false;
            }
        }
        foreach (var planet in PlayerData.planets.Values)
        {
            var x = planet.sector.x;
            var y = planet.sector.y;
            for (int i = Mathf.Max(x - 2, 0); i <= Mathf.Min(49, x + 2); i++)
            {
                for (int j = Mathf.Max(y - 2, 0); j <= Mathf.Min(39, y + 2); j++)
                {
                    // Marks a diamond rather than the full 5 by 5 square. With a center at
                    // (10,10), (12,10) is blocked at distance 2, but (12,11) is left free at
                    // distance 3.
                    if (Mathf.Abs(i - x) + Mathf.Abs(j - y) <= 2)
                    {
                        matrix[i, j] = true;
                    }
                }
            }
        }
        foreach (var level in mapUnitList)
        {
            var pos = SectorPosition.Get(level.position);
            var x = pos.x;
            var y = pos.y;
            for (int i = Mathf.Max(x - 2, 0); i <= Mathf.Min(49, x + 2); i++)
            {
                for (int j = Mathf.Max(y - 2, 0); j <= Mathf.Min(39, y + 2); j++)
                {
                    if (Mathf.Abs(i - x) + Mathf.Abs(j - y) <= 2)
                    {
                        matrix[i, j] = true;
                    }
                }
            }
        }

        int tx, ty;
        int t = 0;
        // When every draw hits a blocked cell, t passes 1000 after 1001 tries and the loop exits
        // with the last cell drawn, even though that cell is blocked.
        while (true)
        {
            tx = UnityEngine.Random.Range(0, 50);
            ty = UnityEngine.Random.Range(0, 40);
            if (!matrix[tx, ty])
            {
                break;
            }
            t++;
            if (t > 1000)
            {
                break;
            }
        }
        return new SectorPosition(tx, ty).center;
    }

    public Vector2 GetRandomPositionOnEdge()
    {
        bool[,] matrix = new bool[50, 40];
        for (int i = 0; i < 50; i++)
        {
            for (int j = 0; j < 40; j++)
            {
                matrix[i, j] = false;
            }
        }
        foreach (var planet in PlayerData.planets.Values)
        {
            var x = planet.sector.x;
            var y = planet.sector.y;
            for (int i = Mathf.Max(x - 2, 0); i <= Mathf.Min(49, x + 2); i++)
            {
                for (int j = Mathf.Max(y - 2, 0); j <= Mathf.Min(39, y + 2); j++)
                {
                    if (Mathf.Abs(i - x) + Mathf.Abs(j - y) <= 2)
                    {
                        matrix[i, j] = true;
                    }
                }
            }
        }
        foreach (var level in mapUnitList)
        {
            var pos = SectorPosition.Get(level.position);
            var x = pos.x;
            var y = pos.y;
            for (int i = Mathf.Max(x - 2, 0); i <= Mathf.Min(49, x + 2); i++)
            {
                for (int j = Mathf.Max(y - 2, 0); j <= Mathf.Min(39, y + 2); j++)
                {
                    if (Mathf.Abs(i - x) + Mathf.Abs(j - y) <= 2)
                    {
                        matrix[i, j] = true;
                    }
                }
            }
        }

        int tx, ty;
        int t = 0;
        while (true)
        {
            // Each axis picks its low band (0 to 2) or its high band (48 to 49 for x, 38 to 39 for
            // y) on its own, using integer Random.Range with an exclusive upper bound. The result
            // therefore always lands in one of the four corner blocks.
            tx = UnityEngine.Random.Range(0, 2) == 1 ? UnityEngine.Random.Range(0, 3) : UnityEngine.Random.Range(48, 50);
            ty = UnityEngine.Random.Range(0, 2) == 1 ? UnityEngine.Random.Range(0, 3) : UnityEngine.Random.Range(38, 40);
            if (!matrix[tx, ty])
            {
                break;
            }
            t++;
            if (t > 1000)
            {
                break;
            }
        }
        return new SectorPosition(tx, ty).center;
    }

    public void OnUpdate()
    {
        int numPirate = 0;
        foreach (var m in mapUnitList)
        {
            if (m.type == Type.Pirate)
            {
                numPirate++;
            }
        }
        // New pirates stop appearing at five. Below that, each call has roughly a 0.5 in 99 chance
        // (about 0.5%) of adding one, because the draw must exceed 99.5 within the range 1 to 100.
        if (numPirate < 5)
        {
            if (UnityEngine.Random.Range(1f, 100f) > 99.5f)
            {
                MapUnitsData.MapUnit mapUnit = new MapUnitsData.MapUnit();
                mapUnit.type = MapUnitsData.Type.Pirate;
                mapUnit.position = GetRandomPositionOnEdge();
                mapUnit.angle = 0f;
                mapUnit.faction = 99;
                mapUnit.unitName = "One";
                mapUnitList.Add(mapUnit);
            }
        }
    }

}
