/*
 * Sets the attached sprite from the shared icon table by id.
 */
using UnityEngine;

public class BlockerAttachment : MonoBehaviour
{
    public SpriteRenderer sprRenderer;

    public void Init(int iconId)
    {
        sprRenderer.sprite = ResourceManager.Instance.IconTableAsset.GetIcon(iconId);
    }
}
