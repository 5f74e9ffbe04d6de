/*
 * Runs the boost aiming mode: a Boost_UseReady message carrying a boost ID shows the shadow
 * overlays, lifts that boost's button above them and arms _boostReady. While armed, Update applies
 * Hand or Dynamite at the next mouse press inside the play area and sends Request_BoostUse;
 * Lollibomb and Firework only dim the screen until Play_Shot. Boost_Used, Boost_UseReady_Cancel
 * and BonusShot_BeginAction all reset through Disable. _level, set from Level_Loaded, must be
 * present before a Hand or Dynamite press, since both read blocks from it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boost controller.
/// </summary>
public class BoostController : MessageListener
{
    /// <summary>
    /// Both shadow objects start hidden after AwakeImpl and are shown only while a boost is being
    /// aimed.
    /// </summary>
    public GameObject BackgroundShadowMode;
    public GameObject UIShadowMode;
    /// <summary>
    /// Indexed by boost ID minus one, so it needs an entry for each ID from 1 to 4, in BoostID
    /// order.
    /// </summary>
    public RectTransform[] UIButton;
    public Object DynamiteBlock;

    /// <summary>
    /// Armed by Boost_UseReady and cleared after a successful Hand or Dynamite use or by Disable;
    /// Update does nothing while it is false.
    /// </summary>
    private bool _boostReady;
    /// <summary>
    /// Zero after Disable, which matches no BoostID case.
    /// </summary>
    private int _boostID;
    /// <summary>
    /// Root of the loaded level, searched for blocks by Hand and used as the parent for Dynamite.
    /// </summary>
    private GameObject _level;

    private int _testName = 1;

    /// <summary>
    /// Awakes the impl.
    /// </summary>
    protected override void AwakeImpl()
    {
        // Base.
        base.AwakeImpl();

        // Initialize.
        BackgroundShadowMode.SetActive(false);
        UIShadowMode.SetActive(false);
    }

    /// <summary>
    /// Adds the message listener.
    /// </summary>
    protected override void AddMessageListener()
    {
        // Base.
        base.AddMessageListener();

        // Add.
        AddListener(MessageID.Boost_UseReady);
        AddListener(MessageID.Boost_UseReady_Cancel);
        AddListener(MessageID.Level_Loaded);
        AddListener(MessageID.Boost_Used);
        AddListener(MessageID.Play_Shot);
        AddListener(MessageID.BonusShot_BeginAction);
    }

    /// <summary>
    /// Raises the message event.
    /// </summary>
    /// <param name="msg">Message.</param>
    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);
        switch (msgID)
        {
            case MessageID.Boost_UseReady:
                {
                    // The payload must be a boxed int; any other type makes this cast throw.
                    _boostID = (int)data;
                    switch(_boostID)
                    {
                        // Hand and Dynamite also disable play input, because their next tap is
                        // spent in Update, while Lollibomb and Firework leave input on.
                        case BoostID.Hand:
                            {
                                // Background shadow.
                                BackgroundShadowMode.SetActive(true);
                                // UI shadow Mode off.
                                UIShadowMode.SetActive(true);
                                // Disable input.
                                SendMessage(MessageID.PlayInput_Disable, null);
                            }
                            break;
                        case BoostID.Lollibomb:
                            {
                                // Background shadow.
                                BackgroundShadowMode.SetActive(true);
                                // UI shadow Mode off.
                                UIShadowMode.SetActive(true);
                            }
                            break;
                        case BoostID.Dynamite:
                            {
                                // Background shadow.
                                BackgroundShadowMode.SetActive(true);
                                // UI shadow Mode off.
                                UIShadowMode.SetActive(true);
                                // Disable input.
                                SendMessage(MessageID.PlayInput_Disable, null);
                            }
                            break;
                        case BoostID.Firework:
                            {
                                // Background shadow.
                                BackgroundShadowMode.SetActive(true);
                                // UI shadow Mode off.
                                UIShadowMode.SetActive(true);
                            }
                            break;
                    }
                    // UIShadow.
                    UIShadowMode.GetComponent<RectTransform>().SetAsLastSibling();
                    // The shadow moves to last first and the chosen button after it, so the button
                    // draws above the shadow; an ID outside 1 to 4 indexes out of range.
                    UIButton[_boostID - 1].SetAsLastSibling();

                    // Ready.
                    _boostReady = true;
                }
                break;
            case MessageID.Boost_UseReady_Cancel:
                {
                    // Input is re-enabled after Disable here, unlike BonusShot_BeginAction, which
                    // only resets the boost state.
                    Disable();
                    // Enable input.
                    SendMessage(MessageID.PlayInput_Enable, null, 0.1f);
                }
                break;
            case MessageID.Level_Loaded:
                {
                    // A payload that is not a GameObject leaves _level null.
                    _level = data as GameObject;
                }
                break;
            case MessageID.Boost_Used:
                {
                    Disable();
                    // Enable input.
                    SendMessage(MessageID.PlayInput_Enable, null, 0.1f);

                }
                break;
            case MessageID.Play_Shot:
                {
                    // Only Lollibomb and Firework drop their shadows on a shot; _boostReady stays
                    // set until a later reset message.
                    switch(_boostID)
                    {
                        case BoostID.Lollibomb:
                        case BoostID.Firework:
                            {
                                BackgroundShadowMode.SetActive(false);
                                UIShadowMode.SetActive(false);
                            }
                            break;
                    }
                }
                break;
            case MessageID.BonusShot_BeginAction:
                {
                    Disable();
                }
                break;

        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Input.
        if (_boostReady == true && Input.GetMouseButtonDown(0) == true)
        {
            // Boost.
            switch (_boostID)
            {
                case BoostID.Hand:
                    {
                        // 1.Use hand in game field.
                        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // Taps outside x -3 to 3 and y -3.6 to 4 in world units are ignored,
                        // leaving the boost armed.
                        Debug.Log("point:" + point);
                        // Position check.
                        if (point.x >= -3f && point.x <= 3f && point.y >= -3.6f && point.y <= 4f)
                        {
                            // The search order is BlockCase, then BlockWaterDrop, then any
                            // BlockBase; the first block whose collider bounds hold the tap is
                            // broken with the Col_Hand tag, which ScoreCalculator rewards with +50
                            // for most block types.
                            bool blockBroken = false;
                            // Block case check.
                            Transform block = null;
                            BlockCase[] bc = _level.GetComponentsInChildren<BlockCase>();
                            if(null != bc)
                            {
                                for(int i = 0; i < bc.Length; i++)
                                {
                                    block = bc[i].transform;
                                    // Bounds.Contains tests all three axes, so the tap's z is set
                                    // to the block's z and only x and y decide.
                                    point.z = block.transform.position.z;
                                    if (block.GetComponent<Collider2D>().bounds.Contains(point) == true)
                                    {
                                        // Reporting the use and clearing _boostReady means one tap
                                        // spends at most one Hand.
                                        block.GetComponent<BlockBase>().Broken(Tag.Col_Hand);
                                        SendMessage(MessageID.Request_BoostUse, _boostID);
                                        _boostReady = false;
                                        blockBroken = true;
                                        break;
                                    }
                                }
                            }

                            // Water drops are searched only when no block case matched.
                            if (blockBroken == false)
                            {
                                BlockWaterDrop[] bd = _level.GetComponentsInChildren<BlockWaterDrop>();
                                if (null != bd)
                                {
                                    for (int i = 0; i < bd.Length; i++)
                                    {
                                        block = bd[i].transform;
                                        point.z = block.transform.position.z;
                                        if (block.GetComponent<Collider2D>().bounds.Contains(point) == true)
                                        {
                                            block.GetComponent<BlockBase>().Broken(Tag.Col_Hand);
                                            SendMessage(MessageID.Request_BoostUse, _boostID);
                                            _boostReady = false;
                                            blockBroken = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (blockBroken == false)
                            {
                                // Last fallback over every block in the level, each of which needs
                                // a Collider2D; a tap on empty space matches none and the boost
                                // stays armed for the next tap.
                                BlockBase[] bb = _level.GetComponentsInChildren<BlockBase>();
                                for (int i = 0; i < bb.Length; i++)
                                {
                                    block = bb[i].transform;
                                    point.z = block.transform.position.z;
                                    if (block.GetComponent<Collider2D>().bounds.Contains(point) == true)
                                    {
                                        block.GetComponent<BlockBase>().Broken(Tag.Col_Hand);
                                        SendMessage(MessageID.Request_BoostUse, _boostID);
                                        _boostReady = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
                // Uses the same play-area check as Hand; the new block takes the z of the level's
                // first child, so the level needs at least one child.
                case BoostID.Dynamite:
                    {
                        // 2.Use dynamite in game field.
                        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // Position check.
                        if (point.x >= -3f && point.x <= 3f && point.y >= -3.6f && point.y <= 4f)
                        {
                            // Add dynamite block.
                            point.z = _level.transform.GetChild(0).transform.position.z;

                            // Parented without keeping world position and then placed by world
                            // position, so the block lands at the tapped point.
                            GameObject block = Instantiate(DynamiteBlock) as GameObject;
                            block.transform.SetParent(_level.transform, false);
                            block.transform.position = point;

                            // Besides reporting the boost use, CreatedBlock announces the added
                            // block; one placement disarms the boost.
                            SendMessage(MessageID.Request_BoostUse, _boostID);
                            // Created block.
                            SendMessage(MessageID.CreatedBlock, null);
                            _boostReady = false;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Disables this instance.
    /// </summary>
    private void Disable()
    {
        // Leaves the hidden shadow last among its siblings and zeroes _boostID, so Play_Shot
        // matches no boost until the next Boost_UseReady.
        BackgroundShadowMode.SetActive(false);
        UIShadowMode.SetActive(false);
        UIShadowMode.GetComponent<RectTransform>().SetAsLastSibling();
        _boostReady = false;
        _boostID = 0;
    }
}
