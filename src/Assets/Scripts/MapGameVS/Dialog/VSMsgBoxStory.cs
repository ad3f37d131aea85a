/*
 * Types one localized story text with a sound after a 0.7 s start delay, and exits the modal
 * dialog on a press once the text is complete. Init loads the text and resets the typing state,
 * Update reveals characters, and OnPointerDown jumps ahead a line per press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VSMsgBoxStory : MonoBehaviour,IPointerDownHandler
{
    public Text textContent;
    public Text textContinue;

    public AudioSource audioSource;

    int _curLength;
    string _contextStr = string.Empty;
    float _nextDuration = 0.06f;
    float _nextAddTimer;
    float _cursorTimer;
    bool _contextAllShown;

    float delayTimer;

    public void Init(string name)
    {
        int textID = 4;

        _contextStr = AlralioLocalization.Get(textID, "Default", name);

        textContent.text = string.Empty;

        _curLength = 0;
        _nextAddTimer = 0;
        _contextAllShown = false;
        delayTimer = 0.7f;

        textContinue.gameObject.SetActive(false);
        audioSource.Stop();

        if (AlralioLocalization.langMainName == "En")
        {
            _nextDuration = 0.03f;
        }
    }

    void Update()
    {
        // For the first 0.7 s nothing types and presses are ignored; the sound starts when the
        // delay runs out.
        if (delayTimer > 0)
        {
            delayTimer -= Time.unscaledDeltaTime;
            if (delayTimer <= 0)
            {
                audioSource.Play();
            }
            return;
        }

        _cursorTimer = Mathf.Repeat(_cursorTimer + Time.unscaledDeltaTime,1);

            if (_contextAllShown)
            {
                textContent.text = _contextStr;
                return;
            }

            // The sound is stopped in any frame where the last revealed character is a line break,
            // giving a short break in the typing sound at each new line.
            bool atLineBreak = _curLength > 0 && _curLength < _contextStr.Length
                && (_contextStr[_curLength-1] == '\n' || _contextStr[_curLength-1] == '\r');

            if (atLineBreak)
            {
                if (audioSource.isPlaying)
                {
                    audioSource.Stop();
                }
            }
            else if(!audioSource.isPlaying)
            {
                audioSource.Play();
            }

        _nextAddTimer += Time.unscaledDeltaTime;
        // Unlike VSMsgBoxDialog, this adds at most one character per frame, so a long frame does
        // not reveal several at once.
        if (_nextAddTimer > _nextDuration)
        {
            _nextAddTimer -= _nextDuration;
            _curLength++;
        }

        if (_curLength >= _contextStr.Length)
        {
            textContent.text = _contextStr;
            _contextAllShown = true;
            textContinue.gameObject.SetActive(true);

            audioSource.Stop();
        }
        else
        {
            string displayStr = _contextStr.Substring(0, _curLength) + "<color=#00000000>" + _contextStr.Substring(_curLength) + "</color>";
            textContent.text = displayStr;
        }
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if (delayTimer > 0)
        {
            return;
        }
        // A press during typing jumps to the next '\n' at or after the current length: for
        // "ab\ncd" with one character shown, _curLength becomes 2; with no further line break,
        // everything is revealed.
        if (!_contextAllShown)
        {
            int nl = _contextStr.IndexOf('\n', _curLength);
            if (nl < 0)
            {
                textContent.text = _contextStr;
                _contextAllShown = true;
                textContinue.gameObject.SetActive(true);
            }
            else
            {
                _curLength = nl;
                textContent.text = _contextStr.Substring(0, _curLength);
                _nextAddTimer = 0;
            }
            return;
        }
        if (ModalDialogCtrl.instance != null)
        {
            ModalDialogCtrl.instance.Exit(MB.Ok);
        }
    }
}
