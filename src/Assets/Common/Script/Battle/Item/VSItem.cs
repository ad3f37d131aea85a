/*
 * A collectible battle pickup that pops in, wobbles and spins, and when tapped or when it times
 * out grants its reward to player 0 through the shared VS2BattleMain instance. Init must run after
 * Awake, because it writes sprites through the icon transforms that Awake looks up; it either
 * takes a fixed type and value or rolls them from the mission's reward base. Update counts down a
 * 40 second life, starts a pulsing warning near the end and then shrinks the item away. Apply is
 * the single path that grants the reward, and it destroys the object afterwards.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class VSItem : MonoBehaviour, IPointerDownHandler
{
    public Sprite skillPointSprite;
    public Sprite buildPointSprite;
    public Sprite moneySprite;
    public Sprite itemSkillBombSprite;
    public Sprite itemSkillMissilesSprite;
    public Sprite itemDoubleReward;

    const float MOVE_SPEED_A = 25f * 32;
    const float END_DISTANCE_SQAURE = 20f * 20;
    const float RORATE_SPEED_A = 30f;

    /// <summary>
    /// Looked up by child name in Awake; Update and Init read these without null checks, so both
    /// children "Icon" and "IconBottom" must exist.
    /// </summary>
    Transform m_Icon;
    Transform m_IconBottom;
    VSItemType itemType;
    int value;

    /// <summary>
    /// Angular speed of the icon's swing in degrees per second; Update changes it every frame to
    /// make the swing.
    /// </summary>
    float m_Speed = RORATE_SPEED_A;

    /// <summary>
    /// Set only once the pop-in tween completes; until then neither a tap nor expiry grants the
    /// reward.
    /// </summary>
    bool start;
    bool startDispear;
    bool dispear;

    /// <summary>
    /// Seconds of life left; Update counts it down only while the game is not paused.
    /// </summary>
    float leftTime = 40;

    void Awake()
    {
        m_Icon = transform.Find("Icon");
        m_IconBottom = transform.Find("IconBottom");

        iTween.ScaleFrom(gameObject, iTween.Hash("x", 0.05f,
            "y", 0.05f,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutElastic,
            "oncomplete", "_OnComplete"));

        // The callback is checked here, at spawn, but is called 0.75 seconds later without a
        // second check.
        if (VSItemDropper.onItemDrop != null) Invoke("_OnItemDrop", 0.75f);
    }

    void _OnItemDrop()
    {
        VSItemDropper.onItemDrop(transform.position);
    }

    void _OnComplete()
    {
        start = true;
    }

    void Update()
    {
        if (Common.pause)
        {

            return;
        }
        leftTime -= Time.deltaTime;

        float z = m_Icon.eulerAngles.z;
        z += m_Speed * Time.deltaTime;

        // Speed is pulled down while the angle is between 0 and 180 and pushed up otherwise, so
        // the icon swings back and forth around zero like a pendulum.
        m_Speed += (z > 0 && z < 180 ? -RORATE_SPEED_A : RORATE_SPEED_A) * Time.deltaTime;
        m_Icon.transform.eulerAngles = new Vector3(0, 0, z);

        float zDown = m_IconBottom.eulerAngles.z;
        zDown += 120f * Time.deltaTime;
        m_IconBottom.transform.eulerAngles = new Vector3(0, 0, zDown);


        // r is how far the icon has swung from upright, for example z = 350 gives r = 10.
        float r = (z > 0 && z < 180) ? z : (z < 0) ? -z : 360 - z;

        // The icon grows as it swings: r = 10 gives a scale of about 1.11, and r = 90 gives 2.
        float scale = 1.0f + r / 90;
        m_Icon.transform.localScale = new Vector3(scale, scale, 1);

        // With under 5 seconds left, the earlier tweens are stopped and a ping-pong pulse starts
        // once, as a warning that the item is about to expire.
        if (!startDispear && leftTime < 5)
        {
            startDispear = true;
            iTween.Stop(gameObject);
            iTween.ScaleBy(gameObject, iTween.Hash("x", 0.75f,
                "y", 0.75f,
                "time", 0.5f,
                "easetype", iTween.EaseType.linear,
                "looptype", iTween.LoopType.pingPong));

        }

        // Once time runs out, the item shrinks over 0.5 seconds and then calls _OnCompleteDispear;
        // the dispear flag keeps this from starting again on later frames.
        if (leftTime < 0 && !dispear)
        {
            dispear = true;
            iTween.Stop(gameObject);
            iTween.ScaleTo(gameObject, iTween.Hash("x", 0.01f,
                "y", 0.01f,
                "time", 0.5f,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "_OnCompleteDispear"));
        }

        // When the battle stops with winner 0, the item shrinks away in the same way.
        if (VS2BattleMain.instance.isGameStop && VS2BattleMain.instance.winner == 0 && !dispear)
        {
            dispear = true;
            iTween.Stop(gameObject);
            iTween.ScaleTo(gameObject, iTween.Hash("x", 0.01f,
                "y", 0.01f,
                "time", 0.5f,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "_OnCompleteDispear"));
        }
    }

    public void _OnCompleteDispear()
    {
        // An item that expires without being tapped still grants its reward, as long as its pop-in
        // has finished.
        if (start) Apply();
        GameObject.DestroyObject(this.gameObject);
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Apply destroys the object itself, so a tap grants the reward and removes the item.
        if (start) Apply();
    }

    public void Init(VSItemType typeInput = VSItemType.None, int valueInput = 0)
    {

        // Double reward carries no value; it keeps value at 0 and skips both the fixed and the
        // random branches.
        if (typeInput == VSItemType.DoubleReward)
        {
            itemType = typeInput;
            m_Icon.GetComponent<SpriteRenderer>().sprite = itemDoubleReward;
            return;
        }

        itemType = VSItemType.None;

        // For an explicit type, bomb and missiles always get a value of 1, while the other types
        // take valueInput as given.
        if (typeInput != VSItemType.None)
        {
            itemType = typeInput;
            if (itemType == VSItemType.Bomb)
            {

                m_Icon.GetComponent<SpriteRenderer>().sprite = itemSkillBombSprite;
                itemType = VSItemType.Bomb;
                value = 1;
            }
            else if (itemType == VSItemType.Missiles)
            {

                m_Icon.GetComponent<SpriteRenderer>().sprite = itemSkillMissilesSprite;
                itemType = VSItemType.Missiles;
                value = 1;
            }
            else if (itemType == VSItemType.Money)
            {

                itemType = VSItemType.Money;
                m_Icon.GetComponent<SpriteRenderer>().sprite = moneySprite;
                value = valueInput;

            }
            else if (itemType == VSItemType.BuildPoint)
            {

                m_Icon.GetComponent<SpriteRenderer>().sprite = buildPointSprite;
                itemType = VSItemType.BuildPoint;
                value = valueInput;

            }
            else if (itemType == VSItemType.SkillPoint)
            {

                m_Icon.GetComponent<SpriteRenderer>().sprite = skillPointSprite;
                itemType = VSItemType.SkillPoint;
                value = valueInput;
            }
            return;
        }

        // With no type given, the item is rolled at random, and as a side effect the current
        // mission is written to the player's missionPass.
        int missionId = VSConfig.missionSelect;

        VSWorldData.playerInfo.missionPass = missionId;

        VSMissionData.Mission mis = VSMissionDefine.missionData.Get(missionId);
        int rewardBase;
        // Mission 0 takes its reward base from the pirate level; any other mission id takes it
        // from the mission table.
        if (missionId == 0)
        { //pirate
            rewardBase = VSConst.GetPirateRewardBase(mis.level, VSConfig.IsHard());
        }
        else { //vsmode
            rewardBase = VSConst.GetMisssionRewardBase(missionId, VSConfig.IsHard());
        }


        // The chained Test calls pick the first type whose test passes; if none passes, itemType
        // stays None and Apply later does nothing.
        AlralioProbability alralio = AlralioProbability.New(100);
        if (alralio.Test(30))
        {

            m_Icon.GetComponent<SpriteRenderer>().sprite = itemSkillBombSprite;
            itemType = VSItemType.Bomb;
            value = 1;
        }
        else if (alralio.Test(25))
        {

            m_Icon.GetComponent<SpriteRenderer>().sprite = itemSkillMissilesSprite;
            itemType = VSItemType.Missiles;
            value = 1;
        }
        else if (alralio.Test(15))
        {

            itemType = VSItemType.Money;
            m_Icon.GetComponent<SpriteRenderer>().sprite = moneySprite;
            value = Random.Range(rewardBase / 3, rewardBase / 5);

        }
        else if (alralio.Test(18))
        {

            m_Icon.GetComponent<SpriteRenderer>().sprite = buildPointSprite;
            itemType = VSItemType.BuildPoint;
            // The integer Random.Range leaves out its upper bound, so this gives 14 to 19, and the
            // skill point roll below gives 12 to 15.
            value = Random.Range(14, 20);

        }
        else if (alralio.Test(12))
        {

            m_Icon.GetComponent<SpriteRenderer>().sprite = skillPointSprite;
            itemType = VSItemType.SkillPoint;
            value = Random.Range(12, 16);

        }
    }

    public void Apply()
    {
        // A None item returns before it is destroyed, so it stays until it expires.
        if (itemType == VSItemType.None) return;
        if (VSItemDropper.onItemGet != null) VSItemDropper.onItemGet(itemType);
        VSAudioPlayer.PlayOneShot(VSAudio.UIGetItem);

        VS2BattleMain battle = VS2BattleMain.instance;

        switch (this.itemType)
        {
            case VSItemType.BuildPoint:
                battle.player0Building.point += this.value;
                // Build points are capped at maxPoint: with point 90, max 100 and value 15, the
                // result is 100.
                if (battle.player0Building.point > battle.player0Building.maxPoint)
                    battle.player0Building.point = battle.player0Building.maxPoint;

                string msg = AlralioLocalization.FormatScene<int>("ItemBuildPoint", value);
                BattleTextPopManager.Draw(msg, Color.white, this.transform.position, true);

                break;
            case VSItemType.SkillPoint:
                battle.player0Building.skillPoint += this.value;
                if (battle.player0Building.skillPoint > battle.player0Building.skillMaxPoint)
                    battle.player0Building.skillPoint = battle.player0Building.skillMaxPoint;

                string msg_a = AlralioLocalization.FormatScene<int>("ItemSkillPoint", value);
                BattleTextPopManager.Draw(msg_a, Color.white, this.transform.position, true);
                break;

            case VSItemType.Money:
                // Money is added to the battle's total without a cap.
                battle.moneyBattleGet += this.value;

                string msg_b = AlralioLocalization.FormatScene<int>("ItemMoney", value);
                BattleTextPopManager.Draw(msg_b, Color.white, this.transform.position, true);

                break;

            case VSItemType.Bomb:
                string msg_c = AlralioLocalization.FormatScene<int>("ItemBomb", value);
                BattleTextPopManager.Draw(msg_c, Color.white, this.transform.position, true);

                // The bomb and the missiles are spawned at the item's own position.
                battle.player0itemSkill.CreateBomb(transform.position);
                break;
            case VSItemType.Missiles:
                string msg_d = AlralioLocalization.FormatScene<int>("ItemMissiles", value);
                BattleTextPopManager.Draw(msg_d, Color.white, this.transform.position, true);
                battle.player0itemSkill.CreateMissiles(transform.position);
                break;

            case VSItemType.DoubleReward:
                string msg_e = AlralioLocalization.FormatScene<int>("ItemDoubleReward", 0);
                BattleTextPopManager.Draw(msg_e, Color.white, this.transform.position, true);
                // The flag is only set here; the message is formatted with 0 because double reward
                // has no amount.
                battle.doubleRewardGotton = true;
                break;
        }

        GameObject.DestroyObject(this.gameObject);
    }
}
