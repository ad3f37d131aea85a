/*
 * Boss-unit AI variants that each override CmdUpdate_VSMove, which runs once per move-command tick
 * and gets firstIn on the first tick. Each tick, a variant checks whether the unit is still in the
 * zone near the start line it travels away from. If it is not, the variant takes the first target
 * found, in the order nearby unit, enemy base, enemy turret, stops and holds fire on it. With no
 * target, it releases fire and moves vertically toward a goal. Variants differ in that goal, in
 * summoning through VSUnitAI_Summoner, and in when missile or heal skills are cast.
 */
using UnityEngine;

public class VSUnitAI_Boss3a : VSUnitAI {
    /// <summary>
    /// Vertical goal fixed on the first tick of a move command and reused on later ticks, so it
    /// does not shift as the unit moves.
    /// </summary>
    float _dst;
    void OnEnable() {
        // The static count shared with VSUnitAI_Boss goes up by one here and down by one in
        // OnDisable. It stays balanced only if every enable is matched by a disable.
        VSUnitAI_Boss.bossCount++;
        VSAudioPlayer.BossIn();
        // Unlike OnDisable, this call does not check the battle main instance for null, so
        // enabling a boss needs a running battle.
        VS2BattleMain.instance.BossIn();
    }
    void OnDisable() {
        VSUnitAI_Boss.bossCount--;
        VSAudioPlayer.BossOut();
        // When no battle main instance exists, only the BossOut notice is skipped; the count and
        // audio are still updated.
        if (VS2BattleMain.instance != null) {
            VS2BattleMain.instance.BossOut();
        }
    }
    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        // d is true while the unit is within 100 units of the start line it moves away from.
        // Moving up, that means y below -battleVSStartPosY + 100; moving down, y above
        // battleVSStartPosY - 100. For example, with a start of 1000 moving up, y = -950 is below
        // -900, so d is true. A moveEndPosY of zero leaves d false.
        bool d = false;
        if (moveEndPosY > 0) {
            if (unit.position.y < -VSConst.battleVSStartPosY + 100) {
                d = true;
            }
            else {
                d = false;
            }
        }
        else if (moveEndPosY < 0) {
            if (unit.position.y > VSConst.battleVSStartPosY - 100) {
                d = true;
            }
            else {
                d = false;
            }
        }

        // The goal is 1125 units past the position on the first tick, in the travel direction. For
        // example, y = -900 moving up gives _dst = 225, and the unit keeps heading there instead
        // of to moveEndPosY.
        if (firstIn)
            _dst = moveEndPosY > 0 ? unit.position.y + 1125 : unit.position.y - 1125;

        // While d is true, target search is skipped and the unit falls through to moving.
        if (!d) {

            // Targets are tried in priority order: a unit within attackDistance (with the previous
            // target passed to _DetectTarget), then the enemy base, then an enemy turret. The
            // first non-null one is kept in m_AttackTargetUnit, and the method returns before the
            // later checks run.
            m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
            if (m_AttackTargetUnit != null) {
                // While a target is kept, MoveTo gets a zero vector and fire is held, so shooting
                // goes on across ticks until a later tick releases it.
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }

            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
            if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
        }

        // No target, or still in the start zone: fire is released, then the unit heads to _dst,
        // keeping its x and passing z = 1.
        unit.Fire(FireMode.Release);
        unit.MoveTo(new Vector3(unit.GetTransform().position.x, _dst, 1));

        return true;
    }
}

public class VSUnitAI_Boss4a :VSUnitAI {
    void OnEnable() {
        VSUnitAI_Boss.bossCount++;
        VSAudioPlayer.BossIn();
        VS2BattleMain.instance.BossIn();
    }
    void OnDisable() {
        VSUnitAI_Boss.bossCount--;
        VSAudioPlayer.BossOut();
        if (VS2BattleMain.instance != null) {
            VS2BattleMain.instance.BossOut();
        }
    }
    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        bool d = false;
        if (moveEndPosY > 0) {
            if (unit.position.y < -VSConst.battleVSStartPosY + 100) {
                d = true;
            } else {
                d = false;
            }
        } else if (moveEndPosY < 0) {
            if (unit.position.y > VSConst.battleVSStartPosY - 100) {
                d = true;
            } else {
                d = false;
            }
        }

        // The goal is fixed instead of moveEndPosY: y = -300 when moving up, and 300 otherwise,
        // which includes a moveEndPosY of zero.
        float dst = moveEndPosY > 0 ? -300 : 300;
        if (!d) {
            m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
            if (m_AttackTargetUnit != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
            if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
        }

        // This variant issues no FireMode.Release before moving, unlike the others.
        unit.MoveTo(new Vector3(unit.GetTransform().position.x, dst, 1));
        return true;
    }
}

/// <summary>
/// Derives from VSUnitAI_Boss rather than VSUnitAI. Its move tick follows the shared pattern and
/// heads straight for moveEndPosY.
/// </summary>
public class VSUnitAI_BossAttack : VSUnitAI_Boss {
    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        bool d = false;
        if (moveEndPosY > 0) {
            if (unit.position.y < -VSConst.battleVSStartPosY + 100) {
                d = true;
            }
            else {
                d = false;
            }
        }
        else if (moveEndPosY < 0) {
            if (unit.position.y > VSConst.battleVSStartPosY - 100) {
                d = true;
            }
            else {
                d = false;
            }
        }

        if (!d) {

            m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
            if (m_AttackTargetUnit != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }

            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
            if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
        }

        unit.Fire(FireMode.Release);
        unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1));
        return true;
    }
}

public class VSUnitAI_BossH1 : VSUnitAI_Summoner {
    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        bool d = false;
        if (moveEndPosY > 0) {
            if (unit.position.y < -VSConst.battleVSStartPosY + 100) {
                d = true;
            }
            else {
                d = false;
            }
        }
        else if (moveEndPosY < 0) {
            if (unit.position.y > VSConst.battleVSStartPosY - 100) {
                d = true;
            }
            else {
                d = false;
            }
        }
        // _Summon is called every tick, before the target checks, so it runs whether the boss
        // attacks or moves.
        _Summon();
        if (!d) {

            m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
            if (m_AttackTargetUnit != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }

            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
            if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
        }

        unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1));
        unit.Fire(FireMode.Release);
        return true;
    }
}

public class VSUnitAI_BossH2 : VSUnitAI_Summoner {
    /// <summary>
    /// Set on each tick: true on the ticks that call _Summon, false otherwise.
    /// </summary>
    public bool summonEnable;
    Skill missileSkill;
    bool shieldBroken;
    bool halfHp;
    public override void Init(SimpleUnitBase enemyBase, int player, int chl) {
        base.Init(enemyBase, player, chl);
        // Looks up the circle missile skill by name and schedules one cast 3 seconds later through
        // DOTween's DelayedCall. The lambda reads the field when the call fires.
        missileSkill = unit.skillList.Get("BossHGuideMissileCircle");
        shieldBroken = false;
        halfHp = false;
        DG.Tweening.DOVirtual.DelayedCall(3, () => { missileSkill.Cast(); });
    }
    public override void Reinit(SimpleUnitBase enemyBase, int player, int chl) {
        base.Reinit(enemyBase, player, chl);
        missileSkill = unit.skillList.Get("BossHGuideMissileCircle");
        // Reinit repeats Init's setup, so a reused unit gets cleared trigger flags and its own
        // delayed cast.
        shieldBroken = false;
        halfHp = false;
        DG.Tweening.DOVirtual.DelayedCall(3, () => { missileSkill.Cast(); });
    }
    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        bool d = false;
        if (moveEndPosY > 0) {
            if (unit.position.y < -VSConst.battleVSStartPosY + 100) {
                d = true;
            }
            else {
                d = false;
            }
        }
        else if (moveEndPosY < 0) {
            if (unit.position.y > VSConst.battleVSStartPosY - 100) {
                d = true;
            }
            else {
                d = false;
            }
        }

        // One-shot trigger: the first tick on which the shield reports it is not working casts the
        // missile skill once. The flag stops repeats until Init or Reinit clears it.
        if (!shieldBroken && !unit.shield.IsWork()) {
            shieldBroken = true;
            missileSkill.Cast();
        }

        // A second one-shot trigger fires below a third of hp. For example, hp 900 triggers it
        // once curHp drops below 300.
        if (!halfHp && unit.curHp < unit.hp / 3) {
            halfHp = true;
            missileSkill.Cast();
        }
        if (!d) {
            

            m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
            if (m_AttackTargetUnit != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                // Summon only when the detected unit is within 800 vertical units. For example, a
                // target at y 500 and the boss at y -200 differ by 700, so it summons. Base and
                // turret targets always summon.
                if (Mathf.Abs(m_AttackTargetUnit.position.y - unit.position.y) < 800) {
                    summonEnable = true;
                    _Summon();
                } else {
                    summonEnable = false;
                }
                return true;
            }

            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                summonEnable = true;
                _Summon();
                return true;
            }
            if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                summonEnable = true;
                _Summon();
                return true;
            }
        }

        // With no target, summoning is disabled before the move toward moveEndPosY.
        summonEnable = false;
        unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1));
        unit.Fire(FireMode.Release);
        return true;
    }
}

public class VSUnitAI_BossH3 : VSUnitAI_Summoner {
    Skill missileSkill;
    public override void Init(SimpleUnitBase enemyBase, int player, int chl) {
        base.Init(enemyBase, player, chl);
        // Uses the array missile skill instead of the circle one; Reinit repeats this lookup.
        missileSkill = unit.skillList.Get("BossHGuideMissileArray");
    }
    public override void Reinit(SimpleUnitBase enemyBase, int player, int chl) {
        base.Reinit(enemyBase, player, chl);
        missileSkill = unit.skillList.Get("BossHGuideMissileArray");
    }

    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        bool d = false;
        if (moveEndPosY > 0) {
            if (unit.position.y < -VSConst.battleVSStartPosY + 100) {
                d = true;
            }
            else {
                d = false;
            }
        }
        else if (moveEndPosY < 0) {
            if (unit.position.y > VSConst.battleVSStartPosY - 100) {
                d = true;
            }
            else {
                d = false;
            }
        }
        
        if (!d) {

            m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
            if (m_AttackTargetUnit != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                // A cast is requested on every tick that a target is held, and likewise for base
                // and turret targets.
                missileSkill.Cast();
                return true;
            }

            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                missileSkill.Cast();
                return true;
            }
            if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                missileSkill.Cast();
                return true;
            }
        }
        
        unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1));
        unit.Fire(FireMode.Release);
        return true;
    }
}

public class VSUnitAI_BossH4 : VSUnitAI_Summoner {
    public bool summonEnable;
    /// <summary>
    /// Seconds left until the next timed missile cast; it counts down only while this method runs.
    /// </summary>
    public float timer;
    Skill missileSkill;

    public override void Init(SimpleUnitBase enemyBase, int player, int chl) {
        timer = 17;
        base.Init(enemyBase, player, chl);
        missileSkill = unit.skillList.Get("BossHGuideMissileCircle");
        // Besides this 5-second delayed cast, the timer gives a first timed cast after 17 seconds
        // of move ticks, then one every 15 seconds.
        DG.Tweening.DOVirtual.DelayedCall(5, () => { missileSkill.Cast(); });
    }


    public override void Reinit(SimpleUnitBase enemyBase, int player, int chl) {
        timer = 17;
        base.Reinit(enemyBase, player, chl);
        missileSkill = unit.skillList.Get("BossHGuideMissileCircle");
        DG.Tweening.DOVirtual.DelayedCall(5, () => { missileSkill.Cast(); });
    }

    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        bool d = false;
        if (moveEndPosY > 0) {
            if (unit.position.y < -VSConst.battleVSStartPosY + 100) {
                d = true;
            }
            else {
                d = false;
            }
        }
        else if (moveEndPosY < 0) {
            if (unit.position.y > VSConst.battleVSStartPosY - 100) {
                d = true;
            }
            else {
                d = false;
            }
        }

        // Resetting to 15 instead of adding 15 drops any overshoot. For example, a timer of -0.02
        // becomes 15, not 14.98.
        timer -= Time.deltaTime;
        if (timer <= 0) {
            timer = 15;
            missileSkill.Cast();
        }
        if (!d) {
            // Summoning is enabled and _Summon called on every tick where d is false, before the
            // target checks, and again on the moving path below.
            summonEnable = true;
            _Summon();
            m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
            if (m_AttackTargetUnit != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);

                return true;
            }

            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
            if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                return true;
            }
        }
        summonEnable = true;
        _Summon();
        unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1));
        unit.Fire(FireMode.Release);
        return true;
    }
}

public class VSUnitAI_BossH5 : VSUnitAI_Summoner {
    DoubleFlameShooter flamer;
    Skill missileSkill;
    Skill restoreHp;
    public override void Init(SimpleUnitBase enemyBase, int player, int chl) {
        base.Init(enemyBase, player, chl);
        flamer = unit.GetComponent<DoubleFlameShooter>();
        missileSkill = unit.skillList.Get("BossHGuideMissileArray");
        // Fetches the flame shooter component and the array missile and heal skills. Reinit
        // repeats the same setup through base.Init.
        restoreHp = unit.skillList.Get("BossRestoreHp");
    }

    public override void Reinit(SimpleUnitBase enemyBase, int player, int chl) {
        base.Init(enemyBase, player, chl);
        flamer = unit.GetComponent<DoubleFlameShooter>();
        missileSkill = unit.skillList.Get("BossHGuideMissileArray");
        restoreHp = unit.skillList.Get("BossRestoreHp");
    }

    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        bool d = false, shouldRestore = false;
        if (moveEndPosY > 0) {
            if (unit.position.y < -VSConst.battleVSStartPosY + 100) {
                d = true;
            }
            else {
                d = false;
            }
        }
        else if (moveEndPosY < 0) {
            if (unit.position.y > VSConst.battleVSStartPosY - 100) {
                d = true;
            }
            else {
                d = false;
            }
        }

        // shouldRestore is local, so the heal check starts fresh each tick. While curHp is under a
        // third of hp, restoreHp.Cast is requested every tick, even inside the start zone.
        if (unit.curHp < unit.hp / 3) {
            shouldRestore = true;
        }
        if (shouldRestore) {
            restoreHp.Cast();
            if(restoreHp.cooldown < .1f) {
                shouldRestore = false;
            }
        } 
        if (!d) {
            m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
            if (m_AttackTargetUnit != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                // As in VSUnitAI_BossH3, a missile cast is requested on each tick that a target is
                // held.
                missileSkill.Cast();
                return true;
            }

            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                missileSkill.Cast();
                return true;
            }
            if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
                unit.MoveTo(Vector3.zero);
                unit.Fire(FireMode.Hold);
                missileSkill.Cast();
                return true;
            }
        }

        unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1));
        unit.Fire(FireMode.Release);
        return true;
    }
}
