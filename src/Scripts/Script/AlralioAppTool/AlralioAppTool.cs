/*
 * Static facade over a set of ad networks, analytics services, an in-app purchase service, a share
 * service and system utilities. Each is created once from the shared cfg through AlralioChlFactory
 * and kept in a static field. AnalyticsInit has to run first, because ad, level, item and purchase
 * events are all forwarded to every service in _analyticsList. AutoAdsInit builds the ad list and
 * sets every weight to 1, after which AutoAdsApplyFromAppConfig can overwrite the weights from app
 * config. A show request picks a network either by rotating from the last shown index or by a
 * weighted random draw, shows on it, and prepares its next ad. FreeAll releases the services and
 * nulls their fields so the init methods rebuild them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlralioAppTool
{
	public AlralioAppTool ()
	{
	}

	//===================================================================================
	//广告加权配置
	static private float[] adsInterstitialWeight = null;
	/// <summary>
	/// Rewarded video weights, with the interstitial weights in the array above, indexed like
	/// _adsList. A weight of 0 or less disables that network for that ad type. Both arrays stay
	/// null until AutoAdsInit allocates them.
	/// </summary>
	static private float[] adsRewardedVideoWeight = null;
	/// <summary>
	/// True selects the weighted random pick and false the rotating loop in AutoAdsShowInterstitial
	/// and AutoAdsShowVideo.
	/// </summary>
	static private bool adsWeightRandom = false;
	//静态发布参数
	public static AlralioChlCfg cfg = new AlralioChlCfg ();

	/// <summary>
	/// 自动从AppConfig读取广告加权参数
	/// </summary>
	/// <param name="paramNameInterstitialWeight">Param name interstitial weight.</param>
	/// <param name="paramNameRewardedVideoWeight">Param name rewarded video weight.</param>
	/// <param name="paramNameWeightRandom">Param name weight random.</param>
	static public void AutoAdsApplyFromAppConfig(string paramNameInterstitialWeight = "AdsInterstitialWeight",
		string paramNameRewardedVideoWeight = "AdsRewardedVideoWeight",
		string paramNameWeightRandom = "AdsWeightRandom") {

		//Interstitial
		string aiw = cfg.GetAppConfig (paramNameInterstitialWeight, string.Empty);
		// Only a non-empty setting overrides weights, so unset config keeps the values from
		// AutoAdsInit. Example: "2, 0,1" splits into "2", " 0" and "1", which are trimmed and
		// parsed with invariant culture to [2,0,1], so the second network gets no interstitials.
		if (aiw != string.Empty) {
			string [] vaiw = aiw.Split (new char [] { ',' });
			for (int i = 0; i < vaiw.Length; i++) {
				string s = vaiw [i].Trim ();
				try {
					// A value that fails to parse, an index past the number of networks, or an
					// array not yet allocated by AutoAdsInit throws here. The catch swallows it
					// and leaves that weight unchanged, so this method must run after AutoAdsInit
					// to have any effect.
					float f = float.Parse (s, System.Globalization.CultureInfo.InvariantCulture);
					adsInterstitialWeight [i] = f;
				} catch (Exception ) {
				}
			}
		}

		//RewardedVideo
		string arvw = cfg.GetAppConfig (paramNameRewardedVideoWeight, string.Empty);
		if (arvw != string.Empty) {
			string[] varvw = arvw.Split (new char[] { ',' });
			for (int i = 0; i < varvw.Length; i++) {
				string s = varvw [i].Trim ();
				try {
					float f = float.Parse (s, System.Globalization.CultureInfo.InvariantCulture);
					// Same parsing as for interstitials. A list shorter than the network count
					// leaves the remaining weights at their current values.
					adsRewardedVideoWeight [i] = f;
				} catch (Exception) {

				}
			}
		}

		// A missing setting reads as false, which keeps the loop selection.
		adsWeightRandom = cfg.GetAppConfigBool (paramNameWeightRandom, false);
	}
	//===================================================================================
	//广告Ads

	/// <summary>
	/// 禁用广告设置
	/// </summary>
	static public string defaultNoAdsPrefName = "NoAds";

	/// <summary>
	/// 广告回调
	/// 广告播放完后触发的回调
	/// </summary>
	private static System.Collections.Generic.List<IAlralioAds> _adsList;
	/// <summary>
	/// Receives the reward type and amount when any ad network reports a video reward.
	/// </summary>
	private static AdsCallback_VideoReward _videoRewardCallback;
    private static AdsCallback_LoadFail _interstitalLoadFail;
    private static AdsCallback_LoadFail _bannerLoadFail;
    private static AdsCallback_LoadFail _rewardedVideoLoadFail;

    /// <summary>
    /// 自动集成广告
    /// </summary>
    /// <param name="videoRewardCallback"></param>
    /// <param name="bannerLoadFail"></param>
    /// <param name="interstitalLoadFail"></param>
    /// <param name="rewardedVideoLoadFail"></param>
    static public void AutoAdsInit(AdsCallback_VideoReward videoRewardCallback = null,
        AdsCallback_LoadFail interstitalLoadFail = null,
        AdsCallback_LoadFail bannerLoadFail = null,
        AdsCallback_LoadFail rewardedVideoLoadFail = null
        ) {
        // The handlers below read these static fields when an event fires, so a later AutoAdsInit
        // call swaps the callbacks without registering new handlers.
        _interstitalLoadFail = interstitalLoadFail;
        _bannerLoadFail = bannerLoadFail;
        _rewardedVideoLoadFail = rewardedVideoLoadFail;
        _videoRewardCallback = videoRewardCallback;
		// The handler set, the ad list and the weights are built only on the first call; later
		// calls only replace the callbacks.
		if (_adsList == null) {
            //====================================回调处理================================
            AlralioAdsCallbackInfo info = new AlralioAdsCallbackInfo();
            // Each handler receives the network name and the index the network was given in Init.
            // These are logged as the event's string and int values.
            info.onBannerClick += (string adsName, int index) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_Banner_Click, index, adsName);
            };
            info.onBannerLoadFail += (string adsName, int index, string errorMsg) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_Banner_LoadFail, index, adsName);
                if (_bannerLoadFail != null)
                {
                    _bannerLoadFail.Invoke(errorMsg);
                }
            };
            info.onBannerShow += (string adsName, int index) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_Banner_Show, index, adsName);
            };
            info.onInterstitialClick += (string adsName, int index) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_Interstitial_Click, index, adsName);
            };
            info.onInterstitialLoadFail += (string adsName, int index, string errorMsg) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_Interstitial_LoadFail, index, adsName);
                if (_interstitalLoadFail != null)
                {
                    _interstitalLoadFail.Invoke(errorMsg);
                }
            };
            info.onInterstitialShow += (string adsName, int index) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_Interstitial_Show, index, adsName);
            };
            info.onRewardedViedoClick += (string adsName, int index) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_RewardedVideo_Click, index, adsName);
            };
            info.onRewardedVideoLoadFail += (string adsName, int index, string errorMsg) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_RewardedVideo_LoadFail, index, adsName);
                if (_rewardedVideoLoadFail != null)
                {
                    _rewardedVideoLoadFail.Invoke(errorMsg);
                }
            };
            info.onRewardedVideoShow += (string adsName, int index) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_RewardedVideo_Show, index, adsName);
            };
            // The game's reward callback runs before the reward is logged.
            info.onVideoReward += (string adsName, int index, string type, int amount) => {
                if (_videoRewardCallback != null)
                {
                    _videoRewardCallback.Invoke(type, amount);
                }
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_RewardedVideo_VideoReward, index, adsName);
            };
            // Show failures are only logged, because no caller callback is kept for them.
            info.onRewardedViedoPlayFail += (string adsName, int index, string errorMsg) => {
                AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_RewardedVideo_ShowFail, index, adsName);
            };

            //=====================================================初始化==================
            _adsList = AlralioChlFactory.CreateAdsList(cfg);
			// The weight arrays are sized to the network list and reset to 1 here, so any weights
			// applied from config before this call are lost.
			adsInterstitialWeight = new float[_adsList.Count];
			adsRewardedVideoWeight = new float[_adsList.Count];
			//默认加权全1
			for (int i = 0; i < _adsList.Count; ++i) {
				adsInterstitialWeight [i] = adsRewardedVideoWeight [i] = 1;
			}
            for (int i = 0;i< _adsList.Count;i++)
            {
                // Position i becomes the index that the network reports back in the handlers
                // above, and the index used in both weight arrays.
                _adsList[i].Init(cfg, i, info);
            }
        }
    }

    /// <summary>
    /// Before AutoAdsInit allocates the arrays, every network counts as enabled. After that, only a
    /// weight above 0 enables it.
    /// </summary>
    private static bool _IsInterstitialEnable(int i) {
		if (adsInterstitialWeight == null) {
			return true;
		}
		return adsInterstitialWeight [i] > 0;
	}

	private static bool _IsRewardedVideoEnable(int i) {
		if (adsRewardedVideoWeight == null) {
			return true;
		}
		return adsRewardedVideoWeight [i] > 0;
	}

	/// <summary>
	/// Before allocation every network weighs 1. The random pickers only ask for the weights of
	/// enabled networks, so the weights they use are above 0.
	/// </summary>
	private static float _GetInterstitialWeight(int i) {
		if (adsInterstitialWeight == null) {
			return 1;
		}
		return adsInterstitialWeight [i];
	}

	private static float _GetRewardedVideoWeight(int i) {
		if (adsRewardedVideoWeight == null) {
			return 1;
		}
		return adsRewardedVideoWeight [i];
	}

	/// <summary>
	/// 自动设置播放广告的方式（加权）
    /// ------------------
    /// 全准备插屏视频(播放完会偿试准备下一个，不同播放一个插屏前需要调用一次)
    /// ------------------
    /// </summary>
    static public void AutoAdsPrepareInterstitial() {
		// Requests a load on every enabled network, whether or not it is already ready. _adsList
		// must exist, so AutoAdsInit has to run first.
		for (int i = 0; i < _adsList.Count; ++i) {
			if (_IsInterstitialEnable(i)) {
				_adsList [i].PrepareInterstitial ();
			}
		}
		//改版：无论此方法调用多少次，只影响广告载入状态
	}

	/// <summary>
	/// 自动设置播放广告的方式（加权）
	/// ------------------
	/// 全准备激励视频(播放完会偿试准备下一个，不同播放一个插屏前需要调用一次)
	/// ------------------
	/// </summary>
	static public void AutoAdsPrepareRewardedVideo()
	{
		for (int i = 0; i < _adsList.Count; ++i) {
			if (_IsRewardedVideoEnable(i)) {
				_adsList [i].PrepareRewardedVideo ();
			}
		}
		//改版：无论此方法调用多少次，只影响广告载入状态
	}

	/// <summary>
	/// 插屏是否准备就绪
	/// </summary>
	/// <returns><c>true</c>, if interstitial ready was ised, <c>false</c> otherwise.</returns>
	static public bool AutoAdsIsInterstitialReady() {
		// Returns true at the first enabled network with a loaded interstitial; disabled networks
		// never count.
		for (int i = 0; i < _adsList.Count; ++i) {
			if (_IsInterstitialEnable (i)) {
				if (_adsList [i].IsInterstitialReady ()) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 激励视频完成就绪
	/// </summary>
	/// <returns><c>true</c>, if video ready was ised, <c>false</c> otherwise.</returns>
	static public bool AutoAdsIsRewardedViedoReady() {
		for (int i = 0; i < _adsList.Count; ++i) {
			if (_IsRewardedVideoEnable (i)) {
				if (_adsList [i].IsRewardedVideoReady ()) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 播放插屏广告
	/// </summary>
	static public void AutoAdsShowInterstitial() {
		// The request is logged before a network is chosen, even when no ad is ready.
		AnalyticsEvent(AlralioAnalyticsServerInterface.Event_Ads_Interstitial_Request);

		if (adsWeightRandom) {
			_AutoAdsShowInterstitial_WeightRandom ();
		} else {
			_AutoAdsShowInterstitial_Loop ();
		}
	}

	/// <summary>
	/// 播放视频
	/// </summary>
	static public void AutoAdsShowVideo() {
		AnalyticsEvent (AlralioAnalyticsServerInterface.Event_Ads_RewardedVideo_Request);
		if (adsWeightRandom) {
			_AutoAdsShowVedio_WeightRandom ();
		} else {
			_AutoAdsShowVideo_Loop ();
		}
	}

	/// <summary>
	/// 播放插屏广告,策略：运算准备好的队中顺序搜准备好的，几率为加权，如果都未准备好，播放等权随机，然后继续准备一个
	/// </summary>
	static private void _AutoAdsShowInterstitial_WeightRandom() {

		// readyList marks each network as 1 (enabled and ready), 0 (enabled, not ready) or -1
		// (disabled). Ready and unready enabled networks go into separate pools with their
		// weights.
		int[] readyList = new int[_adsList.Count];
		AlralioWeightEvent<int> readyEvent = new AlralioWeightEvent<int>();
		AlralioWeightEvent<int> unReadyEvent = new AlralioWeightEvent<int>();
		string debugStr = string.Empty;
		int readyCount = 0;
		for (int i = 0; i < _adsList.Count; ++i) {
			if (_IsInterstitialEnable (i)) {
				if (_adsList [i].IsInterstitialReady ()) {
					readyList [i] = 1;
					readyEvent.AddEvent (i, _GetInterstitialWeight (i));
				} else {
					readyList [i] = 0;
					unReadyEvent.AddEvent (i, _GetInterstitialWeight (i));
				}

			} else {
				readyList [i] = -1;
			}
			if (readyList [i] == 1) {
				++readyCount;
			}
			debugStr += _adsList [i].GetAdsName () + "=" + readyList [i] + "," + _GetInterstitialWeight (i) + "\n";
		}
		// With nothing ready, a network is drawn from the unready pool and Show is still called on
		// it. In both branches the shown network is prepared again right away, so its next ad
		// starts loading.
		if (readyCount == 0) {
			int ii = unReadyEvent.Get ();
			_adsList [ii].ShowInterstitial ();
			_adsList [ii].PrepareInterstitial ();
			debugStr += _adsList [ii].GetAdsName () + " Interstitial Show (WR-0)";
		} else {
			int ii = readyEvent.Get ();
			_adsList [ii].ShowInterstitial ();
			_adsList [ii].PrepareInterstitial ();
			debugStr += _adsList [ii].GetAdsName () + " Interstitial Show (RW-1)";
		}
		// The log lists each network's name, state and weight, then the chosen network and the
		// branch that picked it.
		Debug.Log (debugStr);
	}

	/// <summary>
	/// Index of the last network chosen for an interstitial. Starting at -1 makes the first search
	/// begin at index 0.
	/// </summary>
	static int __lastInterstitialShow = -1;
	/// <summary>
	/// 播放插屏广告,策略：从上一次的下标开始顺序，准备好的就播
	/// </summary>
	static private void _AutoAdsShowInterstitial_Loop() {
		int[] readyList = new int[_adsList.Count];
		string debugStr = string.Empty;
		int readyCount = 0;
		for (int i = 0; i < _adsList.Count; ++i) {
			if (_IsInterstitialEnable (i)) {
				if (_adsList [i].IsInterstitialReady ()) {
					readyList [i] = 1;
				} else {
					readyList [i] = 0;
				}

			} else {
				readyList [i] = -1;
			}
			if (readyList [i] == 1) {
				++readyCount;
			}
			debugStr += _adsList [i].GetAdsName () + "=" + readyList [i] + "\n";
		}
		// With nothing ready, the search only skips disabled networks. The next enabled network in
		// rotation is shown even though no ad is loaded on it.
		if (readyCount == 0) {
			// step bounds the while loop to a little over one full pass, so the loop ends even if
			// no entry matches.
			int step = _adsList.Count + 1;
			int ii = (__lastInterstitialShow + 1) % _adsList.Count;
			while (readyList [ii] < 0) {
				ii = (ii + 1) % _adsList.Count;
				if (step < 0) {
					break;
				}
				--step;
			}
			_adsList [ii].ShowInterstitial ();
			_adsList [ii].PrepareInterstitial ();
			debugStr += _adsList [ii].GetAdsName () + " Interstitial Show (Loop-0)";
			__lastInterstitialShow = ii;
		} else {
			int step = _adsList.Count + 1;
			// Example with three networks, last shown 1 and readyList [1,0,1]: the search starts
			// at 2, which is ready, so network 2 is shown and remembered, and the next call starts
			// at 0.
			int ii = (__lastInterstitialShow + 1) % _adsList.Count;
			while (readyList [ii] != 1) {
				ii = (ii + 1) % _adsList.Count;
				if (step < 0) {
					break;
				}
				--step;
			}
			_adsList [ii].ShowInterstitial ();
			_adsList [ii].PrepareInterstitial ();
			debugStr += _adsList [ii].GetAdsName () + " Interstitial Show (Loop-1)";
			__lastInterstitialShow = ii;
		}
		Debug.Log (debugStr);
	}

	/// <summary>
	/// Rotation position for rewarded video, kept apart from the interstitial position so the two
	/// ad types rotate independently.
	/// </summary>
	static int __lastVideoShow = -1;
	/// <summary>
	/// Rewarded video counterpart of _AutoAdsShowInterstitial_Loop, using the rewarded video
	/// weights and ready checks.
	/// </summary>
	static private void _AutoAdsShowVideo_Loop() {
		int[] readyList = new int[_adsList.Count];
		string debugStr = string.Empty;
		int readyCount = 0;
		for (int i = 0; i < _adsList.Count; ++i) {
			if (_IsRewardedVideoEnable (i)) {
				if (_adsList [i].IsRewardedVideoReady ()) {
					readyList [i] = 1;
				} else {
					readyList [i] = 0;
				}

			} else {
				readyList [i] = -1;
			}
			if (readyList [i] == 1) {
				++readyCount;
			}
			debugStr += _adsList [i].GetAdsName () + "=" + readyList [i] + "\n";
		}
		if (readyCount == 0) {
			int step = _adsList.Count + 1;
			int ii = (__lastVideoShow + 1) % _adsList.Count;
			while (readyList [ii] < 0) {
				ii = (ii + 1) % _adsList.Count;
				if (step < 0) {
					break;
				}
				--step;
			}
			_adsList [ii].ShowRewardedVideo ();
			_adsList [ii].PrepareRewardedVideo ();
			debugStr += _adsList [ii].GetAdsName () + " RewardedVideo Show (Loop-0)";
			__lastVideoShow = ii;
		} else {
			int step = _adsList.Count + 1;
			int ii = (__lastVideoShow + 1) % _adsList.Count;
			while (readyList [ii] != 1) {
				ii = (ii + 1) % _adsList.Count;
				if (step < 0) {
					break;
				}
				--step;
			}
			_adsList [ii].ShowRewardedVideo ();
			_adsList [ii].PrepareRewardedVideo ();
			debugStr += _adsList [ii].GetAdsName () + " RewardedVideo Show (Loop-1)";
			__lastVideoShow = ii;
		}
		Debug.Log (debugStr);
	}

	/// <summary>
	/// Rewarded video counterpart of _AutoAdsShowInterstitial_WeightRandom. It does not touch
	/// __lastVideoShow, so using this mode leaves the loop rotation where it was.
	/// </summary>
	static private void _AutoAdsShowVedio_WeightRandom() {
		int[] readyList = new int[_adsList.Count];
		AlralioWeightEvent<int> readyEvent = new AlralioWeightEvent<int>();
		AlralioWeightEvent<int> unReadyEvent = new AlralioWeightEvent<int>();
		string debugStr = string.Empty;
		int readyCount = 0;
		for (int i = 0; i < _adsList.Count; ++i) {
			if (_IsRewardedVideoEnable (i)) {
				if (_adsList [i].IsRewardedVideoReady ()) {
					readyList [i] = 1;
					readyEvent.AddEvent (i, _GetRewardedVideoWeight (i));
				} else {
					readyList [i] = 0;
					unReadyEvent.AddEvent (i, _GetRewardedVideoWeight (i));
				}

			} else {
				readyList [i] = -1;
			}
			if (readyList [i] == 1) {
				++readyCount;
			}
			debugStr += _adsList [i].GetAdsName () + "=" + readyList [i] + "," + _GetRewardedVideoWeight (i) + "\n";
		}
		if (readyCount == 0) {
			int ii = unReadyEvent.Get ();
			_adsList [ii].ShowRewardedVideo ();
			_adsList [ii].PrepareRewardedVideo ();
			debugStr += _adsList [ii].GetAdsName () + " Show (WR-0)";
		} else {
			int ii = readyEvent.Get ();
			_adsList [ii].ShowRewardedVideo ();
			_adsList [ii].PrepareRewardedVideo ();
			debugStr += _adsList [ii].GetAdsName () + " Show (RW-1)";
		}
		Debug.Log (debugStr);
	}

	//===================================================================================
	//统计
	static private System.Collections.Generic.List<IAlralioAnalytics> _analyticsList;

    /// <summary>
    /// 统计初始化，流程是内部自动化的，外部不要显式调用
    /// </summary>
	static public void AnalyticsInit() {
		// The service list is created once, but Init runs on every call for each service, with its
		// list position as the index.
		if (_analyticsList == null) {
			_analyticsList = AlralioChlFactory.CreateAnalysis(cfg);
		}
		for (int i = 0; i < _analyticsList.Count; ++i) {
			_analyticsList [i].Init(cfg,i);
		}
	}

	//创建单个统计事件的执行方法
	static private void _AnalyticsEvent(AlralioAnalyticsServerInterface interfaceType, int valueInt, string valueStr, float valueFloat, Dictionary<string, string> paramsDict) {
		// Sends an already built parameter dictionary to every analytics service.
		_analyticsList.ForEach (delegate(IAlralioAnalytics a) {
			a.Event (interfaceType, valueInt, valueStr, valueFloat, paramsDict);
		});
	}

	/// <summary>
	/// 统计事件
	/// </summary>
	/// <param name="interfaceType">Interface type.</param>
	/// <param name="valueInt">Value int.</param>
	/// <param name="valueStr">Value string.</param>
	/// <param name="valueFloat">Value float.</param>
	/// <param name="p">额外参数，key1,value1,key2,value2...</param>
	static private void AnalyticsEvent(AlralioAnalyticsServerInterface interfaceType, int valueInt = 0,
		string valueStr = "", float valueFloat = 0, params string[] p) {
		// p is read as key,value pairs, and with fewer than two entries the dictionary stays
		// empty. Keys must be distinct, since Dictionary.Add rejects a repeated key. Example:
		// ("userLevel", "5") gives one entry, userLevel=5.
		Dictionary<string, string> paramsDict = new Dictionary<string, string> ();
		if (p.Length >= 2) {
			for (int i = 0; i < p.Length; i += 2) {
				paramsDict.Add (p [i], p [i + 1]);
			}
		}
		// _analyticsList must already exist, so AnalyticsInit has to run before any ad, level,
		// item or purchase event is sent.
		_analyticsList.ForEach (delegate(IAlralioAnalytics a) {
			a.Event (interfaceType, valueInt, valueStr, valueFloat, paramsDict);
		});
	}

    /// <summary>
    /// 等级开始
    /// </summary>
    /// <param name="levelName"></param>
    /// <param name="levelId"></param>
	static public void AnalyticsLevelStart(string levelName, int levelId) {
		// The level id goes in the int slot and the level name in the string slot; the overloads
		// below also pass key,value pairs.
		AnalyticsEvent (AlralioAnalyticsServerInterface.Event_LevelStart, levelId, levelName);
	}

    /// <summary>
    /// 等级完成
    /// </summary>
    /// <param name="levelName"></param>
    /// <param name="levelId"></param>
	static public void AnalyticsLevelFinish(string levelName, int levelId) {
        AnalyticsEvent (AlralioAnalyticsServerInterface.Event_LevelFinish, levelId, levelName);
	}
    static public void AnalyticsLevelFinish(string levelName, int levelId, params string[] p)
    {
        AnalyticsEvent(AlralioAnalyticsServerInterface.Event_LevelFinish, levelId, levelName, 0f, p);
    }
    static public void AnalyticsLevelFail(string levelName, int levelId) {
        AnalyticsEvent (AlralioAnalyticsServerInterface.Event_LevelFail, levelId, levelName);
	}
    static public void AnalyticsLevelFail(string levelName, int levelId, params string[] p)
    {
        AnalyticsEvent(AlralioAnalyticsServerInterface.Event_LevelFail, levelId, levelName, 0f, p);
    }

    /// <summary>
    /// 玩家信息
    /// </summary>
    /// <param name="userLevel"></param>
	static public void AnalyticsUserInfo(int userLevel) {
		// The level is sent as a string parameter under the key userLevel, with the int, string
		// and float slots left at 0, empty and 0.
		AnalyticsEvent (AlralioAnalyticsServerInterface.Statistic_UserInfo, 0, string.Empty, 0, "userLevel", userLevel.ToString());
	}

    /// <summary>
    /// 物品使用
    /// </summary>
    /// <param name="itemName"></param>
    /// <param name="count"></param>
	static public void AnalyticsItemUse(string itemName, int count = 1)
	{
		// count is sent as the int value, so AnalyticsItemUse("bomb") logs a count of 1.
		AnalyticsEvent (AlralioAnalyticsServerInterface.Event_Item_Use, count, itemName);
	}
	//===================================================================================
	//IAP内购

	static AlralioIAPInitParams alralioIAPInitParams;
	/// <summary>
	/// Caller callbacks that the handlers built in IAPInit read when a result arrives, so calling
	/// IAPInit again replaces them.
	/// </summary>
	static IAPResultDelegate _purchaseSucc;
	static IAPResultDelegate _purchaseFail;
	static IAPResultDelegate _consumeSucc;
	static IAPResultDelegate _consumeFail;
	static IAlralioIAP iap;

	[System.Obsolete("Use IAPInit instead")]
	static public void InitIAP(string[] items,string[] consumeItems,
		IAPResultDelegate onPurchaseSucc, 
		IAPResultDelegate onPurchaseFail,
		IAPResultDelegate onConsumeSucc,
		IAPResultDelegate onConsumeFail)
	{
		IAPInit (items, consumeItems, onPurchaseSucc, onPurchaseFail, onConsumeSucc, onConsumeFail);
	}

	/// <summary>
	/// IAP初始化
	/// </summary>
	/// <param name="items">购买物品的ID.</param>
	/// <param name="consumeItems">消耗型物品的ID.</param>
	/// <param name="onPurchaseSucc">购买成功回调.</param>
	/// <param name="onPurchaseFail">购买失败回调.</param>
	/// <param name="onConsumeSucc">消耗成功回调.</param>
	/// <param name="onConsumeFail">消耗失败回调.</param>
	static public void IAPInit(string[] items,string[] consumeItems,
		IAPResultDelegate onPurchaseSucc, 
		IAPResultDelegate onPurchaseFail,
		IAPResultDelegate onConsumeSucc,
		IAPResultDelegate onConsumeFail = null) {
		_purchaseSucc = onPurchaseSucc;
		_purchaseFail = onPurchaseFail;
		_consumeSucc = onConsumeSucc;
		_consumeFail = onConsumeFail;
		// The service is created only once. A later call builds fresh params with new handlers and
		// runs Init again on the same service.
		if (iap == null) {
			iap = AlralioChlFactory.CreateIAP (cfg);
		}

		alralioIAPInitParams = new AlralioIAPInitParams ();
		alralioIAPInitParams.items = items;
		alralioIAPInitParams.consumeItems = consumeItems;
		// Purchase results are logged with count 1, the product id and its price from IAPGetPrice.
		// Consume results go only to the caller.
		alralioIAPInitParams.onPurchaseSucc += delegate(string id) {
			if(_purchaseSucc != null){
				_purchaseSucc(id);
			}
			AnalyticsEvent(AlralioAnalyticsServerInterface.Event_PurchaseSuccess, 1, id, IAPGetPrice(id));
		};
		alralioIAPInitParams.onPurchaseFail += delegate(string id) {
			if(_purchaseFail != null){
				_purchaseFail(id);
			}
			AnalyticsEvent(AlralioAnalyticsServerInterface.Event_PurchaseFail, 1, id, IAPGetPrice(id));
		};
		alralioIAPInitParams.onConsumeSucc += delegate(string id) {
			if(_consumeSucc != null){
				_consumeSucc(id);
			}
		};
		alralioIAPInitParams.onConsumeFail += delegate(string id) {
			if(_consumeFail != null){
				_consumeFail(id);
			}
		};

		iap.Init (cfg, alralioIAPInitParams);
	}

    /// <summary>
    /// 产品购买
    /// </summary>
    /// <param name="id">购买物品的ID</param>
	static public void IAPPurchase(string id) {
		// iap is created by IAPInit or IAPRestore, so one of them must run before buying. The
		// request is logged after Purchase has been called.
		iap.Purchase (id);
		AnalyticsEvent (AlralioAnalyticsServerInterface.Event_PurchaseRequest, 1, id, IAPGetPrice (id));
	}

    /// <summary>
    /// 获取物品的报价
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
	static public float IAPGetPrice(string id) {
		// Returns the price the IAP service reports, as a float. This is also the float value sent
		// with every purchase event.
		return iap.GetPrice (id);
	}

    /// <summary>
    /// 恢复购买
    /// </summary>
	static public void IAPRestore() {
		// Creates the service if needed but installs no result callbacks; only IAPInit does that.
		if (iap == null) iap = AlralioChlFactory.CreateIAP (cfg);
		iap.Restore ();
	}
	//===================================================================================
	//Share分享

	static public IAlralioShare share;

    /// <summary>
    /// 分享到社交媒体初始化
    /// </summary>
    /// <param name="onShareSucc"></param>
    /// <param name="onShareFail"></param>
	static public void InitShare(ShareResultDelegate onShareSucc, ShareResultDelegate onShareFail) {
		AlralioShareInitParams p = new AlralioShareInitParams ();
		p.onShareSucc = onShareSucc;
		p.onShareFail = onShareFail;
		// The share service is created once, and each call passes new callbacks to its Init.
		if (share == null) {
			share = AlralioChlFactory.CreateShare (cfg);
		}
		share.Init (cfg, p);
	}
	//===================================================================================
	//SystemUtils系统工具
	static public void InitSystemUtils() {
		// The utilities service is created once, and Init runs on it on every call.
		if (systemUtils == null) {
			systemUtils = AlralioChlFactory.CreateSystemUtils (cfg);
		}
		systemUtils.Init (cfg);
	}
	//===================================================================================
	//统一接口
	//===================================================================================
	/// <summary>
    /// 释放资源，流程自动集成，供外部显式调用(非必要，一般在ApplicationQuit时调用)
	/// </summary>
	static public void FreeAll() {
		//Ads
		if (_adsList != null) {
			// Each ad network is freed and the list dropped. A later AutoAdsInit then builds a new
			// list and resets the weights to 1.
			_adsList.ForEach (delegate(IAlralioAds ads) {
				ads.Free ();
			});
			_adsList.Clear ();
			_adsList = null;
		}
		//IAP
		if (iap != null) {
			iap.Free ();
			iap = null;
		}
		//分析
		if (_analyticsList != null) {
			// After the analytics list is nulled, AnalyticsInit has to run again before any event
			// is sent, including events from ad and purchase handlers.
			_analyticsList.ForEach (delegate(IAlralioAnalytics analytics) {
				analytics.Free ();
			});
			_analyticsList.Clear ();
			_analyticsList = null;
		}
		//共享
		if (share != null) {
			share.Free ();
			share = null;
		}
		//系统工具
		if (systemUtils != null) {
			systemUtils.Free ();
			systemUtils = null;
		}
	}

    //通用接口
    
    /// <summary>
    /// 打开appstore
    /// </summary>
    static public void OpenAppRatePage()
	{
		// Logs the rate page address from the static cfg, then opens it.
		string appUrl = cfg.appUrl;
		Debug.Log (appUrl);
		Application.OpenURL (appUrl);
	}

	//======================================
	public static IAlralioSystemUtils systemUtils;
   
    //======================================
    //默认购买无广告检测，供项目中快速集成广告无广告的小开关

    /// <summary>
    /// 无广告检测
    /// </summary>
    /// <returns></returns>
    static public bool DefaultNoAdsCheck() {
		// Only a stored value of exactly 1 under the NoAds key counts as ads disabled; a missing
		// key reads as 0.
		return 1 == PlayerPrefs.GetInt (defaultNoAdsPrefName, 0);
	}

	/// <summary>
	/// Builds a text dump of both weight arrays and the selection mode, so AutoAdsInit must have
	/// allocated the arrays. Example with two networks at default weights: "adsInterstitialWeight={
	/// 1 1 }".
	/// </summary>
	static public string AutoAdsConfigDebug() {
		string str = string.Empty;
		str += "adsInterstitialWeight={ ";
		for (int i = 0; i < adsInterstitialWeight.Length; ++i) {
			str += adsInterstitialWeight [i].ToString () + " ";
		}
		str += "}\n";

		str += "adsRewardedVideoWeight={ ";
		for (int i = 0; i < adsRewardedVideoWeight.Length; ++i) {
			str += adsRewardedVideoWeight [i].ToString () + " ";
		}
		str += "}\n";

		str += "adsWeightRandom=" + adsWeightRandom.ToString () + "\n";
		return str;
	}
}
