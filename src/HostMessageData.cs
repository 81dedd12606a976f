/// <summary>
/// Data-only classes, each a set of public fields with no methods or checks, so any field left
/// unset keeps its default of 0, false or null. Amounts use different types: coin_value is a long,
/// total and totalCoin are doubles, and the welfare and bonus values are floats.
/// ShowHandGuideData.show_type is the value that the hand entries of ENGuideType offset by 100.
/// </summary>
public class GameStatusData
{
    public int color_count_type;
    public bool cash_page_guide_needed;
    public bool is_guide_level;
    public bool is_game_guide_level;
    public int highest_level;
    public bool is_new_ui;
    public string head_image_url;
    public long coin_value;
}

public class CashRedPacketData
{
    public bool enabled;
    public double total;
}

public class RefreshCoinData
{
    public long coin_value;
}

public class NewUserWelfarData
{
    public float new_user_welfare_target;
    public bool is_need_guide;
    public bool is_start_take_task;
    public string tip_msg;
    public int could_take_tasks_count;
}

public class ShowCashRedPacketPropData
{
    public bool is_need_guide;
}

public class ShowCoinPropData
{
    public bool is_need_guide;
}

public class CollectAnimData
{
    public int type;
    public double totalCoin;
}

public class LoadNextLevelData
{
    public int color_count_type;
    public bool is_need_withdraw_guide;
    public int highest_level;
}

public class RedPacketRainData
{
    public int count_down_sec;
}

public class BonusDogsEntranceData
{
    public float today_bonus_value;
}

public class BounsDogsCollectAniData
{
    public float bonus_dog_progress;
}

public class RefreshTaskCountData
{
    public int task_count;
}

public class ShowHandGuideData
{
    public int show_type;
}

public class BubbleValueData
{
    public int value;
}

public class LuckyBagData
{
    public bool isShow;
    public bool isShowProgress;
    public int currentLevel;
    public int targetLevel;
}
