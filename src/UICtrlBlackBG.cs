/*
 * Shows a dimming guide overlay with a circle placed on a blocker, and fades it out when the guide
 * closes, both driven by global events. OnShowGuide activates Root, moves the circle, resets
 * colours and plays the open clip. OnCloseGuide plays the fade clip and starts a timer that Update
 * uses to deactivate Root once the clip length has passed. m_Begin makes a close act only after a
 * show.
 */
using UnityEngine;
using UnityEngine.UI;
public class UICtrlBlackBG : MonoBehaviour
{
    private const string GUIDE_BGCHANGE = "Anim_UI_NewerWelfare_GuideBG_Change";
    private const string GUIDE_OPEN = "Anim_UI_BlackBG_sircle";

    public GameObject Root;
    public Animation BlackAni;
    public Image BlackImg;
    public Animation SircleAni;
    public Image SircleImg;
    private Color m_oriColor = new Color(0, 0, 0, 0.6274510f);

    private float m_WaitTime;
    private float m_Time;
    private bool m_TimerSwitch;
    private bool m_Begin;
    private void Awake()
    {
        m_Begin = false;
        m_TimerSwitch = false;
        Root.SetActive(false);
        // Handlers are found by name, so these strings must match the public method names.
        EventDispatcher.AddListener(GlobalEventsName.Events_ShowGuideBG, this, "OnShowGuide");
        EventDispatcher.AddListener(GlobalEventsName.Events_CloseGuide, this, "OnCloseGuide");
    }

    public void OnShowGuide(Blocker blocker)
    {
        m_Begin = true;
        // A fade-out still running from the last close must not hide this guide.
        m_TimerSwitch = false;
        Root.SetActive(true);
        Vector3 pos = blocker.Position;
        SircleAni.gameObject.transform.position = pos;
        BlackImg.color = m_oriColor;
        SircleImg.color =m_oriColor;
        SircleAni.Play(GUIDE_OPEN);
    }

    public void OnCloseGuide()
    {
        if (m_Begin)
        {
            BlackAni.Play(GUIDE_BGCHANGE);
            SircleAni.Play(GUIDE_BGCHANGE);
            // The wait uses only the black image's clip length for both animations.
            m_WaitTime = BlackAni.GetClip(GUIDE_BGCHANGE).length;
            m_Time = 0;
            m_TimerSwitch = true;
            m_Begin = false;
        }
    }

    void Update()
    {
        if (m_TimerSwitch)
        {
            // The check comes before the increment, so Root hides on the first frame after elapsed
            // time reaches the clip length.
            if (m_Time >= m_WaitTime)
            {
                Root.SetActive(false);
                m_TimerSwitch = false;
                return;
            }
            m_Time += Time.deltaTime;
        }
    }

    public void OnDestroy()
    {
        EventDispatcher.RemoveListener(GlobalEventsName.Events_ShowGuideBG, this, "OnShowGuide");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_CloseGuide, this, "OnCloseGuide");
    }
}
