/*
 * Runs one area-clear effect centred on a tile. OnStart marks every blocker in a square around the
 * origin for destruction, then plays a sound and a pooled visual. Tick waits m_PlayTime, destroys
 * the marked blockers, then waits m_FinishTime before reporting done. Destroying an area blocker
 * other than the origin starts a child EffectArea from EffectFactory, so clears can chain.
 * IsFinish is true only after this effect's finish delay and after every child has finished.
 * Pooled instances need Reset before OnStart, and Tick advances by Time.deltaTime, so it must be
 * called repeatedly.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectArea{

    /// <summary>
    /// Centre tile of the square; DestroyBlockers never starts a child effect on it.
    /// </summary>
    private Tiled m_Orgin;
    /// <summary>
    /// Called once when the effect and all its children finish, or at once from OnStart when the
    /// origin has no blocker; child effects pass null.
    /// </summary>
    private System.Action m_CallBack;    

    private List<Blocker> m_Blockers = new List<Blocker>();
    private List<EffectArea> m_Effects = new List<EffectArea>();

    /// <summary>
    /// Attachment found in this effect's square; once a red packet is seen it is kept, otherwise
    /// the latest non-none type wins.
    /// </summary>
    private ENCollectType m_AttachmentType;
    /// <summary>
    /// Phase flags: m_PlaySwitch is set during the play delay, m_FinishSwitch during the finish
    /// delay, and m_IsFinish once the finish delay has elapsed.
    /// </summary>
    private bool m_PlaySwitch;
    private bool m_FinishSwitch;
    private bool m_IsFinish;

    /// <summary>
    /// Both delays are in seconds and are measured by accumulating Time.deltaTime in Tick.
    /// </summary>
    private float m_PlayTime = 0.26f;
    private float m_FinishTime = 0.08f;

    private Vector3 BIG_SCALE = new Vector3(1.68f, 1.68f, 1);

    /// <summary>
    /// Shared by both phases and reset to 0 when the play phase ends.
    /// </summary>
    private float m_Timer;

    public void Reset(Tiled orgin, System.Action callback)
    {
        m_Orgin = orgin;      
        m_CallBack = callback;

        m_Blockers.Clear();
        m_Effects.Clear();

        m_PlaySwitch = false;
        m_FinishSwitch = false;
        m_IsFinish = false;

        m_AttachmentType = ENCollectType.enNone;
    }

    public void OnStart()
    {
        // No origin or no blocker: the callback fires right away and m_PlaySwitch stays false, so
        // Tick does nothing.
        if (m_Orgin == null || m_Orgin.Blocker == null)
        {
            if (m_CallBack != null)
                m_CallBack();
            return;
        }

        // Counts every started effect, children included; FSDestroyBlockers.Finish subtracts this
        // count from the destroyed total when scoring.
        LevelManager.Instance.DestroyEffectCount++;

        //检查当前中心view附近
        CheckAreaDestroyTileds(m_Orgin, m_Blockers, LevelManager.Instance.DestroyCols);

        m_PlaySwitch = true;
        m_Timer = 0;
        AudioManager.Instance.PlayDestroySound(ENSound.enAreaDestroy);

        var go = ResourcePool.Instance.Pop(GlobalResPath.AreaBlockDestroyPath);
        go.transform.position = m_Orgin.Position;
        // Only the big range enlarges the visual.
        if(IsBigRange())
        {
            go.transform.localScale = BIG_SCALE;
        }
        go.SetActive(true);
        ResourcePool.Instance.Push(GlobalResPath.AreaBlockDestroyPath, go, 1);
    }

    //道具范围型消除
    private bool IsBigRange()
    {
        // Range 5 gives Offset 2, a 5x5 square; any other value gives Offset 1, a 3x3 square.
        return (LevelManager.Instance.AreaCrushRange == 5);
    }

    //获取所有道具类型
    private void SetAttachmentType(Tiled tiled)
    {
        if (tiled.Blocker.AttachmentType != ENCollectType.enNone)
        {
            if(tiled.Blocker.AttachmentType == ENCollectType.enCoin)
            {
                // enCoinAndRed is chosen whenever AreaDestroyProp is already anything other than
                // enNone.
                LevelManager.Instance.AreaDestroyProp = (LevelManager.Instance.AreaDestroyProp != ENAreaDestroyProp.enNone) ? ENAreaDestroyProp.enCoinAndRed : ENAreaDestroyProp.enPropCoin;
            }
            else if(tiled.Blocker.AttachmentType == ENCollectType.enRedPacket)
            {
                LevelManager.Instance.AreaDestroyProp = (LevelManager.Instance.AreaDestroyProp != ENAreaDestroyProp.enNone) ? ENAreaDestroyProp.enCoinAndRed : ENAreaDestroyProp.enPropRed;
            }
        }
        // Example: for tiles holding coin, then red packet, then coin, this yields enCoin, then
        // enRedPacket, and it stays enRedPacket.
        m_AttachmentType = m_AttachmentType != ENCollectType.enRedPacket && tiled.Blocker.AttachmentType != ENCollectType.enNone ? tiled.Blocker.AttachmentType : m_AttachmentType;
    }

    private void CheckAreaDestroyTileds(Tiled orign, List<Blocker> blockers, List<int> cols)
    {
        // Marking a blocker as soon as it is collected makes later effects skip it through
        // IsMarkDestroy, so each blocker is destroyed by only one effect.
        if (!orign.Blocker.IsMarkDestroy)
        {
            blockers.Add(orign.Blocker);
            SetAttachmentType(orign);
            orign.Blocker.MarkDestroy(ENDestroyType.enArea);

            if (!cols.Contains(orign.Col))
            {
                cols.Add(orign.Col);
            }
        }

        //大消除检测
        int Offset = IsBigRange() ? 2 : 1;

        int rowMin = orign.Row - Offset;
        int colMin = orign.Col - Offset;

        int rowMax = orign.Row + Offset;
        int colMax = orign.Col + Offset;

        // With Offset 1 at row 4, col 4, rows 3–5 and cols 3–5 are visited, nine tiles in all; the
        // origin is skipped because it is already marked.
        for (int i = rowMin; i <= rowMax; ++i)
        {
            for (int j = colMin; j <= colMax; ++j)
            {
                var tiled = LevelManager.Instance.Map.GetTiled(i, j);
                // Indices are not clamped to the map, so positions past the edge depend on this
                // null check.
                if (tiled == null || tiled.Blocker == null)
                {
                    continue;
                }

                if (tiled.Blocker.IsMarkDestroy)
                {
                    continue;
                }
                // Each distinct column touched is also recorded in cols, which is
                // LevelManager.DestroyCols.
                if (!blockers.Contains(tiled.Blocker))
                {
                    blockers.Add(tiled.Blocker);
                    SetAttachmentType(tiled);
                    tiled.Blocker.MarkDestroy(ENDestroyType.enArea);
                    if (!cols.Contains(tiled.Col))
                    {
                        cols.Add(tiled.Col);
                    }
                }

            }
        }
    }

    private void DestroyBlockers()
    {
        // Blockers are appended, not replaced, so chained effects add to the same global
        // DestroyList.
        LevelManager.Instance.DestroyList.AddRange(m_Blockers);

        // Only the first effect that finds an attachment sets the level-wide type.
        if (LevelManager.Instance.AttachmentType == ENCollectType.enNone && m_AttachmentType != ENCollectType.enNone)
        {
            LevelManager.Instance.AttachmentType = m_AttachmentType;
        }

        for (int i = 0; i < m_Blockers.Count; ++i)
        {
            if (m_Blockers[i].SelfTiled != null)
            {
                LevelManager.Instance.DestroyTileds.Add(m_Blockers[i].SelfTiled);
            }

            //检查当前view是不是范围性，如果是，继续创建浪花
            if (m_Blockers[i].IsAreaBlocker())
            {
                if (m_Blockers[i].SelfTiled != m_Orgin)
                {
                    // The child starts immediately, so its OnStart marks its neighbours now,
                    // before the remaining blockers in this loop are destroyed.
                    var effect = EffectFactory.Instance.PopEffect();
                    effect.Reset(m_Blockers[i].SelfTiled, null);
                    effect.OnStart();
                    m_Effects.Add(effect);

                    // Children are tracked both here and in LevelManager.Effects; IsFinish removes
                    // them from both before pooling them.
                    LevelManager.Instance.Effects.Add(effect);
                }               
            }
            m_Blockers[i].Destroy();
        }
        
    }

    public bool IsFinish()
    {
        // Until this effect's own finish delay has passed, the result is false whatever the
        // children's state.
        if (!m_IsFinish)
        {
            return false;
        }

        // The loop runs backwards so that RemoveAt does not skip elements; each child's IsFinish
        // also prunes its own children recursively.
        for(int i=m_Effects.Count-1; i>=0; --i)
        {
            if (m_Effects[i].IsFinish())
            {
                LevelManager.Instance.Effects.Remove(m_Effects[i]);

                EffectFactory.Instance.PushEffect(m_Effects[i]);
                m_Effects.RemoveAt(i);
            }
        }

        return m_Effects.Count <= 0;
    }


    public void Tick()
    {
        if (m_PlaySwitch)
        {
            // Example: at 60 fps the timer passes 0.26 after about 16 frames; the blockers are
            // then destroyed, and about 5 more frames cover the 0.08 finish delay.
            if (m_Timer >= m_PlayTime)
            {
                m_Timer = 0;
                m_PlaySwitch = false;
                m_FinishSwitch = true;
                DestroyBlockers();
            }
            else
            {
                m_Timer += Time.deltaTime;
            }
        }
        else {
            if (m_FinishSwitch)
            {
                if (m_Timer >= m_FinishTime)
                {
                    m_IsFinish = true;
                    // The children are polled every frame until all are done; clearing
                    // m_FinishSwitch first ensures the callback runs only once.
                    if (IsFinish())
                    {
                        m_FinishSwitch = false;
                        if (m_CallBack != null)
                        {
                            m_CallBack();
                        }
                    }
                }
                else
                {
                    m_Timer += Time.deltaTime;
                }
            } 
        }
    }
}
