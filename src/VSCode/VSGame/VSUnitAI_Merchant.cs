/*
 * Walks a merchant unit in a straight line from a start point to a destination, then fires the
 * arrival callback and frees the unit once it is within one unit on x and y. If it dies first, the
 * death callback fires instead. SetMerchant must run before Update so endPos and both callbacks
 * are set.
 */
using UnityEngine;

public class VSUnitAI_Merchant : VSUnitAI
{
	private Vector3 endPos;
	private OnMerchantEvent callOnArrive;
	private OnMerchantEvent callOnDead;

	public void SetMerchant(Vector3 startPos, Vector3 dstPos, OnMerchantEvent callOnArrive, OnMerchantEvent callOnDead)
	{
		unit.transform.position = startPos + new Vector3 (0, 0, -0.5f);
		unit.transform.up = dstPos - startPos;
		this.endPos = dstPos;
		this.callOnArrive = callOnArrive;
		this.callOnDead = callOnDead;
		unit.onDie = OnDie;
	}

	void Update()
	{
		if (VS2BattleMain.instance.isGameStop) {
			unit.MoveTo (Vector3.zero);
			unit.Fire (FireMode.Release);
			return;
		}

		// Depth is forced to 1 so the MoveTo target sits on the z = 1 plane; the arrival check
		// below ignores z.
		endPos.z = 1;
		unit.Fire (FireMode.Release);
		Vector3 dist = endPos - unit.GetTransform ().position;
		dist.z = 0;
		// use squared distance to avoid sqrt call.
		if (dist.sqrMagnitude < 1) {
			callOnArrive ();
			unit.Free ();
		} else {
			unit.MoveTo (endPos);
		}
	}

	void OnDie ()
	{
		callOnDead ();
	}
}
