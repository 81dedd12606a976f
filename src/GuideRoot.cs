using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The strong guide panel of the game UI: placed over the guided spot, with the withdraw or
/// daily-task button for those guides and a red-packet dialog on one side.
/// </summary>
public class GuideRoot : MonoBehaviour
{
    public GameObject Root;
    public RectTransform Guide_rect;
    public Button ReceiveMoneyBtn;
    public Button DailyMissionBtn;
    public GameObject RedPacketDialogLeft;
    public GameObject RedPacketDialogRight;

    private void Awake()
    {
        ReceiveMoneyBtn.onClick.AddListener(OnClickReceiveMoneyBtn);
        DailyMissionBtn.onClick.AddListener(OnClickDailyMissionBtn);
    }

    public void ShowGuideBG(ENGuideType type, Vector2 pos)
    {
        Root.SetActive(true);
        Guide_rect.localPosition = pos;
        ReceiveMoneyBtn.gameObject.SetActive(type == ENGuideType.enGetMoney);
        DailyMissionBtn.gameObject.SetActive(type == ENGuideType.enDailyMission);
        RedPacketDialogLeft.SetActive(false);
        RedPacketDialogRight.SetActive(false);
    }

    /// <summary>
    /// True for a blocker in the left columns: the dialog then sits on its right.
    /// </summary>
    public void SetRedPacketDialog(bool onRight)
    {
        RedPacketDialogLeft.SetActive(!onRight);
        RedPacketDialogRight.SetActive(onRight);
    }

    public void Close()
    {
        Root.SetActive(false);
    }

    private void OnClickReceiveMoneyBtn()
    {
        EventDispatcher.Notify(GlobalEventsName.Events_GuideReceiveBtnClick);
    }

    private void OnClickDailyMissionBtn()
    {
        EventDispatcher.Notify(GlobalEventsName.Events_GuideDailyMissionBtnClick);
    }
}
