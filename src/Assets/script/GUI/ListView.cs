/*
 * Builds a list of button items under a content object and keeps that object's height matched to
 * its children so a ScrollRect can scroll over them. Awake picks the content object, which is the
 * ScrollRect's content if there is one and otherwise this object, and records whether it uses a
 * grid layout. Each create, remove and clear then recomputes the height from the child count and
 * one item's LayoutElement size. Created items get a ListViewItem pointing back here and are
 * tracked in m_Items, which the interactable setters search.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class ListView : MonoBehaviour {
	public GameObject itemButtonType;
	[HideInInspector]
	public GameObject viewContent;

    /// <summary>
    /// Set once in Awake, so items must not be created before Awake runs.
    /// </summary>
    bool m_GridLayout;
	List<ListViewItem> m_Items = new List<ListViewItem>();

	/// <value>The items.</value>
	public List<ListViewItem> items {
		get { return m_Items; }
	}

	void Awake() {
		if (GetComponent<ScrollRect>()) {
			viewContent = GetComponent<ScrollRect>().content.gameObject;
		} else {
			viewContent = gameObject;
		}

		m_GridLayout = viewContent.GetComponent<GridLayoutGroup>() != null;
	}

	/// <param name="item">Item.</param>
	public void Remove(ListViewItem item) {
		// DestroyImmediate takes the child out of childCount at once. Unity's overloaded null
		// check then treats the destroyed object as null, so the resize measures the first
		// remaining child.
		GameObject itemObject = item.gameObject;
		// "DestroyImmediate" to avoid content resizing failure.
		DestroyImmediate(itemObject);	

		ResizeContent(itemObject);
		m_Items.Remove(item);
	}

	/// <summary>
	/// Removes all items. 
	/// </summary>
	public void Clear() {
		foreach (ListViewItem viewItem in m_Items) {
			// Destroy is deferred to the end of the frame. DetachChildren is what drops childCount
			// to zero immediately, and with no children the vertical height becomes padding.top
			// minus spacing.
			Destroy(viewItem.gameObject);
		}

		viewContent.transform.DetachChildren();
		ResizeContent();
		m_Items.Clear();
	}

	/// <summary>
	/// Set interactable status for a specified item.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="interactable">If set to <c>true</c> interactable.</param>
	public void SetItemInteractable(string name, bool interactable) {
		foreach (ListViewItem viewItem in m_Items) {
			if (viewItem.name == name) {
				// Every item whose full GameObject name matches is changed, not just the first.
				// Each item needs a StdButton component.
				viewItem.GetComponent<StdButton>().interactable = interactable;
			}
		}
	}

	/// <summary>
	/// Sets the item interactable by typeRemark.
	/// </summary>
	/// <param name="typeRemark">Type remark.</param>
	/// <param name="interactable">If set to <c>true</c> interactable.</param>
	public void SetItemInteractableByTypeRemark(string typeRemark, bool interactable) {
		foreach (ListViewItem viewItem in m_Items) {
			if (viewItem.typeRemark == typeRemark) {
				viewItem.GetComponent<StdButton>().interactable = interactable;
			}
		}
	}

	/// <summary>
	/// Create a button based on "itemButtonType" as an item.
	/// </summary>
	/// <returns>The item button.</returns>
	/// <param name="itemName">Item name.</param>
	public ListViewItem CreateItemButton(string itemName) {
		GameObject viewItem = (GameObject) Instantiate(itemButtonType);
		viewItem.transform.SetParent(viewContent.transform);
		// SetParent keeps the world transform by default, which can change the local scale, so
		// scale is reset afterwards.
		viewItem.transform.localScale = new Vector3(1, 1, 1);
		// For example, prefab "Btn" and item "Save" give "Btn.Save", the name SetItemInteractable
		// expects. CreateTextButton joins with "_" instead.
		viewItem.name = itemButtonType.name + "." + itemName;

        if (viewItem.transform.Find("Text"))
        {
            Text text = viewItem.transform.Find("Text").GetComponent<Text>();
            text.text = itemName;
        }

		ListViewItem lvi = viewItem.GetComponent<ListViewItem>();

		if (lvi == null) {
			lvi = (ListViewItem) viewItem.AddComponent<ListViewItem>();
		}

		lvi.listView = this;
		m_Items.Add(lvi);

		// The new item's LayoutElement supplies the row size, so all items are assumed to share
		// one size.
		if (m_GridLayout) _ResizeGridContent(viewItem); else _ResizeVerticalContent(viewItem);

		return lvi;
	}
	
	/// <summary>
	/// Create a normal text button as an item.
	/// </summary>
	/// <returns>The text button.</returns>
	/// <param name="itemName">Item name.</param>
	public ListViewItem CreateTextButton(string itemName) {
		GameObject prefab = Resources.Load<GameObject>("GUI/Prefab/ItemTextButton");
		GameObject listItem = (GameObject) Instantiate(prefab);
		listItem.transform.SetParent(viewContent.transform);
		listItem.transform.localScale = new Vector3(1, 1, 1);
        listItem.name = prefab.name + "_" + itemName;

		Text text = listItem.transform.Find("Text").GetComponent<Text>();
		text.color = new Color(169.0f / 255.0f, 221.0f / 255.0f, 253.0f / 255.0f);
		text.text = itemName;

		ListViewItem lvi = listItem.GetComponent<ListViewItem>();

		if (lvi == null) {
			lvi = (ListViewItem) listItem.AddComponent<ListViewItem>();
		}

		lvi.listView = this;
		m_Items.Add(lvi);

		if (m_GridLayout) _ResizeGridContent(listItem); else _ResizeVerticalContent(listItem);

		return lvi;
	}

	void Start() {
	}

	/// <param name="button">Button.</param>
	public void ResizeContent(GameObject button = null) {
        if (m_GridLayout)
        {
            _ResizeGridContent(button);
        }
        else
        {
            _ResizeVerticalContent(button);
        }

		// (1,1) moves the view to its top, and to the right edge on the horizontal axis.
		if (GetComponent<ScrollRect>()) GetComponent<ScrollRect>().normalizedPosition = new Vector2(1, 1);
	}

	/// <param name="button">Button.</param>
	void _ResizeVerticalContent(GameObject button) {
        float itemHeight = 0.0f;

		if (button == null) {
			if (viewContent.transform.childCount > 0) {
				itemHeight = viewContent.transform.GetChild(0).GetComponent<LayoutElement>().minHeight;
			} else {
				itemHeight = 0;
			}
		} else {
			itemHeight = button.GetComponent<LayoutElement>().minHeight;
		}

		float spacing = viewContent.GetComponent<VerticalLayoutGroup>().spacing;
        float padding = viewContent.GetComponent<VerticalLayoutGroup>().padding.top;

		// Height is n*(spacing+itemHeight) - spacing + padding.top. For example, 3 items of 40
		// with spacing 10 and padding 5 give 3*50-10+5 = 145. Bottom padding is not included.
		viewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(viewContent.GetComponent<RectTransform>().sizeDelta.x, viewContent.transform.childCount * (spacing + itemHeight) - spacing + padding);
	}

    void _ResizeGridContent(GameObject button)
    {
        float itemHeight = 0.0f;
        float itemWidth = 0.0f;

        if (button == null)
        {
            if (viewContent.transform.childCount > 0)
            {
                itemHeight = viewContent.transform.GetChild(0).GetComponent<LayoutElement>().minHeight;
                itemWidth = viewContent.transform.GetChild(0).GetComponent<LayoutElement>().minWidth;
            }
            else
            {
                itemHeight = 0;
            }
        }
        else
        {
            itemHeight = button.GetComponent<LayoutElement>().minHeight;
            itemWidth = button.GetComponent<LayoutElement>().minWidth;
        }

        float spacing = viewContent.GetComponent<GridLayoutGroup>().spacing.y;
        float padding = viewContent.GetComponent<GridLayoutGroup>().padding.top;

        // Columns are floor(content width / item width), ignoring horizontal spacing. For example,
        // width 300 with items 100 wide gives 3 columns. A zero width, or an empty content object,
        // falls back to 1 column.
        int colCount = itemWidth > 0 ? (int)(viewContent.GetComponent<RectTransform>().sizeDelta.x / itemWidth) : 1;
        if (colCount < 1)
        {
            colCount = 1;
        }
        // Rows are the child count divided by columns, rounded up. For example, 7 items in 3
        // columns give 3 rows, and with itemHeight 40, spacing 10 and padding 0 the height is
        // 3*50-10 = 140.
        viewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(viewContent.GetComponent<RectTransform>().sizeDelta.x, ((viewContent.transform.childCount % colCount == 0) ? viewContent.transform.childCount / colCount : viewContent.transform.childCount / colCount + 1) * (spacing + itemHeight) - spacing + padding);
    }
}
