using System.Collections.Generic;
using UnityEngine;

class VSConst
{
    public const int playerFaction = 1;
    public const int alienFaction = 2;
    public const int rebelFaction = 3;

    private const float f = 1.0f;
    public const float battleVSFieldHalfWidth = 540f;                          //The width of the stage
    public const int battleVSMoveChannelCount = 3;               //Battlefield channel number (fixed value to 3)
    public static float[] battleVSmoveChannelPosX = new float[] { -700f, 0f, 700f };  //the stop point on the x axis of the traffic channel
    public const float battleVSmoveChannelHalfWidth = 150f;      //The width of a traffic lane
    public const float subChannelDis = 100f;                     //Sub-channel spacing
    public const int subChannelCount = 5;                        //Number of sub-channels
    public static float[] subChannelPos = new float[] { 0f, 50f, subChannelDis, -100f, -50f }; //Sub-channel position

    public static float battleVSStartPosY = 1450f;                  //Y position where units are created
    public static float battleVSBasePosY = 1600f;                   //Base start coordinate

    public static string[] units0 = new string[]            //Human ship
    {
        "Human_Fighter",
        "Human_Ranger",
        "Human_Rogue",
        "Human_Frigate",
        "Human_Flash",
        "Human_SmallTank",
        "Human_Cruiser",
        "Human_Carry",
        "Human_Assassin",
        "Human_Bomber",
        "Human_Flamer",
        "Human_Shootgun",
        "Human_BattleShip",
        "Human_Tank",
        "Human_Guard",
        "Human_Medic",
        "Human_Carrier",
        "Human_Fortress",
    };

    public static string[] units1 = new string[]            //Alien ship
    {
        "Alien_Fighter",
        "Alien_Ranger",
        "Alien_Rogue",
        "Alien_Frigate",
        "Alien_Flash",
        "Alien_SmallTank",
        "Alien_Cruiser",
        "Alien_Carry",
        "Alien_Assassin",
        "Alien_Bomber",
        "Alien_Flamer",
        "Alien_Shootgun",
        "Alien_BattleShip",
        "Alien_Tank",
        "Alien_Guard",
        "Alien_Medic",
        "Alien_Carrier",
        "Alien_Fortress",
    };

    public static string[] turrets = new string[]
    {
        "Human_TurretNormal",
        "Human_TurretMissile",
        "Human_TurretLance",
        "Human_TurretAOE",
    };

    public static string[] skills = new string[]
    {
        "BaseLaser",
        "BasePointAdd",
        "BaseAOEMissleGroup",
        "BaseShootGuard",
        "BaseDefenceField",
        "BaseHumanBoss",
        "BaseHumanBoss2",
        "BaseHumanBoss3",
        "BaseHumanBoss4",
        "BaseHumanBoss5",
    };

    public static Dictionary<string, int> unitSort = new Dictionary<string, int>() {
        { "Human_Fighter",1},
        { "Human_Ranger",2},
        { "Human_Rogue",3},
        { "Human_Frigate",4},
        { "Human_Flash",5},
        { "Human_SmallTank",6},
        { "Human_Sapper",7},
        { "Human_Cruiser",8},
        { "Human_Carry",9},
        { "Human_Assassin",10},
        { "Human_Bomber",11},
        { "Human_Flamer",12},
        { "Human_Shootgun",13},
        { "Human_Cannon",14},
        { "Human_BattleShip",15},
        { "Human_Tank",16},
        { "Human_Guard",17},
        { "Human_Medic",18},
        { "Human_Carrier",20},
        { "Human_Fortress",21},
        { "Human_Factory",22}
    };

    public static Dictionary<string, int> turretSort = new Dictionary<string, int>
    {
        { "Human_TurretNormal", 1},
        { "Human_TurretMissile", 2},
        { "Human_TurretLance", 3},
        { "Human_TurretAOE", 4}
    };

    public static Dictionary<string, int> skillSort = new Dictionary<string, int>
    {
        { "BaseHumanBoss2", 0},
        { "BaseLaser", 1},
        { "BasePointAdd", 2},
        { "BaseAOEMissleGroup", 3},
        { "BaseShootGuard", 4},
        { "BaseDefenceField", 5},
        { "BaseHumanBoss", 6},
        { "BaseHumanBoss3", 7},
        { "BaseHumanBoss4", 8},
        { "BaseHumanBoss5", 9},
    };

    public static int chestMoneyBase = 100;

    public const int defaultUnitUnlockCost = 5000;
    public const int defaultSkillUnlockCost = 6000;
    public const int defaultTurretUnlockCost = 6000;

    public const float greedBaseMoney = 3f;
    public const float greedLevelUpMoney = 0.1f;
    public const float greedProb = 7f;
    public const int battelGetMoneyMaxLimit = 3000;

    public static int GetDefaultLevelUpMoneyCost(int level, float factor)
    {
        return Mathf.CeilToInt((325 + (level - 1) * 75) * factor);
    }

    public static int GetBaseLevelUpMoneyCost(int level)
    {
        return 600 + (level - 1) * 300;
    }

    public static int GetDefaultStarUpTechCost(int star)
    {
        return 100 + star;
    }

    public static int GetBaseStarUpTechCost(int star)
    {
        return 100 + star;
    }

    public static int GetBaseStarUpMoneyCost(int star)
    {
        return 99999 + star * 9999;
    }

    public static int GetEndlessRewardBase()
    {
        return 500 + 60 * (VSWorldData.endless.levelId - 1);
    }

    public static int GetPirateRewardBase(int level, bool isHardMode)
    {
        if(isHardMode)
        {
            return 500;
        }
        else
        {
            return 325;
        }
    }

    public static int GetMisssionRewardBase(int id, bool isHardMode)
    {
        if (isHardMode)
        {
            return 500;
        }
        else
        {
            return 375 + (id - 1) * 3;
        }
    }

    public const float dodgeScaleOnEnergyDamage = 0.75f;                        //Energy weapon damage scale on dodge
    public const float shieldDamageScaleOnEnergyDamage = 0.6f;                 //Energy weapon damage scale on shield

    public const int battlePopTextCharSize = 14;                                //Maximum number of characters
    public const int battlePopTextFontSize = 36;                                //Floating text font size

    public const int battlePlayerInitPoint = 6;                                 //Initial number of points
    public const float battlePlayerPointRecoverSpeed = 0.7f;                    //Point recovery speed

    public const float battlePlayerSkillPointRecoverSpeed = 0.35f;              //Skill point recovery speed

    public const float battleChannelCapturePointRecoverSpeed = 0.1f;            //Channel point recovery speed

    public const float battleEnemySkillPointRecoverSpeed = 0.25f;               //Enemy skill point recovery speed

    public const float battleAICheatSkillPointSpeedAdd = 0.05f;                 //AI mechanism skills rate add

    public const float battleHardModeBuildPointSpeed = 1.3f;                    //In difficult mode, the recovery rate of known points has been increased to 30%.
    public const int battleHardModeInitBuildPoint = 12;                         //In difficult mode, the initial number of points has been increased to 12.

    public const float battleGameTime = 360f;                                   //Battle total time 6 minutes
    public const float battleGameTimeInBoss = 480f;                             //Battle total time 8 minutes
    public const float battleGameEndingTime = 180f;                             //The last 180 seconds of the game
    public const float battleGameWinStarTime = 240f;                            //Victory in the first four minutes of the game earns three stars
    public const float battleGameWinStarTimeMin = 4f;                           //Victory in the first four minutes gives stars
	
	public const float dodgeMaxLimit = 90.0f;                                   //The maximum percentage of dodge
    public const float critProbMaxLimit = 60.0f;                                //Maximum percentage of critical strike
    public const float battleTurretShieldUnlockTime = 30f;                      //Opening turret shield time

    public const float battleAntiDamageFactor = 1.25f;                          //Counter the damage factor

    public const int pirateFatBattleCountReduceMinutes = 1;                     //Each battle reduces the exploding pirate ship for 1 minute

    public const int settlementNextMinuts = 30;                                 //Each settlement starts regenerating the time interval

    public const int maxTechPoint = 30;                                         //Maximum technical score limit

    public const int shopVideoChestAddMinutes = 60;                             //Each time a video is viewed, the remaining time is increased by 60 minutes.
	
	public const int techResetCost = 2000;                                      //Experience reset 2000 coins

    public static int[] shopBlueprintSetRefreshTimes = new int[] { 20, 30, 30, 40 , 30};      //Shopping list refreshes the number of blueprint sets

    public static int battleFuelCost = 1;                                               //Normal battle consumes 1 fuel
    public const int fuelPrice = 500;                                                   //Fuel price
    public const int fuelPriceAdd = 400;                                                //If you exceed the purchase limit of fuel, you will need to spend 400 more coins for a purchase.
    public const int fuelPriceReduceMinutes = 10;                                       //Fuel is replenished every 10 minutes
    public static int fuelIncMinutes
    {
        get
        {                                                                               //In VIP mode, one fuel every 15 minutes, otherwise 30 minutes.
            if (VSWorldData.playerInfo.isVip)
            {
                return 15;
            }
            else
            {
                return 30;
            }
        }
    }

    public const int blueprintChestPrice = 3000;                                        //Blueprint chest price

    public const int shopVideoRewardLevelAdd = 100;                                      //Reward step per tech point and video view limit

    public static int shopVideoReward
    {
        get
        {
            int c = Mathf.Min(shopVideoRewardLevelAdd, VSWorldData.playerInfo.videoViewCount);
            return c * 50 + 1000;
        }
    }

    public static int GetShopVideoRewardBase(int curTechPoint)
    {
        return 500 + curTechPoint * shopVideoRewardLevelAdd;
    }

    public static int GetTechPointCost(int curTechPoint)
    {
        return 500 + curTechPoint * shopVideoRewardLevelAdd;
    }

    public static bool IsEndlessModeOpen()
    {
        return VSWorldData.missionPass.IsPass(fuelPriceReduceMinutes, -1);
    }

    public const int gold1Amount = 12000;
    public const int gold2Amount = 30000;
    public const int gold3Amount = 80000;

    public static int[] signMoney = new int[] { 1000, 1200, 1400, 1600, 1800 };

    public static float[] fastBattleRewareFactor = new float[] { battleAntiDamageFactor, 2f }; //Quick battle betting

    public const float fastBattleWinProb = 90f;                 //Normal mode win probability
    public const float fastBattleWinHardProb = 80f;             //Difficult mode win probability

    public const int MAX_LEVEL = 30;                            //Maximum level of an element of a ship or turret

    public const int driverMaxLevel = 5;                        //The star level of a ship or turret

    public const int driverOtherMaxLevel = 5;                   //Maximum level of other role cards

    public const int driverUnitSlotCount = 5;                   //Number of role slots
    public const int driverOtherSlotCount = 5;                  //Number of other role slots

    public static int[] driverSlotUnlockMoneyCost = new int[] { 1000, 2000, 3000, 4000, 5000 }; //Role card slot unlocking fee
    public static int[] driverSlotOtherUnlockMoneyCost = new int[] { 1000, 3000, 5000, 10000, 20000 }; //Unlocking fee for other role card slots

    public const int driverUnitInstallMoneyCost = 1200;         //Tower installation fee
    public const int driverUnitInstallBlueprintCost = 15;       //The count cost of a tower installation blueprint

    public const int driverOtherInstallMoneyCost = 1800;
    public const int driverOtherInstallBlueprintCost = 25;      //The count cost of a turret can be installed

    public const int driverUnitLevelUpMoneyCostBase = 800;
    public const int driverUnitLevelUpBlueprintCostBase = 5;    //Additional blueprint fee for each additional level of the tower

    public const int driverOtherLevelUpMoneyCostBase = 1200;
    public const int driverOtherLevelUpBlueprintCostBase = 14;  //The level of the turret increases the additional blueprint fee

    public const int driverUnitLevelUpMoneyCostAdd = 500;
    public const int driverUnitLevelUpBlueprintCostAdd = 3;     //The additional blueprint fee for each additional level of the tower

    public const int driverOtherLevelUpMoneyCostAdd = 1000;
    public const int driverOtherLevelUpBlueprintCostAdd = 12;   //Every time the turret level increases, the cost of the additional blueprint increases

    public const int driverUnitLevelUpMoneyCostQualityAdd = 700;
    public const int driverUnitLevelUpBlueprintCostQualityAdd = 5;

    public const int driverOtherLevelUpMoneyCostQualityAdd = 1800;
    public const int driverOtherLevelUpBlueprintCostQualityAdd = 18;

    public const int driverResetMoneyCost = 2000;               //Reset fee for the role of the card
	
	//UI color variables
	
	public static Color uiColorError = Color.red;

    public const int blueprint2Money = 60;
    public const int endlessModeBluepringGetBase = 14;
    public const int endlessModeBluepringGetAdd = 2;
    public const int endlessModeMaxTryCount = 3;
    public const float chestFuelInsteadMoneyProb = 30f;

}
