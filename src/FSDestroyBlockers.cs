/*
 * Removes blockers after a click, in one of two ways. The base type records each tile, then
 * destroys DestroyList one blocker every 0.06 seconds in a coroutine before calling Finish. The
 * area type clears DestroyList and starts an EffectArea on the clicked tile with Finish as its
 * callback, so the effect chain refills the list and Finish runs once every chained effect is
 * done. Finish scores the clear, may build a bomb and show its guide, pools the effect, notifies
 * listeners, and then advances the state. With no clicked tile neither path runs, so Finish is
 * never called from here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FSDestroyBlockers : FSBase {

    private EffectArea m_Effect;

    public FSDestroyBlockers() : base(FSStateType.FSDestroyBlockers)
    {

    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void Start()
    {
        base.Start();
        m_Effect = null;

        // Both paths append to DestroyTileds, so it is cleared at every start.
        LevelManager.Instance.DestroyTileds.Clear();

        if (LevelManager.Instance.ClickTiled != null)
        {
            if (LevelManager.Instance.DestroyType == ENDestroyType.enBase)
            {
                var list = LevelManager.Instance.DestroyList;
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].SelfTiled != null)
                    {
                        LevelManager.Instance.DestroyTileds.Add(list[i].SelfTiled);
                    }
                }

                AppFacade.Instance.StartCoroutine(DestroyBlockers());
            }
            else if(LevelManager.Instance.DestroyType == ENDestroyType.enArea)
            {
                // EffectArea.DestroyBlockers appends its blockers here, so old entries must go
                // first.
                LevelManager.Instance.DestroyList.Clear();

                m_Effect = EffectFactory.Instance.PopEffect();
                m_Effect.Reset(LevelManager.Instance.ClickTiled, Finish);
                m_Effect.OnStart();
                LevelManager.Instance.Effects.Add(m_Effect);
            }
        }
    }

    IEnumerator DestroyBlockers()
    {
        var list = LevelManager.Instance.DestroyList;
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].Destroy();
            // The list is read live, and each yield makes the blockers vanish one at a time.
            yield return m_Interval;
        }

        Finish();
    }

    public override void Finish()
    {
        // The score checked here is the total before this clear's points are added.
        if (!LevelManager.Instance.CurLevelTargetSuccess && User.Instance.AllCore >= LevelManager.Instance.CurLevelTargetCore)
        {
            LevelManager.Instance.CurLevelTargetSuccess = true;
        }
        int destNum = LevelManager.Instance.DestroyList.Count;
        // Example for an area clear of 9 blockers by one effect: k = 8, so the score is
        // DES_BASE_SCORE * 64 + DesEffectScore * 1; Mathf.Max keeps k from going negative.
        var k = Mathf.Max(0, destNum - LevelManager.Instance.DestroyEffectCount);
        LevelManager.Instance.AddCore(LevelManager.DES_BASE_SCORE * k * k + LevelManager.Instance.DesEffectScore * LevelManager.Instance.DestroyEffectCount);
        LevelManager.Instance.ShowCore(LevelManager.Instance.DestroyTileds);

        if (AndroidManager.HasBombEffect() &&//有炸弹活动
            User.Instance.MaxLevel >= AndroidManager.GetBombActivateLevel() &&//用户进度大于活动激活阀值
            LevelManager.Instance.DestroyType == ENDestroyType.enBase &&//消除类型是会后消除
            destNum >= LevelManager.Instance.ComposeAreaCount)//消除格子数大于可产生炸弹的最小数
        {
            // The bomb is built on the clicked tile; setting ShowAreaGuide to 1 below makes the
            // guide show only once.
            if (!LevelManager.Instance.IsShowPropTips || User.Instance.ShowAreaGuide != 0)
            {
                //创建炸弹3*3
                BlockerManager.Instance.Build(BlockerManager.AREA_BLOCKER_ID, LevelManager.Instance.ClickTiled);
                FallingManager.Instance.RemoveTiledCache(LevelManager.Instance.ClickTiled);
                //引导
                if (User.Instance.ShowAreaGuide == 0)
                {
                    User.Instance.ShowAreaGuide = 1;
                    User.Instance.OnShowAreaGuide();
                    User.Instance.GuideType = ENGuideType.enAreaEffect;
                    EventDispatcher.Notify(GlobalEventsName.Events_ShowAreaGuide);
                }

                AndroidManager.BombCreate();
            }
        }

        // m_Effect is set only on the area path; the finished effect goes back to the pool here.
        if (m_Effect != null)
        {
            LevelManager.Instance.Effects.Remove(m_Effect);
            EffectFactory.Instance.PushEffect(m_Effect);
            AndroidManager.BombClick((int)LevelManager.Instance.AreaDestroyProp);
        }

        AndroidManager.ClickDisappear(destNum);
        EventDispatcher.Notify(GlobalEventsName.Events_DestroyBlokcer);

        // Advancing last means the next state sees all of this clear's bookkeeping.
        base.Finish();
    }
}
