/*
 * Mirrors the player's buff list onto a fixed row of buttons, matched by index. Each button shows
 * the buff at its position and any extra buttons are hidden, while buffs beyond the button count
 * get no button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleBuffPlane : MonoBehaviour
{
    BuffList m_BuffList;

    public List<BattleBuffButton> buttons;

    public BattleBuffPlane()
    {
    }

    public void SetBuffList(BuffList l)
    {
        m_BuffList = l;
    }

    private void Start()
    {
        for(int i =0; i< buttons.Count; i++)
        {
            buttons[i].buff = null;
            buttons[i].gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (m_BuffList == null)
        {
            // Falls back to the player unit's buff list whenever no list has been set.
            SetBuffList(BattleMain.instance.playerUnit.buffList);
        }
        int i = 0;
        for (i = 0; i < Mathf.Min(buttons.Count, m_BuffList.buffs.Count); i++)
        {
            // Reloads the icon only when the buff at this index has changed, so unchanged buttons
            // need no resource lookup each frame; a missing icon falls back to the Null sprite.
            if (buttons[i].buff != m_BuffList.buffs[i])
            {
                string n = m_BuffList.buffs[i].buffName;
                Sprite icon = Resources.Load<Sprite>("GUI/Icon/Buff/Icon-" + n);
                if (icon == null)
                {
                    icon = Resources.Load<Sprite>("GUI/Icon/Null");
                }
                buttons[i].GetComponent<Image>().sprite = icon;
                buttons[i].buff = m_BuffList.buffs[i];
                buttons[i].gameObject.SetActive(true);
            }
        }
        for( ; i < buttons.Count; i++)
        {
            buttons[i].buff = null;
            buttons[i].gameObject.SetActive(false);
        }
    }
}
