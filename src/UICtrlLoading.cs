/*
 * Drives the loading screen from global events. A start event shows the panel and resets the bar,
 * and an end event hides the root. A failure event hides the spinner and the bar but leaves the
 * root up. While started, each frame eases the fill toward 0.98, so the bar never shows full.
 * Listeners added in Awake are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICtrlLoading : MonoBehaviour
{
    public GameObject Root;
    public GameObject ProgressRoot;
    public GameObject Loading;
    public Image Progress;
    public RectTransform MainRect;
    public Text Tip_txt;

    private bool m_IsStart;

    // Use this for initialization
    void Awake()
    {
        m_IsStart = false;
        Progress.fillAmount = 0;

        // Listeners are bound by method name, so these strings must match the public methods
        // below.
        EventDispatcher.AddListener(GlobalEventsName.Events_StartLoading, this, "StartLoading");
        EventDispatcher.AddListener(GlobalEventsName.Events_EndLoading, this, "EndLoading");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_GameStatusFailure, this, "GameStatusFailure");
    }

    void Start()
    {

    }

    public void StartLoading()
    {
        m_IsStart = true;
        Progress.fillAmount = 0;
        Root.SetActive(true);
        Loading.SetActive(true);
        Progress.gameObject.SetActive(true);
        ProgressRoot.SetActive(true);
        Tip_txt.text = AndroidManager.GetLoadingBottomText();
    }

    public void EndLoading()
    {
        m_IsStart = false;
        Root.SetActive(false);
    }

    public void GameStatusFailure()
    {
        m_IsStart = false;
        Loading.SetActive(false);
        Progress.gameObject.SetActive(false);
        ProgressRoot.SetActive(false);
    }

    void Update()
    {
        if (m_IsStart)
        {
            // Each frame closes a deltaTime*2 share of the gap. At 60 fps, starting from 0, the
            // first step gives about 0.98*0.033 ≈ 0.033.
            Progress.fillAmount = Mathf.Lerp(Progress.fillAmount, 0.98f, Time.deltaTime * 2);
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(GlobalEventsName.Events_StartLoading, this, "StartLoading");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_EndLoading, this, "EndLoading");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_GameStatusFailure, this, "GameStatusFailure");
    }
}
