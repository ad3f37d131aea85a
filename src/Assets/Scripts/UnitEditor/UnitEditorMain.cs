/*
 * Sets up the unit editor scene and coordinates loading, editing and saving the unit being built.
 * Awake attaches either a PrefabUnit (dev mode) or a CustomUnit to the "MyUnit" object, and every
 * later cast to one of those types relies on that choice. Loading a unit, or any structural
 * change, refreshes the part tree and stats panels through UnitEditorUI.inst. Slot colliders, slot
 * visibility and collider creation are driven by broadcasting messages down the unit's hierarchy.
 */
using UnityEngine;

public class UnitEditorMain : MonoBehaviour
{
	public bool devMode = false;
	public static UnitEditorMain inst;
	[HideInInspector]
	public AssembleUnit myUnit;

	void Awake ()
	{
		inst = this;
		Common.Init ();
		Common.gameState = GameState.UnitEditor;
		// The component added here fixes the concrete type of myUnit for the rest of the session,
		// so devMode must not change after Awake.
		if (devMode) {
			myUnit = GameObject.Find ("MyUnit").AddComponent<PrefabUnit> ();
		} else {
			myUnit = GameObject.Find ("MyUnit").AddComponent<CustomUnit>();
		}
	}

	void Start ()
	{
		myUnit.gameObject.BroadcastMessage ("MC_SlotCreateCollider", null, SendMessageOptions.DontRequireReceiver);
		// The warehouse list is filled before any unit is loaded.
		UnitEditorUI.inst.partView.Load (PartType.Weapon, ExtendSubType.Structure);
		if (!devMode) {
			LoadCustomUnit(PlayerData.playerInfo.currentUnitId);
		} else {
			// Only the first prefab document is loaded; the break stops after one.
			foreach (var d in PrefabUnitDefine.GetAllUnitDoc()) {
				LoadPrefabUnit (d.Key);
				break;
			}
		}
	}

	void Update ()
	{
	}

	public void LoadPrefabUnit (string name)
	{
		((PrefabUnit)myUnit).InitInEditor (name);
		// Colliders are recreated after the unit is rebuilt so newly spawned slots can be picked.
		myUnit.gameObject.BroadcastMessage ("MC_SlotCreateCollider", null, SendMessageOptions.DontRequireReceiver);
		UnitEditorUI.inst.unitPartView.Load (myUnit);
		UnitEditorUI.inst.unitInfoShow.ShowInfo (myUnit);
	}

	public void LoadCustomUnit (ulong id)
	{
		((CustomUnit)myUnit).InitInEditor (id);
		myUnit.gameObject.BroadcastMessage ("MC_SlotCreateCollider", null, SendMessageOptions.DontRequireReceiver);
		UnitEditorUI.inst.unitPartView.Load (myUnit);
		UnitEditorUI.inst.unitInfoShow.ShowInfo (myUnit);
	}

	public void ShowSlot (Part part)
	{
		myUnit.gameObject.BroadcastMessage ("MC_SlotShow", part, SendMessageOptions.DontRequireReceiver);
	}

	public void HideSlot ()
	{
		myUnit.gameObject.BroadcastMessage ("MC_SlotHide", null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// 配件整体框架发生变化时调用
	/// </summary>
	/// <param name="wareHouseChange">是否改变了仓库中的配件</param>
	public void DoUnitChange(bool wareHouseChange) 
	{
		// Only removals that return a part to the warehouse need that list reloaded.
		if(wareHouseChange) {
			UnitEditorUI.inst.partView.Reload ();
		}
		UnitEditorUI.inst.unitPartView.Load (myUnit);
		// Saving happens before Recalc, so the stats shown below come from the recalculated unit.
		if (devMode) {
			((PrefabUnit)myUnit).Save ();
		} else {
			((CustomUnit)myUnit).Save ();
		}
		myUnit.Recalc ();
		UnitEditorUI.inst.unitInfoShow.ShowInfo (myUnit);
	}

	public void Save()
	{
		if (devMode) {
			((PrefabUnit)myUnit).Save ();
		} else {
			((CustomUnit)myUnit).Save ();
		}

	}
}
