/*
 * A unit icon button used both in the unit house roster and in fleet slots, for the player or for
 * an enemy. Init stores the name, icon, parent and drag root. It draws level, stars and background
 * from saved fleet data or from given enemy values, and subscribes to the unit-change event, so
 * every button redraws whenever any unit is pressed or placed. Only owned, not-in-use roster
 * buttons can be dragged. They lift to uiRoot, follow the pointer clamped inside it, and on
 * release hand their name to a VSMPUnitSlot under the pointer before snapping back to their
 * original parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class VSMPUnitButton : MonoBehaviour, IPointerDownHandler,IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
    public bool isPlayer0 = false;

    public Sprite spriteEnemy;
    public Sprite spriteNormal;
    public Sprite spriteLocked;
    public Sprite spriteHighlight;
    public Image imageHighlight;
    public Image imageUnitIcon;
    public Text textLevel;
    public Image[] imageStars;

    [HideInInspector]
    public bool isUnitBtnActive = false;
    [HideInInspector]
    public string unitName;

    private float value = 1f;
    private int emeny1UnitLevel = 0;
    private int emeny1UnitStar = 0;
    /// <summary>
    /// True only for roster buttons; fleet slot buttons keep it false, so they cannot be dragged
    /// but can have their unit replaced.
    /// </summary>
    private bool inUnitHouse = false;
    private Transform uiRoot;
    /// <summary>
    /// Parent captured at Init; every drag ends by reparenting back here.
    /// </summary>
    private Transform orignParent;

    //玩家1
    public void InitPlayer0(string unitName, bool inUnitHouse, Transform uiRoot)
    {
        this.unitName = unitName;
        this.isPlayer0 = true;
        string path = "GUI/UnitIcon/" + unitName;
        imageUnitIcon.sprite = Resources.Load<Sprite>(path);
        this.inUnitHouse = inUnitHouse;
        this.uiRoot = uiRoot;
        // The parent is captured while the button still sits in its layout, and the local position
        // is zeroed to centre it there.
        this.orignParent = this.transform.parent;
        _SetState();
        this.transform.localPosition = Vector3.zero;
        VSFleetUIEvent.onUnitChange += OnUnitChange;
    }

    //玩家2
    public void InitEmeny1(string unitName, int level, int star, Transform uiRoot)
    {
        this.unitName = unitName;
        this.isPlayer0 = false;
        string path = "GUI/UnitIcon/" + unitName;
        imageUnitIcon.sprite = Resources.Load<Sprite>(path);
        this.inUnitHouse = false;
        this.uiRoot = uiRoot;
        this.orignParent = this.transform.parent;
        // Enemy level and star come from the mission rather than saved data; _SetState reads these
        // fields.
        emeny1UnitLevel = level;
        emeny1UnitStar = star;
        _SetState();
        this.transform.localPosition = Vector3.zero;
        VSFleetUIEvent.onUnitChange += OnUnitChange;
    }

    public void SetPlayer0Unit(string unitName)
    {
        // Roster buttons and enemy buttons ignore placement; only player fleet slot buttons change
        // unit.
        if (inUnitHouse) return;
        if (!isPlayer0) return;
        this.unitName = unitName;
        string path = "GUI/UnitIcon/" + unitName;
        imageUnitIcon.sprite = Resources.Load<Sprite>(path);
        // The broadcast makes every subscribed button redraw, so roster buttons pick up the new
        // in-use highlight.
        VSFleetUIEvent.onUnitChange(unitName);
    }

    private void _SetState()
    {
        if (isPlayer0)
        {
            //玩家1
            var info = VSWorldData.playerFleet.GetUnitInfo(unitName);
            // A null info means the player does not own the unit: the level is blanked, every star
            // is hidden and the locked sprite is used.
            if (info != null)
            {
                textLevel.text = "Lv." + info.level;
                // Stars fill from the left: with star 3, images 0 to 2 show and 3 to 4 hide.
                // imageStars must hold five images, and star may not exceed that.
                int i = 0;
                for (; i < info.star; i++)
                {
                    imageStars[i].gameObject.SetActive(true);
                }
                for (; i < 5; i++)
                {
                    imageStars[i].gameObject.SetActive(false);
                }
                if (inUnitHouse)
                {
                    // In the roster, units already placed in the fleet are highlighted; a fleet
                    // slot button for an owned unit is always highlighted.
                    if (VSWorldData.playerFleet.IsInUse(unitName))
                    {
                        this.GetComponent<Image>().sprite = spriteHighlight;
                    }
                    else
                    {
                        this.GetComponent<Image>().sprite = spriteNormal;
                    }
                }
                else
                {
                    this.GetComponent<Image>().sprite = spriteHighlight;
                }
            }
            else
            {
                textLevel.text = string.Empty;
                for (int i = 0; i < 5; i++)
                {
                    imageStars[i].gameObject.SetActive(false);
                }

                this.GetComponent<Image>().sprite = spriteLocked;
            }
        }
        else
        {
            //玩家2
            textLevel.text = "Lv." + emeny1UnitLevel;
            int i = 0;
            for(; i < emeny1UnitStar; i++)
            {
                imageStars[i].gameObject.SetActive(true);
            }
            for(; i < 5; i++)
            {
                imageStars[i].gameObject.SetActive(false);
            }
            // Enemy buttons always use the enemy background, whatever their level or star.
            this.GetComponent<Image>().sprite = spriteEnemy;
        }
    }

    public void Start()
    {
    }

    public void OnUnitChange(string name)
    {
        _SetState();
    }

    public void OnDrag(PointerEventData data)
    {
        //只有玩家1有資格
        if (!inUnitHouse) return;
        // These gates repeat in each drag handler: roster button, unit not in use, unit owned. If
        // any fails, the event does nothing.
        if (VSWorldData.playerFleet.IsInUse(unitName)) return;
        if (VSWorldData.playerFleet.GetUnitInfo(unitName) == null) return;

        RectTransform rectTransform = this.GetComponent<RectTransform>();
        rectTransform.localPosition += (Vector3)data.delta;
        this.transform.SetAsLastSibling(); // fix ontopof other UI element

        _ClampToWindow(); // limit the UI so it stays in the window
    }

    public void OnEndDrag(PointerEventData data)
    {
        //只有玩家1有資格
        if (!inUnitHouse) return;
        if (VSWorldData.playerFleet.IsInUse(unitName)) return;
        if (VSWorldData.playerFleet.GetUnitInfo(unitName) == null) return;

        // Raycasts on this icon were turned off in OnBeginDrag, so pointerEnter is what lies
        // beneath it; only a VSMPUnitSlot there receives the unit.
        if (data.pointerEnter != null)
        {
            if (data.pointerEnter.GetComponent<VSMPUnitSlot>() != null)
            {
                data.pointerEnter.GetComponent<VSMPUnitSlot>().PlaceUnit(unitName);
            }
        }

        // Whether or not a slot took the unit, the icon returns to its original parent, recentred,
        // with raycasts restored.
        this.transform.SetParent(this.orignParent);
        this.transform.localPosition = Vector3.zero;
        this.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void OnBeginDrag(PointerEventData data)
    {
        //只有玩家1有資格
        if (!inUnitHouse) return;
        if (VSWorldData.playerFleet.IsInUse(unitName)) return;
        if (VSWorldData.playerFleet.GetUnitInfo(unitName) == null) return;

        if (!inUnitHouse) return;
        if (VSWorldData.playerFleet.IsInUse(unitName)) return;
        if (VSWorldData.playerFleet.GetUnitInfo(unitName) == null) return;
        // Reparenting to uiRoot draws the icon above sibling panels and makes its local position
        // relative to the rect that _ClampToWindow reads. Raycasts are turned off so the drop
        // target beneath can be found.
        this.transform.SetParent(this.uiRoot);
        this.transform.SetAsLastSibling();
        this.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnPointerUp(PointerEventData data)
    {
        //只有玩家1有資格
        if (!inUnitHouse) return;
        if (VSWorldData.playerFleet.IsInUse(unitName)) return;
        if (VSWorldData.playerFleet.GetUnitInfo(unitName) == null) return;
    }

    /// <summary>
    /// Any press, even on a locked or enemy button, broadcasts this unit's name, which redraws
    /// every subscribed button.
    /// </summary>
    public void OnPointerDown(PointerEventData data)
    {
        //更新資訊
        VSFleetUIEvent.onUnitChange(this.unitName);
    }



    private void _OnUpdate(float v)
    {
        // The value is also applied as the highlight image's alpha.
        this.value = v;
        imageHighlight.color = VSUtils.Alpha(imageHighlight.color, v);
    }


    private void _ClampToWindow()
    {
        RectTransform rectTransform = this.GetComponent<RectTransform>();
        Vector3 pos = rectTransform.localPosition;

        // The allowed range is the offset that keeps this rect's edges inside uiRoot's rect. With
        // a root spanning x -500 to 500 and an icon spanning -50 to 50, min is -500 - (-50) = -450
        // and max is 500 - 50 = 450.
        Vector3 minPosition = this.uiRoot.GetComponent<RectTransform>().rect.min - rectTransform.rect.min;
        Vector3 maxPosition = this.uiRoot.GetComponent<RectTransform>().rect.max - rectTransform.rect.max;

        pos.x = Mathf.Clamp(rectTransform.localPosition.x, minPosition.x, maxPosition.x);
        pos.y = Mathf.Clamp(rectTransform.localPosition.y, minPosition.y, maxPosition.y);

        rectTransform.localPosition = pos;
    }
}
