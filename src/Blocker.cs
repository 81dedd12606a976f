/*
 * Models one board piece through its life. Init resets the fields so a pooled instance can be
 * reused. Create pops a prefab for its BlockerType, places it under the map's blocker root at its
 * tile, sets the icon by id and plays the reset clip. MarkDestroy only sets a flag. Destroy runs
 * at most once: during play it queues the tile for falling, then it releases any attachment, plays
 * a pooled effect and returns both the prefab and the object to BlockerManager. CreateAttachment
 * hangs a pooled attachment object on the block. DestroyAttachment returns that object and, during
 * play, clears the matching LevelManager reference and fires an Android callback.
 */
using UnityEngine;

public class Blocker
{
    const string TIPS_ANIMA = "Anim_Select";
    const string RESET_ANIMA = "Anim_reset";
    const string DEFAULT_LAYER = "Default";
    protected BlocerMono m_Mono;
    protected bool m_IsDestroy = false;
    protected GameObject m_Block;
    protected GameObject m_RedPacket;
    protected int m_Id;
    public int ID
    {
        get
        {
            return m_Id;
        }
    }

    private bool m_MarkDestroy = false;
    public bool IsMarkDestroy
    {
        get
        {
            return m_MarkDestroy;
        }
    }

    protected Tiled m_Tiled;
    public Tiled SelfTiled
    {
        get
        {
            return m_Tiled;
        }
        set
        {
            m_Tiled = value;
        }
    }

    public Vector3 LocalPosition
    {
        get
        {
            return m_Block.transform.localPosition;
        }
        set
        {
            m_Block.transform.localPosition = value;
        }
    }


    public Vector3 Position
    {
        get
        {
            return m_Block.transform.position;
        }
    }

    private ENCollectType m_AttachmentType = ENCollectType.enNone;
    public ENCollectType AttachmentType
    {
        get
        {
            return m_AttachmentType;
        }
    }

    public virtual ENBlockerType BlockerType
    {
        get
        {
            return ENBlockerType.enBase;
        }
    }
    public bool IsBaseBlocker()
    {
        // True only for ids 1 to 5; Tiled.CreateBlocker draws its random ids starting at 1.
        return m_Id == 1 || m_Id == 2 || m_Id == 3 || m_Id == 4 || m_Id == 5 ;
    }
    public bool IsAreaBlocker()
    {
        return m_Id == BlockerManager.AREA_BLOCKER_ID;
    }

    public void Init(int id)
    {
        // Resets state so an instance taken from BlockerManager's pool starts clean; Create must
        // follow, since it fills m_Block, m_Mono and m_Tiled.
        m_Id = id;
        m_Mono = null;
        m_Tiled = null;
        m_Block = null;
        m_IsDestroy = false;
        m_AttachmentType = ENCollectType.enNone;
        m_DestroyType = ENDestroyType.enNone;
        m_MarkDestroy = false;
    }

    public virtual void Create(Tiled tiled)
    {
        // The prefab pool is keyed by the virtual BlockerType, so each subclass gets its own
        // prefab; the object's name becomes the id as a string.
        m_Block = BlockerManager.Instance.PopBlockerPrefab(this.BlockerType);
        m_Block.name = m_Id.ToString();
        m_Block.transform.SetParent(LevelManager.Instance.Map.BlockersRoot.transform, false);
        m_Mono = m_Block.GetComponent<BlocerMono>();
        m_Mono.Icon.sprite = ResourceManager.Instance.IconTableAsset.GetIcon(m_Id);
        // Resetting to Default here means a reused prefab does not keep a layer that
        // SetSortingLayer set on an earlier use.
        m_Mono.Icon.sortingLayerName = DEFAULT_LAYER;
        // m_Tiled must be assigned before SetActive(true), because activation copies the tile's
        // local position onto the block.
        m_Tiled = tiled;
        this.SetActive(true);
        // OnCreate runs last, so overrides see m_Mono and the prefab ready.
        OnCreate();
    }

    public virtual void OnCreate()
    {
        this.PlayAnimation(ENBlockerAnima.enReset);
    }
    private ENDestroyType m_DestroyType = ENDestroyType.enNone;
    public ENDestroyType DestroyType
    {
        get
        {
            return m_DestroyType;
        }
    }
    public void MarkDestroy(ENDestroyType type = ENDestroyType.enBase)
    {
        // Only flags the blocker and records the reason; nothing is released until Destroy is
        // called. The type defaults to enBase.
        m_MarkDestroy = true;
        m_DestroyType = type;
    }

    public void Destroy()
    {
        if(m_IsDestroy)
        {//可以多次被销毁，但是只能销毁一次
            return;
        }
        m_IsDestroy = true;
        // The emptied tile goes to FallingManager only in the enPlay state, so removals in any
        // other state start no falling.
        if (LevelManager.Instance.PlayState == ENPlayState.enPlay)
        {
            FallingManager.Instance.AddTiledCache(m_Tiled);
        }
        if(m_AttachmentType != ENCollectType.enNone)
        {
            DestroyAttachment(m_AttachmentType);
        }
        // The effect reads m_Block's position, so it must run before OnDestroyObj sets m_Block to
        // null.
        PlayDestroyEffect();
        OnDestroyObj();
    }

    #region 播放特效
    /// <summary>
    /// Returns the prefab and this Blocker to BlockerManager's pools, recycles any remaining
    /// attachment at once, and unlinks blocker and tile in both directions. After this,
    /// LocalPosition, Position and SetActive must not be used until Create runs again.
    /// </summary>
    public void OnDestroyObj()
    {
        BlockerManager.Instance.PushBlockerPrefab(m_Block, this.BlockerType);
        BlockerManager.Instance.PushBlocker(this);
        //回收红包
        if(m_RedPacket != null)
        {
            ResourcePool.Instance.Push(GlobalResPath.RedPacketPath, m_RedPacket, 0f);
            m_RedPacket = null;
            m_AttachmentType = ENCollectType.enNone;
        }
        m_Tiled.Blocker = null;
        m_Tiled = null;
        m_Block = null;
    }

    private void PlayDestroyEffect()
    {
        AudioManager.Instance.PlayDestroySound(ENSound.enDestroy);
        GameObject prefab =  ResourcePool.Instance.Pop(GlobalResPath.BlockDestroyPath);
        prefab.transform.position = m_Block.transform.position;
        prefab.SetActive(true);
        // Pushed with a 1 second delay, so the effect stays visible for that long before
        // ResourcePool deactivates it.
        ResourcePool.Instance.Push(GlobalResPath.BlockDestroyPath, prefab, 1.0f);
    }

    public virtual void PlayAnimation(ENBlockerAnima anima)
    {
        // Stop and Rewind make each play start from the first frame; an enum value not listed
        // leaves the animation stopped.
        m_Mono.Animation.Stop();
        m_Mono.Animation.Rewind();
        switch (anima)
        {
            case ENBlockerAnima.enReset:
                m_Mono.Animation.Play(RESET_ANIMA);
                break;
            case ENBlockerAnima.enTips:
                m_Mono.Animation.Play(TIPS_ANIMA);
                break;
        }
    }
    #endregion

    public void SetActive(bool active)
    {
        if(active)
        {
            // Activation moves the block onto its tile; deactivation leaves the position
            // unchanged.
            m_Block.transform.localPosition = m_Tiled.LocalPosition;
        }
        m_Block.SetActive(active);
    }

    public void CreateAttachment(ENCollectType type)
    {
        m_AttachmentType = type;
        m_RedPacket = ResourcePool.Instance.Pop(GlobalResPath.RedPacketPath);
        BlockerAttachment mono = m_RedPacket.GetComponent<BlockerAttachment>();
        // The default matches enRedPacket, so a type missing from the switch gets the red-packet
        // value.
        int bgImage = 9;
        switch (type)
        {
            case ENCollectType.enRedPacket:
                bgImage = 9;
                break;
            case ENCollectType.enCoin:
                bgImage = 10;
                break;
            case ENCollectType.enDailyChest:
                bgImage = 11;
                break;
        }
        mono.Init(bgImage);
        // Parented without keeping world position and then zeroed, so the attachment sits at the
        // block's origin and moves with it.
        m_RedPacket.transform.SetParent(m_Block.transform, false);
        m_RedPacket.transform.localPosition = Vector3.zero;
        m_RedPacket.SetActive(true);
    }
    public void DestroyAttachment(ENCollectType type)
    {
        // The pooled object is always returned. The type argument only chooses which LevelManager
        // reference to clear and which callback to fire.
        ResourcePool.Instance.Push(GlobalResPath.RedPacketPath, m_RedPacket, 0f);
        m_RedPacket = null;
        m_AttachmentType = ENCollectType.enNone;
        if(LevelManager.Instance.PlayState == ENPlayState.enPlay)
        {
            switch(type)
            {
                case ENCollectType.enRedPacket:
                    if(LevelManager.Instance.RedPacketBlocker != null)
                    {
                        LevelManager.Instance.RedPacketBlocker = null;
                    }
                    // Reduces to: the level's AttachmentType is enNone or equals this type. For
                    // example, a level set to enCoin that loses a red packet clears
                    // RedPacketBlocker but fires no callback.
                    if (LevelManager.Instance.AttachmentType == ENCollectType.enNone || (LevelManager.Instance.AttachmentType != ENCollectType.enNone && LevelManager.Instance.AttachmentType == type))
                    {
                        LevelManager.Instance.IsShowPropTips = true;
                        AndroidManager.ClickCashRedPacket(LevelManager.Instance.IsShowRedPacketGuide);
                        // The guide flag is passed to the callback and then cleared, so it is
                        // reported once.
                        LevelManager.Instance.IsShowRedPacketGuide = false;
                    }
                    break;
                case ENCollectType.enCoin:
                    if (LevelManager.Instance.CoinBlocker != null)
                    {
                        LevelManager.Instance.CoinBlocker = null;
                    }
                    if (LevelManager.Instance.AttachmentType == ENCollectType.enNone || (LevelManager.Instance.AttachmentType != ENCollectType.enNone && LevelManager.Instance.AttachmentType == type))
                    {
                        LevelManager.Instance.IsShowPropTips = true;
                        AndroidManager.ClickCoinProp();
                    }
                    break;
                case ENCollectType.enDailyChest:
                    if (LevelManager.Instance.DailyChestBlocker != null)
                    {
                        LevelManager.Instance.DailyChestBlocker = null;
                    }
                    if (LevelManager.Instance.AttachmentType == ENCollectType.enNone || (LevelManager.Instance.AttachmentType != ENCollectType.enNone && LevelManager.Instance.AttachmentType == type))
                    {
                        LevelManager.Instance.IsShowPropTips = true;
                        AndroidManager.ClickDailyChest();
                    }
                    break;
            }
        }

    }

    public void SetSortingLayer(string layer)
    {
        // Changes only the icon's layer; the next Create sets it back to Default.
        m_Mono.Icon.sortingLayerName = layer;
    }
}
