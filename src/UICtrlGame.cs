/*
 * Runs the in-game heads-up panel. It listens to global events that name its handlers by string,
 * fills the level, score, coin and red-packet displays from User.Instance and
 * LevelManager.Instance, and passes button taps on to AndroidManager. Awake hides Root and
 * registers the handlers; OnEnterGame lays the panel out, reports screen positions and shows Root,
 * and OnQuitGame hides it again. Timed effects each keep a switch, a timer and a wait time that
 * Update moves forward every frame. GameStatusData.is_new_ui picks between two displays: a
 * star-segmented score slider and a plain fill bar with a score fraction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// The public fields are scene references set in the Inspector. Awake uses every button directly,
/// so a button left unassigned fails there, before any event can reach the panel.
/// </summary>
public class UICtrlGame : MonoBehaviour
{
    /// <summary>
    /// One star slot on the new-UI score bar. ResetProgressBar rewinds Anim, shows NormalStar and
    /// hides HightLightStar. RefreshNewScoreSlider plays Anim for a reached star only while that
    /// star's HightLightStar is inactive. The class is serializable so NewStarGoList can be filled
    /// in the Inspector.
    /// </summary>
    [System.Serializable]
    public class StarGoData
    {
        public GameObject Root;
        public Animation Anim;
        public GameObject NormalStar;
        public GameObject HightLightStar;
    }

    /// <summary>
    /// Clip names passed to Animation.Play and GetClip must match the clip names on the animated
    /// components exactly, or the clip cannot be found.
    /// </summary>
    private const string BOX_FLY_CLIP_NAME = "Anim_boxfly";

    private const string AREA_GUIDE_OPEN_ANI = "Anim_UI_AreaGuide_open";
    private const string AREA_GUIDE_CLOSE_ANI = "Anim_UI_AreaGuide_close";

    private const string SCORE_TIPS_ANI1 = "Anim_UI_ScoreTips_1";
    private const string SCORE_TIPS_ANI2 = "Anim_UI_ScoreTips_2";

    /// <summary>
    /// This is the base anchored Y of the top group, and the next constant is the base Y of the
    /// middle group. OnEnterGame and OnRedPacketGuide subtract User.Instance.TopOffset from both.
    /// For example, an offset of 40 moves the top group to -103 and the middle group to -418.03.
    /// </summary>
    private const float TOP_GROUP_ORI_Y_POS = -63;
    private const float MIDDLE_GROUP_ORI_Y_POS = -378.03f;
    public GameObject Root;
    public Button Head;
    public Button TreasureBox;
    public RectTransform TreasureBox_rect;
    public Animation AreaGuide;
    public Image AreaGuideImg;
	public Sprite AreaGuideSprite7;
	public Sprite AreaGuideSprite8;
	public Sprite AreaGuideSprite9;
    public GameObject TargetSuccess;
    public Image SliderProgress;
    public Text CurLevel_Text;
	public Text CurLevelTargetScore_txt;
	public Text AllLevel_txt;
    public Text Progress_txt;
    public RectTransform CoinFlyStart;
    public RectTransform CoinIconRect;
    public Button Coin;
    public Text Coin_Text;
    public RectTransform CoinTxt_rect;
    public RectTransform CoinGroup_rect;
    public RectTransform CoinBtn_rect;
    public RectTransform RedPacketFlyStart;
    public GameObject RedPacketRoot;
    public Button RedPacket;
    public Text RedPacket_Text;
    
    public Button NewuserWelfare;
    public GameObject NewuserWelfareRoot;

    public Button Task;
    public RectTransform Task_rect;

    public RawImage HeadImg;
    public RectTransform RootRect;

    public RectTransform SliderRect;

    public Text NewuserWelfareNum_txt;

    public GameObject NewuserWelfareGuide;
    public Text NewuserWelfareTargetTips_txt;

    public RectTransform NewuserWelfareTargetTipsTxt_rect;
    public RectTransform NewuserWelfareTargetTips_rect;
    public GameObject NewuserWelfareTargetTips;
    public GameObject NewuserWelfareReceiveTips;

    public GameObject NewuserWelfareGuideRoot_obj;
    public GameObject NewuserWelfareBG_obj;
    public Image NewuserWelfareBG_img;
    public Image NewuserWelfareSircle_img;
    public Animation NewuserWelfareGuide_ani;
    public Animation NewuserWelfareGuideBGChange_ani;
    public Animation NewuserWelfareGuideSircleChange_ani;
    public Animator NewuerWelfareCanReceive_animator;
    public GameObject NewuerWelfareCanReceiveRoot_obj;
    public Animation NewuerWelfareTask_ani;
    public GameObject NewuerWelfareTaskRoot_obj;

    public RectTransform TopGroup_rect;
    public RectTransform MiddleGroup_rect;
    public Animation TreasureBoxAni;
    public GameObject RedPackageRain_Root_obj;
    public Button RedPackageRain_Click_btn;
    public GameObject RedPackageRain_ReceiveSignal_obj;
    public GameObject RedPackageRain_TimeCount_obj;
    public Text RedPackageRain_TimeCount_txt;
    public GameObject Lottery_Root_obj;
    public Button Lottery_Click_btn;

    public GameObject ReceiveCoin_Root_obj;
    public Button ReceiveCoin_btn;

    public GameObject LuckyBox_obj;
    public Button LuckyBox_btn;

    public GameObject BonusDogsEntrance_obj;
    public Button BonusDogsEntrance_btn;
    public GameObject BonusDogsCollectAni_obj;
    public Text BonusDogsEntranceValue_txt;
    public Text BonusDogsCollectAniProgress_txt;
    public Image BonusDogsCollectAniProgress_img;
    public Animation BonusDogsCollectAni_ani;
    private const string BONUSDOGS_OPEN_CLIP_NAME = "Anim_bonusdogs_open";
    private const string BONUSDOGS_CLOSE_CLIP_NAME = "Anim_bonusdogs_close";
    public Animation GameEndTips_ani;
    public Text GameEndScoreText;
    public Text GameEndNumText;

    //新UI
    public Text NewCurrentLevel_txt;
    public Text NewCurrentScore_txt;
    public GUIProgress NewScoreSlider_progress;
	public List<StarGoData> NewStarGoList;
	public GameObject OldLevelGroup_obj;
	public GameObject NewLevelGroup_obj;

    public Transform NewScoreFly_trans;

    public GameObject WeakGuideRoot_obj;
    public RectTransform WeakGuideRoot_rect;
	public GuideRoot GuideRootMono;

    public RectTransform ReceiveMoneyBoxBtn_rect;
    public RectTransform LuckyBoxBtn_rect;
    public RectTransform LotteryBtn_rect;

    public GameObject DailyMissionCorner_obj;
    public Text DailyMissionCorner_txt;

    public Image WeakHand_img;
    public Animation WeakHand_ani;
    public BubbleRoot BubbleRootMono;

    public GameObject LuckyBag_obj;
    public Button LuckyBag_btn;
    public Text LuckyBag_txt;
    public Image LuckyBagSlider_img;
    public GameObject LuckyBagSliderGroup_obj;

    /// <summary>
    /// These builders are reused by OnShowEndScoreTips across calls and cleared before each use.
    /// </summary>
    private StringBuilder m_ScoreBuilder = new StringBuilder();
    private StringBuilder m_NumBuilder = new StringBuilder();

    /// <summary>
    /// Holds the downloaded head picture. While it is null, each OnGetGameStatus with a non-empty
    /// URL starts another download.
    /// </summary>
    private Texture2D m_curUserHeadIcon;
    /// <summary>
    /// Set by whichever of OnEnterGame or OnRedPacketGuide first moves the groups by TopOffset.
    /// Because the positions are assigned rather than added to, the offset is applied once and not
    /// stacked.
    /// </summary>
    private bool m_isAlreadyAdapt = false;
    private bool m_isAlreadyShowGuide = false;
    /// <summary>
    /// These three fields track the area guide's close: the switch, the clip length to wait, and
    /// the time counted so far.
    /// </summary>
    private bool m_AreaGuideTimerSwitch = false;
    private float m_AreaGuideTime = 0;
    private float m_AreaGuideTimer = 0;
    /// <summary>
    /// Black at alpha 160/255, which is about 0.63. NewUserWelfare applies it to the guide
    /// background and circle before the open clip, so every opening starts from the same tint.
    /// </summary>
    private Color m_oriColor = new Color(0, 0, 0, 160.0f / 255.0f);
    /// <summary>
    /// Makes OnRedPacketGuide force a layout rebuild only the first time it does the offset
    /// adjustment.
    /// </summary>
    private bool m_isFirstLaunch = true;
    /// <summary>
    /// This switch, timer and wait time govern hiding the new-user welfare guide after its close
    /// clip.
    /// </summary>
    private bool m_timerSwitch = false;
    private float m_timer = 0;
    private float m_waitTime = 0;

    /// <summary>
    /// This switch, timer and wait time govern hiding the welfare task tips after their close clip.
    /// </summary>
    private bool m_tasktimerSwitch = false;
    private float m_tasktimer = 0;
    private float m_taskwaitTime = 0;

    private const string NEWUSERWELFARE_GUIDE_OPEN_CLIP_NAME = "Anim_UI_NewerWelfareGuideImg_open";
    private const string NEWUSERWELFARE_GUIDE_CLOSE_CLIP_NAME = "Anim_UI_NewerWelfareGuideImg_close";
    private const string NEWUSERWELFARE_TASK_OPEN_CLIP_NAME = "Anim_UI_ActivityStartTips_open";
    private const string NEWUSERWELFARE_TASK_CLOSE_CLIP_NAME = "Anim_UI_ActivityStartTips_close";
    private const string NEWUSERWELFARE_GUIDE_BGCHANGE_CLIP_NAME = "Anim_UI_NewerWelfare_GuideBG_Change";

    private bool m_ScoreTipsSwitch = false;
    private float m_ScoreTipsTimer = 0;
    private float m_ScoreTipsTime = 0;

    /// <summary>
    /// The red-packet countdown in seconds, held as a double. Update subtracts frame time from it
    /// while the switch is on.
    /// </summary>
    private bool m_RedPacketRainTimecountSwitch = false;
    private double m_RedPacketTotolSeconds = 0;
    /// <summary>
    /// The bonus-dogs progress popup starts its close clip after m_bonusDogsWaitTime seconds, 3 by
    /// default, unless Escape closes it first.
    /// </summary>
    private bool m_bonusDogsSwitch = false;
    private float m_bonusDogsWaitTimer = 0;
    private float m_bonusDogsWaitTime = 3f;
	/// <summary>
	/// The slider fraction shown last, from 0 to 1. It is passed to the slider as the start of the
	/// next animation. Once it reaches 1, RefreshNewScoreSlider stops updating.
	/// </summary>
	private float m_previousScoreProgress = 0;
	/// <summary>
	/// Each star segment's share of the new score bar: 0.35 + 0.3 + 0.35 = 1.0. Changing one share
	/// means changing the others so the full bar still equals 1.
	/// </summary>
	private float m_oneStarScoreScale = 0.35f;
	private float m_twoStarScoreScale = 0.3f;
	private float m_threeStarScoreScale = 0.35f;
    /// <summary>
    /// The weak-guide hand appears 0.2 seconds after OnShowWeakGuide arms this delay.
    /// </summary>
    private bool m_delaySwitch_weakHand = false;
    private float m_delayTimer_weakHand = 0;
    private float m_delayWaitTime_weakHand = 0.2f;
    /// <summary>
    /// These colors are transparent white and opaque white. They hide or show the hand image
    /// without touching its sprite.
    /// </summary>
    private Color m_emptyColor = new Color(1, 1, 1, 0);
    private Color m_fullColor = new Color(1, 1, 1, 1);
    public bool IsAlreadyAdapt { get { return m_isAlreadyAdapt; } }
	public bool IsAlreadyShowFirstGuide{ get{ return m_isAlreadyShowGuide; } }

    /// <summary>
    /// Handlers are registered once here and removed in OnDestroy. Hiding Root does not remove
    /// them.
    /// </summary>
    private void Awake()
	{
        Root.SetActive(false);
        AddEvents();
    }

    /// <summary>
    /// EventDispatcher links each event to a method by its name as a string. Renaming a handler
    /// means updating the string here and the matching one in OnDestroy. Every name registered here
    /// has a RemoveListener counterpart there.
    /// </summary>
    private void AddEvents()
	{
        Head.onClick.AddListener(OnClickHead);
        TreasureBox.onClick.AddListener(OnClickTreasureBox);
        RedPacket.onClick.AddListener(OnClickRedPacket);
        NewuserWelfare.onClick.AddListener(OnClickNewuserWelfare);
        Task.onClick.AddListener(OnClickTask);
        Coin.onClick.AddListener(OnClickCoinBtn);
        RedPackageRain_Click_btn.onClick.AddListener(OnClickRedPackageRain);
        Lottery_Click_btn.onClick.AddListener(OnClickLotteryBtn);
        ReceiveCoin_btn.onClick.AddListener(OnClickReceiveCoinBtn);
        LuckyBox_btn.onClick.AddListener(OnClickLuckyBox);
        BonusDogsEntrance_btn.onClick.AddListener(OnClickBonusDogsBtn);
        LuckyBag_btn.onClick.AddListener(OnClickLuckyBag);

        EventDispatcher.AddListener(GlobalEventsName.Events_EnterGame, this, "OnEnterGame");
        EventDispatcher.AddListener(GlobalEventsName.Events_QuitGame, this, "OnQuitGame");
        EventDispatcher.AddListener(GlobalEventsName.Events_ShowGuide, this, "ShowGuide");
        EventDispatcher.AddListener(GlobalEventsName.Events_CloseGuide, this, "CloseGuide");
        EventDispatcher.AddListener(GlobalEventsName.Events_DestroyBlokcer, this, "OnBlockerDestroy");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_ShowFloatTreasureBox, this, "ShowFloatTreasureBox");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_RefreshCoinValue, this, "RefreshCoinValue");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_CashRedPacket, this, "CashRedPacket");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_NewUserWelfare, this, "NewUserWelfare");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_RemoveNewUserWelfare, this, "RemoveNewUserWelfare");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_GameStatus, this, "OnGetGameStatus");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnLoadNextLevel, this, "OnLoadNextLevel");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_HideRedPacketRain, this, "HideRedPacketRain");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnRedPacketRain, this, "OnRedPacketRain");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_ShowLotteryState, this, "ShowLotteryState");
        EventDispatcher.AddListener(GlobalEventsName.Events_ShowEndScoreTips, this, "OnShowEndScoreTips");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnReceiveCoinBtnShow, this, "OnReceiveCoinBtnShow");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnReceiveCoinBtnHide, this, "OnReceiveCoinBtnHide");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnShowDailyChestEntry, this, "OnShowLuckyBox");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnHideDailyChestEntry, this, "OnHideLuckyBox");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnBonusDogsEntrance, this, "OnShowBounsDogsBtn");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnBonusDogsCollectAni, this, "OnShowBonusDogsCollectAni");
        EventDispatcher.AddListener(GlobalEventsName.Events_Recerve_OnHideBonusDogsEntrance, this, "OnHideBonusDogsEntrance");
        //导视
        EventDispatcher.AddListener(GlobalEventsName.Events_GuideReceiveBtnClick, this, "GuideReceiveMoneyBtnClick");
        EventDispatcher.AddListener(GlobalEventsName.Events_GuideDailyMissionBtnClick, this, "GuideDailyMissionBtnClick");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_ShowDailyTaskGuide, this, "OnShowDailyTaskGuide");
        //弱导视
        EventDispatcher.AddListener(GlobalEventsName.Events_OnWeakGuideChecked, this, "OnWeakGuideChecked");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnShowHandGuide, this, "OnShowHandWeakGuide");

        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnRefreshTaskCount, this, "OnRefreshDailyMissionIconCorner");

        EventDispatcher.AddListener(GlobalEventsName.Events_ShowAreaGuide, this, "OnShowAreaGuide");

        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnAddBubbleEvent, this, "OnAddBubbleEvent");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnLuckyBagEvent, this, "OnReceiveLuckyBagEvent");

        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_RefreshRedPacketValue, this, "RefreshRedPacketValue");
    }

    /// <summary>
    /// Moves the groups by TopOffset once, reports the coin icon's screen position, resets the
    /// panel for the active display mode, shows Root, and finally broadcasts the fly-effect anchor
    /// positions.
    /// </summary>
    public void OnEnterGame()
	{
        if (!m_isAlreadyAdapt)
		{
			TopGroup_rect.anchoredPosition = new Vector2(0, TOP_GROUP_ORI_Y_POS - User.Instance.TopOffset);
            MiddleGroup_rect.anchoredPosition = new Vector2(0, MIDDLE_GROUP_ORI_Y_POS - User.Instance.TopOffset);
            m_isAlreadyAdapt = true;
        }

        // WorldToScreenPoint counts Y up from the bottom edge. Subtracting from Screen.height
        // makes it count from the top instead. On a 1920-pixel-high screen, a point 1800 pixels up
        // becomes 120.
        Vector2 tmpPos = Camera.main.WorldToScreenPoint(CoinIconRect.position);
        tmpPos.y = Screen.height - tmpPos.y;
        AndroidManager.SetCoinIconPosition((int)tmpPos.x, (int)tmpPos.y);
        BubbleRootMono.InitBubbleRoot();
        TargetSuccess.SetActive(false);
        if (User.Instance.GameStatusData.is_new_ui)
		{
			NewCurrentLevel_txt.text = User.Instance.MaxLevel.ToString();
			NewCurrentScore_txt.text = LevelManager.Instance.CurLevelCore.ToString();
			ResetProgressBar();
        }
		else
		{
            // The float cast avoids integer division. For example, 450 of 1000 gives a fill of
            // 0.45. Image.fillAmount keeps the value between 0 and 1.
            SliderProgress.fillAmount = (float)User.Instance.AllCore / LevelManager.Instance.CurLevelTargetCore;
            CurLevel_Text.text = User.Instance.MaxLevel.ToString();
			CurLevelTargetScore_txt.text = LevelManager.Instance.CurLevelTargetCore.ToString();
            Progress_txt.text = $"{User.Instance.AllCore}/{LevelManager.Instance.CurLevelTargetCore}";
        }

        // The payload order is slider, coin fly start, coin icon, red-packet fly start, then
        // new-score fly point. Changing the order changes what each index carries for any
        // listener.
        Root.SetActive(true);
        EventDispatcher.Notify(GlobalEventsName.Events_SendSliderRectPos,new object[]{
            GetWorldPos(SliderRect),GetWorldPos(CoinFlyStart),GetWorldPos(CoinIconRect),GetWorldPos(RedPacketFlyStart),NewScoreFly_trans.position
        });
    }

    /// <summary>
    /// A head download starts only when the URL is non-empty and no picture has been stored yet.
    /// The coroutine runs on AppFacade.Instance, so it is not tied to this component.
    /// </summary>
    public void OnGetGameStatus()
    {
        if (!string.IsNullOrEmpty(User.Instance.GameStatusData.head_image_url) && m_curUserHeadIcon == null)
        {
			InterceptableEnumerator ie = new InterceptableEnumerator(DownLoadHeadIcon(User.Instance.GameStatusData.head_image_url));
			// If the coroutine throws, the whole status refresh runs again. That re-checks the URL
			// and picture condition and may start a new download.
			ie.RegisterCatchBlock((e) =>
			{
				OnGetGameStatus();
			});
			AppFacade.Instance.StartCoroutine(ie);
		}

        // MaxLevel must be set before RefreshInfoGroupDisplay, because that method writes MaxLevel
        // into the level text.
        User.Instance.MaxLevel = User.Instance.GameStatusData.highest_level;
        RefreshInfoGroupDisplay();
        string coinValue = User.Instance.GameStatusData.coin_value.ToString();
        Coin_Text.text = coinValue;
        int length = coinValue.Length;
        // The text and group widths grow by 18 for each character beyond 7. A coin value of
        // 123456789, which is 9 characters, gives widths of 190 and 414. At 7 characters or fewer,
        // the sizes are left as they are.
        if (length > 7)
        {
            CoinTxt_rect.sizeDelta    = new Vector2(154 + (18 * (length - 7)), 84);
            CoinGroup_rect.sizeDelta    = new Vector2(378 + (18 * (length - 7)), 94);
        }

        // The withdraw guide is shown again on every status refresh while the guide type is
        // enGetMoney.
        if (User.Instance.GuideType == ENGuideType.enGetMoney)
        {
            OnRedPacketGuide();
        }
    }

    /// <summary>
    /// DownloadHandlerTexture(true) keeps the texture readable from script. The request is disposed
    /// whether or not the download succeeded.
    /// </summary>
    private IEnumerator DownLoadHeadIcon(string url)
    {
        UnityWebRequest request = new UnityWebRequest(url);
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        request.downloadHandler = texDl;
        yield return request.SendWebRequest();
        // An error status such as not found is a failure too: no picture is taken, so a later status
        // event tries again.
        if (!request.isNetworkError && !request.isHttpError)
        {
            m_curUserHeadIcon = texDl.texture;

            // The image color is set to white so the downloaded picture shows without a tint.
            HeadImg.texture = m_curUserHeadIcon;
            HeadImg.color = Color.white;
        }
        request.Dispose();
    }

    /// <summary>
    /// This only hides Root. Texts, timers and the stored head picture keep their state until the
    /// next OnEnterGame.
    /// </summary>
    public void OnQuitGame()
	{
        Root.SetActive(false);
    }

    /// <summary>
    /// Converts the blocker's world position into RootRect space for the overlay. For a bomb guide,
    /// the dialog flag is true when the blocker's column is 5 or lower: column 3 gives true, column
    /// 6 gives false.
    /// </summary>
    public void ShowGuide(Blocker blocker,ENGuideType type)
	{
		GuideRootMono.ShowGuideBG(type,Get2DRectPos(blocker.Position));
		if ( type == ENGuideType.enBomb)
		{
			GuideRootMono.SetRedPacketDialog(blocker.SelfTiled.Col <= 5);
		}
    }

    /// <summary>
    /// Each guide piece that is open starts its close clip and arms an Update timer with that
    /// clip's length. The object is deactivated only when the timer runs out, because deactivating
    /// it at once would stop the clip. The background and circle animations both play the same
    /// change clip. The shared overlay is closed only for coin, bomb and level guides.
    /// </summary>
    public void CloseGuide()
	{
        if (NewuserWelfareGuideRoot_obj.activeSelf)
        {
            NewuserWelfareGuide_ani.Play(NEWUSERWELFARE_GUIDE_CLOSE_CLIP_NAME);
            NewuserWelfareGuideBGChange_ani.Play(NEWUSERWELFARE_GUIDE_BGCHANGE_CLIP_NAME);
            NewuserWelfareGuideSircleChange_ani.Play(NEWUSERWELFARE_GUIDE_BGCHANGE_CLIP_NAME);
            
            m_waitTime = NewuserWelfareGuide_ani.GetClip(NEWUSERWELFARE_GUIDE_CLOSE_CLIP_NAME).length;
            m_timer = 0;
            m_timerSwitch = true;
        }
        if (NewuerWelfareTaskRoot_obj.activeSelf)
        {
            NewuerWelfareTask_ani.Play(NEWUSERWELFARE_TASK_CLOSE_CLIP_NAME);

            m_taskwaitTime = NewuerWelfareTask_ani.GetClip(NEWUSERWELFARE_TASK_CLOSE_CLIP_NAME).length;
            m_tasktimer = 0;
            m_tasktimerSwitch = true;
        }
        if (User.Instance.GuideType == ENGuideType.enCoin || User.Instance.GuideType == ENGuideType.enBomb || User.Instance.GuideType == ENGuideType.enLevel)
        {
            GuideRootMono.Close();
        }

        if (AreaGuide.gameObject.activeSelf)
        {
            AreaGuide.Play(AREA_GUIDE_CLOSE_ANI);
            m_AreaGuideTimerSwitch = true;
            m_AreaGuideTime = AreaGuide.GetClip(AREA_GUIDE_CLOSE_ANI).length;
            m_AreaGuideTimer = 0;
        }
    }

    /// <summary>
    /// Each timer block hides its object only after the timer reaches the clip length taken when
    /// the close started. They count up with deltaTime, so they follow real frame time.
    /// </summary>
    public void Update()
    {
        if(m_timerSwitch)
        {
            // The check runs before the add, so a wait of 0 hides the guide on the first Update
            // after CloseGuide.
            if(m_timer >= m_waitTime)
            {
                NewuserWelfareGuideRoot_obj.SetActive(false);
                NewuserWelfareBG_obj.SetActive(false);
                m_timer = 0;
                m_timerSwitch = false;
            }
            m_timer += Time.deltaTime;
        }
        if(m_tasktimerSwitch)
        {
            if(m_tasktimer >= m_taskwaitTime)
            {
                NewuerWelfareTaskRoot_obj.SetActive(false);
                m_tasktimer = 0;
                m_tasktimerSwitch = false;
            }
            m_tasktimer += Time.deltaTime;
        }

        // The text shows the value before the subtraction, so a count starting at 3 shows 3 on its
        // first frame. When the value drops below zero, OnRedPackageTimeOver clears the switch, so
        // it runs once per countdown.
        if (m_RedPacketRainTimecountSwitch)
        {
            if (m_RedPacketTotolSeconds >= 0)
            {
                RedPackageRain_TimeCount_txt.text = TimeUtils.GetFormatCountDownStr(m_RedPacketTotolSeconds);
                // This counts down with deltaTime, like the guide timers, so it follows real
                // frame time.
                m_RedPacketTotolSeconds -= Time.deltaTime;
            }
            else
            {
                OnRedPackageTimeOver();
            }
        }
        // Runs every frame but does nothing unless OnShowBonusDogsCollectAni has set its switch.
        ClosingBonusDogsCollectAni();
        if (m_ScoreTipsSwitch)
        {
            if(m_ScoreTipsTimer>=m_ScoreTipsTime)
            {
                GameEndTips_ani.gameObject.SetActive(false);
                m_ScoreTipsSwitch = false;
                m_ScoreTipsTimer = 0;
            }
            else
            {
                m_ScoreTipsTimer += Time.deltaTime;
            }
        }
        if (m_AreaGuideTimerSwitch)
        {
            if (m_AreaGuideTimer >= m_AreaGuideTime)
            {
                AreaGuide.gameObject.SetActive(false);
                m_AreaGuideTimerSwitch = false;
                m_AreaGuideTimer = 0;
            }
            else
            {
                m_AreaGuideTimer += Time.deltaTime;
            }
        }

        // Runs every frame but does nothing until OnShowWeakGuide arms the hand delay.
        DelayWeakHand();
    }

    /// <summary>
    /// Refreshes the score display after a blocker is destroyed, using the mode chosen by
    /// is_new_ui.
    /// </summary>
    public void OnBlockerDestroy()
	{
        if (User.Instance.GameStatusData.is_new_ui)
		{
			NewCurrentScore_txt.text = LevelManager.Instance.CurLevelCore.ToString();
			RefreshNewScoreSlider();
        }
		else
		{
            Progress_txt.text = $"{User.Instance.AllCore}/{LevelManager.Instance.CurLevelTargetCore}";
            SliderProgress.fillAmount = (float)User.Instance.AllCore / LevelManager.Instance.CurLevelTargetCore;
            // TargetSuccess is shown once, when the level target is first met. This method does
            // not hide it again; OnEnterGame does.
            if (!TargetSuccess.activeSelf && LevelManager.Instance.CurLevelTargetSuccess)
            {
                TargetSuccess.SetActive(true);
            }
        }
    }

    void OnClickHead()
    {
        AndroidManager.GoToProfilePage();
    }

    /// <summary>
    /// Uses the same width rule as OnGetGameStatus. The two must change together, or the coin box
    /// will size differently depending on which path updated it.
    /// </summary>
    public void RefreshCoinValue(long coinValue)
    {
        string str_coinValue = coinValue.ToString();
        Coin_Text.text = str_coinValue;
        int length = str_coinValue.Length;
        if (length > 7)
        {
            CoinTxt_rect.sizeDelta = new Vector2(154 + (18 * (length - 7)) , 84);
            CoinGroup_rect.sizeDelta = new Vector2(378 + (18 * (length - 7)), 94);
        }
    }

    public void ShowFloatTreasureBox()
    {
        // Setting normalizedTime to 0 rewinds the clip. A box that is already flying therefore
        // restarts from the beginning instead of continuing.
        TreasureBoxAni[BOX_FLY_CLIP_NAME].normalizedTime = 0;
        TreasureBoxAni.Play(BOX_FLY_CLIP_NAME);
        TreasureBox.gameObject.SetActive(true);
    }

    private void OnClickTreasureBox()
    {
        // The box hides before AndroidManager is told. Each shown box can be tapped once until
        // ShowFloatTreasureBox shows it again.
        TreasureBox.gameObject.SetActive(false);
        AndroidManager.ClickFloatTreasureBox();
    }

    public void CashRedPacket()
    {
        // The root's visibility follows the enabled flag. The amount is written only when the root
        // ends up active.
        RedPacketRoot.SetActive(User.Instance.CashRedPacketData.enabled);
        if(RedPacketRoot.activeSelf)
        {
            RefreshRedPacketValue(User.Instance.CashRedPacketData.total);
        }
    }

    public void RefreshRedPacketValue(double value)
    {
        // The "f2" format gives two decimals, so 12.5 shows as "12.50". The decimal separator
        // follows the current culture.
        RedPacket_Text.text = value.ToString("f2");
    }

    private void OnClickRedPacket()
    {
        AndroidManager.GoToCashRedPacketPage();
    }

    void OnClickNewuserWelfare()
    {
        AndroidManager.GoToNewUserWelfarePage();
    }

    void OnClickTask()
    {
        AndroidManager.GoToTaskPage();
    }

    private void OnClickCoinBtn()
    {
        // Passes false here. The guide path in GuideReceiveMoneyBtnClick passes true.
        AndroidManager.ClickCoinValue(false);
    }

    /// <summary>
    /// Takes one of two paths. When a guide is needed, it hides the can-receive badge, sets the
    /// guide type and opens the guide. Otherwise it may show the task tips, then shows the
    /// can-receive badge only when there are tasks to take.
    /// </summary>
    public void NewUserWelfare()
    {
        NewuserWelfareRoot.SetActive(true);
        // The target is floored before display, so 12.9 shows as "12".
        NewuserWelfareNum_txt.text = Mathf.FloorToInt(User.Instance.NewUserWelfarData.new_user_welfare_target).ToString();
        if(User.Instance.NewUserWelfarData.is_need_guide)
        {
            if(NewuerWelfareCanReceiveRoot_obj.activeSelf)
            {
                NewuerWelfareCanReceiveRoot_obj.SetActive(false);
            }
            User.Instance.GuideType = ENGuideType.enNewuerWelfare;
            NewuserWelfareGuideRoot_obj.SetActive(true);
            NewuserWelfareBG_obj.SetActive(true);
            NewuserWelfareBG_img.color = m_oriColor;
            NewuserWelfareSircle_img.color = m_oriColor;
            NewuserWelfareGuide_ani.Play(NEWUSERWELFARE_GUIDE_OPEN_CLIP_NAME);
        }
        else
        {
            if(User.Instance.NewUserWelfarData.is_start_take_task)
            {

                User.Instance.GuideType = ENGuideType.enNewuerWelfare;
                NewuerWelfareTaskRoot_obj.SetActive(true);
                int tipsTxtLength = User.Instance.NewUserWelfarData.tip_msg.Length;
                // The tips text width is 40 per character, and the outer box adds 90. A
                // 10-character message gives a text width of 400 and a box width of 490.
                NewuserWelfareTargetTipsTxt_rect.sizeDelta = new Vector2(40*tipsTxtLength, 104);
                NewuserWelfareTargetTips_txt.text = User.Instance.NewUserWelfarData.tip_msg;

                NewuserWelfareTargetTips_rect.sizeDelta = new Vector2(90 + NewuserWelfareTargetTipsTxt_rect.sizeDelta.x, 104);
                NewuserWelfareTargetTipsTxt_rect.localPosition = new Vector3(55,-5,0);

                NewuerWelfareTask_ani.Play(NEWUSERWELFARE_TASK_OPEN_CLIP_NAME);
            }

            if (User.Instance.NewUserWelfarData.could_take_tasks_count > 0)
            {
                NewuerWelfareCanReceiveRoot_obj.SetActive(true);
            }
            else
            {
                NewuerWelfareCanReceiveRoot_obj.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Hides the welfare entry and its background. The guide root and the task tips root are not
    /// changed here.
    /// </summary>
    public void RemoveNewUserWelfare()
    {
        NewuserWelfareRoot.SetActive(false);
        NewuserWelfareBG_obj.SetActive(false);
    }

    /// <summary>
    /// Both the old and new level texts are written whatever the mode. Only the group picked by
    /// is_new_ui is visible, so either one may be the one on screen.
    /// </summary>
    public void OnLoadNextLevel()
    {
        AllLevel_txt.text = User.Instance.LoadNextLevelData.highest_level.ToString();
        User.Instance.MaxLevel = User.Instance.LoadNextLevelData.highest_level;
        CurLevel_Text.text = User.Instance.MaxLevel.ToString();
        NewCurrentLevel_txt.text = User.Instance.MaxLevel.ToString();
        if (User.Instance.GuideType == ENGuideType.enGetMoney)
        {
            OnRedPacketGuide();
        }
    }

    /// <summary>
    /// This can run from OnGetGameStatus before OnEnterGame has moved the groups, so it applies the
    /// TopOffset adjustment itself.
    /// </summary>
    public void OnRedPacketGuide()
    {
        if (!m_isAlreadyAdapt)
        {
			TopGroup_rect.anchoredPosition = new Vector2(0, TOP_GROUP_ORI_Y_POS - User.Instance.TopOffset);
            MiddleGroup_rect.anchoredPosition = new Vector2(0, MIDDLE_GROUP_ORI_Y_POS - User.Instance.TopOffset);

            if (m_isFirstLaunch)
            {
                // Rebuilding the layout immediately lets layout groups settle at their moved
                // positions before Get2DRectPos reads CoinBtn_rect below.
                LayoutRebuilder.ForceRebuildLayoutImmediate(TopGroup_rect);
                LayoutRebuilder.ForceRebuildLayoutImmediate(MiddleGroup_rect);
                m_isFirstLaunch = false;
            }
            m_isAlreadyAdapt = true;
        }

		GuideRootMono.ShowGuideBG(ENGuideType.enGetMoney,Get2DRectPos(CoinBtn_rect));
        AndroidManager.ShowWithdrawGuideSuccess();
    }

    /// <summary>
    /// Fills both lines from the reused builders. A positive score picks a yellow text and the
    /// first clip; zero or less picks a pale violet text and the second clip. The chosen clip's
    /// length becomes the wait that Update counts toward before hiding the tips. A new call
    /// restarts the timer.
    /// </summary>
    public void OnShowEndScoreTips(int count,int score)
    {
        GameEndTips_ani.gameObject.SetActive(true);
        m_ScoreTipsSwitch = true;
        m_ScoreTipsTimer = 0;
        m_ScoreBuilder.Clear();
        m_ScoreBuilder.Append("奖励");
        m_ScoreBuilder.Append(score);
        m_ScoreBuilder.Append("分");
        GameEndScoreText.text = m_ScoreBuilder.ToString();
        m_NumBuilder.Clear();
        m_NumBuilder.Append("剩余");
        m_NumBuilder.Append(count);
        m_NumBuilder.Append("个棋子");
        GameEndNumText.text = m_NumBuilder.ToString();
        if(score>0)
        {
            GameEndScoreText.color = Color.yellow;
            GameEndTips_ani.Play(SCORE_TIPS_ANI1);
            m_ScoreTipsTime = GameEndTips_ani.GetClip(SCORE_TIPS_ANI1).length;
        }
        else
        {
            GameEndScoreText.color = new Color(0.746f, 0.698f, 0.949f);
            GameEndTips_ani.Play(SCORE_TIPS_ANI2);
            m_ScoreTipsTime = GameEndTips_ani.GetClip(SCORE_TIPS_ANI2).length;
        }
        
    }

    /// <summary>
    /// Mirrors AddEvents name for name. Each string must match the one used at registration for the
    /// removal to take effect.
    /// </summary>
    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(GlobalEventsName.Events_EnterGame, this, "OnEnterGame");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_QuitGame, this, "OnQuitGame");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_ShowGuide, this, "ShowGuide");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_CloseGuide, this, "CloseGuide");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_DestroyBlokcer, this, "OnBlockerDestroy");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_ShowFloatTreasureBox, this, "ShowFloatTreasureBox");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_RefreshCoinValue, this, "RefreshCoinValue");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_CashRedPacket, this, "CashRedPacket");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_NewUserWelfare, this, "NewUserWelfare");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_RemoveNewUserWelfare, this, "RemoveNewUserWelfare");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_GameStatus, this, "OnGetGameStatus");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnLoadNextLevel, this, "OnLoadNextLevel");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_HideRedPacketRain, this, "HideRedPacketRain");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnRedPacketRain, this, "OnRedPacketRain");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_ShowLotteryState, this, "ShowLotteryState");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_ShowEndScoreTips, this, "OnShowEndScoreTips");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnReceiveCoinBtnShow, this, "OnReceiveCoinBtnShow");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnReceiveCoinBtnHide, this, "OnReceiveCoinBtnHide");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnShowDailyChestEntry, this, "OnShowLuckyBox");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnHideDailyChestEntry, this, "OnHideLuckyBox");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnBonusDogsEntrance, this, "OnShowBounsDogsBtn");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnBonusDogsCollectAni, this, "OnShowBonusDogsCollectAni");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Recerve_OnHideBonusDogsEntrance, this, "OnHideBonusDogsEntrance");
        //导视
        EventDispatcher.RemoveListener(GlobalEventsName.Events_GuideReceiveBtnClick, this, "GuideReceiveMoneyBtnClick");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_GuideDailyMissionBtnClick, this, "GuideDailyMissionBtnClick");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_ShowDailyTaskGuide, this, "OnShowDailyTaskGuide");
        //弱导视
        EventDispatcher.RemoveListener(GlobalEventsName.Events_OnWeakGuideChecked, this, "OnWeakGuideChecked");

        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnRefreshTaskCount, this, "OnRefreshDailyMissionIconCorner");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnShowHandGuide, this, "OnShowHandWeakGuide");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_ShowAreaGuide, this, "OnShowAreaGuide");

        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnAddBubbleEvent, this, "OnAddBubbleEvent");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnLuckyBagEvent, this, "OnReceiveLuckyBagEvent");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_RefreshRedPacketValue, this, "RefreshRedPacketValue");
    }

    #region 坐标获取
    /// <summary>
    /// Returns the rect's world position, the form the fly-effect listeners receive in OnEnterGame.
    /// </summary>
    Vector3 GetWorldPos(RectTransform rect)
    {
        return rect.position;
        
    }

    /// <summary>
    /// Projects a world point to the screen with Camera2D, then converts that screen point into
    /// RootRect's local space. If the conversion fails, the result is zero, which puts the guide at
    /// RootRect's local origin.
    /// </summary>
    Vector2 Get2DRectPos(RectTransform rect)
    {
        Vector2 pos = CameraManager.Instance.Camera2D.WorldToScreenPoint(rect.position);
        Vector2 retPos;

        if( RectTransformUtility.ScreenPointToLocalPointInRectangle(RootRect,pos,CameraManager.Instance.Camera2D,out retPos))
        {
            return retPos;
        }

        return Vector2.zero;
    }
    /// <summary>
    /// This overload does the same for plain world points, such as blocker and tile positions.
    /// </summary>
    Vector2 Get2DRectPos(Vector3 pos)
    {
        Vector2 lsp = CameraManager.Instance.Camera2D.WorldToScreenPoint(pos);
        Vector2 retPos;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(RootRect, lsp, CameraManager.Instance.Camera2D, out retPos))
        {
            return retPos;
        }

        return Vector2.zero;
    }
    #endregion

    public void HideRedPacketRain()
    {
        RedPackageRain_Root_obj.SetActive(false);
    }
    /// <summary>
    /// A positive count shows the timer, hides the receive signal and starts the countdown. Zero or
    /// less goes straight to the time-over state, which also calls RedPacketRainComplete.
    /// </summary>
    public void OnRedPacketRain(int totalSeconds)
    {
        RedPackageRain_Root_obj.SetActive(true);
        if(totalSeconds>0)
        {
            RedPackageRain_TimeCount_obj.SetActive(true);
            RedPackageRain_ReceiveSignal_obj.SetActive(false);
            m_RedPacketTotolSeconds = totalSeconds;
            m_RedPacketRainTimecountSwitch = true;
        }
        else
        {
            OnRedPackageTimeOver();
        }
    }

    public void ShowLotteryState(bool state)
    {
        Lottery_Root_obj.SetActive(state);
    }
    public void OnClickRedPackageRain()
    {
        // Passes true when no countdown is running, for example after time is over.
        AndroidManager.RedPacketRainClick(!m_RedPacketRainTimecountSwitch);
    }

    public void OnClickLotteryBtn()
    {
        AndroidManager.LotteryClick();
    }

    /// <summary>
    /// Swaps the timer display for the receive signal and stops the countdown, so Update does not
    /// call this again for the same countdown.
    /// </summary>
    private void OnRedPackageTimeOver()
    {
        RedPackageRain_TimeCount_obj.SetActive(false);
        RedPackageRain_ReceiveSignal_obj.SetActive(true);
        m_RedPacketTotolSeconds = 0;
        m_RedPacketRainTimecountSwitch = false;
        AndroidManager.RedPacketRainComplete();
    }

    public void OnReceiveCoinBtnHide()
    {
        ReceiveCoin_Root_obj.SetActive(false);
    }

    public void OnReceiveCoinBtnShow()
    {
        ReceiveCoin_Root_obj.SetActive(true);
    }

    public void OnClickReceiveCoinBtn ()
    {
        AndroidManager.AdTaskEnterClick();
    }

    public void OnClickLuckyBox()
    {
        AndroidManager.ClickDailyChestEntry();
    }
    public void OnShowLuckyBox()
    {
        LuckyBox_obj.SetActive(true);
    }

    public void OnHideLuckyBox()
    {
        LuckyBox_obj.SetActive(false);
    }

    public void OnClickBonusDogsBtn ()
    {
        AndroidManager.GoToBonusDog();
    }

    public void OnShowBounsDogsBtn(float value)
    {
        BonusDogsEntrance_obj.SetActive(true);
        // Uses default float formatting, so 2.5 shows as "2.5".
        BonusDogsEntranceValue_txt.text = value.ToString();
    }

    public void OnHideBonusDogsEntrance ()
    {
        BonusDogsEntrance_obj.SetActive(false);
    }

    /// <summary>
    /// Shows progress as a percentage with two decimals and uses the same value as the fill. For
    /// example, 0.4567 shows "45.67%" with a fill of 0.4567. Each call replays the open clip and
    /// restarts the 3-second close timer.
    /// </summary>
    public void OnShowBonusDogsCollectAni(float progress)
    {
        if(!BonusDogsCollectAni_obj.activeSelf)
        {
            BonusDogsCollectAni_obj.SetActive(true);
        }
        BonusDogsCollectAni_ani.Play(BONUSDOGS_OPEN_CLIP_NAME);
        BonusDogsCollectAniProgress_txt.text = (progress*100).ToString("0.00") + "%";
        BonusDogsCollectAniProgress_img.fillAmount = progress;
        m_bonusDogsWaitTimer = 0;
        m_bonusDogsSwitch = true;
    }

    /// <summary>
    /// Plays the close clip either after the wait or when Escape is pressed, which is also the
    /// Android back key in Unity. It does not deactivate the popup object.
    /// </summary>
    void ClosingBonusDogsCollectAni()
    {
        if(m_bonusDogsSwitch)
        {
            if (m_bonusDogsWaitTimer>=m_bonusDogsWaitTime)
            {
                BonusDogsCollectAni_ani.Play(BONUSDOGS_CLOSE_CLIP_NAME);
                m_bonusDogsWaitTimer = 0;
                m_bonusDogsSwitch = false;
            }
            m_bonusDogsWaitTimer += Time.deltaTime;
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                BonusDogsCollectAni_ani.Play(BONUSDOGS_CLOSE_CLIP_NAME);
                m_bonusDogsWaitTimer = 0;
                m_bonusDogsSwitch = false;
            }
        }
    }

    /// <summary>
    /// Picks the sprite for 7, 8 or 9 compose areas. Any other count keeps whatever sprite was set
    /// before. CloseGuide later plays the close clip and hides the guide.
    /// </summary>
    public void OnShowAreaGuide()
    {
        AreaGuide.gameObject.SetActive(true);
        if(LevelManager.Instance.ComposeAreaCount == 8)
        {
            AreaGuideImg.sprite = AreaGuideSprite8;
        }
        else if(LevelManager.Instance.ComposeAreaCount == 7)
        {
            AreaGuideImg.sprite = AreaGuideSprite7;
        }
        else if (LevelManager.Instance.ComposeAreaCount == 9)
        {
            AreaGuideImg.sprite = AreaGuideSprite9;
        }
        AreaGuide.Play(AREA_GUIDE_OPEN_ANI);

        AndroidManager.BombGuideShow();
    }

	/// <summary>
	/// Shows exactly one of the two level groups and writes its level text.
	/// </summary>
	void RefreshInfoGroupDisplay()
	{
		if (User.Instance.GameStatusData.is_new_ui)
		{
			NewLevelGroup_obj.SetActive(true);
			OldLevelGroup_obj.SetActive(false);
			NewCurrentLevel_txt.text = User.Instance.MaxLevel.ToString();
        }
		else
		{
			NewLevelGroup_obj.SetActive(false);
			OldLevelGroup_obj.SetActive(true);
			CurLevel_Text.text = User.Instance.MaxLevel.ToString();
			AllLevel_txt.text = User.Instance.GameStatusData.highest_level.ToString();
		}
	}

	/// <summary>
	/// Stop and Rewind send each star clip back to its start. Local rotation and scale are also
	/// reset by hand, so a star does not keep a pose from a clip stopped part way. The previous
	/// progress drops to 0 so the slider animates from empty.
	/// </summary>
	void ResetProgressBar()
	{
		m_previousScoreProgress = 0;
		NewScoreSlider_progress.SliderShow(0);
		for (int i = 0; i < NewStarGoList.Count; i++)
		{
			StarGoData tmpData = NewStarGoList[i];
			tmpData.Anim.Stop();
			tmpData.Anim.Rewind();
			tmpData.NormalStar.SetActive(true);
			tmpData.NormalStar.transform.localRotation = Quaternion.identity;
			tmpData.NormalStar.transform.localScale = Vector3.one;
			tmpData.HightLightStar.SetActive(false);
			tmpData.HightLightStar.transform.localRotation = Quaternion.identity;
			tmpData.HightLightStar.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Maps the level score onto the bar using the three segment shares. Take StarScoreList as 100,
	/// 200, 400. A score of 50 with no star gives 0.35 × 50/100 = 0.175. A score of 150 with one
	/// star gives 0.35 + 0.3 × 50/100 = 0.5. A score of 300 with two stars gives 0.65 + 0.35 ×
	/// 100/200 = 0.825. A score of 500 with three stars gives 1.175, which is clamped to 1. After
	/// that, later calls return early.
	/// </summary>
	public void RefreshNewScoreSlider()
	{
		if (m_previousScoreProgress >= 1)
		{
			return;
		}

		int tmpCompletedCount = LevelManager.Instance.GetCurrentStarLevel();
		float tmpCurrentProgress = 0;

		//计算当前分数应赋的百分比
		if (tmpCompletedCount >= 2)
		{
			tmpCurrentProgress = m_oneStarScoreScale + m_twoStarScoreScale +
				(m_threeStarScoreScale * ((float)(LevelManager.Instance.CurLevelCore - LevelManager.Instance.StarScoreList[1]) / (LevelManager.Instance.StarScoreList[2] - LevelManager.Instance.StarScoreList[1])));
		}
		else if (tmpCompletedCount >= 1)
		{
			tmpCurrentProgress = m_oneStarScoreScale +
				(m_twoStarScoreScale * ((float)(LevelManager.Instance.CurLevelCore - LevelManager.Instance.StarScoreList[0]) / (LevelManager.Instance.StarScoreList[1] - LevelManager.Instance.StarScoreList[0])));
		}
		else if( tmpCompletedCount >= 0)
		{
                tmpCurrentProgress = m_oneStarScoreScale *((float) LevelManager.Instance.CurLevelCore / LevelManager.Instance.StarScoreList[0]);
        }
        if (tmpCurrentProgress > 1)
        {
            tmpCurrentProgress = 1;
        }

		// The last fraction is passed as the start point, so the slider animates from where it was
		// to the new value.
		NewScoreSlider_progress.SliderShow(tmpCurrentProgress,true ,null,m_previousScoreProgress);
		m_previousScoreProgress = tmpCurrentProgress;

		//检查是否已经获得了星星
		if (tmpCompletedCount >= 1 && !NewStarGoList[0].HightLightStar.activeSelf)
		{
			NewStarGoList[0].Anim.Play();
		}
		if (tmpCompletedCount >= 2 && !NewStarGoList[1].HightLightStar.activeSelf)
		{
			NewStarGoList[1].Anim.Play();
		}
		if (tmpCompletedCount >= 3 && !NewStarGoList[2].HightLightStar.activeSelf)
		{
			NewStarGoList[2].Anim.Play();
		}
    }

    /// <summary>
    /// Reports the guide tap, clears the guide type, closes the overlay, then acts exactly like a
    /// tap on the Task button.
    /// </summary>
    public void GuideDailyMissionBtnClick()
	{
        AndroidManager.ClickDailyTaskGuide();
        User.Instance.GuideType = ENGuideType.enNone;
        GuideRootMono.Close();
        OnClickTask();
    }

    /// <summary>
    /// Reports the guide tap, clears the guide type, closes the overlay, then sends the coin tap
    /// with true to mark it as coming from the guide.
    /// </summary>
    public void GuideReceiveMoneyBtnClick()
	{
        AndroidManager.ClickWithdrawGuide();
        User.Instance.GuideType = ENGuideType.enNone;
        GuideRootMono.Close();
        AndroidManager.ClickCoinValue(true);
    }

    /// <summary>
    /// Sets the guide type before showing the overlay, which is placed over the Task button.
    /// </summary>
    public void OnShowDailyTaskGuide()
	{
        AndroidManager.ShowDailyTaskGuideSuccess();
        User.Instance.GuideType = ENGuideType.enDailyMission;
        GuideRootMono.ShowGuideBG(ENGuideType.enDailyMission, Get2DRectPos(Task_rect));
    }

    /// <summary>
    /// Hides the hand, re-parents and places its root for the given type, then arms the 0.2-second
    /// delay that shows it. Types that point at a button return early and clear the guide type when
    /// that button is hidden. A type not listed in the switch keeps the root's current parent and
    /// position.
    /// </summary>
    public void OnShowWeakGuide(ENGuideType type ,Vector2 pos = new Vector2())
    {
        // Types ordered before enZero in the enum are ignored. enZero is also the base for the
        // index reported at the end.
        if (type < ENGuideType.enZero)
        {
            return;
        }

        WeakHand_ani.Stop();
        WeakHand_img.color = m_emptyColor;
        WeakGuideRoot_obj.SetActive(false);
        User.Instance.GuideType = type;
        switch (type)
        {
            case ENGuideType.enWeak_Destory:
                WeakGuideRoot_rect.SetParent(RootRect);
                WeakGuideRoot_rect.localPosition = pos;
                break;
            case ENGuideType.enWeak_TreasureBox:
                // The treasure-box hint is parented to the box itself, so it moves with the box's
                // flying animation.
                WeakGuideRoot_rect.SetParent(TreasureBox_rect);
                WeakGuideRoot_rect.localPosition = Vector3.zero;
                break;
                
            case ENGuideType.enWeak_PropCoin:
                WeakGuideRoot_rect.SetParent(RootRect);
                WeakGuideRoot_rect.localPosition = pos;
                break;
            case ENGuideType.enWeak_PropRedPacket:
                WeakGuideRoot_rect.SetParent(RootRect);
                 WeakGuideRoot_rect.localPosition = pos;
                break;
            case ENGuideType.enWeak_GetMoneyBox:
                if (!ReceiveCoin_Root_obj.activeSelf)
                {
                    User.Instance.GuideType = ENGuideType.enNone;
                    return;
                }
                WeakGuideRoot_rect.SetParent(RootRect);
                WeakGuideRoot_rect.localPosition = Get2DRectPos(ReceiveMoneyBoxBtn_rect);
                break;
            case ENGuideType.enWeak_DailyBox:
                if (!LuckyBox_obj.activeSelf)
                {
                    User.Instance.GuideType = ENGuideType.enNone;
                    return;
                }
                WeakGuideRoot_rect.SetParent(RootRect);
                WeakGuideRoot_rect.localPosition = Get2DRectPos(LuckyBoxBtn_rect);
                break;
            case ENGuideType.enWeak_Lottery:
                if (!Lottery_Root_obj.activeSelf)
                {
                    User.Instance.GuideType = ENGuideType.enNone;
                    return;
                }
                WeakGuideRoot_rect.SetParent(RootRect);
                WeakGuideRoot_rect.localPosition = Get2DRectPos(LotteryBtn_rect);
                break;
        }
        m_delayTimer_weakHand = 0;
        m_delaySwitch_weakHand = true;
        // The reported index is the type's distance from enZero. A type one step past enZero
        // reports 1.
        AndroidManager.ShowHandGuideSuccess((int)type - (int)ENGuideType.enZero);
    }

    /// <summary>
    /// Once the wait is reached, it shows the root, makes the hand opaque and plays the hand clip.
    /// Like the guide timers, it checks before adding frame time.
    /// </summary>
    void DelayWeakHand()
    {
        if (m_delaySwitch_weakHand)
        {
            if (m_delayTimer_weakHand >= m_delayWaitTime_weakHand)
            {
                WeakGuideRoot_obj.SetActive(true);
                WeakHand_img.color = m_fullColor;

                WeakHand_ani.Play("Anim_UI_HandGuide_Hand");
                m_delayTimer_weakHand = 0;
                m_delaySwitch_weakHand = false;
            }
            m_delayTimer_weakHand += Time.deltaTime;
        }
    }
    /// <summary>
    /// Hides the hand and makes it transparent. User.Instance.GuideType is left unchanged.
    /// </summary>
    public void OnWeakGuideChecked()
    {
        AndroidManager.HideHandGuide();
        WeakHand_ani.Stop();

        WeakHand_img.color = m_emptyColor;
        WeakGuideRoot_obj.SetActive(false);
    }

    /// <summary>
    /// A count of 0 or less hides the badge. A count of 3 shows it with "3".
    /// </summary>
    public void OnRefreshDailyMissionIconCorner(int count)
    {
        if(count<=0)
        {
            DailyMissionCorner_obj.SetActive(false);
            return;
        }
        DailyMissionCorner_obj.SetActive(true);
        DailyMissionCorner_txt.text = count.ToString();
    }

    /// <summary>
    /// Works out where the hand points for the current guide type, then passes it to
    /// OnShowWeakGuide. This relies on enum order: only values at or after enWeak_Destory get past
    /// the first check.
    /// </summary>
    public void OnShowHandWeakGuide()
    {
        if(User.Instance.GuideType<ENGuideType.enWeak_Destory)
        {
            return;
        }
        Vector2 tmpPos = Vector2.zero;
        switch(User.Instance.GuideType)
        {
            case ENGuideType.enWeak_Destory:
                // CheckEnd returns -1 when there is no tile to point at. In that case the guide
                // type is cleared and no hand is shown.
                int index = LevelManager.Instance.Map.CheckEnd();
                if(index == -1)
                {
                    User.Instance.GuideType = ENGuideType.enNone;
                    return; 
                }
                tmpPos = Get2DRectPos(LevelManager.Instance.Map.GetTiled(index).Position);
                break;

                    
            case ENGuideType.enWeak_PropCoin:
                if (LevelManager.Instance.CoinBlocker == null)
                {
                    User.Instance.GuideType = ENGuideType.enNone;
                    return;
                }
                tmpPos = Get2DRectPos(LevelManager.Instance.CoinBlocker.Position);
                break;
            case ENGuideType.enWeak_PropRedPacket:
                if (LevelManager.Instance.RedPacketBlocker == null)
                {
                    User.Instance.GuideType = ENGuideType.enNone;
                    return;
                }
                tmpPos = Get2DRectPos(LevelManager.Instance.RedPacketBlocker.Position);
                break;
        }
        // Types with no case here pass a zero position. OnShowWeakGuide places those from their
        // own button rects or parents.
        OnShowWeakGuide(User.Instance.GuideType, tmpPos);
    }

    public void OnAddBubbleEvent(int value)
    {
        BubbleRootMono.AddBubbles(value);
    }

    /// <summary>
    /// When shown with progress, the text and fill come from curState over targetState, so 2 of 5
    /// gives a fill of 0.4. Without progress, fixed text replaces the fraction and the slider is
    /// hidden.
    /// </summary>
    public void OnReceiveLuckyBagEvent(bool isshow,bool isShowProgress,int curState,int targetState)
    {
        if(isshow)
        {
            LuckyBag_obj.SetActive(true);
            if(isShowProgress)
            {
                LuckyBag_txt.text = string.Format("第{0}/{1}关", curState, targetState);
                LuckyBagSlider_img.gameObject.SetActive(true);
                LuckyBagSlider_img.fillAmount = (float)curState / targetState;
            }
            else
            {
                LuckyBag_txt.text = "明日继续";
                LuckyBagSlider_img.gameObject.SetActive(false);
            }
        }
        else
        {
            LuckyBag_obj.SetActive(false);
        }
    }

    public void OnClickLuckyBag()
    {
        AndroidManager.UpgradeLuckyBagClick();
    }
}
