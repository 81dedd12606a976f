// Stand-in for the Android app (with Program.cs and Scene.cs, which stand in for the Unity scene and
// prefabs): the Java side that AndroidManager calls. Each call is printed; the getters answer the
// values that `set NAME VALUE` lines change.
using System;
using System.Collections.Generic;

namespace com.unity.plugin
{
    public static class ReceiveManager
    {
        private static readonly Dictionary<string, string> m_Answers = new Dictionary<string, string>
        {
            { "getTopOffsetValue", "0" },
            { "isLastChessRewardEnable", "false" },
            { "getLastChessRewardValue", "100" },
            { "getAdData", "" },
            { "hasSoundEffect", "true" },
            { "hasBombEffect", "true" },
            { "hasLevelUpgradeVoice", "true" },
            { "getBombCondition", "8" },
            { "getBombActivateLevel", "1" },
            { "getBombRange", "3" },
            { "getBombScoreReward", "100" },
            { "getLoadingBottomText", "Loading tip" },
            { "getStarTargetScoreValueList", "1000,2000,3000" },
            { "getNoTouchIntervalTime", "5" },
            { "isBubbleShowValue", "true" },
            { "getBubbleShowCount", "3" }
        };

        internal static void Set(string name, string value)
        {
            m_Answers[name] = value;
        }

        private static void Print(string name, params object[] args)
        {
            Console.WriteLine("java: " + name + "(" + string.Join(", ", args) + ")");
        }

        private static string Answer(string name, params object[] args)
        {
            Print(name, args);
            return m_Answers[name];
        }

        public static void goToProfilePage() { Print("goToProfilePage"); }
        public static void goToCashRedPacketPage() { Print("goToCashRedPacketPage"); }
        public static void goToTaskPage() { Print("goToTaskPage"); }
        public static void goToNewUserWelfarePage() { Print("goToNewUserWelfarePage"); }
        public static void gotoBonusDog() { Print("gotoBonusDog"); }
        public static void upgradeLevel(int level, int currentLevelScore) { Print("upgradeLevel", level, currentLevelScore); }
        public static void onClickCashRedPacket(bool isShowingGuide) { Print("onClickCashRedPacket", isShowingGuide); }
        public static void onClickFloatTreasureBox() { Print("onClickFloatTreasureBox"); }
        public static void onClickCoinProp() { Print("onClickCoinProp"); }
        public static void onClickDailyChest() { Print("onClickDailyChest"); }
        public static void onClickDailyChestEntry() { Print("onClickDailyChestEntry"); }
        public static void onStartGame(bool isRestartGame) { Print("onStartGame", isRestartGame); }
        public static void onUnityInitFinished() { Print("onUnityInitFinished"); }
        public static void onClickCoinValue(bool isShowingGuide) { Print("onClickCoinValue", isShowingGuide); }
        public static void onClickDisappear(int count) { Print("onClickDisappear", count); }
        public static void onRestartAlertShow() { Print("onRestartAlertShow"); }
        public static void onClickRestartGame() { Print("onClickRestartGame"); }
        public static void onClickContinueGame() { Print("onClickContinueGame"); }
        public static void onLoadingFinished() { Print("onLoadingFinished"); }
        public static void onNewUserWelfareGuideHide() { Print("onNewUserWelfareGuideHide"); }
        public static void onGameClickDisappearFinished(int lastCount) { Print("onGameClickDisappearFinished", lastCount); }
        public static void onStartLoading() { Print("onStartLoading"); }
        public static void onUnityCrash(string errorMsg) { Print("onUnityCrash", errorMsg); }
        public static void onAdTaskEnterClick() { Print("onAdTaskEnterClick"); }
        public static void setCoinIconPosition(int x, int y) { Print("setCoinIconPosition", x, y); }
        public static void onLotteryClick() { Print("onLotteryClick"); }
        public static void onRedPacketRainClick(bool ready) { Print("onRedPacketRainClick", ready); }
        public static void onRedPacketRainComplete() { Print("onRedPacketRainComplete"); }
        public static void onBombCreate() { Print("onBombCreate"); }
        public static void onBombClick(int type) { Print("onBombClick", type); }
        public static void onBombGuideShow() { Print("onBombGuideShow"); }
        public static void onShowHandGuideSuccess(int type) { Print("onShowHandGuideSuccess", type); }
        public static void onHideHandGuide() { Print("onHideHandGuide"); }
        public static void onShowChessMatchGuideSuccess() { Print("onShowChessMatchGuideSuccess"); }
        public static void onShowWithdrawGuideSuccess() { Print("onShowWithdrawGuideSuccess"); }
        public static void onShowDailyTaskGuideSuccess() { Print("onShowDailyTaskGuideSuccess"); }
        public static void onShowRedPacketPropGuideSuccess() { Print("onShowRedPacketPropGuideSuccess"); }
        public static void onClickChessMatchGuide() { Print("onClickChessMatchGuide"); }
        public static void onClickWithdrawGuide() { Print("onClickWithdrawGuide"); }
        public static void onClickDailyTaskGuide() { Print("onClickDailyTaskGuide"); }
        public static void onClickRedPacketPropGuide() { Print("onClickRedPacketPropGuide"); }
        public static void noTouchActionLittleSecond() { Print("noTouchActionLittleSecond"); }
        public static void onBubbleClick(int value) { Print("onBubbleClick", value); }
        public static void UpgradeLuckyBagClick() { Print("UpgradeLuckyBagClick"); }

        public static int getTopOffsetValue() { return int.Parse(Answer("getTopOffsetValue")); }
        public static bool isLastChessRewardEnable() { return bool.Parse(Answer("isLastChessRewardEnable")); }
        public static int getLastChessRewardValue(int lastCount) { return int.Parse(Answer("getLastChessRewardValue", lastCount)); }
        public static string getAdData() { return Answer("getAdData"); }
        public static bool hasSoundEffect() { return bool.Parse(Answer("hasSoundEffect")); }
        public static bool hasBombEffect() { return bool.Parse(Answer("hasBombEffect")); }
        public static bool hasLevelUpgradeVoice() { return bool.Parse(Answer("hasLevelUpgradeVoice")); }
        public static int getBombCondition() { return int.Parse(Answer("getBombCondition")); }
        public static int getBombActivateLevel() { return int.Parse(Answer("getBombActivateLevel")); }
        public static int getBombRange() { return int.Parse(Answer("getBombRange")); }
        public static int getBombScoreReward() { return int.Parse(Answer("getBombScoreReward")); }
        public static string getLoadingBottomText() { return Answer("getLoadingBottomText"); }
        public static string getStarTargetScoreValueList(int level) { return Answer("getStarTargetScoreValueList", level); }
        public static int getNoTouchIntervalTime() { return int.Parse(Answer("getNoTouchIntervalTime")); }
        public static bool isBubbleShowValue() { return bool.Parse(Answer("isBubbleShowValue")); }
        public static int getBubbleShowCount() { return int.Parse(Answer("getBubbleShowCount")); }
    }
}
