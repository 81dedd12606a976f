/*
 * Runs the end of a level. Start ends the game, records the tiles of the blockers in DestroyList,
 * and starts one of two coroutines on AppFacade. The plain path shows the success hint, highlights
 * the blockers, then destroys them one every 0.06 seconds. The reward path adds a reward score,
 * shows score tips, destroys the blockers, and flies score icons when there are fewer than 6
 * blockers. Both paths end in Finish, which advances the state, increments MaxLevel and reports
 * the finished level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FSGameEnd : FSBase
{
    WaitForSeconds WaitTime = new WaitForSeconds(1);

    List<Tiled> m_DestroyTileds = new List<Tiled>();
    public FSGameEnd() : base(FSStateType.FSGameEnd)
    {

    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void Start()
    {
        base.Start();
        LevelManager.Instance.OnEndGame();

        var list = LevelManager.Instance.DestroyList;
        AndroidManager.GameClickDisappearFinished(list.Count);

        // The tiles are captured before any blocker is destroyed so that ShowCore has positions to
        // use; blockers with no tile are left out, so this count can be lower than the blocker
        // count.
        m_DestroyTileds.Clear();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].SelfTiled != null)
            {
                m_DestroyTileds.Add(list[i].SelfTiled);
            }
        }

        if (AndroidManager.IsLastChessRewardEnable())
        {
            AppFacade.Instance.StartCoroutine(NewDestroyBlockers(AndroidManager.hasSoundEffect()));
        }
        else
        {
            AppFacade.Instance.StartCoroutine(DestroyBlockers(AndroidManager.hasSoundEffect()));
        }
    }

    IEnumerator DestroyBlockers(bool hassound)
    {
        if (hassound)
        {
            AudioManager.Instance.PlayCoreSound(ENSound.enPerfect_clearance);
        }
        EventDispatcher.Notify(GlobalEventsName.Events_ShowHint, ENDestroyHints.enGameSuccess);
        yield return WaitTime;
        var blockers = LevelManager.Instance.DestroyList;
        for (int i = 0; i < blockers.Count; ++i)
        {
            // Every blocker is marked and highlighted first, and destroyed only after a further
            // one-second wait.
            blockers[i].MarkDestroy(ENDestroyType.enBase);
            blockers[i].PlayAnimation(ENBlockerAnima.enTips);
        }
        yield return WaitTime;
        for (int i = 0; i < blockers.Count; ++i)
        {
            blockers[i].Destroy();
            yield return m_Interval;
        }

        Finish();
    }

    IEnumerator NewDestroyBlockers(bool hassound)
    {
        var blockers = LevelManager.Instance.DestroyList;
        for (int i = 0; i < blockers.Count; ++i)
        {
            blockers[i].MarkDestroy(ENDestroyType.enBase);
            blockers[i].PlayAnimation(ENBlockerAnima.enTips);
        }

        // The reward is computed from the blocker count and added to the score before any blocker
        // is destroyed.
        var value = AndroidManager.GetLastChessRewardValue(blockers.Count);
        LevelManager.Instance.AddCore(value);

        if (hassound)
        {
            AudioManager.Instance.PlayCoreSound(ENSound.enRemaining_steps);
        }

        EventDispatcher.Notify(GlobalEventsName.Events_ShowEndScoreTips, blockers.Count, value);

        yield return new WaitForSeconds(2.0f);

        for (int i = 0; i < blockers.Count; ++i)
        {
            blockers[i].Destroy();
            yield return m_Interval;
        }
        EventDispatcher.Notify(GlobalEventsName.Events_DestroyBlokcer);

        // The wait covers the start of the last fly: with 5 tiles it is 0.15 + 5 * 0.08 = 0.55 s,
        // while the last WaitFly is 0.15 + 4 * 0.08 = 0.47 s.
        if (blockers.Count < 6) 
        {
            ShowCore();
            yield return new WaitForSeconds(0.15f + m_DestroyTileds.Count * 0.08f);
        }

        if (hassound)
        {
            AudioManager.Instance.PlayCoreSound(ENSound.enPerfect_clearance);
        }
        EventDispatcher.Notify(GlobalEventsName.Events_ShowHint, ENDestroyHints.enGameSuccess);
        yield return WaitTime;

        Finish();
    }

    void ShowCore()
    {
        for (int i = 0; i < m_DestroyTileds.Count; ++i)
        {
            var go = ResourcePool.Instance.Pop(GlobalResPath.FlyCorePath);
            var script = go.GetComponent<FlyAnimation>();
            go.transform.position = m_DestroyTileds[i].Position;
            go.SetActive(true);
            // Each icon starts 0.08 s after the previous one, and its callback returns the object
            // to the FlyCorePath pool.
            script.InitAnimation(6,new CollectData {
                StartPos = m_DestroyTileds[i].Position,
                EndPos = LevelManager.Instance.FlyEnd,
                WaitFly = 0.15f + i * 0.08f,
                NeedArrive = true,
                CallBack =()=> {
                    ResourcePool.Instance.Push(GlobalResPath.FlyCorePath, go, 0f);
                }
            });
        }
    }

    public override void Finish()
    {
        // base.Finish runs synchronously before MaxLevel changes, so anything CheckNextState
        // triggers still sees the old MaxLevel.
        base.Finish();
        // The level number is captured before the increment, so UpgradeLevel receives the level
        // just finished.
        var level = User.Instance.MaxLevel;
        User.Instance.MaxLevel++;
        User.Instance.OnGameEnd();
        AppFacade.Instance.IsInGame = false;

        AndroidManager.UpgradeLevel(level, LevelManager.Instance.CurLevelCore);
    }
}
