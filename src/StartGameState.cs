/// <summary>
/// Reads the host's bomb rules into LevelManager and starts a level.
/// </summary>
public class StartGameState
{
    public void OnEnter()
    {
        StartGame();
    }

    public void OnReenter()
    {
        StartGame();
    }

    private void StartGame()
    {
        LevelManager.Instance.ComposeAreaCount = AndroidManager.GetBombCondition();
        LevelManager.Instance.AreaCrushRange = AndroidManager.GetBombRange();
        LevelManager.Instance.DesEffectScore = AndroidManager.GetBombScoreReward();
        LevelManager.Instance.InitLevelData();
        LevelManager.Instance.OnPrepareGame();
    }
}
