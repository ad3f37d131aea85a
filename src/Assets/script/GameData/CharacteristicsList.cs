/*
 * Holds typed characteristic values that belong to one provider, along with a whitelist of the
 * types that may be added. The whitelist is filled first, either from XML or from a fixed range of
 * types. Entries then come from XML, from copies of outside entries, from fleet tech levels or
 * from installed drivers, and every add path except LoadXml checks the whitelist. Queries sum the
 * values of one type and scale the total by the gain set in the constructor. An entry whose
 * provider differs from this list's own is treated as foreign: ClearOthers removes it, SaveXml
 * skips it and the info text names its source.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

public class CharacteristicsList
{
    /// <summary>
    /// This is the list's owner; entries with a different provider count as foreign in ClearOthers,
    /// SaveXml and both ToInfoText methods.
    /// </summary>
    public ICharProvider provider;
    /// <summary>
    /// The gain is stored as a fraction, because the constructor divides the percent by 100. For
    /// example, 25 becomes 0.25, so every summed or displayed value is multiplied by 1.25.
    /// </summary>
    public float charGainPercentD100;
    public List<Characteristics> charList = new List<Characteristics>();
    /// <summary>
    /// This is the whitelist checked by ApplyFromOther, AddFromTech and AddFromDriver; LoadXml does
    /// not consult it, and duplicate types in it change nothing for Contains.
    /// </summary>
    public List<CharType> appliabeList = new List<CharType>();
    public bool enable = true;
    public CharacteristicsList(ICharProvider p, float charGainPercentIn = 0f, bool enable = true)
    {
        provider = p;
        charGainPercentD100 = charGainPercentIn / 100f;
        this.enable = enable;
    }

    public void LoadAppliableXml(XmlElement appliableNode,XmlElement defaultAppliableNode)
    {
        // Replaces the whitelist with the element names of both nodes' children, converted to
        // types, the specific node first and then the default node; either node may be null.
        appliabeList.Clear();
        if (appliableNode != null)
        {
            foreach (XmlElement e in appliableNode.ChildNodes)
            {
                CharType t = Characteristics.TypeFromStr(e.Name);
                appliabeList.Add(t);
            }
        }
        if (defaultAppliableNode != null)
        {
            foreach (XmlElement e in defaultAppliableNode.ChildNodes)
            {
                CharType t = Characteristics.TypeFromStr(e.Name);
                appliabeList.Add(t);
            }
        }
    }

    public void LoadAppliableAll()
    {
        this.appliabeList.Clear();
        // Casts each integer from 0 to 33 to a type, replacing any earlier whitelist.
        for (int i = 0; i < 34; i++)
        {
            appliabeList.Add((CharType)i);
        }
    }

    public void Clear()
    {
        this.charList.Clear();
    }

    public void ClearOthers()
    {
        // Walks backwards so that RemoveAt never shifts an unvisited entry into the index just
        // checked; entries owned by this list's provider stay.
        for (int i = charList.Count - 1; i >= 0; i--)
        {
            if (charList[i].provider != provider) charList.RemoveAt(i);
        }
    }

    public void ApplyFromOther(Characteristics applyChar)
    {
        // The copy is a new object that keeps the source's provider, so here it counts as foreign:
        // ClearOthers removes it later and SaveXml skips it.
        if (appliabeList.Contains(applyChar.type))
        {
            charList.Add(new Characteristics(applyChar.provider, applyChar.type, applyChar.value, applyChar.scope, applyChar.remark));
        }
    }
    public void AddFromTech(Unit unit)
    {
        // The unit's defence class picks one of the four branches below; a class that matches none
        // of them adds nothing.
        DefenceType dType = SimpleUnitDefine.GetDefenceType(SimpleUnitDefine.GetUnitDoc(unit.unitName));

        if (dType == DefenceType.Light)
        {
            // Each entry is the tech's per-level value times the fleet's level of that tech, so
            // value 2 at level 3 gives 6. A level of 0 still adds an entry worth 0 if its type is
            // whitelisted.
            int t_attack = VSWorldData.playerFleet.GetTech(VSTechType.LightAttackAdd);
            VSTech techAttackAdd = VSTechDefine.Get(VSTechType.LightAttackAdd);
            float techAttackAddValue = techAttackAdd.value * (float)t_attack;
            Characteristics char_divideAttack = new Characteristics(TechCharProvider.inst, CharType.WeaponAttackAddPerent, techAttackAddValue, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_divideAttack.type)) charList.Add(char_divideAttack);

            int t_defence = VSWorldData.playerFleet.GetTech(VSTechType.LightDefenceAdd);
            VSTech techdefenceAdd = VSTechDefine.Get(VSTechType.LightDefenceAdd);
            float techdefenceAddValue = techdefenceAdd.value * (float)t_defence;
            Characteristics char_defenceAdd = new Characteristics(TechCharProvider.inst, CharType.DefenceAdd, techdefenceAddValue, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_defenceAdd.type)) charList.Add(char_defenceAdd);

            int t_dodge = VSWorldData.playerFleet.GetTech(VSTechType.LightDodge);
            VSTech techdodge = VSTechDefine.Get(VSTechType.LightDodge);
            float techdodge_value = techdodge.value * (float)t_dodge;
            Characteristics char_dodge = new Characteristics(TechCharProvider.inst, CharType.Dodge, techdodge_value, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_dodge.type)) charList.Add(char_dodge);

            int t_moveSpeed = VSWorldData.playerFleet.GetTech(VSTechType.LightSpeedUp);
            VSTech techmoveSpeed = VSTechDefine.Get(VSTechType.LightSpeedUp);
            float techmoveSpeed_value = techmoveSpeed.value * (float)t_moveSpeed;
            Characteristics char_movespeed = new Characteristics(TechCharProvider.inst, CharType.MoveSpeedAdd, techmoveSpeed_value, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_movespeed.type)) charList.Add(char_movespeed);

            // The speed tech's second value, scaled by the same level, makes a separate
            // weapon-rate entry.
            float techmoveSpeed_value2 = techmoveSpeed.value2 * t_moveSpeed;
            Characteristics char_rate = new Characteristics(TechCharProvider.inst, CharType.WeaponRateAddPerent, techmoveSpeed_value2, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_rate.type)) charList.Add(char_rate);
        }
        if (dType == DefenceType.Middle)
        {
            int t_attack = VSWorldData.playerFleet.GetTech(VSTechType.MiddleAttackAdd);
            VSTech tech = VSTechDefine.Get(VSTechType.MiddleAttackAdd);
            float tech_value = tech.value * t_attack;
            Characteristics char_divideAttack = new Characteristics(TechCharProvider.inst, CharType.WeaponAttackAddPerent, tech_value, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_divideAttack.type)) charList.Add(char_divideAttack);

            int t_defence = VSWorldData.playerFleet.GetTech(VSTechType.MiddleDefenceAdd);
            VSTech techdefenceAdd = VSTechDefine.Get(VSTechType.MiddleDefenceAdd);
            float techdefenceAddValue = techdefenceAdd.value * (float)t_defence;
            Characteristics char_defenceAdd = new Characteristics(TechCharProvider.inst, CharType.DefenceAdd, techdefenceAddValue, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_defenceAdd.type)) charList.Add(char_defenceAdd);

            int t_wdp = VSWorldData.playerFleet.GetTech(VSTechType.MiddleDefencePenetrate);
            VSTech techdefencePenetrate = VSTechDefine.Get(VSTechType.MiddleDefencePenetrate);
            float techdefencePenetrate_value = techdefencePenetrate.value * (float)t_wdp;
            Characteristics char_wdp = new Characteristics(TechCharProvider.inst, CharType.WeaponDefencePenetrate, techdefencePenetrate_value, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_wdp.type)) charList.Add(char_wdp);

            int t_crit = VSWorldData.playerFleet.GetTech(VSTechType.MiddleCrit);
            VSTech techCrit = VSTechDefine.Get(VSTechType.MiddleCrit);
            float tech_crit = techCrit.value * t_crit;
            Characteristics char_crit = new Characteristics(TechCharProvider.inst, CharType.WeaponCritProbAdd, tech_crit, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_crit.type)) charList.Add(char_crit);

            // The crit tech's second value, scaled by the same level, becomes a crit-damage entry.
            float hurtDelta = techCrit.value2 * t_crit;
            char_crit = new Characteristics(TechCharProvider.inst, CharType.WeaponCritAttackAddPercent, hurtDelta, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_crit.type)) charList.Add(char_crit);
        }
        if (dType == DefenceType.Heavy)
        {
            int t_attack = VSWorldData.playerFleet.GetTech(VSTechType.HeavyAttackAdd);
            VSTech tech = VSTechDefine.Get(VSTechType.HeavyAttackAdd);
            float tech_value = tech.value * t_attack;
            Characteristics char_divideAttack = new Characteristics(TechCharProvider.inst, CharType.WeaponAttackAddPerent, tech_value, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_divideAttack.type)) charList.Add(char_divideAttack);

            int t_defence = VSWorldData.playerFleet.GetTech(VSTechType.HeavyDefenceAdd);
            VSTech techdefenceAdd = VSTechDefine.Get(VSTechType.HeavyDefenceAdd);
            float techdefenceAddValue = techdefenceAdd.value * (float)t_defence;
            Characteristics char_defenceAdd = new Characteristics(TechCharProvider.inst, CharType.DefenceAdd, techdefenceAddValue, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_defenceAdd.type)) charList.Add(char_defenceAdd);

            int t_hp = VSWorldData.playerFleet.GetTech(VSTechType.HeavyHP);
            VSTech techhp = VSTechDefine.Get(VSTechType.HeavyHP);
            float techhp_value = techhp.value * (float)t_hp;
            Characteristics char_hp = new Characteristics(TechCharProvider.inst, CharType.HpAddPercent, techhp_value, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_hp.type)) charList.Add(char_hp);

            int t_shield = VSWorldData.playerFleet.GetTech(VSTechType.HeavyShield);
            VSTech techShield = VSTechDefine.Get(VSTechType.HeavyShield);

            float techShield_value = techShield.value * t_shield;
            Characteristics char_shield = new Characteristics(TechCharProvider.inst, CharType.ShieldHpAdd, techShield_value, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_shield.type)) charList.Add(char_shield);

            // The shield tech's second value, at the same level, makes the shield-defence entry.
            float techShield_value2 = techShield.value2 * t_shield;
            char_shield = new Characteristics(TechCharProvider.inst, CharType.ShieldDefenceAdd, techShield_value2, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_shield.type)) charList.Add(char_shield);
        }
        if (dType == DefenceType.Super)
        {
            // Super units get both an HP-percent entry and an attack-percent entry from this one
            // tech, using value and value2 at the same level.
            int t_attack = VSWorldData.playerFleet.GetTech(VSTechType.CommonBasePowerUp);
            VSTech tech = VSTechDefine.Get(VSTechType.CommonBasePowerUp);
            float tech_value = tech.value * t_attack;
            Characteristics char_divideAttack = new Characteristics(TechCharProvider.inst, CharType.HpAddPercent, tech_value, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_divideAttack.type)) charList.Add(char_divideAttack);

            float tech_value2 = tech.value2 * t_attack;
            char_divideAttack = new Characteristics(TechCharProvider.inst, CharType.WeaponAttackAddPerent, tech_value2, CharScope.Gobal, TechCharProvider.Remark());
            if (appliabeList.Contains(char_divideAttack.type)) charList.Add(char_divideAttack);
        }
    }

    public void AddFromDriver(Unit unit)
    {
        // If the unit has no driver record, nothing is added.
        VSDriversInfo info = VSWorldData.driver.Get(unit.unitName);
        if (info != null)
        {
            foreach (VSDriverSlot slot in info.drivers)
            {
                // Slots in any other state add nothing.
                if (slot.state == VSUnitDriverSlotState.Installed)
                {
                    VSDriver d = VSDriverDefine.Get(slot.driverName);
                    if (d.driverMode == VSDriverMode.OneChar)
                    {
                        // Level 1 gives valueBase and each further level adds valueLevelAdd. For
                        // example, base 10, step 2 and level 3 give 10 + 2 * 2 = 14.
                        Characteristics c = new Characteristics(DriverCharProvider.inst, d.charType, d.valueBase + d.valueLevelAdd * (slot.level - 1), CharScope.Gobal, DriverCharProvider.Remark());
                        if (appliabeList.Contains(c.type)) charList.Add(c);
                    }
                    else if (d.driverMode == VSDriverMode.MultiChar)
                    {
                        // This mode adds two entries, one for each type, using the driver's own
                        // per-level functions; drivers in any other mode add nothing.
                        Characteristics c = new Characteristics(DriverCharProvider.inst, d.charType, d.GetValue(slot.level), CharScope.Gobal, DriverCharProvider.Remark());
                        if (appliabeList.Contains(c.type)) charList.Add(c);
                        Characteristics c2 = new Characteristics(DriverCharProvider.inst, d.charType2, d.GetValue2(slot.level), CharScope.Gobal, DriverCharProvider.Remark());
                        if (appliabeList.Contains(c2.type)) charList.Add(c2);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Appends to charList without clearing it or checking the whitelist, and gives every entry
    /// this list's provider; each child element's name gives its type.
    /// </summary>
    public void LoadXml(XmlElement charNode)
    {
        foreach (XmlElement e2 in charNode.ChildNodes)
        {
            CharType t = Characteristics.TypeFromStr(e2.Name);
            string remark = string.Empty;
            // When attributes are missing, the defaults are Self scope, an empty remark and a
            // value of 0.
            CharScope s = CharScope.Self;
            if (e2.HasAttribute("remark")) remark = e2.GetAttribute("remark");
            if (e2.HasAttribute("scope")) s = Characteristics.ScopeFromStr(e2.GetAttribute("scope"));
            float v = 0;
            if (e2.HasAttribute("value"))
            {
                string str = e2.GetAttribute("value");
                // The invariant culture is tried first, so a dot decimal always parses. Otherwise
                // float.Parse uses the current culture and throws FormatException if that also
                // fails.
                if (!float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) v = float.Parse(str);
            }
            this.charList.Add(new Characteristics(provider, t, v, s, remark));
        }
    }

    public void SaveXml(XmlDocument doc, XmlElement parentNode)
    {
        // An empty list writes nothing. If every entry is foreign, an empty Characteristics
        // element is still appended.
        if (this.charList.Count == 0) return;
        XmlElement charsNode = doc.CreateElement("Characteristics");
        parentNode.AppendChild(charsNode);
        foreach (Characteristics c in this.charList)
        {
            if (c.provider != provider) continue;
            XmlElement charElem = doc.CreateElement(c.type.ToString());
            // Writing with the invariant culture matches the invariant parse in LoadXml, so values
            // read back unchanged.
            charElem.SetAttribute("value", c.value.ToString(CultureInfo.InvariantCulture));
            charElem.SetAttribute("remark", c.remark);
            charElem.SetAttribute("scope", c.scope.ToString());
            charsNode.AppendChild(charElem);
        }
    }

    public string ToInfoText()
    {
        string s = string.Empty;
        foreach (Characteristics c in charList)
        {
            s += "<color=#00ff00ff>";
            // Shown values include the gain while stored values stay as they are. For example, 10
            // with a gain of 0.2 shows as 12.
            s += AlralioLocalization.Format(2,"Char", c.type.ToString(), c.value * (1f + charGainPercentD100));
            // A foreign entry shows its provider's name and never its scope; only an own entry
            // with a scope other than Self shows a scope label.
            if (provider != c.provider)
            {
                s += "[ " + AlralioLocalization.GetCore("CharScope", "From") + Lang.Get("PartName", c.provider.GetCharProviderName()) + "]";
            }
            else if (c.scope != CharScope.Self)
            {
                s += "[" + AlralioLocalization.GetCore("CharScope", c.scope.ToString()) + "]";
            }
            s += "</color>\n";
        }
        return s;
    }

    public void ToInfoText(List<string> infos)
    {
        foreach (Characteristics c in charList)
        {
            string s = string.Empty;
            // Same text as the string overload but built through Lang with no colour tags, and
            // each entry becomes its own item in the caller's list.
            s += Lang.GetFormat("Char", c.type.ToString(), c.value * (1f + charGainPercentD100));
            if (provider != c.provider)
            {
                s += "[ " + Lang.Get("CharScope", "From") + Lang.Get("PartName", c.provider.GetCharProviderName()) + "]";
            }
            else if (c.scope != CharScope.Self)
            {
                s += "[" + Lang.Get("CharScope", c.scope.ToString()) + "]";
            }
            infos.Add(s);
        }
    }

    /// <summary>
    /// Scores only entries that have a non-empty remark; entries with an empty remark add nothing.
    /// </summary>
    public int CalValue()
    {
        int allValue = 0;
        foreach (Characteristics c in this.charList)
        {
            int[] vs = new int[] { 200, 400, 800, 1600, 3200 };
            string remark = c.remark;
            if (remark != string.Empty)
            {
                // The remark's second character is read as a digit that indexes the five-step
                // table, and each character after the third adds half of that step. For a
                // five-character remark whose second character is '2', the step is 800 and tags is
                // 2, so the entry adds 800 + 800 * 0.5 * 2 = 1600.
                int level = remark[1] - '0';
                int value = vs[level];
                int tags = remark.Length - 3;
                if (tags > 0)
                {
                    value += (int)(value * 0.5f * tags);
                }
                allValue += value;
            }
        }
        return allValue;
    }

    /// <summary>
    /// Returns true as soon as any entry of the type exists, whatever its value; the gain plays no
    /// part.
    /// </summary>
    public bool GetCharBool(CharType type)
    {
        foreach (Characteristics c in this.charList)
        {
            if (c.type != type) continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sums every entry of the type and applies the gain once to the total; if no entry matches,
    /// the result is 0.
    /// </summary>
    public float GetCharGainFloat(CharType type)
    {
        float v = 0;
        foreach (Characteristics c in this.charList)
        {
            if (c.type != type) continue;
            v = v + c.value;
        }
        v = v * (1f + charGainPercentD100);
        return v;
    }

    public int GetCharGainInt(CharType type)
    {
        float v = 0;
        foreach (Characteristics c in this.charList)
        {
            if (c.type != type) continue;
            v = v + c.value;
        }
        v = v * (1f + charGainPercentD100);
        // The cast truncates toward zero, so 7.9 becomes 7 and -2.5 becomes -2.
        return (int)v;
    }

    /// <summary>
    /// Returns only the bonus on top of baseValue, not baseValue plus the bonus. Flat entries add
    /// directly, and percent entries are hundredths of baseValue, both scaled by the gain. With
    /// baseValue 1000, flat 50, percent 10 and no gain, the result is 1000 * 0.1 + 50 = 150.
    /// </summary>
    public int GetCharGainInt(CharType type, CharType typePercent, int baseValue)
    {
        float v = 0;
        float v2 = 0;
        foreach (Characteristics c in this.charList)
        {
            // Each entry adds to one sum only; if type and typePercent were the same, every match
            // would go to the flat sum.
            if (c.type == type) v = v + c.value;
            else if (c.type == typePercent) v2 = v2 + c.value;
        }
        v = v * (1f + charGainPercentD100);
        v2 = v2 * (1f + charGainPercentD100);
        return (int)((float)baseValue * (v2 * 0.01f) + v);
    }

    /// <summary>
    /// The float version of the bonus above, with no truncation.
    /// </summary>
    public float GetCharGainFloat(CharType type, CharType typePercent, float baseValue)
    {
        float v = 0;
        float v2 = 0;
        foreach (Characteristics c in this.charList)
        {
            if (c.type == type) v = v + c.value;
            else if (c.type == typePercent) v2 = v2 + c.value;
        }
        v = v * (1f + charGainPercentD100);
        v2 = v2 * (1f + charGainPercentD100);
        return baseValue * (v2 * 0.01f) + v;
    }
}
