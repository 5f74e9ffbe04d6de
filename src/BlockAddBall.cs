/*
 * Item block that turns into an extra ball when broken: its effect spins while shown, and a ball
 * passing through breaks it. On breaking, it pays an item score and plays effects and sound. A
 * break by hand or by lollibomb hands the object to the ball controller, which moves it to the
 * next start x. Any other break drops it straight down to the ball line and adds the ball where it
 * lands.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BlockAddBall : BlockBase
{
    public Transform ItemEffect;

    protected override void OnStartImpl()
    {
        base.OnStartImpl();

        // DOKill first so that Start and OnEnable never stack two spins; one turn takes 5 s and
        // repeats without end.
        ItemEffect.DOKill();
        ItemEffect.DOLocalRotate(new Vector3(0f, 0f, 360f), 5f, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
    }

    private void OnDisable()
    {
        transform.DOKill();
        ItemEffect.DOKill();
    }

    private void OnEnable()
    {
        ItemEffect.DOKill();
        ItemEffect.DOLocalRotate(new Vector3(0f, 0f, 360f), 5f, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Col_Ball"))
        {
            // The ball's own tag is passed on, so a regular ball breaks it with Col_Ball.
            Broken(collision.gameObject.tag);
        }
    }

    protected override void BrokenImpl(string tag)
    {
        //// Score
        int brockenScore = ScoreCalculator.GetBrockenBlockScore(BlockType.Item, tag, 1);

        Msg_TextEffect textEffect = new Msg_TextEffect();
        textEffect.EffectName = "TextEffect_Score";
        textEffect.Number = brockenScore;
        textEffect.Position = transform.position;
        SendMessage(MessageID.TextEffect_Score_Play, textEffect);

        ///////////////////
        /// Boom Effect ///
        ///////////////////
        Msg_Effect effect = new Msg_Effect();
        effect.EffectName = "Effect_AddBlockBoom";
        effect.Position = transform.position;
        SendMessage(MessageID.Effect_Play, effect);

        SendMessage(MessageID.Block_BrokenScore, brockenScore);

        GetComponent<Collider2D>().enabled = false;
        ItemEffect.gameObject.SetActive(false);

        SendMessage(MessageID.Audio_PlayFX, Audio.FX_AddItem_Break);

        // 손 클릭, lollibomb resoruce를 다시 써서 이펙트 효과 첨부
        if (tag.Equals("Col_Hand") || tag.Equals("Col_Lollibomb"))
        {
            SendMessage(MessageID.Boost_Broken_AddItem, gameObject);
        }
        else
        {
            // Drops in place to the ball line in 0.2 s; the ball is then added there with this
            // block's sprite name, and the block is destroyed.
            transform.DOMoveY(BallBase.Ball_BasePositionY, 0.2f).OnComplete(()=>
            {
                Msg_BallAdd data_Add = new Msg_BallAdd();
                data_Add.Position = transform.position;
                data_Add.ResourceName = _resourceName;
                SendMessage(MessageID.Ball_Add, data_Add);

                Destroy(gameObject);
            });
        }
    }
}
