/*
 * Holds an engine's movement stats. LoadEngineNode sets engine values and defaults, Clear zeroes
 * the summed part gains, Add accumulates each part's gain, and Apply turns the totals into
 * moveSpeed. Text helpers format the results for display.
 */
using System.Xml;

public class EngineInfo
{
    //engine
    protected float moveSpeedEngine;
    //part
    protected float moveSpeedPartBase;
    //char+tech
    protected float moveSpeedCharTotalAdd;
    //part+char
    protected float moveSpeedCharAdd;
    protected float moveSpeedCharAddPercent;
    public float moveSpeed;
    public float moveSpeedBuffAdd;
    public float moveSpeedBuffed { get { return moveSpeedBuffAdd + moveSpeed; } }
    public float backSpeed
    {
        get
        {
            return moveSpeedBuffed * 0.5f;
        }
    }
    public float rotateSpeed;
    public float acceleration;
    public float accelerationBuffAdd;
    public float accelerationBuffed { get { return acceleration + accelerationBuffAdd; } }
    public float decelerationSlide;
    public MoveType moveType = MoveType.Light;
    public EngineInfo()
    {
    }

    /// <summary>
    /// Resets only the part and character sums, so engine values from LoadEngineNode survive;
    /// calling Clear, then Add per part, then Apply recomputes moveSpeed.
    /// </summary>
    public void Clear()
    {
        this.moveSpeedPartBase = 0;
        this.moveSpeedCharAdd = 0;
        this.moveSpeedCharAddPercent = 0;
    }

    public void Add(EngineGainInfo gain)
    {
        moveSpeedPartBase += gain.moveSpeedPartBase;
        moveSpeedCharAdd += gain.moveSpeedCharAdd;
        moveSpeedCharAddPercent += gain.moveSpeedCharAddPercent;
    }

    public void Apply()
    {
        // The percent applies to part base plus engine speed: base 20, engine 80, 10 percent and
        // flat 5 give 100*10/100+5 = 15, a body value of 35 and a moveSpeed of 115.
        moveSpeedCharTotalAdd = (moveSpeedPartBase + moveSpeedEngine) * moveSpeedCharAddPercent / 100f + moveSpeedCharAdd;
        float bodyAddValue = moveSpeedPartBase + moveSpeedCharTotalAdd;
        this.moveSpeed = bodyAddValue + moveSpeedEngine;
    }

    public void LoadEngineNode(XmlElement e)
    {
        float[,] baseValues = new float[,] {
            {0,60,0.50f,4,1,1},
            {0,180,0.50f,2,1,1.5f},
            {0,720,0.50f,6,1.5f,3},
            {0,9999,1,9999,1,9999},
            {0,180,1,9999,1,9999},
            {0,180,1,9999,1,9999},
            {0,180,1,9999,1,9999},
        };
        moveSpeedEngine = VSUtils.ReadAttrFloat(e, "moveSpeed", 0f);
        moveType = VSUtils.ReadAttrEnum(e, "moveType", MoveType.Light);
        // The row is chosen by moveType's integer value. Column 1 is the rotate default, and
        // columns 3 and 4 are multipliers on engine speed, so row 0 with moveSpeed 10 defaults to
        // acceleration 40 and decelerationSlide 10.
        rotateSpeed = VSUtils.ReadAttrFloat(e, "rotateSpeed", baseValues[(int)moveType, 1]);
        acceleration = VSUtils.ReadAttrFloat(e, "acceleration", baseValues[(int)moveType, 3] * moveSpeedEngine);
        decelerationSlide = VSUtils.ReadAttrFloat(e, "decelerationSlide", baseValues[(int)moveType, 4] * moveSpeedEngine);
    }

    public string ToMoveSpeedText()
    {
        return AlralioLocalization.GetCore("Attribute", "MoveSpeed") + "\n" + moveSpeed.ToString() + (moveSpeedCharTotalAdd > 0 ? string.Format("<color=#00ff00ff>(+{0})</color>", moveSpeedCharTotalAdd) : string.Empty);
    }

    public string ToAccelerationText()
    {
        // Rates acceleration relative to move speed: above 5 is high, above 3 is middle, otherwise
        // low.
        float aSpeedScale = acceleration / moveSpeed;
        if (aSpeedScale > 5f) return Lang.Get("Part", "Acceleration") + " " + Lang.Get("PartDesc", "HighLevel");
        else if (aSpeedScale > 3f) return Lang.Get("Part", "Acceleration") + " " + Lang.Get("PartDesc", "MiddleLevel");
        else return Lang.Get("Part", "Acceleration") + " " + Lang.Get("PartDesc", "LowLevel");
    }
}
