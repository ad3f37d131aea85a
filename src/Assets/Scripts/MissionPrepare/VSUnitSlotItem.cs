/*
 * Draws a unit's icon, defence-type icon, level and star row inside a slot. Player items read
 * level and stars from the fleet's unit info on each redraw. Enemy items keep the values given to
 * InitEmeny1. Every instance subscribes to the unit-change event but redraws only when the side,
 * the item type and the name all match.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSUnitSlotItem : MonoBehaviour
{
    public Image imageUnitIcon;
    public Text textLevel;
    public Image imageType;
    public Image[] imageStars;

    private bool isPlayer0;
    [HideInInspector]
    public string unitName;

    /// <summary>
    /// Used only when isPlayer0 is false, and set once in InitEmeny1.
    /// </summary>
    private int emeny1UnitLevel;
    private int emeny1UnitStar;

    public void InitPlayer0(string unitName)
    {
        this.unitName = unitName;
        isPlayer0 = true;
        transform.localPosition = Vector3.zero;

        // 事件绑定
        VSFleetUIEvent.onUnitChange += OnUnitChange;
        _SetState();
    }

    public void InitEmeny1(string unitName, int level, int star)
    {
        this.unitName = unitName;

        isPlayer0 = false;
        transform.localPosition = Vector3.zero;

        // 事件绑定
        VSFleetUIEvent.onUnitChange += OnUnitChange;
        emeny1UnitLevel = level;
        emeny1UnitStar = star;
        _SetState();
    }

    public void Set(string unitName)
    {
        this.unitName = unitName;
        _SetState();
        VSFleetUIEvent.onUnitChange(unitName);
    }

    private void _SetState()
    {
        // The player uses faction 1 and the enemy uses the selected mission's faction. The faction
        // picks the icon variant below.
        int faction = 0;
        if (isPlayer0)
        {
            faction = 1;
        }
        else
        {
            int missionIdx = VSConfig.missionSelect;
            VSMissionData.Mission mission = VSMissionDefine.missionData.Get(missionIdx);
            faction = mission.faction;
        }

        string path = "GUI/UnitIcon/" + unitName;
        // A non-zero defaultPartLooks appends a suffix; for example, looks 2 turns
        // GUI/UnitIcon/name into GUI/UnitIcon/name_2.
        if (Common.factions[faction].defaultPartLooks != 0)
        {
            path += "_" + Common.factions[faction].defaultPartLooks;
        }
        imageUnitIcon.sprite = Resources.Load<Sprite>(path);

        string typeName = SimpleUnitDefine.GetDefenceType(SimpleUnitDefine.GetUnitDoc(unitName)).ToString();
        path = "GUI/TypeIcon/" + typeName;
        imageType.sprite = Resources.Load<Sprite>(path);

        if (isPlayer0)
        {
            // 设置等级和星星
            VSPlayerUnitInfo unitInfo = VSWorldData.playerFleet.GetUnitInfo(unitName);
            if (unitInfo != null)
            {
                textLevel.text = "Lv." + (unitInfo.level);
                // Stars from 0 to star-1 are shown and the rest up to five are hidden, so a star
                // of 3 lights three and hides two. imageStars needs five entries, and star must
                // stay within 0 to 5.
                for (int idx = 0; idx < unitInfo.star; idx++)
                {
                    imageStars[idx].gameObject.SetActive(true);
                }
                for (int idx = unitInfo.star; idx < 5; idx++)
                {
                    imageStars[idx].gameObject.SetActive(false);
                }
            }
            else
            {
                // A unit with no fleet info shows no level and no stars.
                textLevel.text = string.Empty;
                for (int idx = 0; idx < 5; idx++)
                {
                    imageStars[idx].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            textLevel.text = "Lv." + emeny1UnitLevel;
            for (int idx = 0; idx < emeny1UnitStar; idx++)
            {
                imageStars[idx].gameObject.SetActive(true);
            }
            for (int idx = emeny1UnitStar; idx < 5; idx++)
            {
                imageStars[idx].gameObject.SetActive(false);
            }
        }

    }

    public void Start()
    {
    }

    #region Event-Callback
    public void OnUnitChange(string name)
    {
        // Every item hears every unit event, so these checks limit the redraw to items on the
        // viewed side, in unit mode, showing that unit.
        if (VSFleetUIEvent.curIsPlayer0 == isPlayer0 &&
            VSFleetUIEvent.curItemType == VSFleetInfo.ItemType.Unit &&
            unitName == name)
        {
            _SetState();
        }
    }
    #endregion
}
