using System.Collections;

/// <summary>
/// Loads the tables and prefabs, waits for the host's game status, then switches to play.
/// </summary>
public class LoadingState
{
    public void OnEnter()
    {
        EventDispatcher.Notify(GlobalEventsName.Events_StartLoading);
        AndroidManager.StartLoading();
        AppFacade.Instance.StartCoroutine(Loading());
    }

    private IEnumerator Loading()
    {
        ResourceManager.Instance.Load();
        ResourcePool.Instance.ReLoad();
        while (!User.Instance.IsReceivedData)
        {
            yield return null;
        }

        AppFacade.Instance.IsLoadingEnd = true;
        AppFacade.Instance.IsLoading = false;
        EventDispatcher.Notify(GlobalEventsName.Events_EndLoading);
        AndroidManager.LoadingFinished();
        AppFacade.Instance.SwitchState(ENState.enGamePlay);
    }
}
