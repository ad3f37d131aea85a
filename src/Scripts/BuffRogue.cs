/// <summary>
/// Doubles fire and attack distance, forces a crit with 100 more crit percent, and removes itself
/// at the next OnAttackOn.
/// </summary>
public class BuffRogue : Buff
{
	public override void OnCalcAttackInfo(AttackInfo info)
	{
		info.fireDistance *= 2f;
		info.attackDistance *= 2f;
		info.critProb = 100f;
		info.critAttackAddPercent += 100f;
	}

	public override void OnCancel()
	{
	}

	public override void OnStart()
	{
    }

	protected override void OnInit()
	{
	}

	protected override void OnUpdate()
	{
	}

	public override void OnAttackOn(TargetPick pick)
	{
		this.unitOn.buffList.CancelBuff(this);
	}
}
