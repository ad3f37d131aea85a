/*
 * Pages through the skills in VSConst.skills with prev and next buttons, and each page turn only
 * fires the shared skill-change event. OnSkillChange finds the index of the incoming name, and the
 * page buttons step from that index. On the enemy side the index is -1 and both buttons are
 * disabled. Init also hands uiRoot to the draggable skill button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VSSkillShowPanel : MonoBehaviour
{
    /// <summary>
	/// 向前和向后翻页的按钮
	/// </summary>
	public Button buttonPrevUnit;
	public Button buttonNextUnit;

    /// <summary>
    /// 里面包含需要可拖拽的部件
    /// </summary>
    public VSSkillShowButton buttonSkillShow;
    public Transform uiRoot;

    private int curShowIdx;
    private bool isPlayer0;

	public void Init()
	{
        // 事件绑定
        VSFleetUIEvent.onSkillChange += OnSkillChange;

        // 展示替换按钮的处理
		buttonPrevUnit.onClick.AddListener(OnClickPrev);
		buttonNextUnit.onClick.AddListener(OnClickNext);

        // 拖拽按钮的初始化
        buttonSkillShow.Init(uiRoot);
    }

    #region Event-Callback
    public void OnSkillChange(string name)
    {
        int idx = Array.FindIndex(VSConst.skills, (u) => u == name);
        // True only when the name appears in VSConst.skills.
        isPlayer0 = (idx < 0) ? false : true;

        if (!VSFleetUIEvent.curIsPlayer0)
        {
            this.curShowIdx = -1;
            buttonPrevUnit.interactable = false;
            buttonNextUnit.interactable = false;
        }
        else
        {
            this.curShowIdx = idx;
            // With four skills, index 0 disables Prev and index 3 disables Next. A name not in the
            // list gives -1, which leaves both enabled, but the click guards then do nothing.
            buttonPrevUnit.interactable = (this.curShowIdx != 0);
            buttonNextUnit.interactable = (this.curShowIdx != VSConst.skills.Length - 1);
        }
    }

	/// <summary>
	/// 点击往前翻
	/// </summary>
	private void OnClickPrev()
	{
        // These guards repeat the button limits, so an index of -1 never reads the array.
        if (this.curShowIdx >= 1)
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1.0f);
            VSFleetUIEvent.onSkillChange(VSConst.skills[this.curShowIdx - 1]);
        }
    }

    /// <summary>
    /// 点击往后翻
    /// </summary>
    private void OnClickNext()
	{
        if (this.curShowIdx >= 0 && this.curShowIdx < VSConst.skills.Length - 1)
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1.0f);
            VSFleetUIEvent.onSkillChange(VSConst.skills[this.curShowIdx + 1]);
        }
    }
    #endregion
}
