/// <summary>
/// Shared enums for the game state, the play flow, board pieces, their destruction and prizes,
/// sounds and guides. ENSound's integer values are the ids AudioManager looks up in the audio
/// table, and ENBlockerType selects BlockerManager's pools. In ENGuideType, enBasic and enBomb
/// share enRedPacket's value 4, so converting 4 back to a name can give any of the three. The weak
/// guides run from 101 to 107.
/// </summary>
public enum ENState
{
    enLoading,
    enGamePlay
}

public enum ENPlayState
{
    enPerpare,
    enFlayAnim,
    enPlay,
    enEnd
}

public enum FSStateType
{
    FSDestroyBlockers,
    FSFalling,
    FSCheckEnd,
    FSGameEnd
}

public enum ENBlockerType
{
    enBase,
    enArea
}

public enum ENBlockerAnima
{
    enReset,
    enTips
}

public enum ENDestroyType
{
    enNone,
    enBase,
    enArea
}

public enum ENCollectType
{
    enNone,
    enRedPacket,
    enCoin,
    enDailyChest
}

public enum ENAreaDestroyProp
{
    enNone,
    enPropCoin,
    enPropRed,
    enCoinAndRed
}

public enum ENDestroyHints
{
    enGameSuccess
}

public enum ENPlayerPrefs
{
    enInt
}

public enum ENSound
{
    enDestroy,
    enAreaDestroy,
    enPerfect_clearance,
    enRemaining_steps,
    enWonderful,
    enCongratulations
}

/// <summary>
/// Hand (weak) guides are 100 + the host's show_type.
/// </summary>
public enum ENGuideType
{
    enNone = 0,
    enGetMoney,
    enDailyMission,
    enLevel,
    enRedPacket,
    enCoin,
    enNewuerWelfare,
    enAreaEffect,
    enBasic = enRedPacket,
    enBomb = enRedPacket,

    enZero = 100,
    enWeak_Destory = 101,
    enWeak_TreasureBox,
    enWeak_PropCoin,
    enWeak_PropRedPacket,
    enWeak_GetMoneyBox,
    enWeak_DailyBox,
    enWeak_Lottery
}
