/*
 * Maps a 9 by 9 formation grid, addressed by offsets -4 to 4 per axis, to packed integer keys,
 * positions 400 units apart and a zone per cell, shifting offsets by 4 into indices 0 to 8.
 */
using UnityEngine;

public class FleetFormation
{
    public const float unitPlaceLength = 400.0f;
    public const int xCount = 9;
    public const int yCount = 9;
    private const int COOR_Y_M = 100;
    public enum PlaceType
    {
        None,
        Left,
        Right,
        Center,
        Front,
        Back
    }
    public static int OffsetToCoordinate(int x, int y)
    {
        int _x = x + 4;
        int _y = y + 4;
        // Packs indices as y*100+x; offset (1,-2) gives 205.
        return _y * COOR_Y_M + _x;
    }
    public static int CoordinateToOffsetX(int coord)
    {
        // Returns the shifted column 0 to 8; 205 gives 5, which OffsetX turns back into 1.
        return coord % COOR_Y_M;
    }
    public static int CoordinateToOffsetY(int coord)
    {
        return coord / COOR_Y_M;
    }
    public static Vector3 OffsetToUnitPosition(int x, int y)
    {
        return new Vector3(x * unitPlaceLength, y * unitPlaceLength, 0);
    }

    const PlaceType N = PlaceType.None;
    const PlaceType L = PlaceType.Left;
    const PlaceType R = PlaceType.Right;
    const PlaceType C = PlaceType.Center;
    const PlaceType F = PlaceType.Front;
    const PlaceType B = PlaceType.Back;
    /// <summary>
    /// Indexed [y, x]: the lowest two y rows are Back, the highest two Front, and middle rows split
    /// into two Left, five Center and two Right columns.
    /// </summary>
    public static PlaceType[,] placeTypes =
    {
        { B, B, B, B, B, B, B, B, B },
        { B, B, B, B, B, B, B, B, B },
        { L, L, C, C, C, C, C, R, R },
        { L, L, C, C, C, C, C, R, R },
        { L, L, C, C, C, C, C, R, R },
        { L, L, C, C, C, C, C, R, R },
        { L, L, C, C, C, C, C, R, R },
        { F, F, F, F, F, F, F, F, F },
        { F, F, F, F, F, F, F, F, F }
    };

    // -4~4 y-4~4
    public static PlaceType GetPlaceType(int offsetX, int offsetY)
    {
        int _x = offsetX + 4;
        int _y = offsetY + 4;
        // Offsets outside -4 to 4 throw IndexOutOfRangeException.
        return placeTypes[_y, _x];
    }

    // left=0, right=8
    public static int OffsetX(int x)
    {
        return x - 4;
    }

    public static int OffsetY(int y)
    {
        return y - 4;
    }
}
