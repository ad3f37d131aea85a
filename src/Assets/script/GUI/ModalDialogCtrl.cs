using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ModalDialogCtrl : MonoBehaviour {
	private Image m_Image;

	/// <summary>
	/// ModalDialog struct. One struct means an invoke
	/// </summary>
	private struct MBCall {
		public Dictionary<MB, MBCallback> callDict;
		public GameObject msgBox;
	}

	public const string MESSAGEBOX_OK = "MessageBoxOK";
	public const string MESSAGEBOX_YES_NO = "MessageBoxYesNo";
	private static ModalDialogCtrl m_Instance;
	private LinkedList<MBCall> callStack = new LinkedList<MBCall>();

	/// <summary>
	/// Gets a value indicating whether UI event would be receive and one "ModalDialogCtrl" is showing.
	/// </summary>
	/// <value><c>true</c> if in model; otherwise, <c>false</c>.</value>
	public bool inModel {
		get { return m_Image.enabled; }
	}
	
	/// <summary>
	/// Get the ModalDialogCtrl object instance.
	/// </summary>
	/// <value>The instance.</value>
	public static ModalDialogCtrl instance {
		get { return m_Instance; }
	}

	void Awake() {
		m_Instance = this;
		m_Image = GetComponent<Image>();

		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Show the specified MessageBoxOK which only has OK button and its text.
	/// </summary>
	/// <returns>The created GameObject of MessageBoxOK</returns>
	/// <param name="msg">Message.</param>
	/// <param name="okCallback">Ok callback.</param>
	public GameObject ShowMB_OK(string msg, MBCallback okCallback = null) {
		Dictionary<MB, MBCallback> callbacks = new Dictionary<MB, MBCallback>();
		callbacks[MB.Ok] = okCallback;

		GameObject msgBox = Show(MESSAGEBOX_OK, callbacks);
		msgBox.transform.Find("Text").GetComponent<Text>().text = msg;

		return msgBox;
	}

	/// <summary>
	/// Shows the specified MessageBoxYesNo which has Yes, No button and its text.
	/// </summary>
	/// <returns>The MBY es no.</returns>
	/// <param name="msg">Message.</param>
	/// <param name="yesCallback">Yes callback.</param>
	/// <param name="noCallback">No callback.</param>
	public GameObject ShowMB_YES_NO(string msg, MBCallback yesCallback, MBCallback noCallback = null) {
		Dictionary<MB, MBCallback> callbacks = new Dictionary<MB, MBCallback>();
		callbacks[MB.Yes] = yesCallback;
		callbacks[MB.No] = noCallback;

		GameObject msgBox = Show(MESSAGEBOX_YES_NO, callbacks);
		msgBox.transform.Find("Text").GetComponent<Text>().text = msg;

		return msgBox;
	}

	/// <summary>
	/// Shows the specified MessageBox. All types of MessageBox must be showed by this function.
	/// </summary>
	/// <returns>The newly created GameObject of MessageBox.</returns>
	/// <param name="msgBoxName">Message box name.</param>
	/// <param name="callbacks">Callbacks for all called MB(b1, b2, b3).</param>
	/// <param name="setToFront">If set to <c>true</c> set to front.</param>
	public GameObject Show(string msgBoxName, Dictionary<MB, MBCallback> callbacks = null, bool setToFront = true) {
		Transform msgBox = transform.Find(msgBoxName);
		MBCall call = new MBCall();

		// If specified MessageBox is an inactive instance in scene, then show it.
		if (msgBox != null && !msgBox.gameObject.activeSelf) {
			call.callDict = callbacks;
			call.msgBox = msgBox.gameObject;

			msgBox.gameObject.SetActive(true);
			msgBox.transform.localPosition = new Vector3(0, 0, 0);

			if (setToFront) {
				msgBox.SetAsLastSibling();
			} else {
				msgBox.SetAsFirstSibling();
			}
		} else {
			// Load the specified MessageBox in Resources dir.
			GameObject msgBoxObj = Resources.Load<GameObject>("GUI/MessageBox/" + msgBoxName);
			if (msgBoxObj == null) {
				Debug.LogError("Load MB fail: " + msgBoxName);
				return null;
			}

			call.callDict = callbacks;
			call.msgBox = Instantiate(msgBoxObj);

			call.msgBox.name = msgBoxName;
			call.msgBox.transform.SetParent(this.transform);
			call.msgBox.SetActive(true);
			call.msgBox.transform.localPosition = new Vector3(0, 0, 0);
			call.msgBox.transform.localScale = new Vector3(1, 1, 1);

			if (setToFront) {
				call.msgBox.transform.SetAsLastSibling();
			} else {
				call.msgBox.transform.SetAsFirstSibling();
			}
		}

		if (callStack.Count == 0) {
			_Enter();
		}

		if (setToFront) {
			callStack.AddLast(call);
		} else {
			callStack.AddFirst(call);
		}

		return call.msgBox;
	}

	/// <summary>
	/// Exit the specified MessageBox.
	/// </summary>
	/// <param name="result">Button result.</param>
	public void Exit(MB result) {
		// Exit and callback.
		MBCall call = callStack.Last.Value;
		callStack.RemoveLast();

		call.msgBox.SetActive(false);

		MBCallback callback;
		if (call.callDict != null && call.callDict.TryGetValue(result, out callback)) {
			if (callback != null) {
				callback();
			}
		}

		if (callStack.Count == 0) {
			_Leave();
		}
	}

	public bool IsInShown(string name) {
		foreach (MBCall call in callStack) {
			if (call.msgBox.name == name) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// If MessageBox is shown, the game will pause and receive no other events from UI.
	/// </summary>
	void _Enter() {
		Common.pause = true;
		Time.timeScale = 0.0f;
		m_Image.enabled = true;
	}

	/// <summary>
	/// If all MessageBoxes are hiden then no UI event will be triggered and the game will go on.
	/// </summary>
	void _Leave() {
		Common.pause = false;
		Time.timeScale = 1.0f;
		m_Image.enabled = false;
	}
}
