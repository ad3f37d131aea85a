using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Class to handle a popup menu.
/// </summary>
public class PopupMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	private GameObject m_UINode;	// A object used to parent the created menu.
	private bool m_Enter;			// Pointer is in the area of this menu.

	/// <summary>
	/// Gets the name of the menu.
	/// </summary>
	/// <value>The name of the menu.</value>
	public string menuName { get; protected set; }

	/// <summary>
	/// Gets the root menu.
	/// </summary>
	/// <value>The root menu.</value>
	public PopupMenu rootMenu { get; protected set; }

	/// <summary>
	/// Gets the creator of the menu.
	/// </summary>
	/// <value>The creator.</value>
	public ListViewItem creator { get; protected set; }

	/// <summary>
	/// Gets the sub menus. Only root menu has menus.
	/// </summary>
	/// <value>The menus.</value>
	public List<PopupMenu> menus { get; protected set; }

	/// <summary>
	/// Gets a value indicating whether this <see cref="PopupMenu"/> is shown.
	/// </summary>
	/// <value><c>true</c> if shown; otherwise, <c>false</c>.</value>
	public bool shown { get {return gameObject.activeSelf; }}

	/// <summary>
	/// Create the specified popup menu with menu name.
	/// </summary>
	/// <returns>The newly created popup menu.</returns>
	/// <param name="name">Name of the popup menu.</param>
	/// <param name="uiNode">UI node. A object used to parent the created menu..</param>
	/// <param name="root">Root PopupMenu. All popup menus have the same root menu. Null means no root menu then this initialize this one as its root.</param>
	/// <param name="creator">The ListViewItem that creates this popup menu.</param>
	public static PopupMenu Create(string name, float width, GameObject uiNode, PopupMenu root, ListViewItem creator) {
		GameObject base_prefab = Resources.Load<GameObject>("GUI/Prefab/PopupMenu");
        GameObject popup = (GameObject) Instantiate(base_prefab);
        popup.name = base_prefab.name + "_" + name;

		if (creator == null) {
			popup.transform.SetParent(uiNode.transform);
		} else {
			popup.transform.SetParent(creator.transform);
			popup.GetComponent<RectTransform>().anchoredPosition = new Vector2(creator.listView.GetComponent<RectTransform>().sizeDelta.x, creator.GetComponent<RectTransform>().sizeDelta.y + creator.listView.GetComponent<VerticalLayoutGroup>().padding.top);
		}

		popup.GetComponent<RectTransform>().sizeDelta = new Vector2(width, popup.GetComponent<RectTransform>().sizeDelta.y);
		popup.transform.localScale = new Vector3(1, 1, 1);

		PopupMenu pm = popup.GetComponent<PopupMenu>();
		pm.menuName = name;

		// Initialize the references of rootMenu.
		if (root == null) {
			pm.rootMenu = pm;
			pm.menus = new List<PopupMenu>();
			pm.menus.Add(pm);
		} else {
			pm.rootMenu = root;
			root.menus.Add(pm);
		}

		pm.creator = creator;

		// Hold its UI node.
		pm.m_UINode = uiNode;
		pm.gameObject.SetActive(false);

		return popup.GetComponent<PopupMenu>();
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Show the specified this instance at the specified position.
	/// </summary>
	/// <param name="pos">Position in screen.</param>
	public void Show(Vector2 pos) {
		gameObject.SetActive(true);

		CanvasScaler cs = m_UINode.GetComponent<CanvasScaler>();
		if (cs.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize) {
			pos.x *= cs.referenceResolution.x / Screen.width;
			pos.y *= cs.referenceResolution.y / Screen.height;
		} else if (cs.uiScaleMode == CanvasScaler.ScaleMode.ConstantPixelSize) {
			pos /= cs.scaleFactor;
		}

		GetComponent<RectTransform>().anchorMax = Vector2.zero;
		GetComponent<RectTransform>().anchorMin = Vector2.zero;
		GetComponent<RectTransform>().anchoredPosition = pos;
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	/// <param name="selfOnly">If set to <c>true</c> only hide itself instead of its family. Used to delete its sub menus.</param>
	public void Hide(bool selfOnly = false) {
		if (selfOnly) {
			gameObject.SetActive(false);

			GameObject viewContent = GetComponent<ListView>().viewContent;
			for (int i = 0; i < viewContent.transform.childCount; i++) {
				if (viewContent.transform.GetChild(i).GetComponent<StdButton>() != null) {
					viewContent.transform.GetChild(i).GetComponent<StdButton>().interactable = true;
				}
			}
		} else {
			foreach (PopupMenu pm in rootMenu.menus) {
				pm.Hide(true);
			}
		}
	}

	/// <summary>
	/// Hide the popup menu when mouse leave its creator. Except mouse is in the area of its sub menus.
	/// </summary>
	public void TryHideWhenMouseLeaveCreator() {
		if (m_Enter == false) {
			Hide(true);
		}
	}

	#region IPointerEnterHandler implementation
	/// <summary>
	/// Raises the pointer enter event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerEnter (PointerEventData eventData)
	{
		m_Enter = true;
	}

	#endregion

	#region IPointerExitHandler implementation

	/// <summary>
	/// Raises the pointer exit event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerExit (PointerEventData eventData)
	{
		m_Enter = false;
	}

	#endregion
}
