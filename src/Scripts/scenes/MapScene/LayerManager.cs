/*
 * Assigns each faction one of six physics layer slots, giving it unit layer 8 plus the slot and
 * flyer layer 18 plus the slot. Faction 0 always gets slot 0's layers. Other factions claim the
 * first free slot or share the slot of a friendly faction, and their claims last until Init clears
 * them.
 */
using UnityEngine;

public struct FactionLayer {
	public int unitLayer;
	public int flyerLayer;

	public int unitMask {
		get {
			return 1 << unitLayer;
		}
	}

	public int oppUnitMask {
		get {
			// Covers all unit layers except this one: for unit layer 9, 0x3F00 - 0x200 = 0x3D00.
			return LayerManager.ALL_UNIT_LAYER_MASH - unitMask;
		}
	}
}

public class LayerManager {
	public const int LAYER_COUNT = 6;
	const int UNIT_LAYER_START_NO = 8;
	const int FLYER_LAYER_START_NO = 18;
	const int OTHER_FLYER_LAYER = 31;

	/// <summary>
	/// Bits 8 through 13 are the six unit layers; the flyer mask covers bits 18 through 23.
	/// </summary>
	public const int ALL_UNIT_LAYER_MASH = 0x3F00;
	public const int ALL_FLYER_LAYER_MASH = 0xFC0000;

	static int[] layerAlloc = new int[LAYER_COUNT];

	public static void Init() {
		for (int i = 0; i < LAYER_COUNT; i++)
			layerAlloc[i] = 0;
	}

	public static int GetDefaultUnitLayer() {
		return UNIT_LAYER_START_NO;
	}

	public static int GetOtherFlyerLayer() {
		return OTHER_FLYER_LAYER;
	}

	public static FactionLayer GetLayer(int faction) {
		FactionLayer layer = new FactionLayer ();
		
		if (faction == 0) {
			
			layer.flyerLayer = FLYER_LAYER_START_NO;
			layer.unitLayer = UNIT_LAYER_START_NO;
			
			return layer;
		}
		
		for (int i = 0; i < LAYER_COUNT; i++) {
			
			if (layerAlloc[i] == 0) {
				layer.unitLayer = i + UNIT_LAYER_START_NO;
				layer.flyerLayer = i + FLYER_LAYER_START_NO;
				
				layerAlloc[i] = faction;
				
				return layer;
			} else if (FactionTmp.IsFriend(layerAlloc[i], faction)) {
				layer.unitLayer = i + UNIT_LAYER_START_NO;
				layer.flyerLayer = i + FLYER_LAYER_START_NO;
				
				return layer;
			}
		}
		
		Debug.LogError ("GetLayer failed, max layer is used");

		layer.unitLayer = 0;
		layer.flyerLayer = 0;
		
		return layer;
	}
}
