/*
 * Runs the same two-pass area hit as AOE, but special units are always spared. After the damage
 * passes it casts the same circle against its own faction's units. It then calls Die on each
 * SimpleUnit there that also carries an AOEHolder.
 */
using UnityEngine;
using System.Collections;

/// <summary>
///  范围杀伤 AOE 
///  与 AOE 的区别：
///  特殊单位总是不受伤害；范围内带有 AOEHolder 的己方单位会被引爆。
/// </summary>
public class AOEDemolition : AOE
{
    protected override IEnumerator _TakeAttack()
    {
        yield return new WaitForSeconds(TAKE_ATTACK_DELAY);
        // The filter is reset here as in AOE, because this override replaces the base coroutine
        // entirely.
        m_Filter.Clear();

        RaycastHit2D[] hits;
        hits = Physics2D.CircleCastAll(transform.position, m_Info.aoeRadius, Vector2.zero, Mathf.Infinity, LayerManager.GetLayer(m_Faction).oppUnitMask);

        TargetPick pick = TargetPick.none;
        // 首先对护盾造成伤害。
        for (int i = 0; i < hits.Length; i++)
        {
            {
                pick = TargetPick.From(ref hits[i]);
                pick.ToShield();
                if (pick.shield != null)
                {
                    if (m_Filter.Test(ref pick))
                    {
                        m_Info.AttackOn(pick, Vector3.zero, m_Unit, "NONE", m_Color, m_Style);
                    }
                }
            }
        }

        // 再对单位造成伤害。
        for (int i = 0; i < hits.Length; i++)
        {
            pick = TargetPick.From(ref hits[i]);
            pick.ToShield();
            if (pick.shield != null)
            {
                continue;
            }

            if (pick)
            {
                Unit t = pick.GetOwnUnit();
                // Unlike AOE, the igornSpecial flag is not consulted here.
                if (t.isSpecial)
                {
                    continue;
                }
                if (t.IsProjectByOtherShield())
                {
                    continue;
                }

                if (m_Filter.Test(ref pick))
                {
                    m_Info.AttackOn(pick, Vector3.zero, m_Unit, "NONE", m_Color, m_Style);
                }
            }
        }
        /// <summary>
        /// 爆炸兔子触发爆炸。
        /// </summary>
        RaycastHit2D[] hits_my = Physics2D.CircleCastAll(transform.position, m_Info.aoeRadius, Vector2.zero, Mathf.Infinity, LayerManager.GetLayer(m_Faction).unitMask);

        // This cast uses unitMask for m_Faction instead of oppUnitMask, so it selects the
        // attacker's own side.
        for (int i = 0; i < hits_my.Length; i++)
        {
            // Both components must be present, so units without an AOEHolder are left alone. These
            // deaths go through Die directly, not through AttackOn or the filter.
            if ((Unit)hits_my[i].collider.GetComponent<SimpleUnit>() && hits_my[i].collider.GetComponent<AOEHolder>())
            {
                hits_my[i].collider.GetComponent<SimpleUnit>().Die();
            }
        }
    }
}
