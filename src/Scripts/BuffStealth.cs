/// <summary>
/// All hooks are empty: it changes no stats and only occupies a named slot in the unit's buff list.
/// </summary>
public class BuffStealth : Buff
{
	public override void OnCalcAttackInfo(AttackInfo info)
	{
	}

	public override void OnCancel()
	{
	}

	public override void OnStart()
	{
	}

	protected override void OnUpdate()
	{
	}

	public override void OnFire()
	{
	}
}
