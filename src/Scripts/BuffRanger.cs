/// <summary>
/// Adds the skill's speedAdd and keeps the sprint flame running every frame until the unit next
/// fires, when it cancels itself, or until it expires.
/// </summary>
public class BuffRanger : Buff
{
	private bool _inCast;

	public override void OnCalcAttackInfo(AttackInfo info)
	{
	}

	public override void OnCancel()
	{
		this.unitOn.engine.moveSpeedBuffAdd -= ((SkillRanger)this.srcSkill).speedAdd;
        this.unitOn.GetMainFrame().flameCtrl.StopSprint(0);
        this._inCast = false;
    }

	public override void OnStart()
	{
        this.unitOn.engine.moveSpeedBuffAdd += ((SkillRanger)this.srcSkill).speedAdd;
        this._inCast = true;
    }

	protected override void OnUpdate()
	{
        if (this._inCast)
        {
            this.unitOn.GetMainFrame().flameCtrl.StartSprint(0, 0f);
		}
	}

	public override void OnFire()
	{
		// BuffList.OnFire walks a copy, so removing this buff here leaves that loop unaffected.
		this.unitOn.buffList.CancelBuff(this);
	}
}
