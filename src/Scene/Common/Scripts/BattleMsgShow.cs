/*
 * Shows a timed message on this object's Text. ShowWave and Show reset the timer to three seconds
 * at full opacity, and Update fades the last second and then clears the text. The countdown stops
 * while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleMsgShow : MonoBehaviour
{
    public BattleMsgShow()
    {

    }

    float m_MsgTimer = 0; 
    float msgDuration = 3;

    Text m_MsgText;
    Color m_OrignColor;

    void Start()
    {
        m_MsgText = GetComponent<Text>();
        m_MsgTimer = 0;
        // Alpha is forced to 1 so each new message starts fully visible even after a previous
        // fade.
        m_OrignColor = m_MsgText.color;
        m_OrignColor.a = 1;
    }

    public void ShowWave(int ware)
    {
        m_MsgTimer = msgDuration;
        m_MsgText.color = m_OrignColor;
        m_MsgText.text = Lang.GetFormat(LangDictName.Scene, "Battle", "WaveCome", ware);
    }

    public void Show(string str)
    {
        m_MsgTimer = msgDuration;
        m_MsgText.color = m_OrignColor;
        m_MsgText.text = string.Format(str);
    }

    void Update()
    {
        if (Common.pause)
        {
            return;
        }
        if (m_MsgTimer > 0)
        {
            m_MsgTimer -= Time.deltaTime;
            if (m_MsgTimer < 1)
            {
                m_MsgText.color = new Color(m_MsgText.color.r, m_MsgText.color.g, m_MsgText.color.b, m_MsgTimer);
            }
        }
        else
        {
            m_MsgText.text = string.Empty;
        }
    }
}
