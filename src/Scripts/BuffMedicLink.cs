/*
 * Raises a non-boss unit's move speed to match a medic unit's buffed speed while linked. It is
 * built by its constructor rather than CreateAndAdd, has no skill and no duration, and lasts until
 * cancelled.
 */
using UnityEngine;

public class BuffMedicLink : Buff
{
	public MedicLink link;

	public Unit medicUnit;

	private float speedAdd;

	public bool start;

	public BuffMedicLink(MedicLink link, Unit medicUnit)
	{
		this.buffName = "MedicLink";
		this.link = link;
		this.medicUnit = medicUnit;
	}

	public override void OnCalcAttackInfo(AttackInfo info)
	{
	}

	public override void OnCancel()
	{
		this.start = false;
		this.unitOn.engine.moveSpeedBuffAdd -= this.speedAdd;
	}

	public override void OnStart()
	{
		this.start = true;
		if (!VSUnitConfigDefine.Get(this.unitOn.unitName).isBoss && this.unitOn.engine.moveSpeedBuffed < this.medicUnit.engine.moveSpeedBuffed)
		{
            // A unit at 120 with a medic at 180 gets speedAdd 60. OnCancel subtracts this stored
            // value, which is 0 when no boost was applied.
            this.speedAdd = this.medicUnit.engine.moveSpeedBuffed - this.unitOn.engine.moveSpeedBuffed;
            this.unitOn.engine.moveSpeedBuffAdd += this.speedAdd;
		}
		else
		{
			this.speedAdd = 0f;
        }
	}

	protected override void OnUpdate()
	{
	}

    public override void OnFire()
    {
		
	}
}
