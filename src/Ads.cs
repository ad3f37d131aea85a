/*
 * Declares the shared delegates, interfaces and enums that the rest of the game code uses; nothing
 * here holds state or runs logic. Ad providers behind IAlralioAds are set up with a channel
 * config, an index and callback info, and SetAdsCheck passes them an IsNoAdsDelegate. The AdsEvent
 * delegates carry the same name-and-index pair, which ties each event back to a single ad node.
 * The analytics, IAP, share and system-utility interfaces follow the same Init(cfg, …)/Free
 * pattern. The remaining enums and delegates hold combat, UI, game-state and pathfinding
 * vocabulary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The plain callbacks carry only the failure message or the reward type and amount, while the
/// AdsEvent variants below also pass the ad's name and index.
/// </summary>
public delegate void AdsCallback_LoadFail(string msg);
public delegate void AdsCallback_VideoReward(string type, int amount);

/** 广告结点，产生回调并上传Platform */
public delegate void AdsEvent_Click(string name, int index);
/// <summary>
/// The msg parameter carries the failure text, and name plus index identify which ad node failed.
/// </summary>
public delegate void AdsEvent_LoadFail(string name, int index, string msg);
public delegate void AdsEvent_Loaded(string name, int index);
public delegate void AdsEvent_PlayFail(string name, int index, string msg);
public delegate void AdsEvent_Show(string name, int index);
public delegate void AdsEvent_VideoReward(string name, int index, string type, int amount);

public delegate void OnBuffChange();

public delegate void IAPResultDelegate(string productID);
internal interface IBullet
{
    /// <summary>
    /// Bullets are set up in one call with spawn position, direction, the firing unit and its
    /// AttackInfo.
    /// </summary>
    void Init(Vector3 p, Vector3 dir, Unit fromUnit, AttackInfo info);
}

public interface ICharProvider
{
    string GetCharProviderName();
}

public interface IAlralioAds
{
    void Free();
    /// <summary>
    /// The index parameter uses the same name as the index passed to every AdsEvent delegate.
    /// </summary>
    void Init(AlralioChlCfg cfg, int index, AlralioAdsCallbackInfo callback);
    void PrepareInterstitial();
    void ShowInterstitial();
    void DestroyInterstitial();
    bool IsInterstitialReady();
    void PrepareBanner();
    void ShowBanner();
    void HideBanner();
    void DestroyBanner();
    /// <summary>
    /// The member name is spelled IsBannerlReady, and implementers must match that exact spelling
    /// for the interface to be satisfied.
    /// </summary>
    bool IsBannerlReady();
    void PrepareRewardedVideo();
    void ShowRewardedVideo();
    void DestroyRewardedVideo();
    bool IsRewardedVideoReady();
    /// <summary>
    /// The delegate takes no arguments and returns a bool, matching IsNoAdsDelegate declared
    /// further down.
    /// </summary>
    void SetAdsCheck(IsNoAdsDelegate call);
    string GetAdsName();
}

public interface IAlralioAnalytics
{
    void Free();
    void Init(AlralioChlCfg cfg, int index);
    /// <summary>
    /// Because valueStr, valueFloat and paramsDict are optional, an int-only event such as a level
    /// ID can be sent as Event(type, id). Per the enum notes, purchase, ad and item events put
    /// their ID in valueStr instead.
    /// </summary>
    void Event(AlralioAnalyticsServerInterface interfaceType, int valueInt, string valueStr = "", float valueFloat = 0f, Dictionary<string, string> paramsDict = null);
}

public interface IAlralioIAP
{
    void Consume(string id);
    void Free();
    void Init(AlralioChlCfg cfg, AlralioIAPInitParams p);
    void Purchase(string id);
    void Restore();
    float GetPrice(string id);
}

internal interface IAlralioPersistence
{
    void Save(string key);
    void Load(string key);
}

public interface IAlralioShare
{
    void Init(AlralioChlCfg cfg, AlralioShareInitParams p);
    void Free();
    void Open(string title, string content, string url, string imagePath);
}

public interface IAlralioSystemUtils
{
    void Init(AlralioChlCfg cfg);
    void Free();
    void ShowMessage(string msg);
    void CallExitUI();
}

public interface IDodagable
{
    /// <summary>
    /// The result is one of Succ, Already or NoResultNow for a circle given by center and radius r.
    /// </summary>
    DodagResult CheckDodagSucc(Vector3 center, float r);
}

public interface IStartStopEffect
{
    void StopEffect();
    void StartEffect();
}

public delegate bool IsNoAdsDelegate();



/// <summary>
/// Values are explicit: Ok=1, Yes=2, No=3 and the user buttons start at 101. As a result,
/// default(MB) is 0 and matches no named member.
/// </summary>
public enum MB
{
    Ok = 1, Yes = 2, No = 3,
    User1 = 101,
    User2 = 102,
    User3 = 103,
}

public delegate void MBCallback();
public enum AttackType
{
    /// <summary>
    /// Bullet and DPS are aliases for Normal, so all three equal 0 and DPC is 1. A switch cannot
    /// list both Normal and Bullet as case labels, and ToString on 0 may return any of the three
    /// names.
    /// </summary>
    Normal, Bullet = Normal, DPS = Normal,
    DPC
}
public enum BackgroundLayer
{
    BL0,
    BL1,
    BL2,
    BL3
}

public enum BattleTouchID
{
    Backward,
    Fire
}

public enum BuffType
{
    Buf,
    Debuf,
}

public enum CharScope
{
    Self,
    Gobal,
    DirectedChild,
}

/// <summary>
/// Members take implicit values from 0 upward, so inserting a member shifts every later value,
/// including Error and None at the end.
/// </summary>
public enum CharType
{
    WeaponAttackAdd,
    WeaponAttackAddPerent,
    WeaponRateAddPerent,
    WeaponCooldownReduce,
    WeaponCooldownReducePercent,
    WeaponDurationAdd,
    WeaponDurationAddPercent,
    WeaponArmorPenetrate,
    WeaponArmorIgnore,
    WeaponArmorDestroy,
    WeaponDefencePenetrate,
    HpAdd,
    HpAddPercent,
    DefenceAdd,
    DefenceAddPercent,
    MoveSpeedAdd,
    MoveSpeedAddPercent,
    PowerSupplyAdd,
    ArmorAdd,
    ArmorAddPercent,
    ArmorRps,
    ArmorRpsOfMax,
    WeaponCritProbAdd,
    WeaponCritAttackAddPercent,
    WeaponBackHitCrit,
    WeaponBackHitCritAttackAddPercent,
    FluxCapacityAdd,
    FluxCapacityAddPercent,
    ShieldHpAdd,
    ShieldHpAddPercent,
    ShieldDefenceAdd,
    ShieldDefenceAddPercent,
    ShieldRps,
    Dodge,
    Error,
    None
}

public enum AlralioAnalyticsServerInterface
{
    Event_LevelStart,                       //记录每局进入开始 int valueint 关卡ID
    Event_LevelFinish,                      //记录每局进入完成int 关卡ID
    Event_LevelFail,                        //记录每局进入进入
    
    Event_PurchaseRequest,                  //购买替代支付请求 string valueStr 物品ID
    Event_PurchaseSuccess,                  //购买替代支付成功 string valueStr 物品ID
    Event_PurchaseFail,                     //购买替代支付失败 string valueStr 物品ID 
    
    Event_Ads_Banner_Request,               //Banner广告请求 string valueStr 渠道ID
    Event_Ads_Banner_Show,                  //Banner广告成功展示 string valueStr 渠道ID
    Event_Ads_Banner_Click,                 //Banner广告成功点击 string valueStr 渠道ID
    Event_Ads_Banner_LoadFail,              //Banner广告请求失败 string valueStr 渠道ID

    Event_Ads_Interstitial_Request,         //插屏广告请求 string valueStr 渠道ID
    Event_Ads_Interstitial_Show,            //插屏广告展示 string valueStr 渠道ID
    Event_Ads_Interstitial_Click,           //插屏广告点击 string valueStr 渠道ID
    Event_Ads_Interstitial_LoadFail,        //插屏广告请求失败 string valueStr 渠道ID

    Event_Ads_RewardedVideo_Request,        //激励视频广告请求 string valueStr 渠道ID
    Event_Ads_RewardedVideo_Show,           //激励视频广告展示 string valueStr 渠道ID
    Event_Ads_RewardedVideo_Click,          //激励视频广告点击 string valueStr 渠道ID
    Event_Ads_RewardedVideo_LoadFail,       //激励视频广告请求失败 string valueStr 渠道ID
    Event_Ads_RewardedVideo_VideoReward,    //激励视频广告完成奖励 string valueStr 渠道ID
    Event_Ads_RewardedVideo_ShowFail,       //激励视频广告播放失败 string valueStr 渠道ID
    
    Event_Item_Use,                         //物品使用 string valueStr 物品ID
    
    Statistic_AdsShow,                      //统计：某些广告展示伴有虚拟货币掉落 string valuestr 渠道ID
    Statistic_LevelPlay,                    //统计：游玩用时
    Statistic_UserInfo                      //统计：用户个人信息
}

public enum ConnectionType
{
    Connection,
    ModifyNode
}

internal delegate void CreateUnitDelegate(VSPlayerUnitInfo info, int way);

public enum DamageType
{
    /// <summary>
    /// AntiLight through AntiOther (0–4) share their numeric values with Light through Other in
    /// DefenceType. AntiLMH, AntiLMHS and Normal (5–7) have no counterpart there.
    /// </summary>
    AntiLight, AntiMiddle, AntiHeavy, AntiSuper, AntiOther, AntiLMH, AntiLMHS, Normal
}

public enum DefenceType
{
    Light, Middle, Heavy, Super, Other
}

public enum DodagResult
{
    Succ, Already, NoResultNow
}

public enum ExtendSubType
{
    Structure, Decorate, Command, Thruster
}

public enum ExtendType
{
    Up, Side, Front, Back
}

public enum FireMode
{
    Hold,
    Once,
    OnceRightNow,
    Release
}

public enum FirePointEffectType { PlayLoop, PlayOnceOnFire }

public enum FirePointMode
{
    OneByOne, Together,
    SalvoRandom,
    SalvoUniform,
    SalvoUniformDisorder
}

public enum GameState
{
    BattleVS,
    Shop,
    Lab,
    Sector,
    BattleWin,
    LevelMenu,
    UnitEditor,
    WorldMap,
    FleetPrepare,
    MainMenu,
    Endless
}

public enum GenericType
{
    Unit,
    BaseSkill,
    Turret,
    Base
}

/// <summary>
/// As a struct, ItemData is copied on assignment. In a default instance, specialName is null and
/// the numeric fields are 0.
/// </summary>
public struct ItemData
{
    public ItemType type;
    public int value;

    //装备
    public PartType partType;
    public int quality;
    public bool special;        //特价
    public string specialName;
    public float qualityProbAdd;
}

public enum ItemType
{
    Part, Money, Bill
}

public enum LangDictName
{
    /// <summary>
    /// __LangDictCount comes last, so its value, 4, equals the number of dictionaries declared
    /// before it.
    /// </summary>
    Common, UI, Core, Scene, __LangDictCount
}

public enum MissileType
{
    Normal,
    Guide,
    Trace,
    GuideAuto,
}

public enum ModuleType
{
    Contron, Engine, Other
}

public enum MoveMode
{
    Forward,
    Brake, Backward,
    None
}

public enum MoveType
{
    Heavy,
    Middle,
    Light,
    Mini,
    Fixed,
    Special,
    Boss,
}

/// <summary>
/// The delegate receives the computed path and the current position and returns the points to move
/// toward next.
/// </summary>
public delegate Vector3[] GetNextTargetDelegate(Pathfinding.Path p, Vector3 currentPosition);

public delegate void OnGraphDelegate(Pathfinding.NavGraph graph);
// Delegate specifying an action to perform on a single node
public delegate void NodeDelegate(Pathfinding.GraphNode node);


public enum GraphDebugMode
{
    Areas,
    G,
    H,
    F,
    Penalty,
    Connections,
    Tags
}

public enum GraphUpdateThreading
{
    UnityThread,

    SeparateThread,

    SeparateAndUnityInit
}


public enum Heuristic
{
    Manhattan,
    DiagonalManhattan,
    Euclidean,
    None
}
