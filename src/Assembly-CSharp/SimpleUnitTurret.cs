/// <summary>
/// A turret unit that grants player 0 skill points for kills and assists once the fleet owns the
/// matching tech, and ignores damage while flagged invincible. Kills draw down a counter shared by
/// every turret by the victim's build point; at zero or below one point is granted and the counter
/// is rerolled.
/// </summary>
public class SimpleUnitTurret : SimpleUnit
{
	private static int skillPoinGetCounter;

	private bool invincible = true;

	public static void ClearSkillPointGetCounter()
	{
		// Integer Random.Range excludes its upper bound, so the counter becomes 3, 4 or 5.
		skillPoinGetCounter = UnityEngine.Random.Range(3, 6);
	}

	public override void OnKillEnemy(Unit unitKilled)
	{
		if (playerId == 0)
		{
			int tech = VSWorldData.playerFleet.GetTech(VSTechType.CommonTurretGetSkillPoint);
			if (tech > 0 && (UnityEngine.Object)unitKilled != (UnityEngine.Object)null)
			{
				// Example: counter 4, buildPoint 2 gives 2, no point; then buildPoint 3 gives -1,
				// so a point is granted and the negative remainder is discarded by the reroll.
				skillPoinGetCounter -= VSUnitConfigDefine.Get(unitKilled.unitName).buildPoint;
				if (skillPoinGetCounter <= 0)
				{
					skillPoinGetCounter = UnityEngine.Random.Range(3, 6);
					VS2BattleMain instance = VS2BattleMain.instance;
					instance.player0Building.skillPoint++;
					string str = AlralioLocalization.FormatScene("ItemSkillPoint", 1);
					BattleTextPopManager.Draw(str, UnityEngine.Color.white, unitKilled.transform.position, true);
				}
			}
		}
	}

	/// <summary>
	/// Assists skip the counter: each one grants a point.
	/// </summary>
	public override void OnKillAssist(Unit unitKilled)
	{
		if (playerId == 0)
		{
			int tech = VSWorldData.playerFleet.GetTech(VSTechType.CommonTurretGetSkillPoint);
			if (tech > 0 && (UnityEngine.Object)unitKilled != (UnityEngine.Object)null)
			{
				VS2BattleMain instance = VS2BattleMain.instance;
				instance.player0Building.skillPoint++;
				string str = AlralioLocalization.FormatScene("ItemSkillPoint", 1);
				BattleTextPopManager.Draw(str, UnityEngine.Color.white, unitKilled.transform.position, true);
			}
		}
	}

	public void Invincible(bool yes)
	{
		shield.Invincible(yes);
		invincible = yes;
	}

	public override void TakeDamage(int damage, AttackInfo info, bool crit, UnityEngine.Vector3 attackPos, Unit fromUnit)
	{
		// The flag starts true, so damage is ignored until Invincible(false) is called.
		if (!invincible)
		{
			base.TakeDamage(damage, info, crit, attackPos, fromUnit);
		}
	}
}
