/*
 * Plays a coin burst clip, then flies each coin to a target and returns itself to the pool.
 * InitAnimation resets every coin and starts the clip. Update waits ANIMA_TIME, then calls Fly to
 * launch each coin's FlyAnimation with staggered delays. It then waits the computed total, invokes
 * the optional callback and pushes the object back under FlyCoinPath.
 */
using UnityEngine;

public class FlyCoins : MonoBehaviour
{
    [System.Serializable]
    public class FlyCoinsData
    {
        public GameObject obj;
        public SpriteRenderer sprRenderer;
    }

    private const float ANIMA_TIME = 0.5f;
    private const string ANIMA_NAME = "Anim_FlyCoin";
    public FlyCoinsData[] CoinObjs;
    public Animation Animation;
    private bool m_AnimaSwitch;
    private bool m_FlySwitch;
    private float m_DistCovered;
    private float m_AllFlyTime;
    private Vector3 m_FlyEnd;
    private System.Action m_CallBack;

    public void InitAnimation(int iconId, Vector3 end, System.Action callBack = null)
    {
        m_FlyEnd = end;
        Animation.Stop();
        Animation.Rewind();
        m_CallBack = callBack;

        for (int i = 0; i < CoinObjs.Length; i++)
        {
            CoinObjs[i].obj.transform.localPosition = Vector3.zero;
            CoinObjs[i].obj.SetActive(true);
            CoinObjs[i].sprRenderer.sprite = ResourceManager.Instance.IconTableAsset.GetIcon(iconId);
        }

        m_FlySwitch = false;
        m_AnimaSwitch = true;
        m_DistCovered = 0f;
        // This starts at half the clip length, and Fly adds the last coin's delay. With 5 coins
        // the last delay is 0.1 + 4 × 0.05 = 0.3, so the fly phase lasts 0.55 s.
        m_AllFlyTime = ANIMA_TIME / 2;
        Animation.Play(ANIMA_NAME);
    }

    public void Fly()
    {
        for (int i = 0; i < CoinObjs.Length; i++)
        {
            GameObject coin = CoinObjs[i].obj;
            FlyAnimation fly = coin.GetComponent<FlyAnimation>();
            // Each coin starts 0.05 s after the previous one; StartPos is the coin's world
            // position at the moment Fly runs.
            float waitTime = 0.1f + i * 0.05f;
            if (i == CoinObjs.Length - 1)
            {
                m_AllFlyTime += waitTime;
            }

            // NeedArrive is false, so FlyAnimation hides each coin sprite at the end of its flight
            // without an arrival phase.
            fly.InitAnimation(-1,
                new CollectData
                {
                    StartPos = coin.transform.position,
                    EndPos = m_FlyEnd,
                    WaitFly = waitTime,
                    NeedArrive = false,
                    CallBack = () => { coin.SetActive(true); }
                });
        }
    }

    void Update()
    {
        if (m_AnimaSwitch)
        {
            if (m_DistCovered >= ANIMA_TIME)
            {
                m_DistCovered = 0f;
                m_AnimaSwitch = false;
                m_FlySwitch = true;
                Fly();
            }
            else
            {
                m_DistCovered += Time.deltaTime;
            }
        }
        else if (m_FlySwitch)
        {
            // m_DistCovered was reset to 0 when Fly ran, so this phase is timed from the end of
            // the clip.
            if (m_DistCovered >= m_AllFlyTime)
            {
                m_FlySwitch = false;
                m_CallBack?.Invoke();
                ResourcePool.Instance.Push(GlobalResPath.FlyCoinPath, gameObject);
            }
            else
            {
                m_DistCovered += Time.deltaTime;
            }
        }
    }
}
