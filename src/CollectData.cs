using UnityEngine;

/// <summary>
/// What one FlyAnimation flight needs: where it starts and ends, how long it waits before it flies,
/// whether the callback waits for the arrival, and the callback.
/// </summary>
public class CollectData
{
    public Vector3 StartPos;
    public Vector3 EndPos;
    public float WaitFly;
    public bool NeedArrive;
    public System.Action CallBack;
}
