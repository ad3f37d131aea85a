/*
 * Marks the daily sign-in entry with a spinning yellow glow while today's sign-in is still open.
 * Awake greys and hides the indicator. Each OnEnable requests one refresh, which Update performs
 * once network time is ready. The refresh enables the button but keeps everything hidden and
 * disabled until IsPass(1, 0) reports true. It then looks in the daily sign save for a node named
 * after today's date and shows or hides the glow accordingly.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Xml;
using UnityEngine.UI;
using DG.Tweening;

public class VSSignTodoTips : MonoBehaviour
{
    /// <summary>
    /// Only ever set to true here; once a date node is found, later refreshes skip the glow.
    /// </summary>
    private bool isSigned = false;
    /// <summary>
    /// Pending-refresh flag, set on each enable and cleared after a completed refresh. The
    /// locked-mission return leaves it set, so the check repeats every frame until the mission
    /// passes.
    /// </summary>
    private bool renew = false;
    public Image light;
    public Text text;
    public Button button;
    private Color _colorOldLight;
    private Color _colorOldText;
    private void Awake()
    {
        // The original colours are saved before greying so that the signed state can restore them.
        _colorOldText = text.color;
        _colorOldLight = light.color;
        button.interactable = false;
        text.color = Color.gray;
        this.GetComponent<Image>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        renew = true;
    }
    void Update()
    {
        // Nothing runs until network time reports ready; the date comes from its simulated time,
        // not the device clock.
        if (this.renew && AlralioNetworkTime.isStateOK)
        {
            button.interactable = true;
            DateTime now = AlralioNetworkTime.simulateTime;

            //關卡沒開啟
            if (!VSWorldData.missionPass.IsPass(1, 0))
            {
                this.GetComponent<Image>().enabled = false;
                transform.GetChild(0).gameObject.SetActive(false);
                button.interactable = false;
                text.color = Color.gray;
                return;
            }
            XmlDocument root = VSUtils.LoadFromSave("VSDailySign", "Root");
            // The key is the letter D followed by the date as year-month-day. It is looked up
            // among the children of the save root's first child.
            string date = "D" + now.ToString("yyyy-MM-dd");
            if ((root.FirstChild).SelectSingleNode(date) != null)
            {
                isSigned = true;
            }
            if (!isSigned)
            {
                this.GetComponent<Image>().enabled = true;
                transform.GetChild(0).gameObject.SetActive(true);

                //轉圈動畫
                if (iTween.Count(transform.GetChild(0).gameObject) == 0)
                {
                    iTween.RotateAdd(transform.GetChild(0).gameObject,
                        iTween.Hash("z", 360, "time", 4f, "looptype", iTween.LoopType.loop, "space", Space.Self, "easetype", iTween.EaseType.linear));
                }
                light.color = Color.yellow;
                // The text gets a slightly darker yellow than the light.
                text.color = Color.yellow * 0.9f;
            }
            else
            {
                this.GetComponent<Image>().enabled = false;
                transform.GetChild(0).gameObject.SetActive(false);

                //恢復正常顏色
                light.color = _colorOldLight;
                text.color = _colorOldText;
            }
            this.renew = false;
        }
    }
}
