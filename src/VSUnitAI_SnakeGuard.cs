/*
 * Orbits a summoned guard around its summoner at a radius that eases toward 350, spinning as it
 * goes, and points its shooter at whatever it targets. The orbit direction is fixed on the first
 * update from the side of the summoner the guard started on, mirrored when moving down. Targets
 * are an enemy from the wide search, else the enemy base (shooting straight ahead), else an enemy
 * turret.
 */
using UnityEngine;

public class VSUnitAI_SnakeGuard : VSUnitAI_Summoned
{
    private const float radius = 350f;
    private bool buildPosLeftOrRight;
    private NormalShooterAutoUp shooter;

    public override void Init(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
    {
        base.Init(enemyBase, player, chl, summoner);
        shooter = GetComponent<NormalShooterAutoUp>();
    }

    public override void Reinit(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
    {
        base.Reinit(enemyBase, player, chl, summoner);
    }

    protected override bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
    {
        // Stops updating entirely while the summoner or its unit is gone.
        if (_summoner == null || _summoner.unit == null)
            return true;

        if (firstIn)
        {
            if( moveEndPosY > 0 )
            {
                buildPosLeftOrRight = unit.position.x < _summoner.transform.position.x;
            }
            else
            {
                buildPosLeftOrRight = unit.position.x > _summoner.transform.position.x;
            }
        }

        transform.eulerAngles =
            new Vector3(0, 0, transform.eulerAngles.z + Time.deltaTime * unit.engine.rotateSpeed);
        float z = unit.position.z;
        var dir = unit.position - _summoner.transform.position;
        float angle = dir.DirToAngle();
        // The angular step is moveSpeed / π × 0.5 per second; e.g. a speed of 200 gives about 31.8
        // per second.
        angle += Time.deltaTime * unit.engine.moveSpeed / Mathf.PI * 0.5f * (buildPosLeftOrRight ? 1 : -1);
        // The radius closes toward 350 at half the move speed, so a guard that spawns off the
        // orbit drifts onto it.
        float dist = Mathf.MoveTowards(dir.magnitude, radius, 0.5f * Time.deltaTime * unit.engine.moveSpeed);
        // Keeps the original z so only the xy position changes.
        transform.position = (_summoner.transform.position + ((Vector3)angle.AngleToDir() * dist)).Z(z);

        var attackTarget = false;
        unit.targetLocked = m_AttackTargetUnit = _DetectTargetAll(m_AttackTargetUnit, attackDistance);
        if (m_AttackTargetUnit != null)
        {
            attackTarget = true;
            shooter.upDirSpecified = m_AttackTargetUnit.transform.position - unit.transform.position;
        }
        else
        {
            m_AttackTargetUnit = _CanAttckEnemyBase();
            if (m_AttackTargetUnit != null)
            {
                attackTarget = true;
                shooter.upDirSpecified = moveEndPosY > 0 ? Vector3.up : Vector3.down;
            }
            else
            {
                m_AttackTargetUnit = _CanAttckEnemyTurret();
                if (m_AttackTargetUnit != null)
                {
                    attackTarget = true;
                    shooter.upDirSpecified = m_AttackTargetUnit.transform.position - unit.transform.position;
                }
            }
        }

        if (attackTarget)
        {
            unit.Fire(FireMode.Hold);
        }
        else
        {
            unit.Fire(FireMode.Release);
        }

        return true;
    }
}
