/*
 * Base for effects attached to a Unit. CreateAndAdd builds a subclass and copies name, star and
 * level from the source skill. It then runs OnInit, where subclasses set duration, seeds leftTime
 * from that duration and passes the buff to the unit's BuffList, which decides whether OnStart
 * runs. BuffList then calls Update every frame and forwards combat events to the hooks.
 */
using System;
using UnityEngine;

public abstract class Buff
{
	public BuffType buffType;
   
	public Unit unitOn;

	protected Skill srcSkill;

	public float duration;

	private bool cancel ;

	public float leftTime
	{
		get;
		protected set;
	}

	public int star
	{
		get;
		protected set;
	}

	public int level
	{
		get;
		protected set;
	}

	public string buffName
	{
		get;
		protected set;
	}
    
	public static T CreateAndAdd<T>(Unit unitOn, Skill srcSkill, string name = "") where T : Buff, new()
	{
		T t = (T)((object)null);
		try
		{
			t = Activator.CreateInstance<T>();
		}
		catch (Exception)
		{
			return (T)((object)null);
		}
		// An empty name falls back to the skill's name, which is the key BuffList uses to match
		// duplicates.
		t.buffName = ((!(name == string.Empty)) ? name : srcSkill.name);
		t.unitOn = unitOn;
		t.srcSkill = srcSkill;
		t.star = srcSkill.star;
		t.level = srcSkill.level;
		t.OnInit();
		// Only meaningful after OnInit, since subclasses set duration there.
		t.leftTime = t.duration;
		unitOn.buffList.AddBuff(t, true);
		// The buff is returned even when BuffList keeps an existing same-name buff and drops this
		// one.
		return t;
	}

	public static Buff CreateAndAdd(Unit unitOn, Skill srcSkill)
	{
		Buff buff = null;
		try
		{
			// The class is found by name, so skill "AttackDown" gives BuffAttackDown; any failure,
			// including an unknown class, returns null.
			buff = (Buff)Activator.CreateInstance(Type.GetType("Buff" + srcSkill.name));
		}
		catch (Exception)
		{
			return null;
		}
		buff.buffName = srcSkill.name;
		buff.unitOn = unitOn;
		buff.srcSkill = srcSkill;
		buff.star = srcSkill.star;
		buff.level = srcSkill.level;
		buff.OnInit();
		buff.leftTime = buff.duration;
		unitOn.buffList.AddBuff(buff, true);
		return buff;
	}

	public static Buff CreateAndAdd(Unit unitOn, Unit srcUnit, string name)
	{
		Skill skill = srcUnit.skillList.Get(name);
		Buff result;
		if (skill == null)
		{
			result = null;
		}
		else
		{
			result = Buff.CreateAndAdd(unitOn, skill);
		}
		return result;
	}

	protected virtual void OnInit()
	{
	}

	protected virtual void OnUpdate()
	{
	}

	public virtual void OnCancel()
	{
	}

	public virtual void OnStart()
	{
	}

	public virtual void OnCalcAttackInfo(AttackInfo info)
	{
	}

	public virtual void OnFire()
	{
	}

	public virtual void OnAttackOn(TargetPick pick)
	{
	}

	public virtual void OnDamageBy(Unit attacker, int realDamage)
	{
	}

	public void Cancel()
	{
		this.cancel = true;
	}

	public bool Update()
	{
		// A duration of zero or less means untimed: the buff lasts until Cancel, which takes
		// effect on the next Update.
		if (this.duration > 0f)
		{
			this.leftTime -= Time.deltaTime;
			if (this.leftTime <= 0f)
			{
				this.leftTime = 0f;
				this.OnCancel();
				return true;
			}
		}
		if (this.cancel)
		{
			this.OnCancel();
			return true;
		}
		this.OnUpdate();
		return false;
	}

	public void Renew(float duration)
	{
		this.leftTime = duration;
	}
}
