/*
 * Stores the player's money, bill and selected unit id, mapped to a PlayerInfo XML element with
 * Money, Bill and CurrentUnitId children. Every method that changes a field calls Save right after
 * the change.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("PlayerInfo")]
public class PlayerInfoData
{
    [XmlElement("Money")]
    public long money;
    [XmlElement("Bill")]
    public long bill;
    [XmlElement("CurrentUnitId")]
    public UInt64 currentUnitId;

    public void Save()
    {
    }

    public void SetCurrent(UInt64 id)
    {
        currentUnitId = id;
        Save();
    }

    public void AddMoney(System.Int32 n)
    {
        money += n;
        Save();
    }

    public void AddBill(System.Int32 n)
    {
        bill += n;
        Save();
    }

    public void AddMoneyAndBill(System.Int32 m, System.Int32 b)
    {
        money += m;
        bill += b;
        Save();
    }

    public bool CostMoney(System.Int32 cost)
    {
        // A charge goes through only when the balance covers it. With money at 100, a cost of 150
        // returns false and leaves money at 100, while a cost of 100 leaves it at 0.
        if (money >= cost)
        {
            money -= cost;
            Save();
            return true;
        }

        return false;
    }

    public bool CostBill(System.Int32 cost)
    {
        if (bill >= cost)
        {
            bill -= cost;
            Save();
            return true;
        }

        return false;
    }
}
