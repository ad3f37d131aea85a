/*
 * Shows a stage of dialog items one at a time in a left or right bubble, typing each line out with
 * a looping sound. Init stores the stage and panel, moves to the first showable item with
 * _CheckValid, and lays it out with _UpdateState; Update then reveals characters. Each press
 * either completes the typing or advances m_CurIdx. When the items run out, the stage goes to
 * VSWorldData.dialogPlay.AddPlay and the modal dialog exits. A child of uiShowPanel named by the
 * current item's uiShow is shown with it and hidden again on the next item or on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class VSMsgBoxDialog : MonoBehaviour,IPointerDownHandler
{
    public Text textContent_Left;
    public Text textName_Left;
    public Text textContinue_Left;
    public Image imageAvatar_Left;
    public GameObject goChatPaopao_Left;

    public Text textContent_Right;
    public Text textName_Right;
    public Text textContinue_Right;
    public Image imageAvatar_Right;
    public GameObject goChatPaopao_Right;

    /// <summary>
    /// Point at the left or right widget set, chosen per item in _UpdateState; Update and
    /// OnPointerDown write through these.
    /// </summary>
    Text textContent;
    Text textName;
    Image imageAvatar;
    Text textContinue;

    public Button buttonSkip;
    public RectTransform dialogWindow;
    public GameObject textOnHide;
    public AudioSource audioSource;

    GameObject uiShowPanel;

    string curUIShow = string.Empty;

    VSDialogStage stage;
    int m_CurIdx;
    Dictionary<string, Color> m_ColorDict = new Dictionary<string, Color>();

    /// <summary>
    /// Typing state: _curLength characters of _contextStr are visible, and each full _nextDuration
    /// of unscaled time in _nextAddTimer adds one character.
    /// </summary>
    string _contextStr = string.Empty;
    int _curLength;
    float _nextDuration = 0.06f;
    float _nextAddTimer;
    bool _contextAllShown;

    public void Init(VSDialogStage stage,GameObject uiShowPanel)
    {
        // English text types twice as fast, 0.03 s per character instead of 0.06 s.
        if (AlralioLocalization.langMainName == "En")
        {
            _nextDuration = 0.03f;
        }

        this.stage = stage;
        this.uiShowPanel = uiShowPanel;
        m_CurIdx = 0;
        // An empty stage, or one whose items are all filtered out, ends at once without showing
        // anything.
        if (!_CheckValid())
        {
            VSWorldData.dialogPlay.AddPlay(stage);
            if (ModalDialogCtrl.instance != null)
            {
                ModalDialogCtrl.instance.Exit(MB.Ok);
            }
            return;
        }
        
        _UpdateState();
    }

    /// <summary>
    /// Moves m_CurIdx past items whose uiShow child has a DialogShowContiditon with IsShow false,
    /// and returns false only when the index passes the last item; an item with no uiShow, no panel
    /// or an unfound child is shown. Example: A (condition false) then B (no uiShow) from index 0
    /// leaves m_CurIdx at 1 and returns true.
    /// </summary>
    bool _CheckValid()
    {
        if (m_CurIdx > stage.dialogItems.Length-1)
        {
            return false;
        }

        while (true)
        {
            VSDialogItem item = stage.dialogItems[m_CurIdx];
            if (item.uiShow != string.Empty && uiShowPanel != null)
            {
                Transform showTf = uiShowPanel.transform.Find(item.uiShow);
                if (showTf == null)
                {
                    break;
                }
                else
                {
                    DialogShowContiditon dsc = showTf.GetComponent<DialogShowContiditon>();
                    if (dsc != null && !dsc.IsShow())
                    {
                        m_CurIdx++;
                        if (m_CurIdx > stage.dialogItems.Length - 1)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                break;
            }
        }
        
        return true;
    }

    /// <summary>
    /// The previous item's uiShow child is hidden before this one's is shown, so only one is
    /// active; curUIShow keeps its old name when the new item has none.
    /// </summary>
    void _UpdateState()
    {
        VSDialogItem item = stage.dialogItems[m_CurIdx];
        if (curUIShow != string.Empty && uiShowPanel != null)
        {
            Transform showTf = uiShowPanel.transform.Find(curUIShow);
            if (showTf != null)
            {
                showTf.gameObject.SetActive(false);
            }
        }
        if (item.uiShow != string.Empty && uiShowPanel != null)
        {
            curUIShow = item.uiShow;

            Transform showTf = uiShowPanel.transform.Find(curUIShow);
            if (showTf != null)
            {
                showTf.gameObject.SetActive(true);
            }
        }

        // A hide item shows textOnHide instead of the window and skips text setup, so Update does
        // nothing and the next press ends the stage.
        if (item.hide)
        {
            textOnHide.SetActive(true);
            dialogWindow.gameObject.SetActive(false);
            return;
        }
        else
        {
            textOnHide.SetActive(false);
            dialogWindow.gameObject.SetActive(true);
        }

            if (item.lr)
        {
            goChatPaopao_Left.SetActive(true);
            goChatPaopao_Right.SetActive(false);
            textContinue = textContinue_Left;
            textContent = textContent_Left;
            textName = textName_Left;
            imageAvatar = imageAvatar_Left;
        }
        else
        {
            goChatPaopao_Left.SetActive(false);
            goChatPaopao_Right.SetActive(true);
            textContinue = textContinue_Right;
            textContent = textContent_Right;
            textName = textName_Right;
            imageAvatar = imageAvatar_Right;
        }

        imageAvatar.sprite = Resources.Load<Sprite>("GUI/Avatar/"+item.avatar);
        textName.text = item.name;

        _contextStr = item.content;
        textContent.text = string.Empty;

        _curLength = 0;
        _nextAddTimer = 0;
        _contextAllShown = false;
        textContinue.gameObject.SetActive(false);

        if(item.positionUp)
        {
            dialogWindow.localPosition = new Vector3(0, 400, 0);
        }
        else
        {
            dialogWindow.localPosition = new Vector3(0, -350, 0);
        }
    }

    void Update()
    {
        if (_contextAllShown)
        {
            return;
        }

        if (stage.dialogItems[m_CurIdx].hide)
        {
            return;
        }

        // Restarting the sound whenever it stops keeps it playing while characters are still
        // appearing.
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }

        // Several characters can be added per frame: at 0.03 s each, a 0.1 s frame loops three
        // times, adding 3 and leaving 0.01 s.
        _nextAddTimer += Time.unscaledDeltaTime;
        while (_nextAddTimer > _nextDuration)
        {
            _nextAddTimer -= _nextDuration;
            _curLength += 1;
        }
        if (_curLength >= _contextStr.Length)
        {
            textContent.text = _contextStr;
            _contextAllShown = true;
            textContinue.gameObject.SetActive(true);

            //播放完毕后停止音效
            audioSource.Stop();
        }
        else
        {
            //隐藏字幕
            string disPlayStr = _contextStr.Substring(0, _curLength) + "<color=#00000000>" +  _contextStr.Substring(_curLength) + "</color>";
            // The unrevealed tail stays in the text inside a fully transparent color tag, so
            // layout and wrapping stay fixed as characters appear.
            textContent.text = disPlayStr;
        }
    }

    /// <summary>
    /// On a hide item a press ends the stage; while typing it reveals the whole line; on a finished
    /// line it advances, ending the stage when no showable item is left.
    /// </summary>
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if (stage.dialogItems[m_CurIdx].hide)
        {
            VSWorldData.dialogPlay.AddPlay(stage);
            if (ModalDialogCtrl.instance != null)
            {
                ModalDialogCtrl.instance.Exit(MB.Ok);
            }
            return;
        }

        if (!_contextAllShown)
        {
            textContent.text = _contextStr;
            _contextAllShown = true;
            textContinue.gameObject.SetActive(true);

            //播放完毕后停止音效
            audioSource.Stop();
            return;
        }

        m_CurIdx++;

        if (!_CheckValid())
        {
            VSWorldData.dialogPlay.AddPlay(stage);
            if (ModalDialogCtrl.instance != null)
            {
                ModalDialogCtrl.instance.Exit(MB.Ok);
            }
            return;
        }
        _UpdateState();
    }

    /// <summary>
    /// Hides the current uiShow child so it does not stay visible after the dialog goes away.
    /// </summary>
    void OnDisable()
    {
        if (curUIShow != string.Empty && uiShowPanel != null)
        {
            Transform showTf = uiShowPanel.transform.Find(curUIShow);
            if (showTf != null)
            {
                showTf.gameObject.SetActive(false);
            }
        }
    }
}
