/*
 * Component on each block prefab that holds the icon renderer and the Animation that Blocker
 * drives.
 */
using UnityEngine;

public class BlocerMono : MonoBehaviour
{
    public SpriteRenderer Icon;
    public Animation Animation;
}
