/*
 * Base block: it records its scale and sprite name on Awake, pops in on Start, and gives
 * subclasses hooks for start, breaking and moving to the UI. Broken and Remove each act only once
 * per block.
 */
using DG.Tweening;
using UnityEngine;

public class BlockBase : MessageListener
{
    protected float _originLocalScale = 0f;

    protected bool _removed = false;
    protected bool _broken = false;
    protected string _resourceName = string.Empty;

    public string ResourceName
    {
        get { return _resourceName; }
    }

    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        // Only the x scale is kept, and Start scales all three axes to it.
        _originLocalScale = transform.localScale.x;
        var sprite = GetComponent<SpriteRenderer>();
        if (null != sprite)
        {
            // The sprite name becomes the resource name used when the block turns into a ball.
            _resourceName = sprite.sprite.name;
        }
    }

    void Start()
    {
        transform.localScale = Vector3.zero;
        // Grows from zero in 0.2 s after a random delay of up to 0.3 s, so a row of blocks pops in
        // unevenly.
        transform.DOScale(_originLocalScale, 0.2f).SetDelay(Random.Range(0f, 0.3f));

        OnStartImpl();
    }

    public virtual void MoveUI(Vector3 position)
    {
        position.z = 0f;

        // Flies to the target in 0.3 s and removes itself on arrival; z is flattened to 0 first.
        transform.DOMove(position, 0.3f).OnComplete(() =>
        {
            Remove();
        });

        GetComponent<Collider2D>().enabled = false;
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>(true);
        if( null != sprites )
        {
            for( int i = 0; i < sprites.Length; ++ i )
            {
                sprites[i].sortingOrder = 20;
            }
        }

        // Only the block and its direct children move to the UI layer; deeper children keep their
        // layer.
        gameObject.layer = Layer.UI;

        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.layer = Layer.UI;
        }

        MoveUIImpl(position);
    }

    public virtual void Broken(string tag)
    {
        // Repeated hits are ignored. Before the subclass reacts, the collider is disabled and any
        // BlockAnimation is stopped.
        if(false == _broken)
        {
            _broken = true;

            Collider2D collider = GetComponent<Collider2D>();
            if(null != collider)
            {
                collider.enabled = false;
            }

            BlockAnimation blockAnimation = GetComponent<BlockAnimation>();
            if(null != blockAnimation)
            {
                blockAnimation.Stop();
            }

            BrokenImpl(tag);
        }
    }

    public virtual void FrozenBlock()
    {
        return;
    }

    public virtual void Remove()
    {    
        // Guards against calling Destroy twice on the same block.
        if (true == _removed)
        {
            return;
        }

        Destroy(gameObject);
        _removed = true;
    }


    protected virtual void BrokenImpl(string tag)
    {
    }

    protected virtual void OnStartImpl()
    {
    }

    protected virtual void MoveUIImpl(Vector3 position)
    {
    }
}
