/*
 * Counts the money and tech labels toward the player's current values, each over 0.5 s with its
 * own timer and start and target values. A change to one does not restart the other. It uses
 * scaled Time.deltaTime, so with a time scale of 0 both counts stay where they are.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSPlayerInfoPanel : MonoBehaviour
{
	public Text textMoney;
	public Text textTech;

	long oldMoney, dstMoney;
	long oldTech, dstTech;

	float changeMoneyTimer;
	float changeTechTimer;

	void Start()
	{
		this.oldMoney = this.dstMoney = VSWorldData.playerInfo.money;
		this.oldTech = this.dstTech = VSWorldData.playerInfo.tech;
		textMoney.text = VSWorldData.playerInfo.money.ToString();
		textTech.text = VSWorldData.playerInfo.tech.ToString();
	}

	void Update()
	{
		if (this.dstMoney != VSWorldData.playerInfo.money)
		{
			this.changeMoneyTimer = 0.5f;
			this.dstMoney = VSWorldData.playerInfo.money;
		}

		if (this.changeMoneyTimer > 0)
		{
			// Scaled time, unlike VSMoneyPanel, which uses unscaled time.
			this.changeMoneyTimer -= Time.deltaTime;

			// Example: with 0.1 s left, t is 0.8, and counting from 0 to 50 shows 40.
			float t = 1 - this.changeMoneyTimer / 0.5f;
			float value = Mathf.Lerp(this.oldMoney, this.dstMoney, t);

			textMoney.text = value.ToString("f0");

			if (this.changeMoneyTimer < 0) {
				this.changeMoneyTimer = 0;
				this.oldMoney = this.dstMoney;
			}
		}
		else
		{
			textMoney.text = this.dstMoney.ToString("f0");
		}



		// Tech follows the same steps as money, using its own timer.
		if (this.dstTech != VSWorldData.playerInfo.tech)
		{
			this.changeTechTimer = 0.5f;
			this.dstTech = VSWorldData.playerInfo.tech;
		}

		if (this.changeTechTimer > 0)
		{
			this.changeTechTimer -= Time.deltaTime;

			float t = 1 - this.changeTechTimer / 0.5f;
			float value = Mathf.Lerp(this.oldTech, this.dstTech, t);

			textTech.text = value.ToString("f0");

			if (this.changeTechTimer < 0) {
				this.changeTechTimer = 0;
				this.oldTech = this.dstTech;
			}
		}
		else
		{
			textTech.text = this.dstTech.ToString("f0");
		}
	}
}
