/*
 * Runs a standalone turret built directly on MonoBehaviour, which keeps its own channel, player
 * and detection timer. Each frame it picks a target, then aims and holds fire, or releases fire
 * and faces forward. Target search is throttled to once every 0.25 s, and a target already held is
 * kept while it stays within 1.1 times the fire range.
 */
using UnityEngine;

[RequireComponent(typeof(Unit))]
public class VSUnitAI_Turret : MonoBehaviour 
{
	public Unit unit;
	public int channel;
	public int player;

	private float _detectTimer;

	protected Unit m_AttackTarget;

	static GameObject hpBarType = null;

	/// <summary>
	/// Fire range of the attached weapon's buffed attack info, or 0 when there is none, in which
	/// case no target can ever be in range.
	/// </summary>
	protected float attackDistance { get { return GetComponent<Weapon> ().attackInfoBuffed == null ? 0 : GetComponent<Weapon> ().attackInfoBuffed.fireDistance; } }

	public void Init(int player, int chl)
	{
		channel = chl;
		this.player = player;

		if (hpBarType == null)
		{
			hpBarType = Resources.Load<GameObject>("Misc/UnitHpBar");
		}
		GameObject go = Object.Instantiate<GameObject>(hpBarType);
		go.GetComponent<UnitHpBar>().Init(unit, player);
	}

	void Awake()
	{
		unit = GetComponent<Unit>();
	}

	void Update() 
	{
		if (VS2BattleMain.instance.isGameStop) 
        {
			unit.MoveTo (Vector3.zero);
			unit.Fire (FireMode.Release);
			return;
		}

		if (_detectTimer > 0) 
        {
			_detectTimer -= Time.deltaTime;
			if (_detectTimer < 0)
				_detectTimer = 0;
		}

		m_AttackTarget = _DetectTarget(m_AttackTarget, attackDistance);
		unit.targetLocked = m_AttackTarget;
		if (m_AttackTarget != null) 
        {
			Vector3 dir = m_AttackTarget.GetTransform().position - unit.GetTransform().position;
			unit.AimTo (VSUtils.Z1 (dir));
			unit.Fire (FireMode.Hold);
		} 
        else 
        {
			unit.Fire (FireMode.Release);
			if( player == 0 )
				unit.AimTo (VSUtils.Z1 (Vector3.up));
			else
				unit.AimTo (VSUtils.Z1 (Vector3.down));
		}
	}

	protected Unit _DetectTarget(Unit curTarget, float searchRange)
	{
		if (curTarget != null) 
        {
			if (_detectTimer > 0)
				return curTarget;
		}

		_detectTimer = 0.25f;

		if (curTarget != null) 
        {
			Vector3 dist0 = curTarget.GetTransform().position - unit.GetTransform().position;
			// Squared range times 1.21 equals (1.1 × range)²; e.g. a range of 300 keeps the
			// current target up to 330 away.
			float searchRangeOffset = searchRange * searchRange * 1.21f;
			if (dist0.sqrMagnitude < searchRangeOffset) 
            {
				return curTarget;
			}
		}

		AlralioLinkedList<VSUnitAI> units = VS2BattleMain.instance.chlUnits [1 - player][channel];
		Unit retTarget = null;
		// Picks the closest unit inside range by squared distance; the 1e8 start value caps the
		// search at 10000 units even for larger ranges.
		float minDist = 1e+08f;
		float searchRange2 = searchRange * searchRange;
		foreach (VSUnitAI ai in units)
        {
			if (ai == null)
				continue;
			Vector3 dist = ai.transform.position-unit.GetTransform().position;
			float curDist = dist.sqrMagnitude;
			if (curDist < minDist && curDist < searchRange2) 
            {
				retTarget = ai.unit;
				minDist = curDist;
			}
		}
		return retTarget;
	}
}
