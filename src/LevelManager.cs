/*
 * Runs one round of a tap-to-clear tile game as a lazily created singleton. InitLevelData resets
 * round state and sets the target score. Under the new UI it also sets the star thresholds. It
 * then loads a layout into the map. OnPrepareGame builds the map, slides the camera back to the
 * origin from OnFixedUpdate, and then enters play. During play, TryDestroy flood-fills the tapped
 * tile's same-ID group into DestroyList and DestroyCols, sorts it by column and row, and starts
 * the FSManager destroy state. Score, step count, the red packet, coin and chest carriers and the
 * fly-target positions sit in shared fields that other code reads and resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class LevelManager
{
    /// <summary>
    /// Backing field of the singleton. The constructor also assigns it, so any direct construction
    /// replaces the instance that Instance returns.
    /// </summary>
    private static LevelManager m_Instance = null;
    public static LevelManager Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new LevelManager();

            return m_Instance;
        }
    }

    public const int DES_BASE_SCORE = 5;
    public int DesEffectScore = 100;
    public int ComposeAreaCount = 8;
    public int AreaCrushRange = 3; //区域消除半径

    private const int LEVEL_LINE = 25;
    private const int LEVEL_BASE_CORE1 = 800;
    private const int LEVEL_BASE_CORE2 = 35000;

    /// <summary>
    /// Seeded once in the constructor by ResetRandom. Every random layout choice and attachment
    /// pick draws from it through RandomRange.
    /// </summary>
    private System.Random m_Random = null;
    /// <summary>
    /// Index into the chosen colour's level-data list, and -1 until InitLevelData runs.
    /// </summary>
    private int m_LevelDataIdx;
    /// <summary>
    /// Set by FlyAnima and cleared by CheckFly once the camera reaches the origin. While it is
    /// true, each OnFixedUpdate moves the camera.
    /// </summary>
    private bool m_IsFlyMap = false;
    private Vector3 m_FlyDir = Vector3.zero;
    /// <summary>
    /// Set by ReplayGame, passed to AndroidManager.OnStartGame by StartGame and cleared right
    /// after. Only the first start following a replay reports true.
    /// </summary>
    private bool m_IsRePlay = false;

    //红包奖励
    private Blocker m_RedPacketBlocker = null;
    public Blocker RedPacketBlocker
    {
        get { return m_RedPacketBlocker; }
        set { m_RedPacketBlocker = value; }
    }

    private bool m_IsShowRedPacketGuide = false;
    public bool IsShowRedPacketGuide
    {
        get { return m_IsShowRedPacketGuide; }
        set { m_IsShowRedPacketGuide = value; }
    }

    //金币
    private Blocker m_CoinBlocker = null;
    public Blocker CoinBlocker
    {
        get { return m_CoinBlocker; }
        set { m_CoinBlocker = value; }
    }

    //海星
    private Blocker m_DailyChestBlocker = null;

    public Blocker DailyChestBlocker
    {
        get { return m_DailyChestBlocker; }
        set { m_DailyChestBlocker = value; }
    }

    //关卡记录
    private int m_CurLevelCore = 0;
    public int CurLevelCore
    {
        get { return m_CurLevelCore; }
        set { m_CurLevelCore = value; }
    }
    private int m_CurLevelStep = 0;
    public int CurLevelStep
    {
        get { return m_CurLevelStep; }
    }

    private int m_CurLevelTargetCore = 0;
    public int CurLevelTargetCore
    {
        get { return m_CurLevelTargetCore; }
    }

    private bool m_CurLevelTargetSuccess = false;
    public bool CurLevelTargetSuccess
    {
        get { return m_CurLevelTargetSuccess; }
        set { m_CurLevelTargetSuccess = value; }
    }

    private ENPlayState m_PlayState;
    public ENPlayState PlayState
    {
        get { return m_PlayState; }
    }

    private TiledMap m_Map;
    public TiledMap Map
    {
        get { return m_Map; }
    }

    //地图信息
    private List<Blocker> m_DestroyList = new List<Blocker>();
    public List<Blocker> DestroyList
    {
        get { return m_DestroyList; }
        set { m_DestroyList = value; }
    }

    private List<int> m_DestroyCols = new List<int>();
    public List<int> DestroyCols
    {
        get { return m_DestroyCols; }
        set { m_DestroyCols = value; }
    }

    private List<Tiled> m_DestroyTileds = new List<Tiled>();
    public List<Tiled> DestroyTileds
    {
        get { return m_DestroyTileds; }
        set { m_DestroyTileds = value; }
    }

    //格子临时数据
    private Vector3 m_OldScoreFlyEnd;
    private Vector3 m_NewScoreFlyEnd;
    private Vector3 m_FlyCoinStart;
    private Vector3 m_FlyCoinEnd;
    private Vector3 m_FlyRedPacketEnd;
    /// <summary>
    /// Scratch list shared by the three attachment pickers. Each clears it before refilling, so its
    /// contents hold only within one call.
    /// </summary>
    private List<Blocker> m_AllBlockers = new List<Blocker>();

    /// <summary>
    /// Picks the score fly target at read time: the new-UI end point when is_new_ui is set,
    /// otherwise the old one. OnReceiveSliderRectPos fills both.
    /// </summary>
    public Vector3 FlyEnd
    {
        get { 
			if (User.Instance.GameStatusData.is_new_ui) 
				return m_NewScoreFlyEnd;
            return m_OldScoreFlyEnd;
          }
    }

    public Vector3 FlyCoinStart
    {
        get { return m_FlyCoinStart; }
    }

    public Vector3 FlyCoinEnd
    {
        get { return m_FlyCoinEnd; }
    }

    public Vector3 FlyRedPacketEnd
    {
        get { return m_FlyRedPacketEnd; }
    }

    private Tiled m_ClickTiled = null;
    public Tiled ClickTiled
    {
        get { return m_ClickTiled; }
    }

    private ENDestroyType m_DestroyType;
    public ENDestroyType DestroyType
    {
        get { return m_DestroyType; }
    }

    private ENCollectType m_AttachmentType = ENCollectType.enNone;
    public ENCollectType AttachmentType
    {
        get { return m_AttachmentType; }
        set { m_AttachmentType = value; }
    }

    private ENAreaDestroyProp m_AreaDestroyProp = ENAreaDestroyProp.enNone;
    public ENAreaDestroyProp AreaDestroyProp
    {
        get { return m_AreaDestroyProp; }
        set { m_AreaDestroyProp = value; }
    }

    private int m_DestroyEffectCount = 0;
    public int DestroyEffectCount
    {
        get { return m_DestroyEffectCount; }
        set { m_DestroyEffectCount = value; }
    }

    private List<EffectArea> m_Effects = new List<EffectArea>(16);
    public List<EffectArea> Effects
    {
        get { return m_Effects; }
        set { m_Effects = value; }
    }

    private bool m_IsShowPropTips = false;
    public bool IsShowPropTips
    {
        get { return m_IsShowPropTips; }
        set { m_IsShowPropTips = value; }
    }

    /// <summary>
    /// Holds three ascending thresholds for one, two and three stars. InitLevelData refills it only
    /// under the new UI, and GetCurrentStarLevel reads indices 0 to 2.
    /// </summary>
    private List<int> m_starScoreList = new List<int>();
    public List<int> StarScoreList     { get { return m_starScoreList; } }

    /// <summary>
    /// 地图数据
    /// </summary>
    public LevelManager()
    {
        // Registers OnReceiveSliderRectPos, named as a string, for the slider event that supplies
        // the fly-target positions stored below.
        EventDispatcher.AddListener(GlobalEventsName.Events_SendSliderRectPos, this, "OnReceiveSliderRectPos");
        
        // Assigned first, so any read of Instance from here on returns this object instead of
        // creating another, including reads made during the constructors below.
        m_Instance = this;
        new TiledMapTouchHelper();
        m_Map = new TiledMap();
        m_LevelDataIdx = -1;
        m_IsRePlay = false;
        ResetRandom();
    }

    /// <summary>
    /// Unregisters the listener only when the garbage collector finalizes this object, which
    /// happens at no fixed time.
    /// </summary>
    ~LevelManager()
    {
        EventDispatcher.RemoveListener(GlobalEventsName.Events_SendSliderRectPos, this, "OnReceiveSliderRectPos");
    }

    /// <summary>
    /// Resets per-round score, step and attachment state, then picks thresholds, target score and
    /// layout. The m_Map.Init call at the end loads the layout that PrepareGame later builds with
    /// m_Map.Create.
    /// </summary>
    public void InitLevelData()
    {
        m_CurLevelTargetSuccess = false;
        m_CurLevelCore = 0;
        m_CurLevelStep = 0;
        m_RedPacketBlocker = null;
        m_CoinBlocker = null;
        m_DailyChestBlocker = null;
        m_IsShowRedPacketGuide = false;

        if (User.Instance.GameStatusData.is_new_ui)
        {
            m_starScoreList.Clear();
            // In the editor the thresholds are fixed at 1000, 2000 and 3000 instead of being asked
            // from AndroidManager.
            if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXEditor)
            {
                m_starScoreList.Add(1000);
                m_starScoreList.Add(2000);
                m_starScoreList.Add(3000);
            }
            else
            {
                try
                {
                    // Expects a comma-separated string of at least three integers for the player's
                    // MaxLevel. A null result, too few parts or a non-numeric part throws and
                    // lands in the catch.
                    string[] strList = AndroidManager.GetStarTargetScoreValueList(User.Instance.MaxLevel).Split(',');
                    m_starScoreList.Add(int.Parse(strList[0]));
                    m_starScoreList.Add(int.Parse(strList[1]));
                    m_starScoreList.Add(int.Parse(strList[2]));
                }
                catch (Exception e)
                {
                    // Clears any values parsed before the failure, so the list ends up with
                    // exactly the three defaults.
                    m_starScoreList.Clear();
                    m_starScoreList.Add(1000);
                    m_starScoreList.Add(2000);
                    m_starScoreList.Add(3000);
                    Debug.LogError("InitLevelData error msg = " + e.Message + " stackTrace = " + e.StackTrace);
                }
            }
        }

        //前25关线性增加
        if (User.Instance.MaxLevel <= LEVEL_LINE)
        {
            // Up to level 25 the target is 800·L + 25·L·(L−1). L = 1 gives 800, and L = 10 gives
            // 8000 + 2250 = 10250. L = 25 gives 20000 + 15000 = 35000, which equals
            // LEVEL_BASE_CORE2, so the two branches meet.
            m_CurLevelTargetCore = LEVEL_BASE_CORE1 * User.Instance.MaxLevel + (User.Instance.MaxLevel - 1) * LEVEL_LINE * User.Instance.MaxLevel;
        }
        else
        {
            // Past level 25 the target is 35000 + 2000·n + 10·n·(n−1), with n = L − 25. L = 26
            // gives 37000, and L = 30 gives 35000 + 10000 + 200 = 45200.
            m_CurLevelTargetCore = LEVEL_BASE_CORE2 + (User.Instance.MaxLevel - LEVEL_LINE) * 2000 + 10 * (User.Instance.MaxLevel - LEVEL_LINE) * (User.Instance.MaxLevel - LEVEL_LINE - 1);
        }

        int colorIndex = User.Instance.ColorNum;
        List<LevelData> levelDatas;
        // Level lists are keyed by colour count, and a count with no entry falls back to the list
        // under key 4.
        if (!ResourceManager.Instance.AllLevelDatas.TryGetValue(colorIndex, out levelDatas))
        {
            levelDatas = ResourceManager.Instance.AllLevelDatas[4];
        }
        // Guide levels use fixed layouts: index 3 when is_game_guide_level is off, and index 0
        // when it is on.
        if (User.Instance.GameStatusData.is_guide_level)
        {
            if (!User.Instance.GameStatusData.is_game_guide_level)
            {
                m_LevelDataIdx = 3;
            }
            else
            {
                m_LevelDataIdx = 0;
            }
        }
        else
        {
            // During the game guide, while both recorded highest levels are at most 3, the layout
            // follows MaxLevel directly. Level 1 uses index 0, level 3 uses index 2, and a
            // MaxLevel of 0 is clamped to index 0.
            if (User.Instance.GameStatusData.is_game_guide_level && User.Instance.GameStatusData.highest_level <= 3 && User.Instance.LoadNextLevelData.highest_level <= 3)
            {
                m_LevelDataIdx = Mathf.Max(0, User.Instance.MaxLevel - 1);
            }
            else
            {
                // With four colours, indices 0 to 2 are left out of the random pick. RandomRange
                // excludes its upper bound, so the result lies in 3 .. Count − 1.
                if (User.Instance.ColorNum == 4)
                {
                    m_LevelDataIdx = RandomRange(3, levelDatas.Count);
                }
                else
                {
                    m_LevelDataIdx = RandomRange(0, levelDatas.Count);
                }
            }
        }
        m_Map.Init(levelDatas[m_LevelDataIdx]);
    }

    private void ResetRandom()
    {
        // UnityEngine.Random.Range with int bounds excludes the maximum, so the seed lies in 566
        // .. Int32.MaxValue − 1.
        var seed = UnityEngine.Random.Range(566, Int32.MaxValue);
        m_Random = new System.Random(seed);
    }

    /// <summary>
    /// Returns a value in [min, max). A max equal to min yields min, and a max below min makes
    /// System.Random throw ArgumentOutOfRangeException.
    /// </summary>
    public int RandomRange(int min, int max)
    {
        return m_Random.Next(min, max);
    }

    public void OnPrepareGame()
    {
        SwitchState(ENPlayState.enPerpare);
    }

    public void OnStartGame()
    {
        SwitchState(ENPlayState.enPlay);
    }

    public void OnEndGame()
    {
        SwitchState(ENPlayState.enEnd);
    }

    /// <summary>
    /// The state is stored before its handler runs. PrepareGame chains straight into enFlayAnim, so
    /// PlayState reads enFlayAnim once it returns.
    /// </summary>
    private void SwitchState(ENPlayState state)
    {
        m_PlayState = state;
        switch (state)
        {
            case ENPlayState.enPerpare:
                PrepareGame();
                break;
            case ENPlayState.enFlayAnim:
                FlyAnima();
                break;
            case ENPlayState.enPlay:
                StartGame();
                break;
            case ENPlayState.enEnd:
                EndGame();
                break;
        }
    }

    private void PrepareGame()
    {
        EventDispatcher.Notify(GlobalEventsName.Events_EnterGame);
        // Moves the camera 10.8 units right of the origin. FlyAnima and CheckFly then slide it
        // back, and that flight leads into play.
        CameraManager.Instance.Camera2D.transform.localPosition = Vector3.right * 10.8f;

        m_Map.Create();

        SwitchState(ENPlayState.enFlayAnim);
    }

    private void FlyAnima()
    {
        m_IsFlyMap = true;
        // Unit vector from the camera toward the origin. With the camera at (10.8, 0, 0) as
        // PrepareGame leaves it, this is (−1, 0, 0).
        m_FlyDir = (Vector3.zero - CameraManager.Instance.Camera2D.transform.localPosition).normalized;
    }

    /// <summary>
    /// Entered from OnStartGame, which CheckFly calls once the camera reaches the origin.
    /// </summary>
    private void StartGame()
    {
        FSManager.Instance.Init();
        TiledMapTouchHelper.Instance.Init();

        // A pending level guide replaces the idle match hints. The guide appears after a short
        // wait in WaitShowGuide, and that coroutine runs on AppFacade because this class is not a
        // MonoBehaviour.
        if (User.Instance.GuideType == ENGuideType.enLevel)
        {
            AppFacade.Instance.StartCoroutine(WaitShowGuide());
        }
        else
        {
            MatchTipsManager.Instance.Start();
        }

        AndroidManager.OnStartGame(m_IsRePlay);

        m_IsRePlay = false;
        AskForGuideWaitTime();
    }

    private void AskForGuideWaitTime()
    {
        try
        {
            // Sets the idle time before the touch helper's hint countdown fires. Any exception
            // from the platform call sets 5 seconds instead, and the countdown starts either way.
            TiledMapTouchHelper.Instance.GuideWaitTime = AndroidManager.GetNoTouchIntervalTime();
        }
        catch (System.Exception e)
        {
            Debug.LogError("获取弱引导等待时间失败，赋值为默认值5s," + e);
            TiledMapTouchHelper.Instance.GuideWaitTime = 5f;
        }
        TiledMapTouchHelper.Instance.StartTimeCountDown();
    }


    IEnumerator WaitShowGuide()
    {
        yield return new WaitForSeconds(0.01f);
        TryShowGuide();
    }

    private void EndGame()
    {
        // At game end every remaining blocker goes into DestroyList. Sort then orders them by
        // column and, within each column, by descending row.
        Tiled[] tileds = m_Map.TiledArray;
        m_DestroyList.Clear();
        for (int i = 0; i < tileds.Length; i++)
        {
            if (tileds[i] != null && tileds[i].Blocker != null)
            {
                m_DestroyList.Add(tileds[i].Blocker);
            }
        }
        Sort();
    }

    private void CheckFly()
    {
        if (m_IsFlyMap)
        {
            // Camera speed in units per second. At a 0.02 s step that is 0.3 units per call, so
            // the 10.8-unit flight from PrepareGame takes 36 calls.
            float FlySpeed = 15;
            Vector3 oldPos = CameraManager.Instance.Camera2D.transform.localPosition;
            // Vector2 drops z, so only the x-y distance decides arrival.
            float dis = Vector2.Distance(oldPos, Vector3.zero);
            if (!Utils.IsZero(dis))
            {
                float delta = FlySpeed * Time.deltaTime;
                Vector3 newPos = oldPos + m_FlyDir * delta;
                // Snaps to the origin when this step would reach or pass it, so the camera never
                // overshoots.
                if (delta >= dis)
                {
                    newPos = Vector3.zero;
                }
                CameraManager.Instance.Camera2D.transform.localPosition = newPos;
            }

            dis = Vector2.Distance(CameraManager.Instance.Camera2D.transform.localPosition, Vector3.zero);
            // Checked again after moving, so arrival ends the flight and starts play in the same
            // call.
            if (Utils.IsZero(dis))
            {
                CameraManager.Instance.Camera2D.transform.localPosition = Vector3.zero;
                m_IsFlyMap = false;
                OnStartGame();
            }
        }
    }

    /// <summary>
    /// Touch input is polled only in the play state.
    /// </summary>
    public void OnUpdate()
    {
        if (m_PlayState == ENPlayState.enPlay)
        {
            TiledMapTouchHelper.Instance.OnUpdate();
        }
    }

    /// <summary>
    /// Runs the camera flight, the falling and hint timers and every effect area on each fixed
    /// step, whatever the play state.
    /// </summary>
    public void OnFixedUpdate()
    {
        CheckFly();
        FallingManager.Instance.Tick();
        MatchTipsManager.Instance.Tick();
        for (int i = 0; i < m_Effects.Count; ++i)
        {
            m_Effects[i].Tick();
        }
    }

    /// <summary>
    /// Shows the tap guide on a matchable group. GuideType is set to enLevel even when the state
    /// check below returns early.
    /// </summary>
    public void TryShowGuide()
    {
        User.Instance.GuideType = ENGuideType.enLevel;
        if (m_PlayState != ENPlayState.enPlay)
            return;

        // A return of -1 offers no tile. Otherwise the id is looked up and that tile's same-ID
        // group is collected.
        int tiledid = m_Map.CheckEnd();
        if (tiledid != -1)
        {
            Tiled tiled = m_Map.GetTiled(tiledid);
            if (tiled == null || tiled.Blocker == null)
                return;

            m_DestroyList.Clear();
            m_DestroyCols.Clear();
            CheckSameTiled(tiled, m_DestroyList, m_DestroyCols);
            // A lone blocker can't be cleared, so no guide is shown for a group smaller than two.
            if (m_DestroyList.Count < 2)
                return;

            for (int i = 0; i < m_DestroyList.Count; i++)
            {
                //显示引导时把所有需要消除的方块设置在ui层
                m_DestroyList[i].SetSortingLayer("UI");
            }
            // The guide and its background are anchored on the first blocker of the group. That
            // blocker is the tile from CheckEnd, because CheckSameTiled adds the start tile first.
            EventDispatcher.Notify(GlobalEventsName.Events_ShowGuide, m_DestroyList[0], ENGuideType.enLevel);
            EventDispatcher.Notify(GlobalEventsName.Events_ShowGuideBG, m_DestroyList[0]);
            AndroidManager.ShowChessMatchGuideSuccess();
        }
    }

    /// <summary>
    /// Handles one tap. A blocker carrying a red packet, coin or chest only has that attachment
    /// collected: the tap clears no group and does not count as a step.
    /// </summary>
    public void TryDestroy(Tiled tiled)
    {
        MatchTipsManager.Instance.Stop();
        if (tiled == null || tiled.Blocker == null)
            return;
        //此格红包-->触发红包奖励
        if (tiled.Blocker.AttachmentType == ENCollectType.enRedPacket)
        {
            m_RedPacketBlocker = null;
            tiled.Blocker.DestroyAttachment(ENCollectType.enRedPacket);
            return;
        }
        //此格金币-->触发金币奖励
        if (tiled.Blocker.AttachmentType == ENCollectType.enCoin)
        {
            m_CoinBlocker = null;
            tiled.Blocker.DestroyAttachment(ENCollectType.enCoin);
            return;
        }
        //海星
        if (tiled.Blocker.AttachmentType == ENCollectType.enDailyChest)
        {
            m_DailyChestBlocker = null;
            tiled.Blocker.DestroyAttachment(ENCollectType.enDailyChest);
            return;
        }
        //道具
        m_DestroyList.Clear();
        // Per-tap state is reset here, after the attachment checks. Collecting an attachment
        // therefore leaves the previous tap's destroy data in place.
        m_DestroyCols.Clear();
        m_ClickTiled = null;
        m_DestroyEffectCount = 0;
        m_AttachmentType = ENCollectType.enNone;
        m_AreaDestroyProp = ENAreaDestroyProp.enNone;
        m_Effects.Clear();
        m_IsShowPropTips = false;

        // A tap that clears nothing returns before the click tile is stored and before the step
        // counter grows.
        m_DestroyType = CheckDestroyTileds(tiled);
        if (m_DestroyType == ENDestroyType.enNone)
            return;

        m_ClickTiled = tiled;

        // Only successful taps count as steps. The rest of the clear runs in the FSManager destroy
        // state started next.
        m_CurLevelStep++;

        DestroyBlockers();
    }

    //点击检查同色
    private ENDestroyType CheckDestroyTileds(Tiled tiled)
    {
        // Area blockers return enArea without filling DestroyList or DestroyCols. Any other
        // blocker needs a same-ID group of at least two, which is marked enBase and sorted.
        if (tiled.Blocker.IsAreaBlocker())
        {
            return ENDestroyType.enArea;
        }

        CheckSameTiled(tiled, m_DestroyList, m_DestroyCols);
        if (m_DestroyList.Count < 2)
        {
            // On failure both lists are cleared, so no partial group is left in the shared lists.
            m_DestroyList.Clear();
            m_DestroyCols.Clear();
            return ENDestroyType.enNone;
        }
        for (int i = 0; i < m_DestroyList.Count; i++)
        {
            m_DestroyList[i].MarkDestroy(ENDestroyType.enBase);
        }
        Sort();
        return ENDestroyType.enBase;
    }

    /// <summary>
    /// Flood-fills from tiled over orthogonal neighbours with the same Blocker.ID. It appends to
    /// the given lists without clearing them, so callers clear first. blockers keeps each blocker
    /// once, and cols keeps each column once.
    /// </summary>
    public void CheckSameTiled(Tiled tiled, List<Blocker> blockers, List<int> cols)
    {
        blockers.Add(tiled.Blocker);
        cols.Add(tiled.Col);
        int blockerid = tiled.Blocker.ID;
        // Each directional check skips the direction it came from, since that neighbour is already
        // in blockers, and the Contains test stops any revisit. Recursion depth grows with group
        // size.
        CheckLeft(tiled, blockerid, blockers, cols);
        CheckRight(tiled, blockerid, blockers, cols);
        CheckBottom(tiled, blockerid, blockers, cols);
        CheckTop(tiled, blockerid, blockers, cols);
    }

    /// <summary>
    /// Example: start at column 2, with same-ID tiles at columns 1 and 0 of the same row. CheckLeft
    /// adds column 1, recurses left to add column 0, and checks up and down from each. It never
    /// looks right, where the tile it came from lies.
    /// </summary>
    private void CheckLeft(Tiled tiled, int blockerid, List<Blocker> blockers, List<int> cols)
    {
        Tiled t = tiled.GetNeighborLeft();
        if (t == null || t.Blocker == null || blockers.Contains(t.Blocker))
            return;

        int checkid = t.Blocker.ID;
        if (checkid != blockerid)
            return;

        blockers.Add(t.Blocker);
        if (!cols.Contains(t.Col))
            cols.Add(t.Col);

        CheckLeft(t, checkid, blockers, cols);
        CheckBottom(t, checkid, blockers, cols);
        CheckTop(t, checkid, blockers, cols);
    }

    private void CheckRight(Tiled tiled, int blockerid, List<Blocker> blockers, List<int> cols)
    {
        Tiled t = tiled.GetNeighborRight();
        if (t == null || t.Blocker == null || blockers.Contains(t.Blocker))
            return;

        int checkid = t.Blocker.ID;
        if (checkid != blockerid)
            return;

        blockers.Add(t.Blocker);
        if (!cols.Contains(t.Col))
            cols.Add(t.Col);

        CheckRight(t, checkid, blockers, cols);
        CheckBottom(t, checkid, blockers, cols);
        CheckTop(t, checkid, blockers, cols);
    }

    private void CheckBottom(Tiled tiled, int blockerid, List<Blocker> blockers, List<int> cols)
    {
        Tiled t = tiled.GetNeighborBottom();
        if (t == null || t.Blocker == null || blockers.Contains(t.Blocker))
            return;

        int checkid = t.Blocker.ID;
        if (checkid != blockerid)
            return;

        blockers.Add(t.Blocker);
        if (!cols.Contains(t.Col))
            cols.Add(t.Col);

        CheckLeft(t, checkid, blockers, cols);
        CheckRight(t, checkid, blockers, cols);
        CheckBottom(t, checkid, blockers, cols);
    }

    private void CheckTop(Tiled tiled, int blockerid, List<Blocker> blockers, List<int> cols)
    {
        Tiled t = tiled.GetNeighborTop();
        if (t == null || t.Blocker == null || blockers.Contains(t.Blocker))
            return;

        int checkid = t.Blocker.ID;
        if (checkid != blockerid)
            return;

        blockers.Add(t.Blocker);
        if (!cols.Contains(t.Col))
            cols.Add(t.Col);

        CheckLeft(t, checkid, blockers, cols);
        CheckRight(t, checkid, blockers, cols);
        CheckTop(t, checkid, blockers, cols);
    }

    private void DestroyBlockers()
    {
        FSManager.Instance.Start(FSStateType.FSDestroyBlockers);
    }

    /// <summary>
    /// Adds to both the player's running total and this round's score. GetCurrentStarLevel compares
    /// the round score.
    /// </summary>
    public void AddCore(int add)
    {
        User.Instance.AllCore += add;
        m_CurLevelCore += add;
    }

    public void ShowCore(List<Tiled> tileds)
    {
        for (int i = 0; i < tileds.Count; i++)
        {
            // Each tile gets its own pooled fly object. The callback captures obj, so the object
            // that finished is the one returned to the pool.
            GameObject obj = ResourcePool.Instance.Pop(GlobalResPath.FlyCorePath);
            FlyAnimation anima = obj.GetComponent<FlyAnimation>();
            obj.transform.position = tileds[i].Position;
            obj.SetActive(true);
            // Animation type 6 flies to FlyEnd, read once per tile here. Starts are staggered 0.08
            // s apart after 0.15 s, so the third tile (i = 2) waits 0.31 s.
            anima.InitAnimation(6, new CollectData
            {
                StartPos = tileds[i].Position,
                EndPos = FlyEnd,
                WaitFly = 0.15f + i * 0.08f,
                NeedArrive = true,
                CallBack = () =>
                {
                    ResourcePool.Instance.Push(GlobalResPath.FlyCorePath, obj, 0f);
                }
            });
        }
    }

    /// <summary>
    /// Restarts the round: flags the replay for StartGame, tears the map down, drops the attachment
    /// carriers and switches the app back into the gameplay state.
    /// </summary>
    public void ReplayGame()
    {
        m_IsRePlay = true;
        m_Map.OnDestroy();
        m_RedPacketBlocker = null;
        m_CoinBlocker = null;
        m_DailyChestBlocker = null;
        AppFacade.Instance.IsInGame = false;
        AppFacade.Instance.SwitchState(ENState.enGamePlay);
    }

    /// <summary>
    /// Scratch storage reused by each Sort call: column keys in first-seen order, and the blockers
    /// of each column.
    /// </summary>
    private List<int> m_keys = new List<int>();
    private Dictionary<int, List<Blocker>> m_colsGroup = new Dictionary<int, List<Blocker>>();

    /// <summary>
    /// Regroups DestroyList by column, with columns in the order Utils.QuickSort leaves m_keys and
    /// each column sorted by descending row. A blocker with no SelfTiled drops out of the list.
    /// </summary>
    private void Sort()
    {
        m_keys.Clear();
        m_colsGroup.Clear();
        for (int i = 0; i < m_DestroyList.Count; i++)
        {
            if (m_DestroyList[i].SelfTiled != null)
            {
                int key = m_DestroyList[i].SelfTiled.Col;
                List<Blocker> list;
                if (!m_colsGroup.TryGetValue(key, out list))
                {
                    list = new List<Blocker>();
                    m_colsGroup.Add(key, list);
                    m_keys.Add(key);
                }
                list.Add(m_DestroyList[i]);
            }
        }
        Utils.QuickSort(m_keys, 0, m_keys.Count - 1);
        m_DestroyList.Clear();
        for (int i = 0; i < m_keys.Count; i++)
        {
            List<Blocker> list;
            if (m_colsGroup.TryGetValue(m_keys[i], out list))
            {
                QuickSortByRow(list, 0, list.Count - 1);
                m_DestroyList.AddRange(list);
            }
        }
    }

    /// <summary>
    /// Quicksort on Row in descending order, with list[low] as the pivot. The left scan stops at a
    /// row not above the pivot, the right scan at a row not below it. Example: rows 2, 5, 3
    /// partition to 3, 5, 2, then the first two swap, giving 5, 3, 2.
    /// </summary>
    private void QuickSortByRow(List<Blocker> list, int low, int high)
    {
        if (high <= low)
            return;
        int left = low;
        // Starts one past high because the right scan pre-decrements.
        int right = high + 1;
        int middle = list[low].SelfTiled.Row;
        while (true)
        {
            while (list[++left].SelfTiled.Row > middle)
            {
                // Bounds guard for the left scan. On the right, the pivot at low also stops the
                // scan, because its row is not below itself.
                if (left == high)
                    break;
            }
            while (list[--right].SelfTiled.Row < middle)
            {
                if (right == low)
                    break;
            }
            if (left < right)
            {
                Blocker temp = list[left];
                list[left] = list[right];
                list[right] = temp;
            }
            else
            {
                break;
            }
        }
        // Moves the pivot to index right, its final place, before each side is sorted.
        Blocker middletemp = list[low];
        list[low] = list[right];
        list[right] = middletemp;
        QuickSortByRow(list, low, right - 1);
        QuickSortByRow(list, right + 1, high);
    }

    #region 接受动画相关

    /// <summary>
    /// Handler for the slider event. It caches the five targets read by FlyEnd, FlyCoinStart,
    /// FlyCoinEnd and FlyRedPacketEnd.
    /// </summary>
    public void OnReceiveSliderRectPos(Vector3 scorepos, Vector3 coinStart, Vector3 coinFlyEnd,
        Vector3 redPacketEnd, Vector3 newScoreFlyEnd)
    {
        m_OldScoreFlyEnd = scorepos;
        m_FlyCoinStart = coinStart;
        m_FlyCoinEnd = coinFlyEnd;
        m_FlyRedPacketEnd = redPacketEnd;
        m_NewScoreFlyEnd = newScoreFlyEnd;
    }

    #endregion

    #region 红包-金币-宝箱

    /// <summary>
    /// Places the red packet on a random base blocker. At most one exists: the call returns while
    /// one is held, and TryDestroy clears the field when the packet is collected.
    /// </summary>
    public void OnCheckCreateRedBacket(bool needGuide)
    {
        if (m_RedPacketBlocker != null)
            return;
        //过滤金币格子 
        Tiled[] tileds = m_Map.TiledArray;
        m_AllBlockers.Clear();
        for (int i = 0; i < tileds.Length; i++)
        {
            Tiled t = tileds[i];
            // Candidates exclude blockers already marked for destruction and those holding the
            // coin or chest, so two attachments never share a blocker.
            if (t != null && t.Blocker != null && !t.Blocker.IsMarkDestroy && t.Blocker != m_CoinBlocker && t.Blocker != m_DailyChestBlocker &&
                t.Blocker.IsBaseBlocker())
            {
                m_AllBlockers.Add(t.Blocker);
            }
        }
        // With no candidate, nothing is placed and no guide is shown.
        if (m_AllBlockers.Count == 0)
            return;

        int index = RandomRange(0, m_AllBlockers.Count);
        m_RedPacketBlocker = m_AllBlockers[index];
        m_RedPacketBlocker.CreateAttachment(ENCollectType.enRedPacket);

        // The guide sets GuideType, which also makes MatchTipsManager stop its hints on its next
        // tick.
        if (needGuide)
        {
            User.Instance.GuideType = ENGuideType.enRedPacket;
            EventDispatcher.Notify(GlobalEventsName.Events_ShowGuide, m_RedPacketBlocker, ENGuideType.enRedPacket);
            EventDispatcher.Notify(GlobalEventsName.Events_ShowGuideBG, m_RedPacketBlocker);
            AndroidManager.ShowRedPacketPropGuideSuccess();
        }
    }

    /// <summary>
    /// Same selection as the red packet, for the coin, excluding the red packet and chest carriers.
    /// No guide is shown.
    /// </summary>
    public void OnCheckCreateCoin(bool needGuide)
    {
        if (m_CoinBlocker != null)
            return;
        //过滤红包格子
        Tiled[] tileds = m_Map.TiledArray;
        m_AllBlockers.Clear();
        for (int i = 0; i < tileds.Length; i++)
        {
            Tiled t = tileds[i];
            if (t != null && t.Blocker != null && !t.Blocker.IsMarkDestroy && t.Blocker != m_RedPacketBlocker && t.Blocker != m_DailyChestBlocker &&
                t.Blocker.IsBaseBlocker())
            {
                m_AllBlockers.Add(t.Blocker);
            }
        }
        if (m_AllBlockers.Count == 0)
            return;

        int index = RandomRange(0, m_AllBlockers.Count);
        m_CoinBlocker = m_AllBlockers[index];
        m_CoinBlocker.CreateAttachment(ENCollectType.enCoin);
    }

    /// <summary>
    /// Same selection for the chest, excluding the red packet and coin carriers.
    /// </summary>
    public void OnCheckDailyChest(bool needGuide)
    {
        if (m_DailyChestBlocker != null)
            return;
        //过滤红包格子
        //过滤金币格子
        Tiled[] tileds = m_Map.TiledArray;
        m_AllBlockers.Clear();
        for (int i = 0; i < tileds.Length; i++)
        {
            Tiled t = tileds[i];
            if (t != null && t.Blocker != null && !t.Blocker.IsMarkDestroy && t.Blocker != m_RedPacketBlocker && t.Blocker != m_CoinBlocker &&
                t.Blocker.IsBaseBlocker())
            {
                m_AllBlockers.Add(t.Blocker);
            }
        }
        if (m_AllBlockers.Count == 0)
            return;

        int index = RandomRange(0, m_AllBlockers.Count);
        m_DailyChestBlocker = m_AllBlockers[index];
        m_DailyChestBlocker.CreateAttachment(ENCollectType.enDailyChest);
    }

    /// <summary>
    /// Flies a pooled coin object from FlyCoinStart. Coins use type 7 to the coin end and report
    /// totalCoin cast to long, dropping any fraction. Red packets use type 8 and report the double
    /// unchanged. Other types keep the type-7 coin target with no callback.
    /// </summary>
    public void OnReceiveCollectAnim(ENCollectType type, double totalCoin)
    {
        GameObject obj = ResourcePool.Instance.Pop(GlobalResPath.FlyCoinPath);
        FlyCoins anima = obj.GetComponent<FlyCoins>();
        obj.SetActive(true);
        obj.transform.position = m_FlyCoinStart;
        int animaType = 7;
        Vector3 endPos = m_FlyCoinEnd;

        System.Action callBack = null;
        switch (type)
        {
            case ENCollectType.enCoin:
                animaType = 7;
                endPos = m_FlyCoinEnd;
                callBack = () =>
                {
                    EventDispatcher.Notify(GlobalEventsName.Events_Receive_RefreshCoinValue, (long)totalCoin);
                };
                break;
            case ENCollectType.enRedPacket:
                animaType = 8;
                endPos = m_FlyRedPacketEnd;
                callBack = () =>
                {
                    EventDispatcher.Notify(GlobalEventsName.Events_Receive_RefreshRedPacketValue, totalCoin);

                };
                break;
        }

        anima.InitAnimation(animaType, endPos, callBack);
    }

    #endregion

    //计算关卡当前星级
    public int GetCurrentStarLevel()
    {
        // Checks from the highest threshold down. With 1000, 2000 and 3000, a score of 2500 gives
        // 2 and a score below 1000 gives 0.
        int countLevel = 0;
        if (m_CurLevelCore >= StarScoreList[2])
        {
            countLevel = 3;
        }
        else if (m_CurLevelCore >= StarScoreList[1])
        {
            countLevel = 2;
        }
        else if (m_CurLevelCore >= StarScoreList[0])
        {
            countLevel = 1;
        }

        return countLevel;
    }
}
