/*
 * Counts the displayed money toward the player's current balance over 0.5 s of unscaled time
 * whenever the balance changes. When no change is in progress, it shows the target value.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSMoneyPanel : MonoBehaviour
{
	public Text textMoney;

	long oldMoney, dstMoney;

	float changeMoneyTimer;

	void Start()
	{
		this.oldMoney = this.dstMoney = VSWorldData.playerInfo.money;
		textMoney.text = VSWorldData.playerInfo.money.ToString();
	}

	void Update()
	{
		if (this.dstMoney != VSWorldData.playerInfo.money)
		{
			// A new change restarts the 0.5 s count. oldMoney keeps its earlier value, so the
			// count starts again from there.
			this.changeMoneyTimer = 0.5f;
			this.dstMoney = VSWorldData.playerInfo.money;
		}

		if (this.changeMoneyTimer > 0)
		{
			this.changeMoneyTimer -= Time.unscaledDeltaTime;

			// Example: with 0.2 s left, t is 0.6, and counting from 100 to 600 shows 400.
			// Mathf.Lerp clamps t, so the overshoot on the final frame still shows exactly 600.
			float t = 1 - this.changeMoneyTimer / 0.5f;
			float value = Mathf.Lerp(this.oldMoney, this.dstMoney, t);

			textMoney.text = value.ToString("f0");

			if (this.changeMoneyTimer < 0) {
				this.changeMoneyTimer = 0;
				// Fixes the new starting point once the count finishes.
				this.oldMoney = this.dstMoney;
			}
		}
		else
		{
			textMoney.text = this.dstMoney.ToString("f0");
		}
	}
}
