/*
 * Shows a short popup hint chosen by an enum value passed in a global event. Hints are indexed by
 * the enum's integer value. Showing one first hides any hint still visible, then plays the popup
 * animation and starts a coroutine that hides the hint after 1.25 seconds. The success hint also
 * shows a success banner and picks one of two images, plus an optional voice line, from the
 * current star level.
 */
using UnityEngine;
using System.Collections;

public class UICtrlPopupHints : MonoBehaviour
{
    public GameObject GameSuccess;
    public GameObject[] Hints;
    public Animation Animation;
    public GameObject WonderfulImg_obj;
    public GameObject CongratulationsImg_obj;
    

    private readonly WaitForSeconds m_WaitTime = new WaitForSeconds(1.25f);
    private const string ANIMA_NAME = "Anim_PopupHints";
    private GameObject m_CurShow;

    // Use this for initialization
    void Awake()
    {
        EventDispatcher.AddListener(GlobalEventsName.Events_ShowHint, this, "ShowHint");
        for (int i = 0; i < Hints.Length; ++i)
        {
            Hints[i].SetActive(false);
        }

        GameSuccess.SetActive(false);
    }

    public void ShowHint(ENDestroyHints hint)
    {
        // Cuts off a hint still on screen. The animation is stopped and rewound so the next Play
        // starts from its first frame, and the banner is hidden along with it.
        if (null != m_CurShow && m_CurShow.activeSelf)
        {
            Animation.Stop();
            Animation.Rewind();
            m_CurShow.SetActive(false);
            if (GameSuccess.activeSelf)
            {
                GameSuccess.SetActive(false);
            }
            m_CurShow = null;
        }

        int index = (int)hint;
        // Enum values past the end of Hints show nothing and start no timer.
        if (index < Hints.Length)
        {
            m_CurShow = Hints[index];
            m_CurShow.SetActive(true);

            if (hint == ENDestroyHints.enGameSuccess)
            {
                GameSuccess.SetActive(true);

                if (User.Instance.GameStatusData.is_new_ui)
                {
                    bool isPlay =  AndroidManager.HasLevelUpgradeVoice();
                    // Three stars picks the Wonderful image and sound; any other star count picks
                    // Congratulations. Either sound plays only when HasLevelUpgradeVoice returned
                    // true.
                    if (LevelManager.Instance.GetCurrentStarLevel() == 3)
                    {
                        WonderfulImg_obj.SetActive(true);
                        CongratulationsImg_obj.SetActive(false);
                        if(isPlay)
                        {
                            AudioManager.Instance.PlayCoreSound(ENSound.enWonderful);
                        }
                    }
                    else
                    {
                        WonderfulImg_obj.SetActive(false);
                        CongratulationsImg_obj.SetActive(true);
                        if (isPlay)
                        {
                            AudioManager.Instance.PlayCoreSound(ENSound.enCongratulations);
                        }
                    }
                }
                else
                {
                    // Without the is_new_ui flag the Wonderful image always shows and no sound
                    // plays.
                    WonderfulImg_obj.SetActive(true);
                    CongratulationsImg_obj.SetActive(false);
                }
            }

            Animation.Play(ANIMA_NAME);
            StartCoroutine(CloseHint());
        }
    }

    private IEnumerator CloseHint()
    {
        // The WaitForSeconds instance is created once and reused for every hint.
        yield return m_WaitTime;
        if (null != m_CurShow)
        {
            m_CurShow.SetActive(false);
            if (GameSuccess.activeSelf)
            {
                GameSuccess.SetActive(false);
            }
            m_CurShow = null;
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(GlobalEventsName.Events_ShowHint, this, "ShowHint");
    }
}
