/*
 * Handles the player's skill button: a press casts Click-type skills at once, while Direction and
 * Position skills are aimed by dragging a marker held 400 world units above the pointer and cast
 * when the drag ends over a channel area. Every cast subtracts the skill's cost from the
 * building's skillPoint before calling Cast. Update redraws the cooldown mask and frame from the
 * skill state and whether the cost is affordable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

class VS2BattleSkillButton : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
	public Image imageIcon;
	public Image imageFrame;
	public Image imageCDMask;

	public Sprite spriteNormal;
	public Sprite spriteNoPoint;
	public Sprite spriteDragging;

	public Text textSkillPoint;

	private VS2PlayerBuilding building;
	private BaseSkill skill;
	private GameObject skillCastShow;
	private bool beginDrag;
	/// <summary>
	/// Index of the channel area under the marker, or -1 when there is none; it is recomputed on
	/// every drag frame.
	/// </summary>
	private int _curSelectWay = -1;

	public void Init(VS2PlayerBuilding building, BaseSkill skill, int faction)
	{
		this.building = building;
		this.skill = skill;

		if (skill != null)
		{
			string iconLoad = "GUI/SkillIcon/" + skill.name;
			imageIcon.sprite = Resources.Load<Sprite>(iconLoad);
			textSkillPoint.text = skill.skillPoint.ToString();
		}
		else
		{
			string iconLoad = "GUI/SkillIcon/" + "No";
			imageIcon.sprite = Resources.Load<Sprite>(iconLoad);
			textSkillPoint.text = string.Empty;
		}

		// The marker is spawned even when there is no skill, then hidden at z -9.
		GameObject skillCastShow = Resources.Load<GameObject>("Misc/SkillCastShow");
		this.skillCastShow = GameObject.Instantiate(skillCastShow);
		this.skillCastShow.gameObject.layer = 0;
		this.skillCastShow.gameObject.SetActive(false);
		this.skillCastShow.transform.position = new Vector3(0, 0, -9);
		this.skillCastShow.transform.up = Vector3.up;

		if (skill != null)
		{
			if (skill.castType == BaseSkill.CastType.Position)
			{
				// For Position skills the first child is scaled to castRadius to preview the area;
				// other cast types hide it.
				this.skillCastShow.transform.GetChild(0).transform.localScale = new Vector3(skill.castRadius, skill.castRadius, 1);
			}
			else
			{
				this.skillCastShow.transform.GetChild(0).gameObject.SetActive(false);
			}
		}
	}

	void Start()
	{
	}

	public void OnDrag(PointerEventData data)
	{
		if (skill == null)
			return;

		// beginDrag is set only by OnBeginDrag, and only when the skill was Ready and affordable.
		if (!beginDrag)
			return;

		if (skill.castType == BaseSkill.CastType.Direction || skill.castType == BaseSkill.CastType.Position)
		{
			Vector3 posBegin = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(data.position);
			Vector3 posEnd = posBegin + new Vector3(0, 400, 0);
			skillCastShow.transform.position = posEnd.Z(-9);
			// Showing the areas resets every highlight, so only the area under the marker on this
			// frame stays lit.
			VS2BattleMain.instance.uiPlay.ShowChannelAreas();

			_curSelectWay = -1;
			// Only colliders on layer 28 are tested.
			Collider2D col = Physics2D.OverlapPoint(posEnd, 1 << 28);
			if (col != null)
			{
				if (col.GetComponent<VS2ChannelArea>())
				{
					col.GetComponent<VS2ChannelArea>().Highlight(true);
					_curSelectWay = col.GetComponent<VS2ChannelArea>().channelIdx;
				}
			}

		}
	}

	public void OnEndDrag(PointerEventData data)
	{
		if (skill == null)
		{
			data.dragging = false;
			return;
		}

		// The cost is checked again because skill points can change during the drag.
		if (skill.skillPoint > building.skillPoint)
		{
			data.dragging = false;
			return;
		}

		if (!beginDrag)
			return;

		if (skill.castType == BaseSkill.CastType.Direction || skill.castType == BaseSkill.CastType.Position)
		{
			Vector3 posBegin = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(data.position);
			Vector3 posEnd = posBegin + new Vector3(0, 400, 0);
			skillCastShow.transform.position = posEnd.Z(-9);

			// Releasing outside every channel area leaves _curSelectWay at -1, so nothing is spent
			// or cast.
			if (skill.skillPoint <= building.skillPoint && _curSelectWay >= 0)
			{
				building.skillPoint -= skill.skillPoint;
				// Direction skills receive the lane index; Position skills receive the marker's
				// world point.
				if (skill.castType == BaseSkill.CastType.Direction)
					skill.castChannel = _curSelectWay;
				else
					skill.castPosition = posEnd;

				skill.Cast();
			}

			skillCastShow.gameObject.SetActive(false);
			VS2BattleMain.instance.uiPlay.HideChannelAreas();
		}

		beginDrag = false;
	}

	public void OnBeginDrag(PointerEventData data)
	{
		if (skill == null)
		{
			data.dragging = false;
			return;
		}

		if (skill.skillPoint > building.skillPoint)
		{
			data.dragging = false;
			return;
		}

		if (skill.GetSkillState() == SkillState.Ready)
		{
			if (skill.castType == BaseSkill.CastType.Direction || skill.castType == BaseSkill.CastType.Position)
			{
				skillCastShow.gameObject.SetActive(true);
				Vector3 posBegin = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(data.position);
				Vector3 posEnd = posBegin + new Vector3(0, 400, 0);
				skillCastShow.transform.position = posEnd.Z(-9);
				_curSelectWay = -1;
			}

			beginDrag = true;
		}
	}

	public void OnPointerUp(PointerEventData data)
	{
	}

	public void OnPointerDown(PointerEventData data)
	{
		if (skill == null)
			return;

		if (skill.skillPoint > building.skillPoint)
			return;

		// Only Click skills cast on press; the other types wait for a drag.
		if (skill.GetSkillState() == SkillState.Ready)
		{
			if (skill.castType == BaseSkill.CastType.Click)
			{
				if (skill.skillPoint <= building.skillPoint)
				{
					building.skillPoint -= skill.skillPoint;
					skill.Cast();
				}
			}
		}
	}

	void Update()
	{
		if (skill != null)
		{
			imageCDMask.fillAmount = skill.GetLeftRatio();
			if (skill.GetSkillState() == SkillState.Casting)
			{
				// While casting, the mask is tinted yellow for Active or Passive modes and cyan
				// for any other mode; otherwise it is dark grey.
				if (skill.mode == SkillMode.Active || skill.mode == SkillMode.Passive)
				{
					imageCDMask.color = new Color(1f, 1f, 0f, 0.4f);
				}
				else
				{
					imageCDMask.color = new Color(0f, 1f, 1f, 0.6f);
				}
			}
			else
			{
				imageCDMask.color = new Color(0.2f, 0.2f, 0.2f, 0.6f);
			}
		}

		// A missing skill, or a ready one the building can't afford, gets the no-point frame and a
		// fully covered mask; a skill in cooldown also shows the no-point frame.
		if (skill == null || (skill.GetSkillState() == SkillState.Ready && skill.skillPoint > building.skillPoint))
		{
			imageFrame.sprite = spriteNoPoint;
			imageCDMask.fillAmount = 1;
		}
		else if (skill.GetSkillState() == SkillState.Cooldown)
		{
			imageFrame.sprite = spriteNoPoint;
		}
		else
		{
			imageFrame.sprite = spriteNormal;
		}
	}
}
