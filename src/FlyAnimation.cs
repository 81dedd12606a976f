/*
 * Moves a sprite from a start point to an end point along time curves, then can show an arrival
 * object and run a callback. InitAnimation resets the state and builds the curves. FixedUpdate
 * first advances the flight, then, if NeedArrive is set, counts through the arrival phase before
 * it invokes the callback.
 */
using UnityEngine;

public class FlyAnimation : MonoBehaviour
{
    public SpriteRenderer sprRenderer;
    public GameObject ArriveObj;
    public float FlyTime;
    public float PlayArriveTime;
    private float m_AllFlyTime = 0f;
    private bool m_isStart = false;
    private bool m_isArrive = false;
    private float m_distCovered = 0f;
    private AnimationCurve m_tmpCurveX;
    private AnimationCurve m_tmpCurveY;
    private CollectData m_CollectData;

    public void InitAnimation(int iconId, CollectData collectData)
    {
        // The total time includes the initial hold. With WaitFly 0.2 and FlyTime 0.5, the sprite
        // stays still until 0.2 s and reaches EndPos at 0.7 s.
        m_AllFlyTime = FlyTime + collectData.WaitFly;
        m_CollectData = collectData;
        m_isStart = true;
        m_isArrive = false;
        transform.position = collectData.StartPos;
        m_distCovered = 0f;
        // An iconId of -1 or lower keeps the sprite already assigned.
        if (iconId > -1)
        {
            sprRenderer.sprite = ResourceManager.Instance.IconTableAsset.GetIcon(iconId);
        }

        sprRenderer.gameObject.SetActive(true);
        ArriveObj.SetActive(false);
        SetCurve();
    }

    private void FixedUpdate()
    {
        if (!m_isStart && !m_isArrive)
        {
            return;
        }

        if (m_isStart)
        {
            if (m_distCovered >= m_AllFlyTime)
            {
                sprRenderer.gameObject.SetActive(false);
                // Without NeedArrive the sprite just hides and the callback is never invoked.
                if (m_CollectData.NeedArrive)
                {
                    m_isArrive = true;
                    ArriveObj.SetActive(true);
                }

                m_isStart = false;
                m_distCovered = 0f;
            }
            else
            {
                m_distCovered += Time.deltaTime;
                float x = m_tmpCurveX.Evaluate(m_distCovered);
                float y = m_tmpCurveY.Evaluate(m_distCovered);
                // z is forced to 0 whatever the start position's z was.
                transform.position = new Vector3(x, y, 0f);
            }
        }
        else if (m_isArrive)
        {
            if (m_distCovered >= PlayArriveTime)
            {
                m_CollectData.CallBack.Invoke();
                ArriveObj.SetActive(false);
                m_isArrive = false;
            }
            else
            {
                m_distCovered += Time.deltaTime;
            }
        }
    }
    
    private void SetCurve()
    {
        m_tmpCurveX = new AnimationCurve();
        m_tmpCurveY = new AnimationCurve();

        m_tmpCurveX.AddKey(0f, transform.position.x);
        m_tmpCurveY.AddKey(0f, transform.position.y);

        float t = m_CollectData.WaitFly;
        m_tmpCurveX.AddKey(t, transform.position.x);
        m_tmpCurveY.AddKey(t, transform.position.y);

        t += FlyTime;
        m_tmpCurveX.AddKey(t, m_CollectData.EndPos.x);
        m_tmpCurveY.AddKey(t, m_CollectData.EndPos.y);

        // Smooths the tangents of key 1, where the hold ends and the flight begins.
        m_tmpCurveX.SmoothTangents(1, 1);
        m_tmpCurveY.SmoothTangents(1, 1);
    }
}
