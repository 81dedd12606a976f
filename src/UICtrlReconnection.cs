/*
 * Offers to resume an earlier game once loading ends. If the stored score is above zero, it sets
 * the reconnection flag, fills the text with the score, calls AndroidManager.RestartAlertShow and
 * shows the panel. Restart wipes saved progress and replays; continue only closes the panel. Both
 * buttons clear the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICtrlReconnection : MonoBehaviour
{
    public GameObject Root;
    public Text DescribeTxt;
    public Button RestartBtn;
    public Button ContinueBtn;

    private void Awake()
    {
        RegisterEvents();
    }

    private void OnDestroy()
    {
        DeregisterEvents();
    }

    private void RegisterEvents()
    {
        RestartBtn.onClick.AddListener(OnClickRestartBtn);
        ContinueBtn.onClick.AddListener(OnClickContinueBtn);

        EventDispatcher.AddListener(GlobalEventsName.Events_EndLoading, this, "OnCheckPanel");
    }

    private void DeregisterEvents()
    {
        RestartBtn.onClick.RemoveListener(OnClickRestartBtn);
        ContinueBtn.onClick.RemoveListener(OnClickContinueBtn);

        EventDispatcher.RemoveListener(GlobalEventsName.Events_EndLoading, this, "OnCheckPanel");
    }

    private void InitUI()
    {
        // {0} is replaced by the stored score.
        DescribeTxt.text = string.Format("上次游戏获得{0}分，是否继续？", User.Instance.AllCore);
    }

    public void OnCheckPanel()
    {
        // Runs on every end-of-loading event, so a zero score also clears the flag. User checks
        // this flag before claiming any guide.
        FSManager.Instance.IsReconnection = User.Instance.AllCore > 0;
        if (FSManager.Instance.IsReconnection)
        {
            AndroidManager.RestartAlertShow();
            InitUI();
        }

        Root.SetActive(FSManager.Instance.IsReconnection);
    }

    private void OnClickRestartBtn()
    {
        // Saved progress is reset to level 1 and score 0 before the replay is requested.
        User.Instance.ClearPlayerPrefs();
        OnQuitReconnection();

        LevelManager.Instance.ReplayGame();
        AndroidManager.ClickRestartGame();
    }

    private void OnClickContinueBtn()
    {
        OnQuitReconnection();

        AndroidManager.ClickContinueGame();
    }

    private void OnQuitReconnection()
    {
        Root.SetActive(false);
        FSManager.Instance.IsReconnection = false;
    }
}
