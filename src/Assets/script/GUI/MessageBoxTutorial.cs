/*
 * Pages through a named tutorial loaded from Lang. Each page shows a title, text and an optional
 * picture, and Prev and Next stay within the ends of the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MessageBoxTutorial : MonoBehaviour {
	private Image m_Picture;
	private Text m_Text;
	private Text m_Title;
	private StdButton m_Prev;
	private StdButton m_Next;
	private int m_CurIdx;
	private List<TutorialItem> m_List = new List<TutorialItem>();

	public void Init(string tutorialName) {
		m_Picture = GameObject.Find("MessageBoxTutorial/Panel/Picture").GetComponent<Image>();
		m_Text = GameObject.Find("MessageBoxTutorial/Panel/Text").GetComponent<Text>();
		m_Title = GameObject.Find("MessageBoxTutorial/Panel/Title").GetComponent<Text>();
		m_Next = GameObject.Find("MessageBoxTutorial/Next").GetComponent<StdButton>();
		m_Prev = GameObject.Find("MessageBoxTutorial/Prev").GetComponent<StdButton>();

		m_List = Lang.TutorialGet(tutorialName);
		m_CurIdx = 0;

		_UpdateState();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Stays on the first page when already there; the refresh still runs.
	/// </summary>
	public void OnPrev() {
		m_CurIdx--;
		if (m_CurIdx < 0) {
			m_CurIdx = 0;
		}

		_UpdateState();
	}

	/// <summary>
	/// Stays on the last page when already there; the refresh still runs.
	/// </summary>
	public void OnNext() {
		m_CurIdx++;
		if (m_CurIdx > m_List.Count - 1) {
			m_CurIdx = m_List.Count - 1;
		}

		_UpdateState();
	}

	/// <summary>
	/// Button states are recomputed on every call. Because of the else-if, when the first page is
	/// also the last page, only Prev is disabled.
	/// </summary>
	void _UpdateState() {
		// Button condition.
		if (m_List.Count == 0) {
			m_Prev.interactable = false;
			m_Next.interactable = false;
		} else {
			m_Prev.interactable = true;
			m_Next.interactable = true;
		}

		if (m_CurIdx == 0) {
			m_Prev.interactable = false;
		} else if (m_CurIdx == m_List.Count - 1) {
			m_Next.interactable = false;
		}

		// Tutorial content.
		if (m_List.Count > 0) {
			m_Text.text = m_List[m_CurIdx].text;

			// A null or unrecognised align keeps the alignment that the previous page set.
			if (m_List[m_CurIdx].align != null) {
				if (m_List[m_CurIdx].align == "Left") {
					m_Text.alignment = TextAnchor.UpperLeft;
				} else if (m_List[m_CurIdx].align == "Center") {
					m_Text.alignment = TextAnchor.UpperCenter;
				} else if (m_List[m_CurIdx].align == "Right") {
					m_Text.alignment = TextAnchor.UpperRight;
				}
			}
			
			m_Title.text = m_List[m_CurIdx].title;

			// The preferred size follows the sprite's pixel rect so the layout fits the picture;
			// an empty name collapses the picture to zero size.
			if (m_List[m_CurIdx].pictureName != string.Empty) {
				m_Picture.sprite = Resources.Load<Sprite>("GUI/Tutorial/" + m_List[m_CurIdx].pictureName);
				m_Picture.GetComponent<LayoutElement>().preferredWidth = m_Picture.sprite.rect.width;
				m_Picture.GetComponent<LayoutElement>().preferredHeight = m_Picture.sprite.rect.height;
			} else {
				m_Picture.sprite = null;
				m_Picture.GetComponent<LayoutElement>().preferredWidth = 0;
				m_Picture.GetComponent<LayoutElement>().preferredHeight = 0;
			}
		}
	}
}
