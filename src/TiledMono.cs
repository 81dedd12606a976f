using UnityEngine;

/// <summary>
/// The component on the tile prefab. Tiled only looks it up.
/// </summary>
public class TiledMono : MonoBehaviour
{
}
