using System;
using UnityEngine;
using UnityEngine.UI;

public class VSSettlementButton : MonoBehaviour
{
	public Image light;
	public Text text;
	public GameObject goTodo;

	Color _colorOldLight;
	Color _colorOldText;

	bool renew;

	void Awake()
	{
		// The original colors are saved so the no-money state can restore them.
		if (this.text != null) {
			this._colorOldText = this.text.color;
		}

		if (this.light != null) {
			this._colorOldLight = this.light.color;
		}


		this.renew = true;
	}

	void OnEnable()
	{
		this.renew = true;
	}

	public void Renew()
	{
		this.renew = true;
	}

	void Update()
	{
		if (this.renew)
		{
			if (!VSWorldData.settlement.HasSettlement())
			{
				GetComponent<Button>().interactable = false;

				this.text.color = Color.gray;

				// Cleared so the check runs once per renew request instead of every frame.
				renew = false;

				this.goTodo.SetActive(false);

				return;
			}



			GetComponent<Button>().interactable = true;


			this.text.color = this._colorOldText;
			this.light.color = this._colorOldLight;



			this.goTodo.SetActive(true);


			if (VSWorldData.settlement.HasMoneyAmount())
			{
				this.goTodo.GetComponent<Image>().enabled = true;
				this.goTodo.transform.GetChild(0).gameObject.SetActive(true);


				// Starts the spin only when no iTween is running on the child, so repeated renews
				// do not stack rotations.
				if (iTween.Count(this.goTodo.transform.GetChild(0).gameObject) == 0) {
					// One full turn every 4 s, looping, and not affected by the time scale.
					iTween.RotateAdd(
						this.goTodo.transform.GetChild(0).gameObject,
						iTween.Hash(
							"z", 360,
							"time", 4f,
							"looptype", iTween.LoopType.loop,
							"space", Space.Self,
							"ignoretimescale", true,
							"easetype", iTween.EaseType.linear
						)
					);
				}



				if (this.text != null) {
					this.light.color = Color.yellow;
				}

				if (this.text != null) {
					this.text.color = Color.yellow * 0.9f;
				}
			}
			else
			{
				this.goTodo.GetComponent<Image>().enabled = false;
				this.goTodo.transform.GetChild(0).gameObject.SetActive(false);


				if (this.text != null) {
					this.light.color = this._colorOldLight;
				}

				if (this.text != null) {
					this.text.color = this._colorOldText;
				}
			}


			renew = false;
		}
	}
}
