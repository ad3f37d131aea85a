/*
 * Drives a unit on the world map: Start draws an outline in the unit's faction color, and each
 * frame keeps the name label above the unit and unrotated. For a player unit it also checks each
 * other child of the units node and loads the VSFleet scene when one comes near.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class VSMapUnit : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[HideInInspector]
	public VSMapUnitsData.MapUnit data;

	private GameObject unitsNode;

	private TextMesh textName;

	public Unit unit;

	private float normalSize = 1f;

	private float focusSize = 1.25f;

	public VSMapUnit Init(VSMapUnitsData.MapUnit data)
	{
		return this;
	}

	private void Start()
	{
		RTEffectRenderer rteffectRenderer = RTEffectRenderer.FindOrCreate(this.unit, RTEffectType.Outterline);
		rteffectRenderer.color = Common.factions[this.unit.faction].mainColor;
		rteffectRenderer.Show();
	}

	private void Update()
	{
		// The label sits 1.8 bound radii above the unit, at a z offset of -1.
		this.textName.transform.transform.position = this.unit.GetTransform().position + new UnityEngine.Vector3(0f, this.unit.boundRadius * 1.8f, -1f);
		this.textName.transform.eulerAngles = UnityEngine.Vector3.zero;
		if (this.data.type == VSMapUnitsData.Type.Player)
		{
			for (int i = 0; i < this.unitsNode.transform.childCount; i++)
			{
				Transform child = this.unitsNode.transform.GetChild(i);
				if (base.gameObject != child.gameObject)
				{
					float boundRadius = unit.boundRadius;
					UnityEngine.Vector3 vector = child.position - base.transform.position;
					vector.z = 0f;
					// Squared distance on the x-y plane; with boundRadius 10 the trigger needs
					// distance under about 12.25, the square root of 150.
					if (vector.sqrMagnitude < boundRadius * boundRadius * 1.5f)
					{
                        Player_EnterBattle(child.GetComponent<VSMapUnit>());
					}
				}
			}
		}
	}

	private void Player_EnterBattle(VSMapUnit emenyUnit)
	{
		SceneManager.LoadScene("VSFleet");
	}

	private void MC_HideNameText()
	{
		this.textName.gameObject.SetActive(false);
	}

	private void MC_ShowNameText(int size)
	{
		// Size 0 gives character size 8, any positive size gives 2, and a negative size keeps the
		// current size.
		if (size == 0)
		{
			this.textName.characterSize = 8f;
		}
		else if (size > 0)
		{
			this.textName.characterSize = 2f;
		}
		this.textName.gameObject.SetActive(true);
	}

	public void OnPointerUp(PointerEventData data)
	{
	}

	public void OnPointerDown(PointerEventData data)
	{
		
	}
}
