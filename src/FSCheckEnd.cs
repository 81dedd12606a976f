/// <summary>
/// A state that adds nothing to FSBase; its Start never calls Finish itself.
/// </summary>
public class FSCheckEnd : FSBase
{
    public FSCheckEnd() : base(FSStateType.FSCheckEnd)
    {

    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Finish()
    {
        base.Finish();
    }
}
