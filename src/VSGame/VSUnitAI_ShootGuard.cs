/*
 * Keeps a stationary guard spinning at its rotate speed and holding fire, while draining its
 * health in steps every 0.25 s so it dies after about lifeDuration seconds. Init computes the
 * drain and spawns a health bar; Reinit only resets channel, player and timer.
 */
using UnityEngine;

[RequireComponent(typeof(Unit))]
public class VSUnitAI_ShootGuard : VSUnitAI 
{
	protected Unit m_AttackTarget;
	static GameObject hpBarType = null;

	public void Init(int player, int chl, float lifeDuration)
	{
		channel = chl;
		this.player = player;

		if (hpBarType == null)
		{
			hpBarType = Resources.Load<GameObject>("Misc/UnitHpBar");
		}
		GameObject go = Object.Instantiate<GameObject>(hpBarType);
		go.GetComponent<UnitHpBar>().Init(unit, -1);

		// Loss per tick; e.g. 1000 hp over 10 s gives 1000 / 10 × 0.25 = 25 hp per tick.
		_hpReduce = (int)(unit.hp / lifeDuration * _cycle);
		_timer = _cycle;
	}

	public void Reinit(int player, int chl)
	{
		channel = chl;
		this.player = player;
		_timer = _cycle;
	}

	void Awake()
	{
		unit = GetComponent<Unit>();
	}

	int _hpReduce;
	float _timer;
	float _cycle = 0.25f;

	void Update() 
    {
		if (VS2BattleMain.instance.isGameStop) 
        {
			unit.MoveTo (Vector3.zero);
			unit.Fire (FireMode.Release);
			return;
		}

		_timer -= Time.deltaTime; 
        if( _timer < 0 ) 
        {
			_timer += _cycle;
			unit.curHp -= _hpReduce;
			if( unit.curHp < 0 )
				unit.curHp = 0;
		}

		unit.Fire(FireMode.Hold);
		unit.MoveTo(Vector3.zero);
		transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + Time.deltaTime * unit.engine.rotateSpeed);
	}
}
