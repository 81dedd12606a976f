/// <summary>
/// Blocker variant for area blocks. It reports ENBlockerType.enArea, so Create pops the area prefab
/// from the pool. OnCreate stores the mono as AreaBlocerMono before calling base.OnCreate. That
/// order is required, because base.OnCreate calls the overridden PlayAnimation, which reads
/// m_SelfMono. The override plays an area-specific idle clip on reset.
/// </summary>
public class AreaBlocker : Blocker
{
    const string TIPS_ANIMA = "Anim_Select";
    const string RESET_ANIMA = "Anim_area_idle";
    private AreaBlocerMono m_SelfMono;

    public override ENBlockerType BlockerType
    {
        get
        {
            return ENBlockerType.enArea;
        }
    }

    public override void OnCreate()
    {
        m_SelfMono = m_Mono as AreaBlocerMono;
        base.OnCreate();
    }

    public override void PlayAnimation(ENBlockerAnima anima)
    {
        m_SelfMono.Animation.Stop();
        m_SelfMono.Animation.Rewind();
        switch (anima)
        {
            case ENBlockerAnima.enReset:
                m_SelfMono.Animation.Play(RESET_ANIMA);
                break;
            case ENBlockerAnima.enTips:
                m_SelfMono.Animation.Play(TIPS_ANIMA);
                break;
        }
    }
}
