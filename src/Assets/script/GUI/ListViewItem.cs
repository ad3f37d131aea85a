using UnityEngine;

public class ListViewItem : MonoBehaviour {
	[HideInInspector]
	/// <summary>
	/// The list view.
	/// </summary>
	public ListView listView;

	/// <summary>
	/// Callbackfunction with ListViewItem as argument
	/// </summary>
	public delegate void Callback(ListViewItem viewItem, object data);

	/// <summary>
	/// Gets a value indicating whether this <see cref="ListViewItem"/> is popup.
	/// </summary>
	/// <value><c>true</c> if popup; otherwise, <c>false</c>.</value>
	public bool popup { get; protected set; }

	/// <summary>
	/// ListViewItem data
	/// </summary>
	public object data { get; protected set; }

	/// <summary>
	/// The callback passed by external class.
	/// </summary>
	public Callback callback { get; protected set; }

	/// <summary>
	/// Remark the listview item's type. Used to get some specified listview items.
	/// </summary>
	public string typeRemark { get; protected set; }

    public PopupMenu popupMenu { get; protected set; }
    public void Init(string typeRemark, object data, bool clickOrDrag, Callback callback) {
		popup = false;
		this.typeRemark = typeRemark;
		this.data = data;
		this.callback = callback;

		// If there is a StdButton component then set the event callback.
		if (GetComponent<StdButton>()) {
			if (clickOrDrag) {
				GetComponent<StdButton>().onClick.AddListener(OnAction);
			} else {
				GetComponent<StdButton>().onPress.AddListener(OnActionPress);
			}
		}
	}

	/// <summary>
	/// Initialize as a popup menu.
	/// </summary>
	/// <returns>The popup.</returns>
	/// <param name="popupName">Popup name.</param>
	/// <param name="width">Width.</param>
	/// <param name="uiNode">UI node.</param>
	/// <param name="rootMenu">Root menu.</param>
	/// <param name="clickOrEnter">If set to <c>true</c> click or enter.</param>
	public PopupMenu InitPopup(string popupName, float width, GameObject uiNode, PopupMenu rootMenu, bool clickOrEnter) {
		popup = true;
		this.typeRemark = popupName;
		this.data = null;

		popupMenu = PopupMenu.Create(popupName, width, uiNode, rootMenu, this);

		// If there is a StdButton component then set the event callback.
		if (GetComponent<StdButton>()) {
			if (clickOrEnter) {
				GetComponent<StdButton>().onClick.AddListener(OnActionPopup);
			} else {
				GetComponent<StdButton>().onEnter.AddListener(OnActionPopup);
				GetComponent<StdButton>().onLeave.AddListener(OnActionPopupCannel);
			}
		}

		return popupMenu;
	}

	/// <summary>
	/// On click action.
	/// </summary>
	void OnAction() {
		// Don't exclude on listView hide condition, otherwise the callback maybe never be called.
		if (callback != null) {
			callback(this, data);
		}

		if (listView.GetComponent<PopupMenu>()) {
			listView.GetComponent<PopupMenu>().Hide();
		}
	}

	void OnActionPress(bool press) {
		if (!press) {
			return;
		}

		if (callback != null) {
			callback(this, data);
		}

		if (listView.GetComponent<PopupMenu>()) {
			listView.GetComponent<PopupMenu>().Hide();
		}
	}

	/// <summary>
	/// On enter action. Called on OnEnter event.
	/// </summary>
	void OnActionPopup() {
		popupMenu.Show();
	}

	/// <summary>
	/// On exit action. Called on OnExit event.
	/// </summary>
	void OnActionPopupCannel() {
		// If mouse leave creator and not enter its sub menus then hide all then sub menus.
		popupMenu.TryHideWhenMouseLeaveCreator();
	}
}
