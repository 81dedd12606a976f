/*
 * Drives a filled Image and a head marker from a progress value, normally 0 to 1, either at once
 * or by easing toward a target in FixedUpdate. SliderShow caches the Image on first call and
 * starts the easing, FixedUpdate steps it, and UpdateDisplay draws each value. The value maps
 * linearly onto the MinWidth to MaxWidth fill range, and the head onto Head_Oripos to Head_Tarpos.
 * An optional callback runs once when the easing lands.
 */
using UnityEngine;
using UnityEngine.UI;


public class GUIProgress : MonoBehaviour
{
    private Image m_slider;

    public Transform m_head;
    [Tooltip("带上slider头部的前提下，不违和最大的FillAmount值")]
    public float MaxWidth;
    [Tooltip("带上slider头部的前提下，不违和最小的FillAmount值")]
    public float MinWidth;
    [Tooltip("头部最小值时的位置")]
    public float Head_Oripos;
    [Tooltip("头部最大值时的位置")]
    public float Head_Tarpos;
    [Tooltip("头部Y坐标")]
    public float Head_Ypos;
    public int SmoothSliderSpeed = 5;
    private float Offset = 0.005f;
    private System.Action m_endAction;
    private float m_curX;
    private float m_tarX;
    private bool m_ifShouldChangeSlide;

    private void FixedUpdate()
    {
        if (m_ifShouldChangeSlide)
        {

            // Each step closes a fixed share of the gap: with fixedDeltaTime 0.02 and speed 5,
            // that is 10 percent per step.
            m_curX = Mathf.Lerp(m_curX, m_tarX, Time.fixedDeltaTime * SmoothSliderSpeed);
            // The difference is signed, so a target below the current value snaps on the first
            // step.
            if ((m_tarX - m_curX) <= Offset)
            {
                m_curX = m_tarX;
                if (m_endAction != null)
                {
                    // The final value is drawn before the callback runs, as the return skips the
                    // display update below.
                    UpdateDisplay(m_curX);
                    m_endAction();
                    m_endAction = null;
                    m_ifShouldChangeSlide = false;
                    return;
                }
                m_ifShouldChangeSlide = false;
            }
            UpdateDisplay(m_curX);
        }
    }

    /// <summary>
    /// ori is the starting value of the easing; it and action are ignored when ifSmooth is false.
    /// </summary>
    public void SliderShow(float x, bool ifSmooth = true, System.Action action = null, float ori = 0f)
    {
        if (m_slider == null)
        {
            m_slider = this.GetComponent<Image>();
        }

        if (ifSmooth)
        {
            m_tarX = x;
            m_endAction = action;
            m_curX = ori;
            m_ifShouldChangeSlide = true;
        }
        else
        {
            UpdateDisplay(x);
            m_ifShouldChangeSlide = false;
        }
       
    }

    private void UpdateDisplay(float x)
    {
        // With MinWidth 0.1, MaxWidth 0.9 and x 0.5, the fill is 0.1 + 0.8 × 0.5 = 0.5.
        m_slider.fillAmount = MinWidth + (MaxWidth - MinWidth) * x;
        // Zero empties the fill and hides the head rather than leaving the MinWidth sliver.
        if (Utils.IsZero(x))
        {
            m_head.gameObject.SetActive(false);
            m_slider.fillAmount = 0;
            return;
        }
        if (m_slider.fillAmount <= 0 && m_head.gameObject.activeSelf)
        {
            m_head.gameObject.SetActive(false);
        }
        if (m_slider.fillAmount > 0 && !m_head.gameObject.activeSelf)
        {
            m_head.gameObject.SetActive(true);
        }
        if (m_slider.fillAmount <= MinWidth && !Utils.IsZero(m_slider.fillAmount))
        {
            m_slider.fillAmount = MinWidth;
            m_head.localPosition = new Vector3(Head_Oripos, Head_Ypos, 0);
            return;
        }
        if (m_slider.fillAmount >= MaxWidth)
        {
            m_slider.fillAmount = MaxWidth;
            m_head.localPosition = new Vector3(Head_Tarpos, Head_Ypos, 0);
            return;
        }
        // The head follows x directly, not the clamped fill amount.
        m_head.localPosition = new Vector3(Head_Oripos + (Head_Tarpos - Head_Oripos) * x, Head_Ypos, 0);
    }

    /// <summary>
    /// Leaves the bar at its current value; any pending end action is kept but not run.
    /// </summary>
    public void Stop()
    {
        m_ifShouldChangeSlide = false;
    }
}
