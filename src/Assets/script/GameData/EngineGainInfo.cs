/*
 * Reads one part's move-speed gain from its base, level-up and star-up XML nodes, plus optional
 * character bonuses, to be summed into an engine total.
 */
using System.Xml;

public class EngineGainInfo
{
    public float moveSpeedPartBase;
    public float moveSpeedCharAdd;
    public float moveSpeedCharAddPercent;

    public EngineGainInfo()
    {
    }

    public void Load(XmlElement e,XmlElement e_levelup,XmlElement e_starup,Part part)
    {
        moveSpeedPartBase = VSUtils.ReadAttrFloat(e, "moveSpeed", 0f);
        if (part != null)
        {
            // Each increment is truncated to an integer: level 3 with a level-up value of 2.5 adds
            // (int)5.0 = 5, and star 1 with 1.5 adds 1.
            moveSpeedPartBase += (int)((part.level - 1) * VSUtils.ReadAttrFloat(e_levelup, "moveSpeed", 0f));
            moveSpeedPartBase += (int)(part.star * VSUtils.ReadAttrFloat(e_starup, "moveSpeed", 0f));
            if (part.charList.enable)
            {
                moveSpeedCharAdd = part.charList.GetCharGainInt(CharType.MoveSpeedAdd);
                moveSpeedCharAddPercent = part.charList.GetCharGainInt(CharType.MoveSpeedAddPercent);
            }
        }
    }
    public void ToInfoText(PartInfoText pi)
    {
        if (moveSpeedPartBase > 0) pi.Add(Lang.Get("Part", "MoveSpeedAdd") + " " + moveSpeedPartBase.ToString(), string.Empty);
    }
}
