/*
 * Plays a named conversation one entry at a time in a scrolling view. Init loads the entries from
 * Lang and shows the first one, and each OnContinue adds the next entry as a new bubble below the
 * earlier ones. After the last entry, OnContinue closes the top modal dialog with MB.Ok. Disabling
 * the component destroys every bubble, so the next Init starts from an empty view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MessageBoxDialog : MonoBehaviour {
	private GameObject m_ViewContent;
	private Text m_Skip;
	private Text m_Continue;
	private int m_CurIdx;
	/// <summary>
	/// Entries for the current conversation; m_CurIdx is the index of the newest entry shown.
	/// </summary>
	private List<DialogItem> m_List = new List<DialogItem>();
	private Dictionary<string, Color> m_ColorDict = new Dictionary<string, Color>();

    void OnDisable()
    {
        for (int i = 0; i < m_ViewContent.transform.childCount; i++)
        {
            Destroy(m_ViewContent.transform.GetChild(i).gameObject);
        }
    }

    void OnEnable()
    {
    }

	public void Init(string DialogName) {
		m_ViewContent = GameObject.Find("MessageBoxDialog/DialogView/Viewport/Content");
		m_Skip = GameObject.Find("MessageBoxDialog/Skip/Text").GetComponent<Text>();
		m_Continue = GameObject.Find("MessageBoxDialog/Continue/Text").GetComponent<Text>();

		m_List = Lang.DialogGet(DialogName);
		m_CurIdx = 0;

		// Cleared first so that repeated Init calls don't throw from Dictionary.Add on keys that
		// already exist.
		m_ColorDict.Clear();
		m_ColorDict.Add("Red", new Color(0.5f, 0.1f, 0, 0.1f));
		m_ColorDict.Add("Blue", new Color(0, 0.4f, 1, 0.1f));
		m_ColorDict.Add("Green", new Color(0.25f, 0.45f, 0.1f, 0.1f));

		m_Skip.text = Lang.Get("DialogText", "Skip");

		_UpdateState();
	}

	/// <summary>
	/// An empty or unknown color name falls back to the same translucent grey.
	/// </summary>
	Color _GetColor(string color) {
		if (color == string.Empty) {
			return new Color(0.4f, 0.4f, 0.4f, 0.1f);
		}

		Color ret;
		if (m_ColorDict.TryGetValue(color, out ret)) {
			return ret;
		}

		return new Color(0.4f, 0.4f, 0.4f, 0.1f);
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnContinue() {
		m_CurIdx++;
		// Example: with 3 entries, pressing from index 2 gives 3 > 2, so the dialog exits instead
		// of drawing another bubble.
		if (m_CurIdx > m_List.Count - 1) {
			if (ModalDialogCtrl.instance != null) {
				ModalDialogCtrl.instance.Exit(MB.Ok);
			}
			return;
		}

		_UpdateState();
	}

	void _UpdateState() {
		if (m_List.Count > 0) {
			_CreateDialog(m_CurIdx);
			// The button reads End on the last entry and Continue on every entry before it.
			if (m_CurIdx < m_List.Count - 1) {
				m_Continue.text = Lang.Get("DialogText", "Continue");
			} else {
				m_Continue.text = Lang.Get("DialogText", "End");
			}

			// A normalized position of (0, 0) scrolls to the bottom, where the newest bubble sits.
			GameObject.Find("MessageBoxDialog/DialogView").GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 0);
		}
	}

	public GameObject _CreateDialog(int idx) {
		GameObject gui = null;
		if (m_List[idx].type == "Left") {
			gui = Resources.Load<GameObject>("GUI/Dialog/DialogLeft");
		} else if (m_List[idx].type == "Right") {
			gui = Resources.Load<GameObject>("GUI/Dialog/DialogRight");
		} else if (m_List[idx].type.StartsWith("Center")) {
			gui = Resources.Load<GameObject>("GUI/Dialog/DialogCenter");
		}

		GameObject go = (GameObject) Instantiate(gui);

		if (m_List[idx].portrait != string.Empty) {
			go.transform.Find("Portrait").GetComponent<Image>().sprite = Resources.Load<Sprite>("GUI/Portrait/" + m_List[idx].portrait);
		} else {
			go.transform.Find("Portrait").GetComponent<Image>().enabled = false;
		}

		go.GetComponent<Image>().color = _GetColor(m_List[idx].color);
		go.transform.Find("Text").GetComponent<Text>().text = m_List[idx].msg;
		go.transform.Find("Name").GetComponent<Text>().text = m_List[idx].name;

		go.transform.SetParent(m_ViewContent.transform);
		go.transform.localScale = UnityEngine.Vector3.one;

		float itemHeight = go.GetComponent<LayoutElement>().minHeight;
		float space = m_ViewContent.GetComponent<VerticalLayoutGroup>().spacing;
		// The content height is recomputed from all children, using this item's min height for
		// each one. For example, 3 bubbles with spacing 10 and height 80 give 270.
		m_ViewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ViewContent.GetComponent<RectTransform>().sizeDelta.x, m_ViewContent.transform.childCount * (space + itemHeight));

		return go;
	}
}
