/*
 * Builds two item attacks, a bomb and a missile salvo, from the "ItemBomb" and "ItemMissiles"
 * skill definitions. Both are scaled by the owning unit's level plus levelAdd and by the star of
 * its main frame Part. The class is not a MonoBehaviour, so both attacks run as coroutines started
 * on VS2BattleMain.instance. Init must be called before CreateBomb or CreateMissiles, because
 * those use the loaded AttackInfo, owner, style and faction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class VSItemSkill {
    int missilesCount;
    string missilesTypeName = "BulletMissile";
    int faction;
    Style style;

    Unit unitBase;

    AttackInfo attackInfoBomb = new AttackInfo();
    AttackInfo attackInfoMissiles = new AttackInfo();

    public void Init(Unit unitBase, int levelAdd) {
        this.unitBase = unitBase;
        this.faction = unitBase.faction;
        this.style = unitBase.style;

        string skillDocName;
        System.Xml.XmlElement nodeSkillInfo = null;
        System.Xml.XmlElement nodeActive = null;
        System.Xml.XmlElement nodeLaunch = null;
        System.Xml.XmlElement nodeAttack = null;

        SkillDefine.GetSkillInfo("ItemBomb", out nodeSkillInfo, out nodeActive, out nodeLaunch, out nodeAttack, out skillDocName);
     
        attackInfoBomb.LoadFromNode(nodeActive, nodeLaunch, nodeAttack, DamageType.Normal, unitBase.level + levelAdd, unitBase.GetMainFrame().GetComponent<Part>().star);

        string skillDocNameMissiles;
        System.Xml.XmlElement nodeSkillInfoMissiles = null;
        System.Xml.XmlElement nodeActiveMissiles = null;
        System.Xml.XmlElement nodeLaunchMissiles = null;
        System.Xml.XmlElement nodeAttackMissiles = null;

        SkillDefine.GetSkillInfo("ItemMissiles", out nodeSkillInfoMissiles, out nodeActiveMissiles, out nodeLaunchMissiles, out nodeAttackMissiles, out skillDocNameMissiles);

        int star = unitBase.GetMainFrame().GetComponent<Part>().star;
        attackInfoMissiles.LoadFromNode(nodeActiveMissiles, nodeLaunchMissiles, nodeAttackMissiles, DamageType.Normal, unitBase.level + levelAdd, star);
        attackInfoMissiles.missileType = MissileType.Normal;

        attackInfoMissiles.hitEffect = VSUtils.ReadAttrStr(nodeActiveMissiles, "hitEffect", string.Empty);
        // The current name is passed as the fallback, so "BulletMissile" stays in use when the
        // node has no bullet attribute.
        missilesTypeName = VSUtils.ReadAttrStr(nodeActiveMissiles, "bullet", missilesTypeName);
        // Missile count is the active count plus the launch count times star. For example, 2 + 1 ×
        // 3 = 5 missiles.
        missilesCount = VSUtils.ReadAttrInt(nodeActiveMissiles, "count", 0) +VSUtils.ReadAttrInt(nodeLaunchMissiles, "count", 0) * star;
    }

    public void CreateBomb(Vector3 pos) {

        VS2BattleMain.instance.StartCoroutine(_CreateBomb(pos));
    }
    IEnumerator _CreateBomb(Vector3 pos) {
        // The area effect lands half a second after the call, at the position given.
        yield return new WaitForSeconds(0.5f);
        FlyerManager.CreateAOE(attackInfoBomb.aoeEffect, pos, attackInfoBomb, unitBase, style, faction);
    }

    public void CreateMissiles(Vector3 pos)
    {
        int pointIndex = 0;
        float distanceMin = 99999;

        // Snaps the launch point to the nearest movement channel x. Because the comparison is
        // strict, a tie keeps the lower index.
        for (int i = 0; i < VSConst.battleVSmoveChannelPosX.Length; i++)
        {
            if (Mathf.Abs(pos.x - VSConst.battleVSmoveChannelPosX[i]) < distanceMin)
            {
                pointIndex = i;
                distanceMin = Mathf.Abs(pos.x - VSConst.battleVSmoveChannelPosX[i]);
            }
        }

        pos.x = VSConst.battleVSmoveChannelPosX[pointIndex];
        // Moves the salvo 100 units below the negated base y, so the missiles start low and fly
        // upward.
        pos.y = -VSConst.battleVSBasePosY - 100;
        VS2BattleMain.instance.StartCoroutine(_CreateMissiles(pos));
    }


    IEnumerator _CreateMissiles(Vector3 pos) {
        // The spacing spreads the salvo so that about 2 seconds pass from the first missile to the
        // last. With 5 missiles that is 0.5 s between shots.
        float time = 2.0f / (missilesCount - 1);
        for (int i = 0; i < missilesCount; i++) {
            float mix = 150f;
            // Each missile is jittered up to 150 units sideways and up to 100 units down. z = -1
            // places it in front.
            Vector3 p = new Vector3(Random.Range(pos.x - mix, pos.x + mix), Random.Range(pos.y - 100, pos.y), -1);

            Vector3 up = new Vector3(0, 1, 0);
            FlyerManager.CreateBullet(missilesTypeName, up, p, unitBase, attackInfoMissiles);
            yield return new WaitForSeconds(time);
        }

    }

}
