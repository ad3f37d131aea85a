/*
 * Describes a hit on either a shield or a unit, with its contact point and normal. The factories
 * set at most one of the two, based on the collider tag. The true, false and ! operators let
 * callers test a pick directly, and an empty pick counts as false. IsTarget and PickAppointed
 * narrow hits down to one given unit or that unit's own shield.
 */
using UnityEngine;

public struct TargetPick
{
	public Vector3 point;
	public Vector3 normal;
	public Shield shield;
	public Unit unit;

	public static TargetPick none;

	public static RaycastHit2D[] hits = null;

	public Unit GetOwnUnit()
	{
		if (unit != null)
			return unit;
		// A shield hit resolves to the unit carrying the shield.
		if (shield != null)
			return shield.unit;
		return null;
	}

	// 返回true说明转换成功了，调用者应该继续
	public bool ToShield()
	{
		// Leaves the pick unchanged and returns false unless it holds a unit whose shield is
		// working.
		if (unit != null && unit.shield != null && unit.shield.IsWork()) {
			shield = unit.shield;
			unit = null;
			return true;
		}
		return false;
	}
	
	public static bool operator true(TargetPick p)
	{
		return !p.isNone();
	}
	
	public static bool operator false(TargetPick p)
	{
		return p.isNone();
	}
	
	public static bool operator !(TargetPick p)
	{
		return p.isNone();
	}

	public bool isNone()
	{
		return shield == null && unit == null;
	}

	public static TargetPick From(ref RaycastHit2D hit)
	{
		TargetPick pick = new TargetPick();
		
		// Colliders tagged neither Shield nor Unit give an empty pick.
		if (hit.collider.tag == "Shield") {
			
			Shield col = hit.collider.GetComponent<Shield>();
			pick.shield = col;
			pick.point = hit.point;
			pick.normal = hit.normal;
			
			return pick;
		} else if (hit.collider.tag == "Unit") {
			
			Unit col = hit.collider.GetComponent<Unit>();
			pick.unit = col;
			pick.point = hit.point;
			pick.normal = hit.normal;
			
			return pick;
		}
		
		return pick;
	}

	public static TargetPick From(Collision2D coll)
	{
		TargetPick pick = new TargetPick();
		
		if (coll.collider.tag == "Shield") {

			Shield col = coll.collider.GetComponent<Shield>();
			pick.shield = col;
			// Collisions take the point and normal from the first contact only.
			pick.point = coll.contacts[0].point;
			pick.normal = coll.contacts[0].normal;
			
			return pick;
		} else if (coll.collider.tag == "Unit") {

			Unit col = coll.collider.GetComponent<Unit>();
			pick.unit = col;
			pick.point = coll.contacts[0].point;
			pick.normal = coll.contacts[0].normal;
			
			return pick;
		}

		return pick;
	}

	public static TargetPick IsTarget(Unit target, ref RaycastHit2D hit)
	{
		TargetPick pick = new TargetPick();
		
		if (hit.collider.tag == "Shield") {
			
			Shield col = hit.collider.GetComponent<Shield>();
			// A shield hit counts only if it is the target's own shield.
			if (target.shield != col)
				return none;
			
			pick.shield = col;
			pick.point = hit.point;
			pick.normal = hit.normal;
			
			return pick;
		} else if (hit.collider.tag == "Unit") {
			
			Unit col = hit.collider.GetComponent<Unit>();
			if (col != target)
				return none;
			
			pick.unit = col;
			pick.point = hit.point;
			pick.normal = hit.normal;
			
			return pick;
		}

		return none;
	}

	public static TargetPick IsTarget_NoShield(Unit target, ref RaycastHit2D hit)
	{
		TargetPick pick = new TargetPick();
		
		if (hit.collider.tag == "Unit") {
			
			Unit col = hit.collider.GetComponent<Unit>();
			if (col != target)
				return none;
			
			pick.unit = col;
			pick.point = hit.point;
			pick.normal = hit.normal;
			
			return pick;
		}
		
		return none;
	}

	public static TargetPick PickAppointed (Unit target, Vector3 fromPos, Vector3 dir, float length)
	{
		// The ray tests only the target faction's unit layer, which friendly factions may share,
		// and GetLayer can claim a free slot for a faction that has none. The first entry in the
		// hit array that belongs to the target is returned, or none if no entry does.
		RaycastHit2D[] hits = Physics2D.RaycastAll (fromPos, dir, length, LayerManager.GetLayer(target.faction).unitMask);
		TargetPick pick = TargetPick.none;

		for (int i = 0; i < hits.Length; i++) {
			pick = TargetPick.IsTarget (target, ref hits [i]);

			if (pick) {
				break;
			}
		}
		
		return pick;
	}

	public static TargetPick PickAppointed_IgnoreShield (Unit target, Vector3 fromPos, Vector3 dir, float length)
	{

		// The hit array is kept in the static hits field, which every caller shares and each call
		// replaces.
		hits = Physics2D.RaycastAll (fromPos, dir, length, LayerManager.GetLayer(target.faction).unitMask);

		TargetPick pick = TargetPick.none;

		for (int i = 0; i < hits.Length; i++) {
			pick = TargetPick.IsTarget_NoShield (target, ref hits [i]);
			
			if (pick) {
				break;
			}
		}
		
		return pick;
	}

}
