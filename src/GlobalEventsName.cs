/*
 * Names the events passed to EventDispatcher. The dispatcher matches on the string value, so a
 * listener and a notifier meet only when they use identical strings, and a field name need not
 * match its value; for example Events_SendSliderRectPos holds "SendSliderRectPos". The fields are
 * static but not readonly, so reassigning one changes the key for later AddListener and Notify
 * calls, while existing registrations keep the old string. Notify passes its extra arguments
 * straight to the handler method, so each handler's parameters must match what the notifier sends.
 */
using UnityEngine;

public class GlobalEventsName
{
    /// <summary>
    /// FSGameEnd sends one ENDestroyHints argument, so handlers need a single matching parameter.
    /// </summary>
    public static string Events_ShowHint = "Events_ShowHint";
    public static string Events_EnterGame = "Events_EnterGame";
    public static string Events_QuitGame = "Events_QuitGame";
    public static string Events_ShowGuide = "Events_ShowGuide";
    public static string Events_ShowGuideBG = "Events_ShowGuideBG";
    public static string Events_CloseGuide = "Events_CloseGuide";
    public static string Events_StartLoading = "Events_StartLoading";
    public static string Events_EndLoading = "Events_EndLoading";

    /// <summary>
    /// Sent with no arguments after each clear in FSDestroyBlockers.Finish and on FSGameEnd's
    /// reward path.
    /// </summary>
    public static string Events_DestroyBlokcer = "Events_DestroyBlokcer";
    public static string Events_SendSliderRectPos = "SendSliderRectPos";
    /// <summary>
    /// Sent with two arguments, the blocker count and the reward value from FSGameEnd.
    /// </summary>
    public static string Events_ShowEndScoreTips = "Events_ShowEndScoreTips";
    /// <summary>
    /// Sent with no arguments, only when the area guide is first shown.
    /// </summary>
    public static string Events_ShowAreaGuide = "Events_ShowAreaGuide";

    public static string Events_GuideReceiveBtnClick = "GuideReceiveBtnClick";
    public static string Events_GuideDailyMissionBtnClick = "GuideDailyMissionBtnClick";
    public static string Events_OnWeakGuideChecked = "OnWeakGuideChecked";

    public static string Events_Receive_GameStatus = "Events_Receive_GameStatus";
    public static string Events_Receive_CashRedPacket = "Events_Receive_CashRedPacket";
    public static string Events_Receive_ShowCashRedPacketProp = "Events_Receive_ShowCashRedPacketProp";
    public static string Events_Receive_RefreshCoinValue = "Events_Receive_RefreshCoinValue";
    public static string Events_Receive_NewUserWelfare = "Events_Receive_ReceiveGameStatus";
    public static string Events_Receive_RemoveNewUserWelfare = "Events_Receive_RemoveNewUserWelfare";
    public static string Events_Receive_ShowFloatTreasureBox = "Events_Receive_ShowFloatTreasureBox";
    public static string Events_Receive_GameStatusFailure = "Events_Receive_GameStatusFailure";
    public static string Events_Receive_OnShowLoading = "Events_Receive_OnShowLoading";
    public static string Events_Receive_OnLoadNextLevel = "Events_Receive_OnLoadNextLevel";
    public static string Events_Receive_OnRedPacketRain = "Events_Receive_OnRedPacketRain";
    public static string Events_Receive_HideRedPacketRain = "Events_Receive_HideRedPacketRain";
    public static string Events_Receive_ShowLotteryState = "Events_Receive_ShowLotteryState";
    public static string Events_Receive_OnReceiveCoinBtnShow = "Events_Receive_OnReceiveCoinBtnShow";
    public static string Events_Receive_OnReceiveCoinBtnHide = "Events_Receive_OnReceiveCoinBtnHide";
    public static string Events_Receive_OnShowDailyChestEntry = "Events_Receive_OnShowDailyChestEntry";
    public static string Events_Receive_OnHideDailyChestEntry = "Events_Receive_OnHideDailyChestEntry";
    public static string Events_Receive_OnBonusDogsEntrance = "Events_Receive_OnBonusDogsEntrance";
    public static string Events_Receive_OnBonusDogsCollectAni = "Events_Receive_OnBonusDogsCollectAni";
    public static string Events_Recerve_OnHideBonusDogsEntrance = "Events_Recerve_OnHideBonusDogsEntrance";
    public static string Events_Receive_OnRefreshTaskCount = "Events_Receive_OnRefreshTaskCount";
    public static string Events_Receive_OnShowHandGuide = "Events_Receive_OnShowHandGuide";
    public static string Events_Receive_ShowDailyTaskGuide = "Events_Receive_ShowDailyTaskGuide";
    public static string Events_Receive_OnAddBubbleEvent = "Events_Recerve_OnAddBubbleEvent";
    public static string Events_Receive_OnLuckyBagEvent = "Events_Receive_OnLuckyBagEvent";
    public static string Events_Receive_RefreshRedPacketValue = "Events_Receive_RefreshRedPacketValue";
}
