/*
 * Holds player state in a singleton that is created on first use. Three integer settings live in a
 * dictionary and are mirrored to PlayerPrefs, alongside the latest parsed payload for each kind of
 * host message. Each OnReceive handler parses its JSON, stores the result and raises a global
 * event or calls LevelManager, often passing one field. Several handlers also claim a guide type,
 * but only while none is set and no reconnection is in progress. Settings change in memory through
 * the properties and reach PlayerPrefs only through OnGameEnd, OnShowAreaGuide or
 * ClearPlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class User
{
    private static User m_Instance;
    private const string s_maxLevel = "MaxLevel";
    private const string s_allCore = "AllCore";
   
    /// <summary>
    /// In-memory copies of the saved settings, keyed by the same strings PlayerPrefs uses. Init
    /// fills it, and values are written back only on explicit calls.
    /// </summary>
    private Dictionary<string, int> m_Data = new Dictionary<string, int>();

    private const string s_showAreaGuide = "ShowAreaGuide";

    private bool m_IsReceivedData;
    private int m_ColorNum;

    private GameStatusData m_GameStatusData;
    private CashRedPacketData m_CashRedPacketData;
    private RefreshCoinData m_RefreshCoinData;
    private NewUserWelfarData m_NewUserWelfarData;
    private ShowCashRedPacketPropData m_ShowCashRedPacketPropData;
    private ShowCoinPropData m_ShowCoinPropData;
    private CollectAnimData m_CollectAnimData;
    /// <summary>
    /// Created up front, so LoadNextLevelData is non-null before its first message. The other
    /// payload fields stay null until their message arrives.
    /// </summary>
    private LoadNextLevelData m_LoadNextLevelData = new LoadNextLevelData();
    private RedPacketRainData m_RedPacketRainData;
    private BonusDogsEntranceData m_bonusDogsEntranceData;
    private BounsDogsCollectAniData m_bonusDogsCollectAniData;
    private RefreshTaskCountData m_RefreshTaskCountData;
    private ShowHandGuideData m_ShowHandGuideData;
    private BubbleValueData m_bubbleValueData;
    private LuckyBagData m_luckyBagData;

    public static User Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new User();
            }
            return m_Instance;
        }
    }

    public User()
    {
        // The constructor assigns itself here, so a direct new User() replaces the shared
        // instance.
        m_Instance = this;
        m_IsReceivedData = false;

        //在没有收到后台颜色种类值前默认为4
        m_ColorNum = 4;

        TopOffset = AndroidManager.GetTopOffsetValue();

        Init();
    }

    /// <summary>
    /// Must run once per instance: a second call throws ArgumentException, because Dictionary.Add
    /// rejects keys that are already present.
    /// </summary>
    public void Init()
    {
        Register(s_maxLevel, 1, ENPlayerPrefs.enInt);
        Register(s_allCore, 0, ENPlayerPrefs.enInt);
        Register(s_showAreaGuide, 0, ENPlayerPrefs.enInt);
    }

    private void Register(string key, System.Object defaultv, ENPlayerPrefs enType)
    {
        if (ENPlayerPrefs.enInt == enType)
        {
            // Reads the saved value, or the default if none is saved, then writes it back so the
            // key exists in storage and caches it. On a first run MaxLevel has no saved value, so
            // 1 is stored. Only enInt is handled; any other type registers nothing.
            int v = PlayerPrefs.GetInt(key, (int)defaultv);
            PlayerPrefs.SetInt(key, v);
            PlayerPrefs.Save();
            m_Data.Add(key, v);
        }
    }

    /// <summary>
    /// Save runs for every type, but only enInt values are written.
    /// </summary>
    private void UpdatePlayerPrefs(string key, System.Object v, ENPlayerPrefs enType)
    {
        if (ENPlayerPrefs.enInt == enType)
        {
            PlayerPrefs.SetInt(key, (int)v);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Copies the current in-memory value, so set ShowAreaGuide before calling this.
    /// </summary>
    public void OnShowAreaGuide()
    {
        UpdatePlayerPrefs(s_showAreaGuide, ShowAreaGuide, ENPlayerPrefs.enInt);
    }

    /// <summary>
    /// Persists level and score; the area-guide flag is saved separately.
    /// </summary>
    public void OnGameEnd()
    {
        UpdatePlayerPrefs(s_maxLevel, MaxLevel, ENPlayerPrefs.enInt);
        UpdatePlayerPrefs(s_allCore, AllCore, ENPlayerPrefs.enInt);
    }

    /// <summary>
    /// Read once from AndroidManager in the constructor.
    /// </summary>
    public int TopOffset { get; set; }

    /// <summary>
    /// Init registers this key, so the 0 fallback and the Add branch apply only if it was never
    /// registered. Changes stay in memory until OnGameEnd or ClearPlayerPrefs.
    /// </summary>
    public int MaxLevel
    {
        get
        {
            if (m_Data.TryGetValue(s_maxLevel, out int v))
            {
                return v;
            }
            else
            {
                return 0;
            }
        }
        set
        {
            if (m_Data.TryGetValue(s_maxLevel, out int v))
            {
                m_Data[s_maxLevel] = value;
            }
            else
            {
                m_Data.Add(s_maxLevel, value);
            }
        }
    }

    /// <summary>
    /// Same pattern as MaxLevel.
    /// </summary>
    public int AllCore
    {
        get
        {
            if (m_Data.TryGetValue(s_allCore, out int v))
            {
                return v;
            }
            else
            {
                return 0;
            }
        }
        set
        {
            if (m_Data.TryGetValue(s_allCore, out int v))
            {
                m_Data[s_allCore] = value;
            }
            else
            {
                m_Data.Add(s_allCore, value);
            }
        }
    }

    public int ShowAreaGuide
    {
        get
        {
            if (m_Data.TryGetValue(s_showAreaGuide, out int v))
            {
                return v;
            }
            else
            {
                return 0;
            }
        }
        set
        {
            if (m_Data.TryGetValue(s_showAreaGuide, out int v))
            {
                m_Data[s_showAreaGuide] = value;
            }
            else
            {
                m_Data.Add(s_showAreaGuide, value);
            }
        }
    }

    public void ClearPlayerPrefs()
    {
        // Resets memory first and then writes the same values out, so memory and storage agree on
        // level 1, score 0 and guide 0.
        MaxLevel = 1;
        AllCore = 0;
        ShowAreaGuide = 0;

        UpdatePlayerPrefs(s_maxLevel, MaxLevel, ENPlayerPrefs.enInt);
        UpdatePlayerPrefs(s_allCore, AllCore, ENPlayerPrefs.enInt);
        UpdatePlayerPrefs(s_showAreaGuide, ShowAreaGuide, ENPlayerPrefs.enInt);
    }

    private ENGuideType m_GuideType = ENGuideType.enNone;
    public ENGuideType GuideType
    {
        get { return m_GuideType; }
        set
        {
            // Any guide other than enNone restarts the touch countdown. The handlers below assign
            // m_GuideType directly, so they skip this restart.
            if (value != ENGuideType.enNone)
            {
                TiledMapTouchHelper.Instance.ResetTimeCountDown();
            }
            m_GuideType = value;
        }
    }

    public bool IsReceivedData
    {
        get { return m_IsReceivedData; }
    }

    public GameStatusData GameStatusData
    {
        get { return m_GameStatusData; }
    }

    public int ColorNum
    {
        get { return m_ColorNum; }
    }

    public void OnReceiveGameStatusEvent(string jsonData)
    {
        m_GameStatusData = JsonConvertHelper.Convert<GameStatusData>(jsonData);
        // The server's color count replaces the default of 4.
        m_ColorNum = m_GameStatusData.color_count_type;

        // Set before the notify, so listeners see IsReceivedData as true.
        m_IsReceivedData = true;

        //检测该动画类型
        if (m_GuideType == ENGuideType.enNone && !FSManager.Instance.IsReconnection)
        {
            // The cash guide takes precedence when both flags are set.
            if (m_GameStatusData.cash_page_guide_needed)
            {
                m_GuideType = ENGuideType.enGetMoney;
            }
            else if (m_GameStatusData.is_guide_level)
            {
                m_GuideType = ENGuideType.enLevel;
            } 
        }

        EventDispatcher.Notify(GlobalEventsName.Events_Receive_GameStatus);
    }

    public CashRedPacketData CashRedPacketData
    {
        get { return m_CashRedPacketData; }
    }

    public void OnReceiveCashRedPacketEvent(string jsonData)
    {
        m_CashRedPacketData = JsonConvertHelper.Convert<CashRedPacketData>(jsonData);

        EventDispatcher.Notify(GlobalEventsName.Events_Receive_CashRedPacket);
    }

    public RefreshCoinData RefreshCoinData
    {
        get { return m_RefreshCoinData; }
    }

    public void OnReceiveRefreshCoinEvent(string jsonData)
    {
        m_RefreshCoinData = JsonConvertHelper.Convert<RefreshCoinData>(jsonData);
        
        // coin_value is passed as the event argument.
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_RefreshCoinValue, m_RefreshCoinData.coin_value);
    }

    public NewUserWelfarData NewUserWelfarData
    {
        get { return m_NewUserWelfarData; }
    }

    public void OnReceiveNewUserWelfarEvent(string jsonData)
    {
        m_NewUserWelfarData = JsonConvertHelper.Convert<NewUserWelfarData>(jsonData);

        EventDispatcher.Notify(GlobalEventsName.Events_Receive_NewUserWelfare);
    }

    public void OnReceiveShowCashRedPacketPropEvent(string jsonData)
    {
        m_ShowCashRedPacketPropData = JsonConvertHelper.Convert<ShowCashRedPacketPropData>(jsonData);

        bool bRedPacket = false;
        // Claims the red packet guide only if no guide is active and no reconnection is in
        // progress. LevelManager is called either way and is told whether the guide was claimed.
        if (m_ShowCashRedPacketPropData.is_need_guide && m_GuideType == ENGuideType.enNone && !FSManager.Instance.IsReconnection)
        {
            bRedPacket = true;
            m_GuideType = ENGuideType.enRedPacket;
        }
        LevelManager.Instance.OnCheckCreateRedBacket(bRedPacket);
    }

    public void OnReceiveShowCoinPropEvent(string jsonData)
    {
        m_ShowCoinPropData = JsonConvertHelper.Convert<ShowCoinPropData>(jsonData);

        bool bCoin = false;
        // Same rule as the red packet handler, claiming enCoin.
        if (m_ShowCoinPropData.is_need_guide && m_GuideType == ENGuideType.enNone && !FSManager.Instance.IsReconnection)
        {
            bCoin = true;
            m_GuideType = ENGuideType.enCoin;
        }
        LevelManager.Instance.OnCheckCreateCoin(bCoin);
    }

    public void OnReceiveCollectAnimDataEvent(string jsonData)
    {
        m_CollectAnimData = JsonConvertHelper.Convert<CollectAnimData>(jsonData);

        LevelManager.Instance.OnReceiveCollectAnim((ENCollectType)m_CollectAnimData.type, m_CollectAnimData.totalCoin);
    }

    public LoadNextLevelData LoadNextLevelData
    {
        get { return m_LoadNextLevelData; }
    }

    public void OnReceiveLoadNextLevelDataEvent(string jsonData)
    {
        m_LoadNextLevelData = JsonConvertHelper.Convert<LoadNextLevelData>(jsonData);
        // Overwrites the color count taken from the game-status message.
        m_ColorNum = m_LoadNextLevelData.color_count_type;
        if (m_LoadNextLevelData.is_need_withdraw_guide && m_GuideType == ENGuideType.enNone && !FSManager.Instance.IsReconnection)
        {
            m_GuideType = ENGuideType.enGetMoney;
        }
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnLoadNextLevel);
    }

    public void OnReceiveRedPacketRainDataEvent(string jsonData)
    {
        m_RedPacketRainData = JsonConvertHelper.Convert<RedPacketRainData>(jsonData);
        // The parsed object is kept in a field that has no getter; only count_down_sec reaches
        // listeners.
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnRedPacketRain, m_RedPacketRainData.count_down_sec);
    }

    public void OnReceiveBonusDogsEntranceDataEvent(string jsonData)
    {
        m_bonusDogsEntranceData = JsonConvertHelper.Convert<BonusDogsEntranceData>(jsonData);
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnBonusDogsEntrance, m_bonusDogsEntranceData.today_bonus_value);
    }

    public void OnReceiveBonusDogsCollectAniDataEvent(string jsonData)
    {
        m_bonusDogsCollectAniData = JsonConvertHelper.Convert<BounsDogsCollectAniData>(jsonData);
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnBonusDogsCollectAni, m_bonusDogsCollectAniData.bonus_dog_progress);
    }

    public void OnReceiveRefreshTaskCountDataEvent(string jsonData)
    {
        m_RefreshTaskCountData = JsonConvertHelper.Convert<RefreshTaskCountData>(jsonData);
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnRefreshTaskCount, m_RefreshTaskCountData.task_count);
    }

    public void OnShowHandGuideDataEvent(string jsonData)
    {
        m_ShowHandGuideData = JsonConvertHelper.Convert<ShowHandGuideData>(jsonData);
        if (m_GuideType == ENGuideType.enNone && !FSManager.Instance.IsReconnection)
        {
            // The guide type is offset from enZero by show_type; for example, show_type 2 gives
            // the value two past enZero. Unlike the other handlers, the notify fires only when the
            // guide was claimed.
            m_GuideType = ENGuideType.enZero + m_ShowHandGuideData.show_type;
            EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnShowHandGuide);
        }
        
    }

    public BubbleValueData BubbleValueData
    {
        get { return m_bubbleValueData;}
    }

    public void OnReceiveAddBubbleEvent(string jsonData)
    {
        m_bubbleValueData = JsonConvertHelper.Convert<BubbleValueData>(jsonData);
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnAddBubbleEvent, m_bubbleValueData.value);
    }

    public LuckyBagData LuckyBagData
    {
        get { return m_luckyBagData;}
    }

    public void OnRefreshUpgradeLuckyBagEvent(string jsonData)
    {
        m_luckyBagData = JsonConvertHelper.Convert<LuckyBagData>(jsonData);
        // Four fields go out as one object array, in this order: isShow, isShowProgress,
        // currentLevel, targetLevel.
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnLuckyBagEvent, new object[]{m_luckyBagData.isShow,m_luckyBagData.isShowProgress,m_luckyBagData.currentLevel,m_luckyBagData.targetLevel});
    }
}
