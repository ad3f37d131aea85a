/*
 * Drives the build panel's two kinds of buttons, refreshing them every frame from a shared player
 * building and panel. A way button shows one way's point count as pips, tints its number, fades
 * its mask as the panel opens or leaves that way, and opens the panel on that way when clicked.
 * Its embedded unit button acts as a slot showing that way's current build and progress.
 * Unit-select buttons show a unit's icon and point cost, highlight the unit chosen for the panel's
 * current way, and on click build it and hide the panel. Update reads the building and panel, so
 * the Init methods must run first.
 */
using UnityEngine;
using UnityEngine.UI;

class VSBattleUnitButton : MonoBehaviour
{
	public Image imageMask;
	public Image imageIcon;

	VSPlayerBuilding building;
	VSBattleBuildPanel panel;
	public Image[] imagePoints;

	bool isBuildingSlot = false;
	int unitIdx;
	int wayId;

	VSUnitBuildInfo curBuildInfo;

	public void InitBuildingSlot(VSPlayerBuilding building, VSBattleBuildPanel panel, int wayId)
	{
		// The slot's mask doubles as a progress bar, since Update sets its fill amount.
		imageMask.color = VSUtils.Alpha(VSBattleMain.instance.player0Color, 0.7f);
		this.building = building;
		this.panel = panel;
		this.wayId = wayId;
		isBuildingSlot = true;

		string iconPath = string.Format("GUI/UnitIcon/NoBuild"); ;
		imageIcon.sprite = Resources.Load<Sprite>(iconPath);
	}

	public void InitUnitSelect(VSPlayerBuilding building, VSBattleBuildPanel panel, int unitIdx)
	{
		imageMask.color = Color.white;
		this.building = building;
		this.panel = panel;
		isBuildingSlot = false;
		this.unitIdx = unitIdx;

		GetComponent<Button>().onClick.AddListener(OnClick);

		// Icon
		string iconPath = string.Format("GUI/UnitIcon/{0}", building.unitInfos[unitIdx].name);
		imageIcon.sprite = Resources.Load<Sprite>(iconPath);

		// Point
		int curPointNeed = 0;
		// The first cost-many pips are enabled and the rest disabled, e.g. cost 2 with four pips
		// shows pips 0 and 1.
		for (curPointNeed = 0; curPointNeed < building.unitBuildPoint[unitIdx]; curPointNeed++)
		{
			imagePoints[curPointNeed].enabled = true;
		}
		for (; curPointNeed < imagePoints.Length;  curPointNeed++)
		{
			imagePoints[curPointNeed].enabled = false;
		}
	}

	private void Start()
	{
	}

	public void OnClick()
	{
		if (!isBuildingSlot)
		{
			// The unit is built on whichever way the panel currently shows, not on a fixed way.
			building.BuildUnitWithAutoCancel(panel.curWay, unitIdx);
			panel.Hide();
		}
	}

	public void SetPointColor(bool show, Color c)
	{
		// Only the first cost-many pips are touched.
		for (int i = 0; i < building.unitBuildPoint[unitIdx]; i++)
		{
			imagePoints[i].enabled = show;
			imagePoints[i].color = c;
		}
	}

	private void Update()
	{
		VSUnitBuildInfo buildInfo = null;

		if (isBuildingSlot)
		{
			// A slot follows its own way's current build, while a select button follows its unit's
			// entry for the panel's current way.
			buildInfo = building.GetCurBuilding(wayId);
		}
		else
		{
			buildInfo = building.unitBuildInfos[panel.curWay][unitIdx];

			// The unit chosen for the current way is drawn in the player colour at full alpha.
			if (unitIdx == building.curBuild[panel.curWay])
			{
				imageMask.color = VSUtils.Alpha( VSBattleMain.instance.player0Color, 1.0f);
			}
			else
			{
				imageMask.color = Color.white;
			}
		}

		// The icon is reloaded only when the build-info reference changes, not every frame.
		if (buildInfo != curBuildInfo)
		{
			// change building
			curBuildInfo = buildInfo;

			if (curBuildInfo != null)
			{
				string iconPath = string.Format("GUI/UnitIcon/{0}", curBuildInfo.unitInfo.name);
				imageIcon.sprite = Resources.Load<Sprite>(iconPath);
			}
			else
			{
				string iconPath = string.Format("GUI/UnitIcon/NoBuild");
				imageIcon.sprite = Resources.Load<Sprite>(iconPath);
			}
		}

		if (curBuildInfo != null)
		{
			// Progress is timer over duration, e.g. 1.5 of 3 fills half the mask.
			imageMask.fillAmount = curBuildInfo.curTimer / curBuildInfo.duration;
		}
		else
		{
			imageMask.fillAmount = 0;
		}
	}
}

class VSBattleWayButton : MonoBehaviour
{
	public Image imageMask;
	public Text textPoint;
	public VSBattleUnitButton buildSlot;

	/// <summary>
	/// The value is -1 until Init assigns the way.
	/// </summary>
	int wayId = -1;
	public Image[] imagePoints;
	int curPoint = 0;

	/// <summary>
	/// This holds the tween's latest output, so a reversed fade starts where the last one stopped.
	/// </summary>
	float value = 0.0f;
	bool wayActive = false;

	VSPlayerBuilding building;
	VSBattleBuildPanel panel;

	public void Init(int id, VSPlayerBuilding building, VSBattleBuildPanel panel)
	{
		wayId = id;
		value = 0.0f;
		wayActive = false;
		imageMask.color = VSUtils.Alpha(imageMask.color, 0);

		buildSlot.InitBuildingSlot(building, panel, wayId);
		this.building = building;
		this.panel = panel;

		if (GetComponent<Button>())
		{
			GetComponent<Button>().onClick.AddListener(OnClick);
		}

		for( int i = 0; i < imagePoints.Length; i++)
		{
			imagePoints[i].enabled = false;
		}

		curPoint = 0;

		textPoint.text = (id + 1).ToString();
	}

	public void OnClick()
	{
		if (panel != null)
		{
			panel.Show(wayId);
		}
	}

	private void Update()
	{
		// update point
		if (building.points[wayId] != curPoint)
		{
			curPoint = building.points[wayId];

			// A count above the pip count leaves the pips unchanged, though curPoint still records
			// it.
			if (curPoint <= imagePoints.Length)
			{
				int i;
				for (i = 0; i < curPoint; i++)
				{
					imagePoints[i].enabled = true;
				}
				for (; i < imagePoints.Length; i++)
				{
					imagePoints[i].enabled = false;
				}
			}
		}

		if (building.points[wayId] > 0)
		{
			textPoint.color = VSBattleMain.instance.player0Color;
		}
		else
		{
			textPoint.color = Color.gray;
		}

		if (panel != null)
		{
			// wayActive ensures that a tween starts only when the state flips, not on every frame.
			if (wayActive)
			{
				if (panel.hide || panel.curWay != wayId)
				{
					_SetWayUnactive();
				}
			}
			else
			{
				if (!panel.hide && panel.curWay == wayId)
				{
					_SetWayActive();
				}
			}
		}
	}

	void _SetWayActive()
	{
		if (panel != null)
		{
			wayActive = true;
			// iTween calls _OnUpdate by name at each step of the 0.15 s fade.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", value, "to", 1.0f, "time", 0.15f, "onupdate", "_OnUpdate"));
		}
	}

	void _SetWayUnactive()
	{
		if (panel != null)
		{
			wayActive = false;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", value, "to", 0.0f, "time", 0.15f, "onupdate", "_OnUpdate"));
		}
	}

	void _OnUpdate(float v)
	{
		value = v;
		// Alpha reaches 1 when v is 0.7, e.g. v 0.35 gives 0.5.
		imageMask.color = VSUtils.Alpha( imageMask.color, v / 0.7f);
	}
}
