/*
 * Bridges the game to a Java plugin class through static JNI calls. Every method forwards to one
 * static Java method on that class by its exact name and passes its arguments along. The typed
 * calls return the Java result converted to int, bool or string. Void methods report game events
 * such as clicks, guides and level upgrades to the Java side, and getters read values the game
 * then uses, such as bomb settings, offsets and text. Nothing is held besides the one shared class
 * handle, so calls may come in any order, but each name string must match a Java static method
 * with compatible parameter types.
 */
using UnityEngine;

public static class AndroidManager
{
    /// <summary>
    /// Created once by the static initializer and shared by every call below; the string is the
    /// fully qualified Java class that each method name is looked up on.
    /// </summary>
    private static readonly AndroidJavaClass PluginClass = new AndroidJavaClass("com.unity.plugin.ReceiveManager");

    public static void GoToProfilePage()
    {
        PluginClass.CallStatic("goToProfilePage");
    }

    public static void GoToCashRedPacketPage()
    {
        PluginClass.CallStatic("goToCashRedPacketPage");
    }

    public static void GoToTaskPage()
    {
        PluginClass.CallStatic("goToTaskPage");
    }

    public static void GoToNewUserWelfarePage()
    {
        PluginClass.CallStatic("goToNewUserWelfarePage");
    }

    public static void GoToBonusDog()
    {
        // The Java method is named gotoBonusDog, with a lowercase 'to' unlike the C# name, and the
        // string must match the Java side exactly.
        PluginClass.CallStatic("gotoBonusDog");
    }

    public static void UpgradeLevel(int level, int currentLevelScore)
    {
        // Both ints go over as Java int arguments in this order, so the Java method needs an (int,
        // int) signature.
        PluginClass.CallStatic("upgradeLevel", level, currentLevelScore);
    }

    public static void ClickCashRedPacket(bool isShowingGuide)
    {
        PluginClass.CallStatic("onClickCashRedPacket", isShowingGuide);
    }

    public static void ClickFloatTreasureBox()
    {
        PluginClass.CallStatic("onClickFloatTreasureBox");
    }

    public static void ClickCoinProp()
    {
        PluginClass.CallStatic("onClickCoinProp");
    }

    public static void ClickDailyChest()
    {
        PluginClass.CallStatic("onClickDailyChest");
    }

    public static void ClickDailyChestEntry()
    {
        PluginClass.CallStatic("onClickDailyChestEntry");
    }

    public static void OnStartGame(bool isRestartGame)
    {
        PluginClass.CallStatic("onStartGame", isRestartGame);
    }

    public static void InitFinished()
    {
        PluginClass.CallStatic("onUnityInitFinished");
    }

    public static void ClickCoinValue(bool isShowingGuide)
    {
        PluginClass.CallStatic("onClickCoinValue", isShowingGuide);
    }

    public static void ClickDisappear(int count)
    {
        PluginClass.CallStatic("onClickDisappear", count);
    }

    /// <summary>
    /// CallStatic&lt;int&gt; reads a Java int return as is; no range check or default is applied on
    /// this side.
    /// </summary>
    public static int GetTopOffsetValue()
    {
        return PluginClass.CallStatic<int>("getTopOffsetValue");
    }
    
    public static bool IsLastChessRewardEnable()
    {
        return PluginClass.CallStatic<bool>("isLastChessRewardEnable");
    }
    
    public static int GetLastChessRewardValue(int lastCount)
    {
        return PluginClass.CallStatic<int>("getLastChessRewardValue", lastCount);
    }

    public static void RestartAlertShow()
    {
        PluginClass.CallStatic("onRestartAlertShow");
    }

    public static void ClickRestartGame()
    {
        PluginClass.CallStatic("onClickRestartGame");
    }

    public static void ClickContinueGame()
    {
        PluginClass.CallStatic("onClickContinueGame");
    }

    public static void LoadingFinished()
    {
        PluginClass.CallStatic("onLoadingFinished");
    }

    public static void NewUserWelfareGuideHide()
    {
        PluginClass.CallStatic("onNewUserWelfareGuideHide");
    }

    public static void GameClickDisappearFinished(int lastCount)
    {
        PluginClass.CallStatic("onGameClickDisappearFinished", lastCount);
    }

    public static void StartLoading()
    {
        PluginClass.CallStatic("onStartLoading");
    }

    /// <summary>
    /// Nothing is thrown here despite the C# name; the message is only handed to the Java method
    /// onUnityCrash.
    /// </summary>
    public static void ThrowException(string errorMsg)
    {
        PluginClass.CallStatic("onUnityCrash", errorMsg);
    }

    public static void AdTaskEnterClick()
    {
        PluginClass.CallStatic("onAdTaskEnterClick");
    }

    /// <summary>
    /// x and y go over as two Java ints, with no conversion or bounds check on this side.
    /// </summary>
    public static void SetCoinIconPosition(int x, int y)
    {
        PluginClass.CallStatic("setCoinIconPosition", x, y);
    }

    public static void LotteryClick()
    {
        PluginClass.CallStatic("onLotteryClick");
    }

    public static void RedPacketRainClick(bool ready)
    {
        PluginClass.CallStatic("onRedPacketRainClick", ready);
    }

    public static void RedPacketRainComplete()
    {
        PluginClass.CallStatic("onRedPacketRainComplete");
    }

    /// <summary>
    /// Returns whatever string the Java side produces; any parsing is left to the caller.
    /// </summary>
    public static string GetAdData()
    {
        return PluginClass.CallStatic<string>("getAdData");
    }

    public static bool hasSoundEffect()
    {
        return PluginClass.CallStatic<bool>("hasSoundEffect");
    }

    //炸弹效果
    public static bool HasBombEffect()
    {
        return PluginClass.CallStatic<bool>("hasBombEffect");
    }

    //开关-升级提示音
    public static bool HasLevelUpgradeVoice()
    {
        return PluginClass.CallStatic<bool>("hasLevelUpgradeVoice");
    }

    public static void BombCreate()
    {
        PluginClass.CallStatic("onBombCreate");
    }

    public static void BombClick(int type)
    {
        PluginClass.CallStatic("onBombClick", type);
    }
    
    public static void BombGuideShow()
    {
        PluginClass.CallStatic("onBombGuideShow");
    }
    
    /// <summary>
    /// Each bomb getter crosses JNI again and nothing is cached here, so repeated reads query the
    /// plugin every time.
    /// </summary>
    public static int GetBombCondition()
    {
        return PluginClass.CallStatic<int>("getBombCondition");
    }
    
    public static int GetBombActivateLevel()
    {
        return PluginClass.CallStatic<int>("getBombActivateLevel");
    }
    
    public static int GetBombRange()
    {
        return PluginClass.CallStatic<int>("getBombRange");
    }
    
    public static int GetBombScoreReward()
    {
        return PluginClass.CallStatic<int>("getBombScoreReward");
    }

    public static string GetLoadingBottomText()
    {
        return PluginClass.CallStatic<string>("getLoadingBottomText");
    }
    
    /// <summary>
    /// The level goes over as a Java int and the result comes back as one raw string; splitting it
    /// into scores is up to the caller.
    /// </summary>
    public static string GetStarTargetScoreValueList(int level)
    {
        return PluginClass.CallStatic<string>("getStarTargetScoreValueList", level);
    }

    public static void ShowHandGuideSuccess(int type)
    {
        PluginClass.CallStatic("onShowHandGuideSuccess", type);
    }
    
    public static void HideHandGuide()
    {
        PluginClass.CallStatic("onHideHandGuide");
    }
    
    public static void ShowChessMatchGuideSuccess()
    {
        PluginClass.CallStatic("onShowChessMatchGuideSuccess");
    }
    
    public static void ShowWithdrawGuideSuccess()
    {
        PluginClass.CallStatic("onShowWithdrawGuideSuccess");
    }
    
    public static void ShowDailyTaskGuideSuccess()
    {
        PluginClass.CallStatic("onShowDailyTaskGuideSuccess");
    }
    
    public static void ShowRedPacketPropGuideSuccess()
    {
        PluginClass.CallStatic("onShowRedPacketPropGuideSuccess");
    }

    public static void ClickChessMatchGuide()
    {
        PluginClass.CallStatic("onClickChessMatchGuide");
    }

    public static void ClickWithdrawGuide()
    {
        PluginClass.CallStatic("onClickWithdrawGuide");
    }

    public static void ClickDailyTaskGuide()
    {
        PluginClass.CallStatic("onClickDailyTaskGuide");
    }

    public static void ClickRedPacketPropGuide()
    {
        PluginClass.CallStatic("onClickRedPacketPropGuide");
    }
    
    public static void NoTouchActionLittleSecond()
    {
        PluginClass.CallStatic("noTouchActionLittleSecond");
    }
    
    public static int GetNoTouchIntervalTime()
    {
        return PluginClass.CallStatic<int>("getNoTouchIntervalTime");
    }
    
    public static bool isBubbleShowValue()
    {
        return PluginClass.CallStatic<bool>("isBubbleShowValue");
    }
    
    public static void BubbleClick(int value)
    {
        PluginClass.CallStatic("onBubbleClick", value);
    }

    public static void UpgradeLuckyBagClick()
    {
        // Unlike the other calls, this Java method name starts with a capital letter and matches
        // the C# name, so it must exist on the Java side with that exact casing.
        PluginClass.CallStatic("UpgradeLuckyBagClick");
    }
    
    public static int GetBubbleShowCount()
    {
        return PluginClass.CallStatic<int>("getBubbleShowCount");    
    }
}
