/*
 * Shows one unit in a selection list. Init sets the icon from Resources and wires the click, and
 * it prepares the attached VSGenericSource from the player fleet. UpdateState shows lock, in-use
 * and level markers and allows clicking only for an owned unit that is not in use. A permitted
 * click raises onItemChange with the source and closes any open modal dialog with Ok.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSUnitPickButton : MonoBehaviour
{
    public Image imageIcon;
    public Image imageLock;
    public Image imageInUse;
    public Text textLevel;

    private string unitName;
    private bool enableClick;

    private VSGenericSource source;

    void Awake()
    {
        // The source lives on the same GameObject and is fetched in Awake so Init can prepare it.
        this.source = this.GetComponent<VSGenericSource>();
    }

    public void Init(string unitName)
    {
        this.unitName = unitName;

        string path = "GUI/UnitIcon/" + unitName;
        this.imageIcon.sprite = Resources.Load<Sprite>(path);

        // Each Init call adds another click listener.
        this.GetComponent<Button>().onClick.AddListener(this.OnClick);

        this.source.PrepareFromPlayerFleet(GenericType.Unit, unitName);
    }

    public void OnClick()
    {
        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);

        // enableClick stays false until UpdateState finds an owned, unused unit, so such clicks
        // only play the sound.
        if (!this.enableClick)
        {
            return;
        }

        VSFleetUIEvent.onItemChange(this.source);

        if (ModalDialogCtrl.instance != null)
        {
            ModalDialogCtrl.instance.Exit(MB.Ok);
        }
    }

    public void UpdateState()
    {
        VSPlayerUnitInfo unitInfo = VSWorldData.playerFleet.GetUnitInfo(this.unitName);

        // A null unit info means the player does not own the unit, so it is shown locked with no
        // level text.
        if (unitInfo != null)
        {
            this.textLevel.text = "Lv." + unitInfo.level;

            this.imageLock.gameObject.SetActive(false);

            if (VSWorldData.playerFleet.IsInUse(this.unitName))
            {
                this.enableClick = false;
                this.imageInUse.gameObject.SetActive(true);
            }
            else
            {
                this.enableClick = true;
                this.imageInUse.gameObject.SetActive(false);
            }
        }
        else
        {
            this.imageLock.gameObject.SetActive(true);
            this.imageInUse.gameObject.SetActive(false);
            this.textLevel.text = string.Empty;
            this.enableClick = false;
        }
    }
}
