/*
 * Drives one tech-tree slot. Awake resolves the tech type from the GameObject's name and loads the
 * matching icon. _Set keeps the level text and the normal or dimmed tint in sync on every frame. A
 * first press opens the shared tech info popup for this slot. A second press, while the popup
 * shows this same tech, tries to spend one tech point on a level-up. The level-up is refused with
 * a popup message when the tech is locked, already at its maximum, or out of points. On success it
 * saves and, during fleet preparation, recalculates the fleet and reapplies techs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VSTechFrame : MonoBehaviour,IPointerDownHandler
{
    private Text textLevel;
    private Image imageIcon;

    private VSTechType techType;

    private string infoStr;

    private void Awake()
    {
        imageIcon = transform.Find("Icon").GetComponent<Image>();
        textLevel = transform.Find("Text").GetComponent<Text>();

        try
        {
            // The object name must match a VSTechType member. If parsing throws, the slot is
            // hidden.
            techType = (VSTechType)VSTechType.Parse(typeof(VSTechType), gameObject.name);
        }
        catch(Exception)
        {
            gameObject.SetActive(false);
        }
        string resIconName = techType.ToString();
        // Icons are loaded from Resources under GUI/TechIcon/, using the enum member name as the
        // file name.
        string resIconPath = "GUI/TechIcon/" + resIconName;
        imageIcon.sprite = Resources.Load<Sprite>(resIconPath);

        _Set();
    }

    void OnEnable()
    {
        _Set();
    }

    void Update()
    {
        // Refreshing every frame picks up level and unlock changes made elsewhere, with no event
        // wiring needed.
        _Set();
    }

    private void _Set()
    {
        VSTech vsTech = VSTechDefine.Get(techType);
        int level = VSWorldData.playerFleet.GetTech(techType);
        // Shown as current level over maximum level, e.g. 2/5.
        textLevel.text = level + "/" + vsTech.maxLevel;

        bool enable = VSWorldData.playerFleet.IsTechEnable(techType);
        if(enable)
        {
            imageIcon.color = Color.white;
        }
        else
        {
            // Locked techs are dimmed to 30 percent grey rather than hidden.
            imageIcon.color = new Color(0.3f, 0.3f, 0.3f);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A tap on the tech already open in the popup counts as a level-up request.
        if(techType == VSPopupTechInfoWindow.curTechType && VSPopupTechInfoWindow.isInShown)
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
            VSAudioPlayer.PlayOneShot(VSAudio.UIUnlock);

            bool isEnable = VSWorldData.playerFleet.IsTechEnable(techType);
            VSTech tech = VSTechDefine.Get(techType);
            int curLevel = VSWorldData.playerFleet.GetTech(techType);
            if(!isEnable)
            {
                VSPopupTechInfoWindow.HideTech();
                // The message is placed 120 units plus half the frame height below the frame's
                // position.
                AlralioPopupTextWindow.ShowMsgWithKey("NoReachFront", transform.GetComponent<RectTransform>().position + new Vector3(0, -120 - transform.GetComponent<RectTransform>().sizeDelta.y / 2, 0));
                return;
            }
            if(curLevel >= tech.maxLevel)
            {
                VSPopupTechInfoWindow.HideTech();
                AlralioPopupTextWindow.ShowMsgWithKey("MaxLevelLimit", transform.GetComponent<RectTransform>().position + new Vector3(0, -120 - transform.GetComponent<RectTransform>().sizeDelta.y / 2, 0));
                return;
            }
            // Checks run in this order: locked, then maximum level, then remaining points. Each
            // failure closes the popup before the message appears.
            if(VSWorldData.playerInfo.techPointLeft <= 0)
            {
                VSPopupTechInfoWindow.HideTech();
                AlralioPopupTextWindow.ShowMsgWithKey("NoEnoughTech", transform.GetComponent<RectTransform>().position + new Vector3(0, -120 - transform.GetComponent<RectTransform>().sizeDelta.y / 2, 0));
                return;
            }
            // The level and the point count are both changed before SaveAll, so they are stored
            // together.
            VSWorldData.playerFleet.LevelUpTech(techType);
            VSWorldData.playerInfo.techPointLeft--;
            _Set();
            VSWorldData.SaveAll();
            // Fleet stats and global tech effects are recomputed immediately only in the fleet
            // preparation state.
            if(Common.gameState == GameState.FleetPrepare)
            {
                VSGenericPlayerFleet.Recalc();
                VSGobal.ApplyTech();
            }
        }
        else
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
            Vector3 pos = RectTransformUtility.WorldToScreenPoint(null, transform.position);
            // 0.26041666 of the screen height equals 500 of a 1920-pixel reference height. Frames
            // below that line get the popup above them; all others get it below.
            if(pos.y < Screen.height * 0.26041666f)
            {
                // The offset scales from the 1920 reference height. For example, on a
                // 960-pixel-high screen a 200-unit frame moves the popup up by 0.5 * (200 + 320) =
                // 260 pixels.
                VSPopupTechInfoWindow.ShowTech(techType, pos + new Vector3(0, (Screen.height / 1920f * (transform.GetComponent<RectTransform>().sizeDelta.y + 320)), 0));
            }
            else
            {
                VSPopupTechInfoWindow.ShowTech(techType, pos - new Vector3(0, (Screen.height / 1920f * (transform.GetComponent<RectTransform>().sizeDelta.y / 2)), 0));
            }
            
        }
    }
}
