/*
 * Decides what item, if any, a destroyed unit leaves behind. Bosses scatter several money pickups
 * around themselves. Other units add their build points to counters shared by every dropper; a
 * regular drop fires once the points pass a randomly drawn threshold. A one-time double-reward
 * drop can also fire later in the battle. Init must run at battle start to reset these shared
 * counters.
 */
using UnityEngine;

public class VSItemDropper : MonoBehaviour
{
    /// <summary>
    /// Threshold that dropPoints must strictly exceed before the next regular drop; it is redrawn
    /// after each drop.
    /// </summary>
    public static int dropNext;

    static int dropPoints = 0;
    static int dropCount = 200;

    public static VSItemType typeSpecified;
    public static int valueSpecified = 1;

    public static VSItemDropNotify onItemDrop;
    public static VSItemGetNotify onItemGet;
    static bool _dropDoubleReward = false;
    static int _dropDoubleRewardCount = 0;

    public static void Init(bool dropDoubleReward)
    {
        dropPoints = 0;
        dropCount = VSConfig.isHard ? 300 : 200;
        dropNext = (int)AlralioRandom.RandomGaussian(dropCount, 1);
        _dropDoubleReward = dropDoubleReward;
        // Integer Random.Range excludes its maximum, so the double-reward countdown is 200 to 500
        // points in steps of 50.
        _dropDoubleRewardCount = Random.Range(4, 11) * 50;
    }

    public static bool start = true;

    public void Drop()
    {
        // start is static, so clearing it stops drops for every unit at once.
        if (!start) return;
        if (!VSUnitConfigDefine.Has(this.name)) return;

        if (VSUnitConfigDefine.Get(this.name).isBoss)
        {
            int money = VS2BattleMain.instance.bossDropMoneyBase;

            // Integer ranges exclude the maximum: 4 or 5 pieces while bossTotalCount is at most 3,
            // otherwise 2 or 3.
            int c = VS2BattleMain.instance.bossTotalCount <= 3 ? Random.Range(4, 6) : Random.Range(2, 4);
            money /= c;

            for (int count = 0; count < c; count++)
            {
                int characterX = (int)(Random.Range(0.9f, 1.2f) * money);
                // Each piece gets its own angular slice, trimmed at both ends. With c = 4, piece 1
                // lands between 99 and 162 degrees, 100 to 200 units away.
                VS2BattleMain.instance.CreateItemDrop(transform.position +
                    VSUtils.AngleToDir(Random.Range((360 / c * count) * 1.1f, (360 / c * (count + 1)) * 0.9f)) * Random.Range(100, 200), VSItemType.Money, characterX);
            }
            return;
        }

        int buildPrice = VSUnitConfigDefine.Get(this.name).buildPoint * 10;

        dropPoints += buildPrice;
        _dropDoubleRewardCount -= buildPrice;
        if (_dropDoubleRewardCount < 0) _dropDoubleRewardCount = 0;

        // Example: with a threshold of 200 and units worth 50 points each, the fifth kill gives
        // 250 > 200 and triggers a drop. Exactly 200 would not.
        if (dropPoints > dropNext)
        {//enable drop

            if (typeSpecified != VSItemType.None)
            {
                VS2BattleMain.instance.CreateItemDrop(transform.position,
                    typeSpecified,
                    valueSpecified);


                // The type override applies to one drop only. valueSpecified is left as it is.
                typeSpecified = VSItemType.None;
            }
            else
            {
                VS2BattleMain.instance.CreateItemDrop(transform.position);
            }
            if (VS2BattleMain.instance.gameTimer > 180)
            {
                // After 180 seconds of game time the base threshold rises by 100, so drops come
                // less often.
                dropNext = (int)AlralioRandom.RandomGaussian(dropCount + 100, 1);
            }
            else
            {
                dropNext = (int)AlralioRandom.RandomGaussian(dropCount, 1);
            }
            dropPoints = 0;
        }
        else if (_dropDoubleReward && _dropDoubleRewardCount <= 0)
        {
            // Fires only on a kill that did not cause a regular drop, and only once, because the
            // flag is cleared.
            VS2BattleMain.instance.CreateItemDropDouble(transform.position);
            _dropDoubleReward = false;
        }
    }
}
