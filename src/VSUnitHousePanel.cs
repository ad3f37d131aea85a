/*
 * Builds and pages a horizontally scrolling grid of the player's unit slots, eight to a page. Init
 * creates a named slot with a unit button for each entry in VSConst.units0. AddUnit and DelUnit
 * add or remove slots by name, and each change recomputes the page count and content width. Page
 * moves and unit-change events tween the ScrollRect's horizontal position with iTween. inMoving
 * locks the arrow buttons until the tween's completion callback runs, and Update then enables each
 * arrow only where another page exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSUnitHousePanel : MonoBehaviour
{
    public GameObject mpUnitButtonType;
    public GameObject mpGridSlotType;
    public Transform content;
    public Button buttonMoveLeft;
    public Button buttonMoveRight;
    public Transform uiRoot;

    private int pageCount;
    private int curPage;
    /// <summary>
    /// True while a page tween is running. It blocks further moves and stops Update from changing
    /// the arrow buttons.
    /// </summary>
    private bool inMoving;

    private void Start()
    {
    }

    public void Init()
    {
        foreach(string unitName in VSConst.units0)
        {
            GameObject go = GameObject.Instantiate<GameObject>(mpGridSlotType);
            go.transform.SetParent(content);
            go.transform.localScale = new Vector3(1, 1, 1);
            // Slots are named after their unit so DelUnit can find them by name.
            go.name = unitName;

            GameObject button = GameObject.Instantiate<GameObject>(mpUnitButtonType);
            button.transform.SetParent(go.transform);
            button.transform.localScale = new Vector3(1, 1, 1);
            button.GetComponent<VSMPUnitButton>().InitPlayer0(unitName, true, uiRoot);
        }
        _ResizeGridContent();

        VSFleetUIEvent.onUnitChange += OnUnitChange;

        inMoving = false;
    }

    public void AddUnit(string unitName)
    {
        GameObject go = GameObject.Instantiate<GameObject>(mpGridSlotType);
        go.transform.SetParent(content);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.name = unitName;

        // The slot is created either way, so it still counts toward the page count.
        if(!VSWorldData.playerFleet.IsInUse(unitName))//有装备则无UI显示
        {
            GameObject button = GameObject.Instantiate<GameObject>(mpUnitButtonType);
            button.transform.SetParent(go.transform);
            button.transform.localScale = new Vector3(1, 1, 1);

            button.GetComponent<VSMPUnitButton>().InitPlayer0(unitName, true, uiRoot);
        }

        _ResizeGridContent();
    }

    public void DelUnit(string unitName)
    {
        for(int i=0; i<content.childCount; i++)
        {
            // DestroyImmediate removes the slot at once, so the resize below counts the reduced
            // number of children.
            if(content.GetChild(i).name == unitName)
                GameObject.DestroyImmediate(content.GetChild(i).gameObject);
        }
        _ResizeGridContent();
    }

    public void OnUnitChange(string name)
    {
        int index = -1;
        for(int i = 0; i < VSConst.units0.Length; i++)
        {
            if(VSConst.units0[i] == name)
            {
                index = i;
                break;
            }
        }
        if(index >= 0)
        {
            // Pages hold eight units, so index 9 lands on page 1. With 3 pages, the target is 1 /
            // (3 - 1) * 1 = 0.5.
            curPage = index / 8;
            // With one page or none, the target stays 0, which avoids dividing by zero.
            float value = pageCount > 1 ? 1f / (pageCount - 1) * curPage : 0f;
            // Stopping any running tween first keeps two tweens from writing the scroll position
            // at once.
            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, iTween.Hash("from", GetComponent<ScrollRect>().normalizedPosition.x, "to", value, "time", 0.2f, "onupdate", "_OnUpdate", "oncomplete", "_OnComplete"));
            inMoving = true;
        }
    }

    private void _ResizeGridContent()
    {
        float gridGapX = content.GetComponent<GridLayoutGroup>().spacing.x;
        float left = content.GetComponent<GridLayoutGroup>().padding.left;
        float gridSizeY = content.GetComponent<GridLayoutGroup>().cellSize.y;
        float gridSizeX = content.GetComponent<GridLayoutGroup>().cellSize.x;
        int rowCount = (int)(content.GetComponent<RectTransform>().sizeDelta.y / gridSizeY);
        // Rounds up: 17 children give 17 / 8 = 2, plus 1 for the remainder, making 3 pages.
        pageCount = content.transform.childCount % 8 == 0 ? content.transform.childCount / 8 : content.transform.childCount / 8 + 1;

        // The width allows four columns per page. For example, 3 pages with 20 spacing and a 180
        // cell width give 3 * 200 * 4 = 2400.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(pageCount * (gridGapX + gridSizeX) * 4,
            content.GetComponent<RectTransform>().sizeDelta.y);

        // Every resize jumps back to the first page and the top-left scroll position.
        curPage = 0;
        GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
    }

    /// <summary>
    /// iTween calls these two methods by the names given in the hash.
    /// </summary>
    private void _OnUpdate(float value)
    {
        GetComponent<ScrollRect>().normalizedPosition = new Vector2(value, 1);
    }

    private void _OnComplete()
    {
        inMoving = false;
        buttonMoveLeft.interactable = true;
        buttonMoveRight.interactable = true;
    }

    public void OnMoveRight()
    {
        if(!inMoving)
        {
            if(pageCount > 1)
            {
                if(curPage < pageCount - 1)
                {
                    // The target is the next page's fraction; from page 0 of 3 it tweens to 0.5.
                    // curPage advances right away, not when the tween ends.
                    float value = 1f / (pageCount - 1) * (curPage + 1);
                    iTween.Stop(gameObject);
                    iTween.ValueTo(gameObject, iTween.Hash("from", GetComponent<ScrollRect>().normalizedPosition.x, "to", value, "time", 0.2f, "onupdate", "_OnUpdate", "oncomplete", "_OnComplete"));
                    inMoving = true;
                    buttonMoveLeft.interactable = false;
                    buttonMoveRight.interactable = false;
                    curPage++;
                }
            }
        }
    }

    public void OnMoveLeft()
    {
        if (!inMoving)
        {
            if (pageCount > 1)
            {
                if (curPage > 0)
                {
                    float value = 1f / (pageCount - 1) * (curPage - 1);
                    iTween.Stop(gameObject);
                    iTween.ValueTo(gameObject, iTween.Hash("from", GetComponent<ScrollRect>().normalizedPosition.x, "to", value, "time", 0.2f, "onupdate", "_OnUpdate", "oncomplete", "_OnComplete"));
                    inMoving = true;
                    buttonMoveLeft.interactable = false;
                    buttonMoveRight.interactable = false;
                    curPage--;
                }
            }
        }
    }

    public void Update()
    {
        if(!inMoving)
        {
            // Runs only between tweens: Left is enabled above page 0, and Right below the last
            // page.
            buttonMoveLeft.interactable = curPage > 0 ? true : false;
            buttonMoveRight.interactable = curPage < pageCount - 1 ? true : false;
        }
    }
}
