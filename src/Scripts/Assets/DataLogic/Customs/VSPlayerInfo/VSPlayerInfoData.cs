/*
 * Holds the player's wallet and timers as XML save data: money, tech points, fuel with timed
 * regeneration, a fuel price surcharge that decays, and a pirate fast battle counter that decays.
 * Timed updates read AlralioNetworkTime.simulateTime and do nothing while isStateOK is false. A
 * sentinel date marks a timer that has not been started; Refresh, RefreshFuelAdd and TimeCheck
 * start such timers at the current time. Money and tech changes save at once.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("VSPlayerInfo")]
public class VSPlayerInfoData
{
	[XmlIgnore]
	private static DateTime NO_INIT_DATETIME = new DateTime(1888, 8, 8);

	[XmlElement("Money")]
	public long money;

	[XmlElement("Fuel")]
	public long fuel;

	[XmlElement("MaxFuel")]
	public long maxFuel;

	[XmlElement("FuelIncTime")]
	public DateTime fuelIncTime = NO_INIT_DATETIME;

	[XmlElement("FuelPriceAdd")]
	public int fuelPriceAdd;

	[XmlElement("FuelPriceReduceTime")]
	public DateTime fuelPriceReduceTime = NO_INIT_DATETIME;

	[XmlIgnore]
	public int missionPass;//玩家通关关卡 废弃

	[XmlIgnore]
	public int videoViewCount;//广告观看次数 废弃

	[XmlElement("PirateFastBattleCount")]
	public int pirateFastBattleCount;//海盗快速战斗次数

	[XmlElement("PirateFastBattleCountTime")]
	public DateTime pirateFastBattleCountTime = NO_INIT_DATETIME;//海盗快速战斗次数时间

	[XmlElement("Tech")]
	public long tech;//科技点

	[XmlElement("TechPointLeft")]
	public int techPointLeft;

	[XmlElement("IsVip")]
	public bool isVip;

	[XmlElement("IsVipGift1Purchased")]
	public bool isVipGift1Purchased;

	[XmlElement("IsVipGift2Purchased")]
	public bool isVipGift2Purchased;

	[XmlElement("Gold1Buy")]
	public bool gold1Buy;

	[XmlElement("Gold2Buy")]
	public bool gold2Buy;

	[XmlElement("Gold3Buy")]
	public bool gold3Buy;

	[XmlElement("Gold1BuyHard")]
	public bool gold1BuyHard;

	[XmlElement("Gold2BuyHard")]
	public bool gold2BuyHard;

	[XmlElement("Gold3BuyHard")]
	public bool gold3BuyHard;

	public const string filename = "VSPlayerInfo";

	public void Save()
	{
		DataUtils.SaveDataToSave(this, filename);
	}

	public void AddMoney(int n)
	{
		money += n;
		Save();
	}

	public void AddTech(int n)
	{
		tech += n;
		Save();
	}

	/// <summary>
	/// Deducts only when the balance covers the cost; with money 100 and cost 150 it returns false
	/// and nothing changes.
	/// </summary>
	public bool CostMoney(int cost)
	{
		if (money >= cost)
		{
			money -= cost;
			Save();
			return true;
		}
		else 
			return false;
	}

	public bool CostTech(int cost)
	{
		if (tech >= cost)
		{
			tech -= cost;
			Save();
			return true;
		}
		else 
			return false;
	}

	/// <summary>
	/// Seconds are not zero-padded, so 125 seconds left shows as "2:5".
	/// </summary>
	public string GetFuelAddLeftTime()
	{
		if (fuel < maxFuel && AlralioNetworkTime.isStateOK)
		{
			DateTime now = AlralioNetworkTime.simulateTime;
			DateTime next = fuelIncTime.AddMinutes(VSConst.fuelIncMinutes);
			TimeSpan t = next.Subtract(now);
			long tt = (long)t.TotalSeconds;
			return (tt / 60).ToString() + ":" + (tt % 60).ToString();
		}
		else
		{
			return "--:--";
		}
	}

	/// <summary>
	/// Fraction of the current fuel interval already elapsed; with a 10-minute interval and 4
	/// minutes left it gives 1 - 240/600 = 0.6.
	/// </summary>
	public float GetFuelAddLeftRate()
	{
		if (fuel >= maxFuel)
			return 0;
		if (AlralioNetworkTime.isStateOK)
		{
			DateTime now = AlralioNetworkTime.simulateTime;
			DateTime next = fuelIncTime.AddMinutes(VSConst.fuelIncMinutes);
			TimeSpan t = next.Subtract(now);
			return 1f - (float)t.TotalSeconds / (60 * VSConst.fuelIncMinutes);
		}
		else
		{
			return 0;
		}
	}

	public void RefreshFuelAdd()
	{
		if (!AlralioNetworkTime.isStateOK)
			return;
		if (fuelPriceReduceTime.Year == NO_INIT_DATETIME.Year)
		{
			fuelPriceReduceTime = AlralioNetworkTime.simulateTime;
			Save();
		}
		else
		{
			DateTime now = AlralioNetworkTime.simulateTime;
			// Each whole 10 minutes lowers the surcharge by one. The anchor moves by whole steps
			// so the remainder carries over: 25 minutes gives m = 2, the anchor moves 20 minutes,
			// and 5 minutes stay pending.
			int m = Mathf.FloorToInt((float)now.Subtract(fuelPriceReduceTime).TotalMinutes / 10f);
			if (m > 0)
			{
				fuelPriceReduceTime = fuelPriceReduceTime.AddMinutes(m * 10);
				fuelPriceAdd -= m;
				if (fuelPriceAdd <= 0)
				{
					fuelPriceAdd = 0;
				}
				Save();
			}
		}
	}

	/// <summary>
	/// Does not charge money or save; the caller handles both.
	/// </summary>
	public void BuyFuel()
	{
		if (fuel < maxFuel)
		{
			fuelPriceAdd++;
			fuel++;
		}
	}

	public void Refresh()
	{
		if (!AlralioNetworkTime.isStateOK)
			return;
		if (fuel < 0)
		{
			fuel = 0;
			Save();
		}
		// Only one start-up branch runs per call, so elapsed time is applied on a later call.
		if (fuelIncTime.Year == NO_INIT_DATETIME.Year)
		{
			fuelIncTime = AlralioNetworkTime.simulateTime;
			Save();
		}
		else if (pirateFastBattleCountTime.Year == NO_INIT_DATETIME.Year)
		{
			pirateFastBattleCountTime = AlralioNetworkTime.simulateTime;
			Save();
		}
		else
		{
			DateTime now = AlralioNetworkTime.simulateTime;
			bool needSave = false;
			// Whole fuel intervals elapsed; with 5-minute intervals and 12 minutes passed, n is 2
			// and the anchor moves 10 minutes.
			int n = Mathf.FloorToInt((float)now.Subtract(fuelIncTime).TotalMinutes / VSConst.fuelIncMinutes);
			if (n > 0)
			{
				needSave = true;
				fuel += n;
				if (fuel >= maxFuel)
				{
					// At the cap the timer restarts from now, so time spent full does not bank
					// fuel.
					fuel = maxFuel;
					fuelIncTime = now;
				}
				else
				{
					fuelIncTime = fuelIncTime.AddMinutes(n * VSConst.fuelIncMinutes);
				}
			}

			// The counter drops by one per whole minute and stops at zero, where its timer
			// restarts from now.
			n = Mathf.FloorToInt((float)now.Subtract(pirateFastBattleCountTime).TotalMinutes / 1f);
			if (n > 0)
			{
				needSave = true;
				pirateFastBattleCount -= n;
				if (pirateFastBattleCount <= 0)
				{
					pirateFastBattleCount = 0;
					pirateFastBattleCountTime = now;
				}
				else
				{
					pirateFastBattleCountTime = pirateFastBattleCountTime.AddMinutes(n);
				}
			}
			
			if (needSave)
				Save();
		}
	}

	public void FirstCreate()
	{
	}

	/// <summary>
	/// Starts all three timers in one pass when they are unset, saving once.
	/// </summary>
	public void TimeCheck()
	{
		if (AlralioNetworkTime.isStateOK)
		{
			bool save = false;
			if (fuelIncTime.Year == NO_INIT_DATETIME.Year)
			{
				save = true;
				fuelIncTime = AlralioNetworkTime.simulateTime;
			}
			if (fuelPriceReduceTime.Year == NO_INIT_DATETIME.Year)
			{
				fuelPriceReduceTime = AlralioNetworkTime.simulateTime;
				save = true;
			}
			if (pirateFastBattleCountTime.Year == NO_INIT_DATETIME.Year)
			{
				pirateFastBattleCountTime = AlralioNetworkTime.simulateTime;
				save = true;
			}
			if (save)
				Save();
		}
	}

	public void Check()
	{
		// Free tech points equal the fleet's base level minus levels already spent, so the fleet
		// data must be loaded first.
		techPointLeft = VSWorldData.playerFleet.baseInfo.level - VSWorldData.playerFleet.GetTechPointUsed();
	}
}
