/*
 * Receives string messages from the Java side by method name and routes them into the game. Each
 * handler either passes the JSON text to User for parsing or raises a global event through
 * EventDispatcher, and in the second case the payload is ignored. A few handlers call LevelManager
 * directly. Failure and show-loading messages reach AppFacade's listeners, which stop or restart
 * loading.
 */
using UnityEngine;

public class ReceiveEventManager : MonoBehaviour
{
    public void OnGetGameStatusSuccessEvent(string jsonData)
    {
        User.Instance.OnReceiveGameStatusEvent(jsonData);
    }

    public void OnGetGameStatusFailureEvent(string jsonData)
    {
        // Reaches AppFacade.OnGameStatusFailure, which cancels loading coroutines only while
        // loading hasn't ended.
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_GameStatusFailure);
    }
    
    public void OnShowCashRedPacketEnterEvent(string jsonData)
    {
        User.Instance.OnReceiveCashRedPacketEvent(jsonData);
    }
    
    public void OnShowOrRefreshBonusDogEnterEvent(string jsonData)
    {
        User.Instance.OnReceiveBonusDogsEntranceDataEvent(jsonData);
    }
    
    public void OnHideBonusDogEnterEvent(string jsonData)
    {
        EventDispatcher.Notify(GlobalEventsName.Events_Recerve_OnHideBonusDogsEntrance);
    }

    public void OnShowBonusDogCollectAnimEvent(string jsonData)
    {
        User.Instance.OnReceiveBonusDogsCollectAniDataEvent(jsonData);
    }

    public void OnShowCashRedPacketPropEvent(string jsonData)
    {
        User.Instance.OnReceiveShowCashRedPacketPropEvent(jsonData);
    }
    
    public void OnRefreshCoinValueEvent(string jsonData)
    {
        User.Instance.OnReceiveRefreshCoinEvent(jsonData);
    }
    
    public void OnShowOrRefreshNewUserWelfareEvent(string jsonData)
    {
        User.Instance.OnReceiveNewUserWelfarEvent(jsonData);
    }
    
    public void OnShowFloatTreasureBoxEvent(string jsonData)
    {
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_ShowFloatTreasureBox);
    }
    
    public void OnShowCoinPropEvent(string jsonData)
    {
        User.Instance.OnReceiveShowCoinPropEvent(jsonData);
    }
    
    public void OnShowDailyChestEvent(string jsonData)
    {
        // Calls LevelManager directly instead of raising an event; the payload is not used.
        LevelManager.Instance.OnCheckDailyChest(false);
    }
    
    public void OnShowDailyChestEntryEvent(string jsonData)
    {
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnShowDailyChestEntry);
    }
    
    public void OnHideDailyChestEntryEvent(string jsonData)
    {
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnHideDailyChestEntry);
    }
    
    public void OnShowLoadingEvent(string jsonData)
    {
        // AppFacade.OnShowLoading reacts to this only before loading has ended, and SwitchState
        // ignores it while loading is already running.
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnShowLoading);
    }
    
    public void OnRemoveNewUserWelfareEvent(string jsonData)
    {
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_RemoveNewUserWelfare);
    }
    
    public void OnShowAdTaskEnterEvent(string jsonData)
    {
        // The ad-task entry messages map to the coin-button show and hide events.
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnReceiveCoinBtnShow);
    }
    
    public void OnRemoveAdTaskEnterEvent(string jsonData)
    {
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_OnReceiveCoinBtnHide);
    }
    
    public void OnLoadNextLevelEvent(string jsonData)
    {
        // The JSON goes to User; AppFacade separately listens for Events_Receive_OnLoadNextLevel
        // to play the coin flight and start gameplay.
        User.Instance.OnReceiveLoadNextLevelDataEvent(jsonData);
    }
    
    public void OnShowCollectAnimEvent(string jsonData)
    {
        User.Instance.OnReceiveCollectAnimDataEvent(jsonData);
    }
    
    public void OnShowRedPacketRainEvent(string jsonData)
    {
        User.Instance.OnReceiveRedPacketRainDataEvent(jsonData);
    }
    
    public void OnHideRedPacketRainEvent(string jsonData)
    {
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_HideRedPacketRain);
    }
    
    public void OnShowLotteryEvent(string jsonData)
    {
        // Both lottery messages share one event and differ only in the bool argument: true here,
        // false for hide.
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_ShowLotteryState, true);
    }
    
    public void OnHideLotteryEvent(string jsonData)
    {
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_ShowLotteryState, false);
    }
    
    public void OnShowChessMatchGuideEvent(string jsonData)
    {
        // LevelManager.TryShowGuide decides whether the guide shows; the payload is not passed on.
        LevelManager.Instance.TryShowGuide();
    }
    
    /// <summary>
    /// This takes no parameter, unlike the other handlers.
    /// </summary>
    public void OnShowDailyTaskGuideEvent()
    {
        EventDispatcher.Notify(GlobalEventsName.Events_Receive_ShowDailyTaskGuide);
    }
    
    public void OnRefreshTaskCountEvent(string jsonData)
    {
        User.Instance.OnReceiveRefreshTaskCountDataEvent(jsonData);
    }
    
    public void OnShowHandGuideEvent(string jsonData)
    {
        User.Instance.OnShowHandGuideDataEvent(jsonData);
    }
    
    public void OnAddBubbleEvent(string jsonData)
    {
        User.Instance.OnReceiveAddBubbleEvent(jsonData);
    }

    public void OnRefreshUpgradeLuckyBagEvent(string jsonData)
    {
        User.Instance.OnRefreshUpgradeLuckyBagEvent(jsonData);
    }
}
