using System.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleUnit : Unit
{
    GameObject m_mySmoke;                           //Trailing effect
    GameObject m_hullDamage;                        //Heat effect
    Unit m_Summoner;                                //The unit that summoned it, whose drivers it takes

    Vector2 orignScale = Vector2.one;                  //Scale before teleport

    MainFrame mainFrame;                           //Reference to the ship's main frame

    public new void Init(int playerId, string nameIn, int levelIn, int starIn, int f, bool isSummoner = false, Unit summoner = null)
    {
        unitName = nameIn;
        gameObject.name = nameIn;
        level = levelIn;
        faction = f;
        this.playerId = playerId;
        m_Summoner = isSummoner ? summoner : null;

        gameObject.layer = LayerManager.GetLayer(faction).unitLayer;

        Part p = GetComponent<Part>();
        if (p == null) p = gameObject.AddComponent<Part>();

        mainFrame = GetComponent<MainFrame>();

        XmlDocument sd = SimpleUnitDefine.GetUnitDoc(unitName);
        if (sd == null) return;

#region Needs
        XmlElement weaponIn = (XmlElement)sd.SelectSingleNode("/SimpleUnit/Weapon");
        string s = VSUtils.ReadAttrStr(weaponIn, "class");
        if (s != string.Empty && gameObject.GetComponent(System.Type.GetType(s)) == null)
        {
            gameObject.AddComponent(System.Type.GetType(s));
        }
        p.LoadSimpleUnit(sd, levelIn, starIn);

        if (playerId == 0)
        {
            p.charList.AddFromTech(this);
            if (isSummoner)
            {
                p.charList.AddFromDriver(summoner);
            }
            else
            {
                p.charList.AddFromDriver(this);
            }
        }
#endregion

        XmlElement infoIn = (XmlElement)sd.SelectSingleNode("/SimpleUnit/Info");
        hpBarPos = VSUtils.ReadAttrFloat(infoIn, "hpBarPos", hpBarPos);
        hpBarLen = VSUtils.ReadAttrFloat(infoIn, "hpBarLen", hpBarLen);

        style = Common.factions[faction].style;

        //Changed faction component color
        if (Common.factions[faction].defaultPartLooks != 0)
        {
            tk2dSprite mainSprite = GetComponent<tk2dSprite>();
            string sName = mainSprite.GetCurrentSpriteDef().name + "_" + Common.factions[faction].defaultPartLooks.ToString();

            int spriteID = mainSprite.Collection.GetSpriteIdByName(sName);
            if (spriteID != -1)
                mainSprite.SetSprite(spriteID);

            for (int i = 0; i < transform.childCount; ++i)
            {
                if (transform.GetChild(i).tag == "UnitSub")
                {
                    tk2dSprite childSprite = transform.GetChild(i).GetComponent<tk2dSprite>();
                    string childSprName = childSprite.GetCurrentSpriteDef().name + "_" + Common.factions[faction].defaultPartLooks.ToString();

                    int childSpriteID = childSprite.Collection.GetSpriteIdByName(childSprName);
                    if (childSpriteID != -1)
                        childSprite.SetSprite(childSpriteID);
                }
            }
        }

        //Read shield
        bool shieldHeavyArmor = playerId == 0 && SimpleUnitDefine.GetDefenceType(sd) == DefenceType.Heavy && VSWorldData.playerFleet.GetTech(VSTechType.HeavyShield) > 0;

        if (VSUtils.ReadAttrBool(infoIn, "shield", false) || shieldHeavyArmor)
        {
            shield = Shield.CreateShield();
            shield.Load(infoIn, null, null, p);

            if (p.skillInfoList.skills.FindIndex(x => x.name.Contains("Shield")) == -1)
            {
                p.skillInfoList.Add("Shield", 1, 0);
            }
        }

        //Let components calculate their attributes
        SendMessage("MC_CalAttributeAtUnit", sd, SendMessageOptions.DontRequireReceiver);

        //Extra skill from the weapon
        Weapon w = GetComponent<Weapon>();

        if (w != null && w.attackInfo.defencePenetration > 0)
            p.skillInfoList.Add("DefencePenetration", 1, 0);

        //Summary data
        //add skill on
        skillList.Add(this, p, p.skillInfoList);
        gainInfo.Apply(this);
        engine.Apply();
        if (shield != null)
            shield.Apply();
        //Fill the tank
        curHp = hp;
        curPowerUsed = 0;
        //Calculate radius
        Vector3 oldRotation = transform.eulerAngles;
        transform.eulerAngles = new Vector3(0, 0, 0);
        bound = new Bounds();
        bound.center = Vector3.zero;
        bound.extents = Vector2.zero;
        Collider2D[] box = gameObject.GetComponents<Collider2D>();
        if (box.Length > 0)
        {
            bound = box[0].bounds;
        }
        for (int i = 1; i < box.Length; ++i)
        {
            Bounds b = box[i].bounds;
            Vector3 maxV = bound.max;
            Vector3 minV = bound.min;
            if (b.max.x > maxV.x) maxV.x = b.max.x;
            if (b.max.y > maxV.y) maxV.y = b.max.y;
            if (b.min.x < minV.x) minV.x = b.min.x;
            if (b.min.y < minV.y) minV.y = b.min.y;
            bound.SetMinMax(minV, maxV);
        }

        bound.center -= transform.position;
        float _maxX = Mathf.Max(bound.max.x, -bound.min.x);
        float _maxY = Mathf.Max(bound.max.y, -bound.min.y);
        float _minX = Mathf.Min(bound.min.x, -bound.max.x);
        float _minY = Mathf.Min(bound.min.y, -bound.max.y);
        bound.max = new Vector3(_maxX, _maxY, 0);
        bound.min = new Vector3(_minX, _minY, 0);

        boundRadius = bound.extents.magnitude * 0.707f;
        transform.eulerAngles = oldRotation;

        if(shield != null)
        {
            if (!Common.isInBattle)
            {
                shield.gameObject.SetActive(false);
            }
            else
            {
                shield.Init(this);
            }
        }
    }

    //Reorganize unit data
    public override void Recalc()
    {
        Part p = GetComponent<Part>();
        XmlDocument sd = SimpleUnitDefine.GetUnitDoc(unitName);
        if (sd == null) return;

        skillList.Clear();

        p.LoadSimpleUnit(sd, p.level, p.star);

        if (playerId == 0)
        {
            p.charList.AddFromTech(this);
            p.charList.AddFromDriver(m_Summoner != null ? m_Summoner : this);
        }

        if (shield)
        {
            shield.Clear();
        }
        else
        {
            //Read shield
            bool shieldHeavyArmor = playerId == 0 && SimpleUnitDefine.GetDefenceType(sd) == DefenceType.Heavy && VSWorldData.playerFleet.GetTech(VSTechType.HeavyShield) > 0;

            if (shieldHeavyArmor)
            {
                shield = Shield.CreateShield();
                shield.Load(null, null, null, p);
                if (p.skillInfoList.skills.FindIndex(x => x.name.Contains("Shield")) == -1)
                {
                    p.skillInfoList.Add("Shield", 1, 0);
                }
            }
        }


        engine.Clear();
        gainInfo.Clear();

        //Let components calculate their attributes
        SendMessage("MC_CalAttributeAtUnit", sd, SendMessageOptions.DontRequireReceiver);

        //Extra skill from the weapon
        Weapon w = GetComponent<Weapon>();

        if (w != null && w.attackInfo.defencePenetration > 0)
            p.skillInfoList.Add("DefencePenetration", 1, 0);

        //Summary data
        //add skill on
        skillList.Add(this, p, p.skillInfoList);
        gainInfo.Apply(this);
        engine.Apply();
        if (shield != null)
            shield.Apply();

        //Fill the tank
        curHp = hp;
        curPowerUsed = 0;
    }

    //Units destroyed
    public void Die()
    {
        if (GetComponent<AOEHolder>() == null)
        {
            if (this.GetDefenceType() == DefenceType.Light || this.GetDefenceType() == DefenceType.Other)
            {
                EffectManager.CreateEffect("Explode", string.Empty, Color.white, style, transform.position, 1f);
            }
            else if (this.GetDefenceType() == DefenceType.Super)
            {
                EffectManager.CreateEffect("Explode", "Large", Color.white, style, transform.position, 1f);
            }
            else
            {
                EffectManager.CreateEffect("Explode", "Heavy", Color.white, style, transform.position, 1f);
            }
        }
        else
        {
            GetComponent<AOEHolder>().StartAOE();
        }

        //destroyed item
        if (GetComponent<VSItemDropper>() != null)
        {
            GetComponent<VSItemDropper>().Drop();
        }

        if (onDie != null) onDie();

        Free();
    }

    void Update()
    {
        if (Common.pause) return;
        if (!Common.isInBattle) return;

        if (curHp <= 0) Die();

        base.Update();
    }

    public override void StartSmoke()
    {
        if (m_mySmoke == null)
        {
            m_mySmoke = StyleDefine.Instantiate(this, "Smoke");
            m_mySmoke.transform.SetParent(transform);
            m_mySmoke.transform.localPosition = new Vector3(0.0f, -boundRadius, -1.0f);
            m_mySmoke.transform.localEulerAngles = new Vector3(0.0f, 0.0f, -180.0f + UnityEngine.Random.Range(-15f, 15f));
        }

        if (m_mySmoke)
        {
            m_mySmoke.GetComponent<StartStopEffect>().StartEffect();
        }
    }

    //Stop effects
    public override void StopSmoke()
    {
        if (m_mySmoke)
        {
            m_mySmoke.GetComponent<StartStopEffect>().StopEffect();
        }
    }

    public override void StartHullDamage()
    {
        if (m_hullDamage == null)
        {
            m_hullDamage = StyleDefine.Instantiate(this, "HullDamage");
            m_hullDamage.transform.SetParent(transform);
            ParticleSystem.ShapeModule sh = m_hullDamage.GetComponent<ParticleSystem>().shape;
            sh.radius = boundRadius * 1.5f;
            m_hullDamage.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
        }

        if (m_hullDamage)
        {
            m_hullDamage.GetComponent<ParticleSystem>().Play();
        }
    }

    //Stop the effect
    public override void StopHullDamage()
    {
        if (m_hullDamage)
        {
            m_hullDamage.GetComponent<ParticleSystem>().Stop();
        }
    }

    public override void AimTo(Vector3 dir)
    {
        if (inTelport) return;

        //Aim
        if (onFaceTo != null) onFaceTo(dir);
        if (onAimTo != null) onAimTo(dir);
    }

    public override float GetDirAngel()
    {
        return transform.eulerAngles.z;
    }

    public override bool IsMove()
    {
        if (mainFrame)
        {
            return mainFrame.IsMove();
        }

        return false;
    }

    public override Vector3 GetDirVector()
    {
        return transform.up;
    }

    //The current moving speed
    public override float GetCurMoveSpeed()
    {
        //The current moving speed
        if (mainFrame)
        {
            return mainFrame.curSpeed;
        }
        
        return 0;
    }

    public override Vector3 GetCurMoveSpeedDir()
    {
        //The current moving direction
        if (mainFrame)
        {
            return mainFrame.curSpeedVector;
        }

        return Vector3.zero;
    }

    //Get the main frame
    public override MainFrame GetMainFrame()
    {
        return mainFrame;
    }

	//Unit teleport
    private IEnumerator _TeleportTo(Vector3 position, Vector3 face)
    {
        //Wait for the teleportation animation to complete

        yield return new WaitForSeconds(0.5f);

        //Set reappearance animation
        iTween.ScaleTo(gameObject, iTween.Hash("x", orignScale.x, "y", orignScale.y, "time", 0.3f, "delay", 0, "space", Space.Self, "easetype", iTween.EaseType.linear, "oncomplete", "_CompleteTeleport"));

        this.position = position;
        rotateZ = VSUtils.DirToAngle(face);

        GetMainFrame().Teleport(position, face);
    }

    private void _CompleteTeleport()
    {
        inTelport = false;
    }

    //Unit teleport
    public override void Teleport(Vector3 position, Vector3 face)
    {
        MoveTo(Vector3.zero);
        Fire(FireMode.Release);
        FaceTo(Vector3.zero);
        AimTo(Vector3.zero);

        inTelport = true;

        GetMainFrame().StartTeleport();

        //Teleport animation
        GameObject gFrom = EffectManager.CreateEffect("Teleport", "From", Color.white, style, AlralioMath.Z(transform.position, 2), 2.0f);
        GameObject gTo = EffectManager.CreateEffect("Teleport", "To", Color.white, style, AlralioMath.Z(position, 2), 2.0f);

        StartCoroutine(_TeleportTo(position, face));

        //Disappear animation
        orignScale.x = transform.localScale.x;
        orignScale.y = transform.localScale.y;
        iTween.ScaleTo(gameObject, iTween.Hash("x", orignScale.x * 0.1f, "y", orignScale.y * 0.1f, "time", 0.3f, "delay", 0.3f, "space", Space.Self, "easetype", iTween.EaseType.linear));
    }

    //Unit free
    public override void Free()
    {
        curHp = 0;
        skillList.Free();

        UnitManager.Free(this);

        buffList.Clear();

        if (inTelport)
        {
            //Fix teleport
            transform.localScale = orignScale;
        }
        inTelport = false;
    }

    //Unit Reinitialize for the player, level and star of its new use, and the unit that summoned it
    public void Reinit(int playerIdIn, int levelIn, int starIn, Unit summoner = null)
    {
        Part p = GetComponent<Part>();
        playerId = playerIdIn;
        level = p.level = levelIn;
        p.star = starIn;
        m_Summoner = summoner;
        Recalc();
        Reinit();
    }

    //Unit Reinitialize
    public override void Reinit()
    {
        if(shield)
        {
            shield.Reinit();
        }

        curHp = hp;
        StopSmoke();

        engine.moveSpeedBuffAdd = 0f;
        engine.accelerationBuffAdd = 0f;

        unitTakeDamage.Clear();
        skillList.Reinit();
    }
}
