/*
 * Holds one unit's active buffs, at most one per buffName when added through AddBuff, and fans the
 * unit's combat events out to them. Update ticks each buff and drops the ones that report
 * finished. onBuffChange is raised after adds, replacements and removals.
 */
using System;
using System.Collections.Generic;

public class BuffList
{
	public List<Buff> buffs = new List<Buff>();

	public OnBuffChange onBuffChange;
    static Action<Buff> ags;
    static Action<Buff> agt;

    public void Clear()
	{
		// Cancels every buff without raising onBuffChange.
		this.buffs.ForEach(delegate(Buff b)
		{
			b.OnCancel();
		});
		this.buffs.Clear();
	}

	public Buff Get(string name)
	{
		return this.buffs.Find((Buff b) => b.buffName == name);
	}

	public void CancelBuff(Buff buff)
	{
		// Walks backwards so RemoveAt skips nothing; onBuffChange fires even when the buff was not
		// in the list.
		for (int i = this.buffs.Count - 1; i >= 0; i--)
		{
			if (this.buffs[i] == buff)
			{
				buff.OnCancel();
				this.buffs.RemoveAt(i);
			}
		}


        if (this.onBuffChange != null)
		{
			this.onBuffChange();
		}
	}

	public void AddBuff(Buff buff, bool replace = true)
	{
		// Same name with a higher incoming level cancels and replaces the old buff. An equal level
		// resets the old buff's leftTime to the new duration and drops the new object without
		// OnStart. A lower level, or replace false, does nothing.
		int index = this.buffs.FindIndex((Buff b) => b.buffName == buff.buffName);
		if (index == -1)
		{
			this.buffs.Add(buff);
			buff.OnStart();
			if (this.onBuffChange != null)
            {
                this.onBuffChange();
			}
		}
		else if (replace && this.buffs[index].level < buff.level)
		{
			this.buffs[index].OnCancel();
			this.buffs[index] = buff;
			buff.OnStart();
			if (this.onBuffChange != null)
			{
				this.onBuffChange();
			}
		}
        else if (replace && this.buffs[index].level == buff.level)
        {
            this.buffs[index].Renew(buff.duration);
        }
	}

	public void Update()
	{
		bool flag = false;
		// Buff.Update has already run OnCancel for finished buffs; the backward loop keeps indexes
		// valid while removing.
		for (int i = this.buffs.Count - 1; i >= 0; i--)
		{
			if (this.buffs[i].Update())
			{
				this.buffs.RemoveAt(i);
				flag = true;
			}
		}
		if (flag && this.onBuffChange != null)
		{
			this.onBuffChange();
		}
	}

	public void CalcAttackInfo(AttackInfo info)
	{
		// Buffs edit info in list order, so when both flame buffs are present the later one's
		// attackArc wins.
		this.buffs.ForEach(delegate(Buff b)
		{
			b.OnCalcAttackInfo(info);
		});
	}

	public void OnFire()
	{    
        // Iterates a copy because BuffRanger.OnFire removes itself through CancelBuff during this
        // loop; BuffRogue does the same in OnAttackOn.
        new List<Buff>(this.buffs).ForEach(delegate(Buff b)
        {
            b.OnFire();
        });
    }

	public void OnAttackOn(TargetPick pick)
	{
		new List<Buff>(this.buffs).ForEach(delegate(Buff b)
		{
			b.OnAttackOn(pick);
		});
	}

	public void OnDamageBy(Unit attacker, int realDamage)
	{
		this.buffs.ForEach(delegate(Buff b)
		{
			b.OnDamageBy(attacker, realDamage);
		});
	}
}
