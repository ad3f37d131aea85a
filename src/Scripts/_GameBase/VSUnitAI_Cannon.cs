/*
 * Move-tick AI for a cannon unit: it stops on the first target found (nearby unit, enemy base,
 * enemy turret) and fires single shots, or otherwise releases fire and moves toward moveEndPosY.
 * It has no start-zone check.
 */
using UnityEngine;

public class VSUnitAI_Cannon : VSUnitAI {
    NormalShooter weapon;
    public override void Init(SimpleUnitBase enemyBase, int player, int chl) {
        base.Init(enemyBase, player,  chl);
        weapon = unit.GetComponent<NormalShooter>();
    }
    /// <summary>
    /// Player 0 needs a ready weapon and at least one skill point on player0Building, and each shot
    /// spends one point. Other players fire whenever the weapon is ready, at no cost.
    /// </summary>
    void _Fire() {
        if(player == 0) {
            if (weapon.isFireReadyNormal) {
                var b = player == 0 ? VS2BattleMain.instance.player0Building : VS2BattleMain.instance.enemy1Building;
                if (b.skillPoint >= 1) {
                    unit.Fire(FireMode.OnceRightNow);
                    b.skillPoint--;
                }
            }
        } else {
            if (weapon.isFireReadyNormal) {
                unit.Fire(FireMode.OnceRightNow);
            }
        }
    }
    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        // targetLocked tracks only the detected unit, which may be null; it is not set for base or
        // turret targets.
        unit.targetLocked = m_AttackTargetUnit =  _DetectTarget(m_AttackTargetUnit, attackDistance);
        if (m_AttackTargetUnit != null) {
            unit.MoveTo(Vector3.zero);
            _Fire();
            return true;
        }

        if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
            unit.MoveTo(Vector3.zero);
            _Fire();
            return true;
        }
        if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
            unit.MoveTo(Vector3.zero);
            _Fire();
            return true;
        }

        unit.Fire(FireMode.Release);
        unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1));

        return true;
    }
}
