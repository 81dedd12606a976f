/*
 * A state whose Start passes itself to FallingManager.OnStart; its Finish only forwards to FSBase
 * to advance.
 */
using UnityEngine;


public class FSFalling : FSBase
{
    public FSFalling() : base(FSStateType.FSFalling)
    {

    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void Start()
    {
        base.Start();

        FallingManager.Instance.OnStart(this);
    }

    public override void Finish()
    {
        base.Finish();
    }

}
