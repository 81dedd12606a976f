using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Value bubbles the host adds; a tap on one hands its value back to the host.
/// </summary>
public class BubbleRoot : MonoBehaviour
{
    public Button[] Bubbles;
    public Text[] BubbleValues;

    private int[] m_Values;

    private void Awake()
    {
        m_Values = new int[Bubbles.Length];
        for (int i = 0; i < Bubbles.Length; i++)
        {
            int index = i;
            Bubbles[i].onClick.AddListener(() => OnClickBubble(index));
        }
    }

    public void InitBubbleRoot()
    {
        for (int i = 0; i < Bubbles.Length; i++)
        {
            HideBubble(i);
        }
    }

    /// <summary>
    /// Shows the value in the first hidden bubble of the ones the host allows; none left, nothing.
    /// </summary>
    public void AddBubbles(int value)
    {
        int count = Mathf.Min(AndroidManager.GetBubbleShowCount(), Bubbles.Length);
        for (int i = 0; i < count; i++)
        {
            if (!Bubbles[i].gameObject.activeSelf)
            {
                m_Values[i] = value;
                BubbleValues[i].text = value.ToString();
                BubbleValues[i].gameObject.SetActive(AndroidManager.isBubbleShowValue());
                Bubbles[i].gameObject.SetActive(true);
                return;
            }
        }
    }

    private void OnClickBubble(int index)
    {
        AndroidManager.BubbleClick(m_Values[index]);
        HideBubble(index);
    }

    private void HideBubble(int index)
    {
        Bubbles[index].gameObject.SetActive(false);
        BubbleValues[index].gameObject.SetActive(false);
    }
}
