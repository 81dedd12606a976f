/*
 * Singleton, driven each frame by OnUpdate, that turns a first touch on Android or a left click
 * elsewhere into a board action, and tracks idle time. Every press reloads an idle countdown. Once
 * StartTimeCountDown has switched the countdown on and no guide is active, it fires an Android
 * callback after each GuideWaitTime seconds without input. A press is dropped until FSManager has
 * finished and is not reconnecting, and guide states can consume or restrict it. Otherwise the
 * point is hit-tested against the Block layer and mapped to a row and column, and that tile goes
 * to LevelManager.TryDestroy. Init must run first so the layer mask is set.
 */
using UnityEngine;


public class TiledMapTouchHelper
{
    private static TiledMapTouchHelper m_Instance;

    public static TiledMapTouchHelper Instance
    {
        get
        {
            if(m_Instance == null)
            {
                m_Instance = new TiledMapTouchHelper();
            }
            return m_Instance;
        }
    }
    /// <summary>
    /// 未点击保底时间
    /// </summary>
    public float GuideWaitTime
    {
        get
        {
            return m_guideWaitTime; 
        }
        set
        {
            m_guideWaitTime = value;
        }
    }
    private float m_guideWaitTime = 5.0f;

    private int m_ItemLayer = -1;

    private float m_guideWaitTimer = 0;
    /// <summary>
    /// Bit mask for the Block layer, built in Init; it is 0 before then, and a zero mask matches no
    /// collider.
    /// </summary>
    private int m_LayerMask;
    private bool m_timeCountDownSwitch = false;
    public TiledMapTouchHelper()
    {
        m_Instance = this;
    }

    public void Init()
    {
        m_ItemLayer = LayerMask.NameToLayer("Block");
        m_LayerMask = 1 << m_ItemLayer;
    }

    public void OnUpdate()
    {
        HandleMouseInput();
        CountDownGuideTime();
    }

    public void StartTimeCountDown()
    {
        // Start and Reset both reload the full wait, but only Start switches counting on, and
        // nothing here switches it off.
        m_guideWaitTimer = m_guideWaitTime;
        m_timeCountDownSwitch = true;
    }

    public void ResetTimeCountDown()
    {
        m_guideWaitTimer = m_guideWaitTime;
    }

    public void CountDownGuideTime()
    {
        if(m_timeCountDownSwitch && User.Instance.GuideType == ENGuideType.enNone)
        {
            m_guideWaitTimer -= Time.deltaTime;
            // The timer reloads after firing, so with the default 5 seconds the callback repeats
            // every 5 idle seconds.
            if (m_guideWaitTimer <= 0)
            {
                AndroidManager.NoTouchActionLittleSecond();
                this.ResetTimeCountDown();
            }
        }
    }
    private void HandleMouseInput()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
            {
                // Only the Began phase of the first touch counts, so each press acts once however
                // long it is held.
                Touch touch = Input.GetTouch(0);
                TouchPhase phase = touch.phase;
                if(phase == TouchPhase.Began)
                {
                    CheckClickedTiled();
                    // The countdown reloads even when CheckClickedTiled ignores the press.
                    this.ResetTimeCountDown();
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                CheckClickedTiled();
                this.ResetTimeCountDown();
            }
        }
    }

    private bool IsOutMapStrongGuide()
    {
        return User.Instance.GuideType == ENGuideType.enGetMoney || User.Instance.GuideType == ENGuideType.enDailyMission;
    }

    private bool IsInMapStrongGuide()
    {
        return User.Instance.GuideType == ENGuideType.enLevel
            || User.Instance.GuideType == ENGuideType.enBasic
            || User.Instance.GuideType == ENGuideType.enCoin;
    }
    //判断点击合成
    void CheckClickedTiled()
    {
        if(!FSManager.Instance.IsFinish() || FSManager.Instance.IsReconnection)
        {
            return;
        }
        if(IsOutMapStrongGuide())
        {
            return;
        }
        ENGuideType type = User.Instance.GuideType;
        // These two guides take the whole press: the guide closes and no tile is acted on.
        if(type == ENGuideType.enNewuerWelfare || User.Instance.GuideType == ENGuideType.enAreaEffect)
        {
            TryCloseGuide();
            if(type == ENGuideType.enNewuerWelfare)
            {
                AndroidManager.NewUserWelfareGuideHide();
            }
            return;
        }
        else if (type >= ENGuideType.enWeak_Destory)
        {
            //弱引导关闭
            EventDispatcher.Notify(GlobalEventsName.Events_OnWeakGuideChecked);
            // Weak guides, whose enum values are at or above enWeak_Destory, end on any press, and
            // the press then carries on to the tile.
            User.Instance.GuideType = ENGuideType.enNone;
        }

        // The hit test only confirms that a Block-layer collider lies under the point; the tile
        // itself is found from the coordinates below.
        Collider2D hitCollider = Physics2D.OverlapPoint(CameraManager.Instance.Camera2D.ScreenToWorldPoint(Input.mousePosition), m_LayerMask);
        if (null == hitCollider)
        {
            return;
        }
        int row;
        int col;
        MousePos2Tiled(Input.mousePosition, out row, out col);
        Tiled tiled = LevelManager.Instance.Map.GetTiled(row, col);
        if (tiled == null || tiled.Blocker == null)
        {
            return;
        }

        if (User.Instance.GuideType == ENGuideType.enLevel)
        {
            #region 强制 合成新手引导
            // While the level guide holds blockers in DestroyList, only a press on one of them
            // proceeds; an empty list lets any tile through.
            if(LevelManager.Instance.DestroyList.Count > 0)
            {
                bool bValid = false;
                for (int i = 0; i < LevelManager.Instance.DestroyList.Count; i++)
                {
                    if(tiled.Blocker == LevelManager.Instance.DestroyList[i])
                    {
                        bValid = true;
                        AndroidManager.ClickChessMatchGuide();
                        break;
                    }
                }
                if(!bValid)
                {
                    return;
                }
            }
            #endregion
            TryCloseGuide();
        }
        else if (User.Instance.GuideType == ENGuideType.enBasic)
        {
            // While a red-packet blocker exists, only the blocker carrying that attachment passes;
            // then the guide closes and the press goes through.
            if (LevelManager.Instance.RedPacketBlocker != null && tiled.Blocker.AttachmentType != ENCollectType.enRedPacket)
            {
                return;
            }
            #region 强制 红包道具强制新手引导
            LevelManager.Instance.IsShowRedPacketGuide = true;
            TryCloseGuide();
            AndroidManager.ClickRedPacketPropGuide();
            #endregion
        }
        else if (User.Instance.GuideType == ENGuideType.enCoin)
        {
            if (LevelManager.Instance.CoinBlocker != null && tiled.Blocker.AttachmentType != ENCollectType.enCoin)
            {
                return;
            }
            TryCloseGuide();
        }
        // Reached by every press that passed the guide checks, including presses made with no
        // guide active.
        LevelManager.Instance.TryDestroy(tiled);
    }

    void MousePos2Tiled(Vector3 pos, out int row, out int col)
    {
        Vector3 wPos = CameraManager.Instance.Camera2D.ScreenToWorldPoint(pos);
        wPos.x -= LevelManager.Instance.Map.Position.x;
        wPos.y -= LevelManager.Instance.Map.Position.y;

        // Positions are measured from the map origin, and Abs makes the indices positive. For
        // example, an offset of (2.2, -1.5) gives col round(2.115) = 2 and row round(1.442) = 1.
        row = Mathf.RoundToInt(Mathf.Abs(wPos.y / Tiled.HEIGHT));
        col = Mathf.RoundToInt(Mathf.Abs(wPos.x / Tiled.WIDTH));
    }

    void TryCloseGuide()
    {
        // Listeners are notified before GuideType is cleared.
        EventDispatcher.Notify(GlobalEventsName.Events_CloseGuide);
        User.Instance.GuideType = ENGuideType.enNone;
    }
}
