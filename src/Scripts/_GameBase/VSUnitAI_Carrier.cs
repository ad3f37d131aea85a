/*
 * Three AIs for a carrier unit and its crafts. VSUnitAI_Carrier launches crafts through its summon
 * skill. VSUnitAI_CarrierOld builds, counts and launches its own crafts on a timer, and fires them
 * only while it has a target. VSUnitAI_Craft flies each craft in an oval arc toward the summoner's
 * target, fires at whatever it detects, and then flies back until the skill unsummons it. The
 * Return command index, 3, must stay in step with the order of m_CmdList in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class VSUnitAI_Carrier : VSUnitAI_Summoner {
    protected override void _Summon() {
        var craft = skill.Summon();
        if(craft != null) {
            // Return is index 3, which Awake maps to CmdUpdate_Return, so a summoned craft is
            // pointed back at its carrier.
            craft.GetComponent<VSUnitAI_Craft>().PushCmd(VSUnitAI_Craft.Return);
        }
    }
}
public class VSUnitAI_CarrierOld : VSUnitAI {
    /// <summary>
    /// Crafts now in flight; destroyed ones are pruned at the start of each move update.
    /// </summary>
    LinkedList<Unit> crafts = new LinkedList<Unit>();

    /// <summary>
    /// Crafts ready to launch. The build step in CmdUpdate_VSMove refills this until in-flight plus
    /// ready reaches maxCraftCount.
    /// </summary>
    int craftLeftCount;
    float craftBuildTimer = 1;
    const float craftBuildDuration = 1;

    /// <summary>
    /// Round-robin index into sendPoint.
    /// </summary>
    int curSendPoint;
    List<Transform> sendPoint = new List<Transform>();

    const int maxCraftCount = 5;
    float craftSendTimer;
    const float craftSendDuation = .5f;

    public void CraftReturn(Unit craft) {
        craftLeftCount++;
        // The next node is read before Remove because a removed node is unlinked. Every node
        // holding this craft is removed, not just the first.
        for (var c = crafts.First; c != null; ) {
            var next = c.Next;
            if (c.Value == craft) {
                crafts.Remove(c);
            }
            c = next;
        }
        craft.Free();
    }
    public override void Init(SimpleUnitBase enemyBase, int player, int chl) {
        craftLeftCount = maxCraftCount;
        curSendPoint = 0;
        // Child transforms named "CraftSend..." become launch points. Falling back to the
        // carrier's own transform keeps sendPoint non-empty, which the indexing and modulo in
        // _SendCraft need.
        for (int i = 0; i < transform.childCount; ++i) {
            if (transform.GetChild(i).name.StartsWith("CraftSend")) {
                sendPoint.Add(transform.GetChild(i));
            }
        }
        if (sendPoint.Count == 0) {
            sendPoint.Add(transform);
        }

        base.Init(enemyBase, player, chl);
    }

    /// <summary>
    /// Keeps the sendPoint list gathered in Init and only resets the counters.
    /// </summary>
    public override void Reinit(SimpleUnitBase enemyBase, int player, int chl) {
        curSendPoint = 0;
        craftLeftCount = maxCraftCount;
        base.Reinit(enemyBase, player, chl);
    }
    /// <summary>
    /// Zeroes every craft's hp and empties the ready count. The build step can still refill the
    /// count at one craft per craftBuildDuration.
    /// </summary>
    void OnDisable() {
        foreach (var i in crafts) {
            i.curHp = 0;
        }
        crafts.Clear();
        craftLeftCount = 0;
    }
    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {

        // Unity's == treats destroyed objects as null, so this drops crafts that no longer exist.
        for (var c = crafts.First; c != null; ) {
            var next = c.Next;
            if (c.Value == null) {
                crafts.Remove(c);
            }
            c = next;
        }
        // Example: 3 in flight and 1 ready gives 4 < 5, so after 1 s craftLeftCount becomes 2.
        // Adding the duration rather than resetting the timer carries leftover time into the next
        // build.
        if (crafts.Count + craftLeftCount < maxCraftCount) {
            craftBuildTimer -= Time.deltaTime;
            if(craftBuildTimer < 0) {
                craftBuildTimer += craftBuildDuration;
                craftLeftCount++;
            }
        }


        // Target priority is detected unit, then enemy base, then enemy turret. Any hit launches
        // crafts and calls MoveTo(Vector3.zero) instead of advancing.
        m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
        if (m_AttackTargetUnit != null) {
            _SendCraft();
            unit.MoveTo(Vector3.zero);
            return true;
        }

        if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
            _SendCraft();
            unit.MoveTo(Vector3.zero);
            return true;
        }

        if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
            _SendCraft();

            unit.MoveTo(Vector3.zero);
            return true;
        }


        // With no target, the carrier keeps its x and heads for moveEndPosY at z 1.
        if (moveEndPosY > 0) {
            unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1));
        }
        else {
            unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1));
        }

        return true;
    }

    /// <summary>
    /// Launches at most one craft per 0.5 s. Example: unitName "Carrier_A" spawns "Carrier_Craft".
    /// </summary>
    private void _SendCraft() {
        if (craftLeftCount > 0) {
            craftSendTimer -= Time.deltaTime;
            if (craftSendTimer < 0) {
                craftSendTimer += craftSendDuation;
                craftLeftCount--;
                string mainUnitName = unit.unitName.Split('_')[0];
                string nm = mainUnitName + "_Craft";
                var member = UnitManager.CreateSimpleUnit(unit.playerId, nm, unit.level, ((Part)unit.transform.GetComponent<Part>()).star, unit.faction);
                // The craft faces up when the carrier travels toward positive y, and down
                // otherwise.
                member.ResetPosition(VSUtils.Z(sendPoint[curSendPoint].position, -.8f), moveEndPosY > 0 ? Vector3.up : Vector3.down);
                var ai = member.gameObject.GetComponent<VSUnitAI_CraftOld>();
                // An existing VSUnitAI_CraftOld is reused through Reinit. playerId ^ 1 selects the
                // opposing base: 0 gives 1, and 1 gives 0.
                if (ai == null) {
                    ai = member.gameObject.AddComponent<VSUnitAI_CraftOld>();
                    ai.Init(VS2BattleMain.instance.unitBase[unit.playerId ^ 1], player, channel, this);
                } else {
                    ai.Reinit(VS2BattleMain.instance.unitBase[unit.playerId ^ 1], player, channel, this);
                }
                var p = Vector3.zero;
                // Odd send points give z -1 and even ones z 1, so successive Forward commands
                // alternate.
                p.z = curSendPoint % 2 == 1 ? -1 : 1;
                ai.PushCmd(VSUnitAI_CraftOld.Forward, p);
                ai.PushCmd(VSUnitAI_CraftOld.Return);

                VS2BattleMain.instance.chlUnits[unit.playerId][channel].AddLast(ai);
                crafts.AddLast(member);
                curSendPoint = (curSendPoint + 1) % sendPoint.Count;
            }
        }
    }
}
public class VSUnitAI_Craft : VSUnitAI_Summoned {
    public const int Return = 3;
    public override void Init(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner) {
        base.Init(enemyBase, player, chl, summoner);
        _arriveTop = false;
    }
    public override void Reinit(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner) {
        base.Reinit(enemyBase, player, chl, summoner);
        _arriveTop = false;
    }

    /// <summary>
    /// _orign is the centre of the craft's current arc.
    /// </summary>
    private Vector3 _orign;
    private float _xOffset;
    private Vector3 _point;
    private float _r;
    private float _destYOffset;
    /// <summary>
    /// Set once the craft comes within 50 units of _point along its travel direction.
    /// </summary>
    bool _arriveTop;
    bool buildPosLeftOrRight;
    /// <summary>
    /// The craft stays on one side of the carrier's line for the whole flight.
    /// </summary>
    protected override bool CmdUpdate_VSMove(VSUnitAI.Cmd cmd, bool firstIn) {
        if (_summoner == null || _summoner.unit == null) {
            return true;
        }
        // Returning false ends this command once the craft has reached the top and the summoner
        // has lost its target.
        if(_arriveTop && _summoner.attackTargetUnit == null) {
            return false;
        }
        if (firstIn) {
            if (moveEndPosY > 0) {
                buildPosLeftOrRight = unit.position.x < _summoner.unit.position.x;
            } else {
                buildPosLeftOrRight = unit.position.x > _summoner.unit.position.x;
            }

            // Without a target the craft aims 400 units ahead; with one it aims 200 to 350 units
            // past the target in the direction of travel.
            if(_summoner.attackTargetUnit == null) {
                _destYOffset = 0;
                if (moveEndPosY > 0) {
                    _point = unit.position + new Vector3(0, 400, 0);
                } else {
                    _point = unit.position - new Vector3(0, 400, 0);
                }
            } else {
                _destYOffset = Random.Range(200f, 350f) * (moveEndPosY > 0 ? 1 : -1);
                _point = _summoner.attackTargetUnit.transform.position + new Vector3(0, _destYOffset, 0);
            }
            



            _xOffset = Random.Range(-50f, 50f);
            _r = Random.Range(2f, 3f);

            _arriveTop = false;
        }
        if(_summoner.attackTargetUnit != null) {
            // The aim point is recomputed only after the target drifts more than 500 units in y
            // from it.
            if (Mathf.Abs(_summoner.attackTargetUnit.transform.position.y - _point.y) > 500) {
                _point = _summoner.attackTargetUnit.transform.position + new Vector3(0, _destYOffset, 0);
            }
        }
        _orign = (_point + _summoner.transform.position) / 2 + new Vector3(_xOffset, 0, 0);
        var _toward = transform.position - _orign;
        // Stretching x by _r (2 to 3) before normalising flattens the arc. Example: toward (1,0,0)
        // crossed with (0,0,1) gives (0,-1,0), and with (0,0,-1) gives (0,1,0), a tangent to the
        // arc.
        _toward.x *= _r;
        _toward.Normalize();
        var tw = Vector3.Cross(_toward, new Vector3(0, 0, buildPosLeftOrRight ? 1 : -1));
        transform.up = tw;
        transform.position += transform.up * unit.engine.moveSpeed * Time.deltaTime;
        // targetLocked is set only from the detected unit. A base or turret target still fires
        // Hold but leaves targetLocked null.
        unit.targetLocked = m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
        if (m_AttackTargetUnit != null) {
            unit.Fire(FireMode.Hold);
        } else {
            if ((m_AttackTargetUnit = _CanAttckEnemyBase()) != null) {
                unit.Fire(FireMode.Hold);
            }
            else if ((m_AttackTargetUnit = _CanAttckEnemyTurret()) != null) {
                unit.Fire(FireMode.Hold);
            }
        }
        if (moveEndPosY > 0) {
            if (transform.position.y > _point.y - 50) {
                _arriveTop = true;
            }
        }
        else if(moveEndPosY < 0) {
            if (transform.position.y < _point.y + 50) {
                _arriveTop = true;
            }
        }

        return true;
    }

    private void Awake() {
        unit = GetComponent<Unit>();
        // The order here sets the command indices, so CmdUpdate_Return must stay at index 3.
        m_CmdList = new CmdUpdate[]
        {
            CmdUpdate_VSMove,
            CmdUpdate_Hold,
            CmdUpdate_Stop,
            CmdUpdate_Return,
        };
        m_CmdChange = true;
    }

    protected bool CmdUpdate_Return(VSUnitAI.Cmd cmd, bool firstIn) {
        if (_summoner == null || _summoner.unit == null) {
            return false;
        }
        var p = transform.position;
        var destPos = _summoner.transform.position;
        var offSet = _summoner.transform.position - transform.position;
        offSet.z = 0;
        // z is ignored. Example: with boundRadius 40 and offset (30,20), 1300 < 1600, so the craft
        // is unsummoned.
        if (offSet.sqrMagnitude < _summoner.unit.boundRadius * _summoner.unit.boundRadius) {
            _summoner.skill.Unsummon(unit);
            return false;
        }

        VSUtils.RotateToDir(offSet, transform, unit.engine.rotateSpeed);
        transform.position += transform.up * unit.engine.moveSpeed * Time.deltaTime;

        return true;
    }
}
