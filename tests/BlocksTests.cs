/*
 * Each test starts from World.Reset and builds its level through Level, which also creates a fresh
 * Bus and puts it in the static field that Scores and Of read, so the bus only holds messages from
 * that test's level. Blocks are built by Block: the sprite loads from Blocks/ under the object's
 * name, then a BoxCollider2D and the component, test fields are set, and Host.Fill fills the rest.
 * Hit delivers a collision from a freshly tagged ball collider, and Touch delivers a trigger. Most
 * tests run Host.Frame or Host.Run before reading the bus, because scores and breaks are checked
 * only after time passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each block's rule and each switch reaction, through the game's block and switch classes
/// under a level object, hits delivered as the engine does (SendMessage OnCollisionEnter2D /
/// OnTriggerEnter2D), messages observed on the bus.
/// </summary>
public class BlocksTests
{
	// Records every message on the bus.
	class Bus : MessageListener
	{
		/// <summary>
		/// Messages are kept in arrival order, so Of returns each ID's payloads in send order; the
		/// tests compare these as ordered arrays.
		/// </summary>
		public readonly List<KeyValuePair<MessageID, object>> Got = new List<KeyValuePair<MessageID, object>>();

		protected override void AddMessageListener()
		{
			// Enum.GetValues lists a value once per name, so two names sharing a value would
			// repeat it; Distinct adds one listener per value, so each message is recorded once.
			foreach (MessageID id in Enum.GetValues(typeof(MessageID)).Cast<MessageID>().Distinct()) AddListener(id);
		}

		protected override void OnMessage(MessageID msgID, object sender, object data) => Got.Add(new KeyValuePair<MessageID, object>(msgID, data));

		/// <summary>
		/// For Block_BrokenScore the payloads are the scores, and for Block_Broken they are the
		/// broken blocks, as the assertions compare them.
		/// </summary>
		public object[] Of(MessageID id) => Got.Where(p => p.Key == id).Select(p => p.Value).ToArray();
	}

	/// <summary>
	/// Replaced by every Level call; reading it before a Level call in a test would show the
	/// previous test's messages.
	/// </summary>
	static Bus bus;

	// Builds the level (Awake after build), then runs past the blocks' grow-in.
	static Transform Level(Action<Transform> build)
	{
		Transform level = null;
		Host.Build(() =>
		{
			bus = new GameObject("Bus").AddComponent<Bus>();
			level = new GameObject("Level").transform;
			build(level);
		});
		Host.Run(0.6f);
		return level;
	}

	static GameObject Child(Transform parent, string name, float x = 0f, float y = 0f)
	{
		var go = new GameObject(name);
		// worldPositionStays false keeps the child relative to the parent, so the localPosition
		// set next is an offset from the level.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	// A block object as a level holds it: sprite (its name is the resource name), collider, the
	// block component with the fields set first and the rest filled with placeholders.
	static T Block<T>(Transform parent, string sprite, float x = 0f, float y = 0f, Action<T> set = null) where T : Component
	{
		GameObject go = Child(parent, sprite, x, y);
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Blocks/" + sprite);
		go.AddComponent<BoxCollider2D>();
		T block = go.AddComponent<T>();
		// The caller's settings go in before Host.Fill, so Fill sees those fields as set and does
		// not replace them with placeholders.
		set?.Invoke(block);
		return Host.Fill(block);
	}

	static BlockNormal Plain(Transform parent, float x)
	{
		var block = Block<BlockNormal>(parent, "Chocolate_1", x);
		// With both ice layers off, one ball breaks the block: the first test scores 100 for a
		// single hit on it.
		block.DoubleFrozen.SetActive(false);
		block.Frozen.SetActive(false);
		return block;
	}

	// An inactive blast area under the block.
	static GameObject Boom<T>(Component block) where T : Component
	{
		GameObject go = Child(block.transform, "Boom");
		go.AddComponent<CircleCollider2D>().isTrigger = true;
		go.AddComponent<T>();
		// Left inactive so only the block's own trigger turns it on; the tests then deliver
		// touches to it directly.
		go.SetActive(false);
		return go;
	}

	static GameObject LightBend()
	{
		GameObject light = Host.CreatePrefab("LightBend");
		// Kept inactive; the bomb blocks place a copy under themselves, found later as
		// "LightBend(Clone)".
		light.SetActive(false);
		return light;
	}

	static Collider2D Ball(string tag = Tag.Col_Ball)
	{
		var go = new GameObject(tag);
		// Blocks tell hits apart by this tag, so a collider tagged Col_Wall stands for a non-ball
		// hit.
		go.tag = tag;
		return go.AddComponent<CircleCollider2D>();
	}

	static void Hit(Component block, string tag = Tag.Col_Ball)
	{
		var collision = new Collision2D { collider = Ball(tag) };
		// One contact at the block's own position.
		collision.contacts = new[] { new ContactPoint2D { point = block.transform.position } };
		block.gameObject.SendMessage("OnCollisionEnter2D", collision);
	}

	static void Touch(GameObject target, Component other) => target.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());

	static void Send(MessageID id, object data = null) => Singleton<MessageManager>.Instance.SendMessage(id, null, data);

	static object[] Scores() => bus.Of(MessageID.Block_BrokenScore);

	[Fact]
	public void NormalBlock_DoubleIceTakesThreeHits_ScoresWithRepeatMultiplier()
	{
		World.Reset();
		BlockNormal iced = null, plain = null;
		Level(l =>
		{
			iced = Block<BlockNormal>(l, "Hard_1");
			iced.Frozen.SetActive(false);
			plain = Plain(l, 1f);
		});

		// The wall-tagged hit must count for nothing: after it and one ball, only the outer ice
		// layer is gone.
		Hit(iced, Tag.Col_Wall);
		Hit(iced);
		Assert.False(iced.DoubleFrozen.activeSelf);
		Assert.True(iced.Frozen.activeSelf);
		// The second ball removes the last ice layer, and the frame that follows still shows no
		// break.
		Hit(iced);
		Assert.False(iced.Frozen.activeSelf);
		Host.Frame();
		Assert.Empty(bus.Of(MessageID.Block_Broken));

		// The third ball breaks the iced block (150), plain breaks on its first ball (100), and
		// the last hit on the already broken block adds no score and no second break.
		Hit(iced);
		Hit(plain);
		Hit(iced);
		Host.Frame();
		Assert.Equal(new object[] { 150, 100 }, Scores());
		Assert.Equal(new object[] { iced, plain }, bus.Of(MessageID.Block_Broken));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Obstacle_GoesThroughItsStages_NonBrokenNeverBreaks()
	{
		World.Reset();
		BlockObstacle stages = null, wall = null;
		Level(l =>
		{
			stages = Block<BlockObstacle>(l, "Hard_2", 0f, 0f, b => b.BrockenResourceName = "Hard_2_Broken");
			stages.Broken01.SetActive(false);
			stages.Broken02.SetActive(false);
			stages.NonBroken.SetActive(false);
			// The wall keeps its NonBroken placeholder active, unlike stages, and three balls
			// leave it unbroken.
			wall = Block<BlockObstacle>(l, "Hard_3", 1f);
		});

		// Starting from DoubleBroken, each ball moves one stage on: DoubleBroken to Broken01,
		// Broken01 to Broken02, and the third ball breaks it.
		Hit(stages);
		Assert.True(stages.Broken01.activeSelf && !stages.DoubleBroken.activeSelf);
		Hit(stages);
		Assert.True(stages.Broken02.activeSelf && !stages.Broken01.activeSelf);
		for (int i = 0; i < 3; i++) Hit(wall);
		Host.Frame();
		Assert.Empty(bus.Of(MessageID.Block_Broken));

		Hit(stages);
		Host.Frame();
		Assert.Equal(new object[] { 225 }, Scores());
		// The broken block reports the resource name set through BrockenResourceName, not its
		// sprite name.
		Assert.Equal("Hard_2_Broken", ((BlockBase)bus.Of(MessageID.Block_Broken).Single()).ResourceName);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(typeof(BlockBoss))]
	[InlineData(typeof(BlockBigBoss))]
	public void Boss_LosesOnePerBallFivePerBoost_ShowsHP(Type type)
	{
		World.Reset();
		// dynamic lets one test body read HP, HPValue and Broken on either boss type.
		dynamic boss = null;
		Level(l =>
		{
			GameObject go = Child(l, "Boss");
			go.AddComponent<BoxCollider2D>();
			boss = go.AddComponent(type);
			// HP is set before Host.Fill so it is not filled over.
			boss.HP = 8;
			Host.Fill((Component)boss);
		});
		Assert.Equal("8", (string)boss.HPValue.text);

		Hit(boss);
		Hit(boss);
		Assert.Equal("6", (string)boss.HPValue.text);
		if (type == typeof(BlockBigBoss)) Assert.Equal(0.825f, (float)boss.transform.localScale.x, 3);
		// Lollibomb takes five points in one call: 6 becomes 1.
		boss.Broken(Tag.Col_Lollibomb);
		Assert.Equal(1, (int)boss.HP);
		Host.Run(0.5f);
		// No break is reported while HP is above zero, even after half a second.
		Assert.Empty(bus.Of(MessageID.Block_Broken));

		Hit(boss);
		Hit(boss);
		Host.Frame();
		Assert.Equal(0, (int)boss.HP);
		Assert.False((bool)boss.HPValue.gameObject.activeSelf);
		// The score arrives as one Block_BrokenScore message, only once the boss breaks, with the
		// label hidden at HP 0.
		Assert.Equal(new object[] { 10 * (1 + 1 + 6 + 1) }, Scores());
		Assert.Single(bus.Of(MessageID.Block_Broken));
		Assert.Empty(Host.Exceptions);
	}

	static BlockDivisionBoss DivisionBoss(GameObject go, UnityEngine.Object child)
	{
		go.AddComponent<BoxCollider2D>();
		GameObject image = Child(go.transform, "BossImage");
		image.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Blocks/Gummy&Chewy_10");
		var boss = go.AddComponent<BlockDivisionBoss>();
		boss.BossImage = image.transform;
		boss.ChildObject = child;
		// The sprite sits on the BossImage child rather than on the boss itself.
		return Host.Fill(boss);
	}

	[Fact]
	public void DivisionBoss_SplitsIntoItsChildren()
	{
		World.Reset();
		GameObject prefab = Host.CreatePrefab("BossChild");
		// The prefab's ChildObject is the prefab, so every child spawned from it is again a
		// division boss.
		DivisionBoss(prefab, prefab);
		BlockDivisionBoss boss = null;
		Transform level = Level(l =>
		{
			boss = DivisionBoss(Child(l, "Boss", 0f, 1f), prefab);
			boss.HP = 8;
			// The parent's NodeCount of 1 leaves its children at 0, as asserted below.
			boss.NodeCount = 1;
		});

		// Eight balls spend the 8 HP; the boss splits at once into four children whose colliders
		// stay off until they settle.
		for (int i = 0; i < 8; i++) Hit(boss);
		BlockDivisionBoss[] children = level.GetComponentsInChildren<BlockDivisionBoss>().Where(b => b != boss).ToArray();
		Assert.Equal(4, children.Length);
		Assert.All(children, c => Assert.False(c.GetComponent<Collider2D>().enabled));
		Host.Run(0.6f);
		var corners = children.Select(c => c.transform.localPosition).Select(p => (Mathf.Round(p.x * 100f), Mathf.Round(p.y * 100f))).ToArray();
		// The boss stands at (0, 1), and after 0.6 s the children sit 0.24 off it on both axes, so
		// positions ×100 rounded give (±24, 124) and (±24, 76).
		Assert.Equal(new[] { (24f, 124f), (-24f, 124f), (24f, 76f), (-24f, 76f) }, corners);
		foreach (BlockDivisionBoss c in children)
		{
			Assert.True(c.GetComponent<Collider2D>().enabled);
			Assert.Equal(0.4f, c.transform.localScale.x, 3);
			Assert.Equal("2", c.HPValue.text);
			Assert.Equal(0, c.NodeCount);
		}

		Hit(children[0]);
		Hit(children[0]);
		Host.Frame();
		// The boss's break scores 80 and one child's two-ball break scores 20.
		Assert.Equal(new object[] { 80, 20 }, Scores());
		Assert.Equal(5, level.GetComponentsInChildren<BlockDivisionBoss>().Length);

		// a boss of 1 HP splits into children of 1 HP, which a ball breaks
		BlockDivisionBoss small = null;
		Host.Build(() => small = DivisionBoss(Child(level, "Small", 3f, 1f), prefab));
		Hit(small);
		Host.Run(0.6f);
		// Only children of the small boss at x 3 pass the x > 2 filter; the first boss's children
		// lie within 0.24 of x 0.
		BlockDivisionBoss[] smallChildren = level.GetComponentsInChildren<BlockDivisionBoss>().Where(c => 2f < c.transform.localPosition.x && c != small).ToArray();
		Assert.Equal(4, smallChildren.Length);
		Assert.All(smallChildren, c => Assert.Equal("1", c.HPValue.text));
		Hit(smallChildren[0]);
		Host.Frame();
		Assert.Contains(smallChildren[0], bus.Of(MessageID.Block_Broken));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CaseBlocks_BreakOnlyOnceTheirNumberIsReached()
	{
		World.Reset();
		BlockCase first = null, second = null, later = null;
		Transform level = Level(l =>
		{
			// A PlayController is present while the case blocks are built.
			Host.Fill(new GameObject("Play").AddComponent<PlayController>());
			first = Block<BlockCase>(l, "Case_1", 0f, 0f, b => b.Number = 1);
			second = Block<BlockCase>(l, "Case_1", 1f, 0f, b => b.Number = 1);
			later = Block<BlockCase>(l, "Case_2", 2f, 0f, b => b.Number = 2);
		});
		// The case blocks choose their images only after Level_Loaded carries the level object:
		// number 1 is enabled and number 2 is disabled.
		Send(MessageID.Level_Loaded, level.gameObject);
		Host.Run(0.1f);
		Assert.Equal("EnableImage", first.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("DisableImage", later.GetComponent<SpriteRenderer>().sprite.name);

		// The hit on later comes before its number is reached and does nothing; only first breaks.
		Hit(later);
		Hit(first);
		Host.Run(0.1f);
		Assert.Equal(new object[] { first }, bus.Of(MessageID.Block_Broken));
		// == is Object's overload, so a destroyed object compares equal to null once Destroy has
		// taken effect during the run.
		Assert.True(first == null);
		Assert.Equal("DisableImage", later.GetComponent<SpriteRenderer>().sprite.name);

		Hit(second);
		Host.Run(0.1f);
		Assert.Equal("EnableImage", later.GetComponent<SpriteRenderer>().sprite.name);
		Hit(later);
		Host.Run(0.1f);
		// One Block_CaseRemoveNumber per broken case block, carrying 1, 2 and 3 in turn.
		Assert.Equal(new object[] { 1, 2, 3 }, bus.Of(MessageID.Block_CaseRemoveNumber));
		Assert.Equal(new object[] { 100, 100, 100 }, Scores());
		Assert.True(later == null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Dynamite_BallSetsOffTheBoom_WhichBreaksWhatItTouches()
	{
		World.Reset();
		BlockDynamite dynamite = null;
		BlockNormal iced = null;
		BlockBoss boss = null;
		BlockHeavy heavy = null;
		Level(l =>
		{
			dynamite = Block<BlockDynamite>(l, "Dynamite", 0f, 0f, b => { b.LightBend = LightBend(); b.Boom = Boom<BlockDynamiteBoom>(b); });
			iced = Block<BlockNormal>(l, "Chocolate_2", 1f);
			boss = Block<BlockBoss>(l, "Gummy&Chewy_2", -1f, 0f, b => b.HP = 10);
			heavy = Block<BlockHeavy>(l, "Heavy", 0f, 1f);
		});
		GameObject light = dynamite.transform.Find("LightBend(Clone)").gameObject;

		// A wall-tagged collider entering the trigger does not set it off; a ball does, turning on
		// both Boom and the light copy.
		Touch(dynamite.gameObject, Ball(Tag.Col_Wall));
		Assert.False(dynamite.Boom.activeSelf);
		Touch(dynamite.gameObject, Ball());
		Assert.True(dynamite.Boom.activeSelf && light.activeSelf);
		Host.Frame();
		// The fuse scores 170 and shakes the camera in the same frame, while the dynamite's own
		// Block_Broken follows only after the 0.15 s run.
		Assert.Equal(new object[] { 170 }, Scores());
		Assert.Single(bus.Of(MessageID.Camera_Shake_Big));
		Assert.Empty(bus.Of(MessageID.Block_Broken));
		Host.Run(0.15f);
		Assert.Equal(new object[] { dynamite }, bus.Of(MessageID.Block_Broken));

		// The blast scores iced 150 and heavy 250, takes the boss from 10 HP to 5 with no score,
		// and ignores the wall-tagged collider.
		foreach (Component block in new Component[] { iced, boss, heavy, Ball(Tag.Col_Wall) }) Touch(dynamite.Boom, block);
		Host.Frame();
		Assert.Equal(new object[] { 170, 150, 250 }, Scores());
		Assert.Equal(5, boss.HP);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void HeavyBomb_OnlyAHeavyBlockSetsItOff_HeavyBlockOnlyBreaksByBlast()
	{
		World.Reset();
		BlockHeavyBomb bomb = null;
		BlockHeavy heavy = null;
		BlockNormal plain = null;
		Level(l =>
		{
			bomb = Block<BlockHeavyBomb>(l, "HeavyBomb", 0f, 0f, b => { b.LightBend = LightBend(); b.Boom = Boom<BlockHeavyBombBoom>(b); });
			heavy = Block<BlockHeavy>(l, "Heavy", 0f, 1f);
			heavy.tag = Tag.Col_Heavy;
			plain = Plain(l, 1f);
		});

		Hit(heavy);
		// Ball hits on the heavy block and the bomb, and a ball touching the bomb, score nothing;
		// the only reaction is one WallHit effect.
		Hit(bomb);
		Touch(bomb.gameObject, Ball());
		Host.Frame();
		Assert.Empty(Scores());
		Assert.Equal(EffectName.WallHit, ((Msg_Effect)bus.Of(MessageID.Effect_Play).Single()).EffectName);

		// Only a collider from the Col_Heavy-tagged block sets the bomb off.
		Touch(bomb.gameObject, heavy);
		Assert.True(bomb.Boom.activeSelf);
		Touch(bomb.Boom, heavy);
		Touch(bomb.Boom, plain);
		Host.Run(0.15f);
		Assert.Equal(new object[] { 170, 200, 100 }, Scores());
		Assert.Single(bus.Of(MessageID.Camera_Shake_Small));
		// The bomb scores 170 first, but its Block_Broken comes after those of the blocks its
		// blast broke.
		Assert.Equal(new object[] { heavy, plain, bomb }, bus.Of(MessageID.Block_Broken));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FrozenBomb_CountsDownOnEachLanding_ThenFreezesWhatItTouches()
	{
		World.Reset();
		BlockFrozenBomb bomb = null, struck = null;
		BlockNormal plain = null;
		Level(l =>
		{
			bomb = Block<BlockFrozenBomb>(l, "FrozenBomb", 0f, 0f, b => { b.LightBend = LightBend(); b.Boom = Boom<BlockFrozenBombBoom>(b); });
			struck = Block<BlockFrozenBomb>(l, "FrozenBomb", 2f, 0f, b => { b.LightBend = LightBend(); b.Boom = Boom<BlockFrozenBombBoom>(b); });
			plain = Plain(l, 1f);
		});
		Assert.Equal("3", bomb.Countdown.text);

		// A ball hit scores 120 but neither sets the bomb off nor breaks it.
		Hit(struck);
		Host.Frame();
		Assert.Equal(new object[] { 120 }, Scores());
		Assert.False(struck.Boom.activeSelf);

		foreach (string left in new[] { "2", "1" })
		{
			// Each ball landing counts down by one, 3 to 2 to 1; the 0.3 s run lets the label
			// update.
			Send(MessageID.BallAll_Collision_Bottom);
			Host.Run(0.3f);
			Assert.Equal(left, bomb.Countdown.text);
		}
		Assert.False(bomb.Boom.activeSelf);
		// The third landing hides the countdown, opens the blast and breaks the bomb, with no new
		// score: the only score is still the 120.
		Send(MessageID.BallAll_Collision_Bottom);
		Host.Run(0.1f);
		Assert.False(bomb.Countdown.gameObject.activeSelf);
		Assert.True(bomb.Boom.activeSelf);
		Assert.Contains(bomb, bus.Of(MessageID.Block_Broken));
		Assert.Single(Scores());

		Touch(bomb.Boom, plain);
		// The blast freezes what it touches, turning the plain block's double ice back on.
		Assert.True(plain.DoubleFrozen.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Rope_RewardFallsWhenItsRopeBlockBreaks_AndScoresAtTheBottom()
	{
		World.Reset();
		BlockRope rope = null;
		BlockRopeBlock holder = null;
		BlockRopeReward reward = null;
		Rope line = null;
		Level(l =>
		{
			Host.Fill(new GameObject("Play").AddComponent<PlayController>());
			GameObject root = Child(l, "Rope");
			line = Child(root.transform, "Line").AddComponent<Rope>();
			rope = root.AddComponent<BlockRope>();
			// The holder starts at the DoubleBroken stage because both later stages are turned off
			// below.
			holder = Block<BlockRopeBlock>(root.transform, "Hard_2", 0f, 2f, b => { b.BlockRope = rope; b.Rope = line; });
			holder.Broken01.SetActive(false);
			holder.Broken02.SetActive(false);
			reward = Block<BlockRopeReward>(root.transform, "Chocolate_3", 0f, 0f, b => { b.BlockRope = rope; b.Rope = line; b.gameObject.AddComponent<Rigidbody2D>(); });
			reward.BottomTrigger.SetActive(false);
			holder.BlockRopeReward = reward;
			rope.RopeBlock = holder.gameObject;
			rope.RewardBlock = reward.gameObject;
		});

		// A hit tagged Col_RopeReward does not advance the holder's stage.
		Hit(holder, Tag.Col_RopeReward);
		Assert.True(holder.DoubleBroken.activeSelf);
		// Three balls break the holder: the rope's physics stops, and the reward's collider goes
		// off while its bottom trigger comes on.
		for (int i = 0; i < 3; i++) Hit(holder);
		Assert.False(line.EnablePhysics);
		Assert.True(reward.BottomTrigger.activeSelf);
		Assert.False(reward.GetComponent<Collider2D>().enabled);
		Host.Run(0.1f);
		Assert.Equal(new object[] { 150 }, Scores());
		Assert.True(holder == null);
		// Breaking the holder destroys only the holder; the rope root stays.
		Assert.False(rope == null);

		Touch(reward.gameObject, Ball());
		// A plain ball touch does nothing, but reaching Col_Bottom makes the reward kinematic,
		// scores 200 and removes the rope root and its line.
		Touch(reward.gameObject, Ball(Tag.Col_Bottom));
		Assert.True(reward.GetComponent<Rigidbody2D>().isKinematic);
		Host.Run(0.1f);
		Assert.Equal(new object[] { 150, 200 }, Scores());
		Assert.True(rope == null && line == null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AddBallItem_GivesANewBall()
	{
		World.Reset();
		GameObject ballPrefab = Host.CreatePrefab("Ball");
		ballPrefab.AddComponent<SpriteRenderer>();
		ballPrefab.AddComponent<Rigidbody2D>();
		Host.Fill(ballPrefab.AddComponent<BallBase>());
		BallController balls = null;
		BlockAddBall item = null, handItem = null;
		Level(l =>
		{
			GameObject controller = new GameObject("Balls");
			// The pool is added before BallController on the same object, and the ball prefab goes
			// in before Fill so it is not filled over.
			controller.AddComponent<ObjectSpawnPool>();
			balls = controller.AddComponent<BallController>();
			balls.BallObject = ballPrefab;
			Host.Fill(balls);
			item = Block<BlockAddBall>(l, "Donut_3", 1.5f, 2f);
			handItem = Block<BlockAddBall>(l, "Donut_4", -1f, 2f);
		});

		Touch(item.gameObject, Ball());
		// Broken with Col_Hand stands for a break without a ball touch; it scores 170 against 120
		// for the touched item.
		handItem.Broken(Tag.Col_Hand);
		Host.Run(0.6f);
		Assert.Equal(new object[] { 120, 170 }, Scores());
		Assert.True(item == null && handItem == null);
		var added = balls.GetComponentsInChildren<BallBase>();
		Assert.Equal(2, balls.GetComponent<ObjectSpawnPool>().SpawnCount);
		Assert.Equal(new[] { "Donut_3", "Donut_4" }, added.Select(b => b.GetComponent<SpriteRenderer>().sprite.name));
		// The touched item's ball starts at the item's x of 1.5, the hand-broken one's at x 0,
		// both at y -3.45, each with its item's sprite.
		Assert.Equal(new[] { 1.5f, 0f }, added.Select(b => b.transform.position.x));
		Assert.All(added, b => Assert.Equal(-3.45f, b.transform.position.y, 3));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WaterDropAndBonus_BreakOnTheFirstBall_ScoreFlat50()
	{
		World.Reset();
		BlockWaterDrop drop = null;
		BlockBonus bonus = null;
		Level(l =>
		{
			drop = Block<BlockWaterDrop>(l, "WaterDrop");
			GameObject go = Child(l, "Bonus", 1f);
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<BoxCollider2D>();
			bonus = go.AddComponent<BlockBonus>();
		});

		Hit(drop);
		// The second ball on each block adds nothing: 50 each, once.
		Hit(drop);
		Touch(bonus.gameObject, Ball());
		Touch(bonus.gameObject, Ball());
		Host.Frame();
		Assert.Equal(new object[] { 50, 50 }, Scores());
		// The bonus is destroyed without sending Block_Broken.
		Assert.Equal(new object[] { drop }, bus.Of(MessageID.Block_Broken));
		Assert.True(bonus == null);
		Assert.Empty(Host.Exceptions);
	}

	// ---- switches ----

	static SwitchBlock Switch(Transform parent)
	{
		GameObject go = Child(parent, "Switch", 0f, -2f);
		go.AddComponent<BoxCollider2D>();
		var block = go.AddComponent<SwitchBlock>();
		block.SwitchID = 1;
		// Turning On off after Fill makes the switch start in the off state.
		Host.Fill(block).On.SetActive(false);
		return block;
	}

	// A block (water drop) that a switch of that id drives.
	static T Switched<T>(Transform parent, int id, float x, Action<T> set = null) where T : MessageListener
	{
		GameObject go = Child(parent, typeof(T).Name + id, x);
		T reaction = go.AddComponent<T>();
		// The SwitchID field is set by reflection because T is only known to be a MessageListener.
		typeof(T).GetField("SwitchID").SetValue(reaction, id);
		set?.Invoke(reaction);
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Blocks/WaterDrop");
		go.AddComponent<BoxCollider2D>();
		// A water drop on the same object lets a ball break the reaction, which the tests use to
		// check behaviour after breaking.
		go.AddComponent<BlockWaterDrop>();
		return reaction;
	}

	static void Toggle(SwitchBlock block, float seconds = 0.4f)
	{
		Hit(block);
		// 0.4 s by default gives moves, spins and animations time to act.
		Host.Run(seconds);
	}

	static void Break(Component block)
	{
		Hit(block);
		Host.Frame();
	}

	[Fact]
	public void SwitchBlock_TogglesOnOff_SwitchMoveFollowsItsOwnIdUntilBroken()
	{
		World.Reset();
		SwitchBlock sw = null;
		SwitchMove a = null, b = null;
		Level(l =>
		{
			// The level is offset so that MovePos can be checked as a local position.
			l.position = new Vector3(1f, 0f, 0f);
			sw = Switch(l);
			a = Switched<SwitchMove>(l, 1, 0f, m => m.MovePos = new Vector3(0f, 2f, 0f));
			b = Switched<SwitchMove>(l, 2, 1f, m => m.MovePos = new Vector3(1f, 2f, 0f));
		});

		// A wall-tagged hit does not toggle; Switch_On and Switch_Off each carry id 1 only once
		// after the two real toggles.
		Hit(sw, Tag.Col_Wall);
		Toggle(sw);
		Assert.True(sw.On.activeSelf && !sw.Off.activeSelf);
		// Only reactions with the switch's id 1 move; b with id 2 stays at y 0.
		Assert.Equal(new Vector3(0f, 2f, 0f), a.transform.localPosition);
		Assert.Equal(0f, b.transform.position.y, 3);
		Toggle(sw);
		Assert.True(sw.Off.activeSelf && !sw.On.activeSelf);
		Assert.Equal(0f, a.transform.position.y, 3);
		Assert.Equal(new object[] { 1 }, bus.Of(MessageID.Switch_On));
		Assert.Equal(new object[] { 1 }, bus.Of(MessageID.Switch_Off));

		Toggle(sw);
		Break(a);
		Toggle(sw);
		// Once broken, a stays at its on position when the switch turns off.
		Assert.Equal(2f, a.transform.position.y, 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SwitchRotate_SpinsWhileOn_StopsOnceBroken()
	{
		World.Reset();
		SwitchBlock sw = null;
		SwitchRotate a = null, b = null;
		Level(l =>
		{
			sw = Switch(l);
			a = Switched<SwitchRotate>(l, 1, 0f, r => r.Duration = 1f);
			b = Switched<SwitchRotate>(l, 2, 1f, r => r.Duration = 1f);
		});
		Func<float> angle = () => a.transform.localEulerAngles.z;

		Toggle(sw);
		Assert.NotEqual(0f, angle());
		Assert.Equal(0f, b.transform.localEulerAngles.z);
		Toggle(sw);
		float stopped = angle();
		Host.Run(0.3f);
		// While off, the angle holds still over 0.3 s.
		Assert.Equal(stopped, angle());

		Toggle(sw);
		Break(a);
		stopped = angle();
		Toggle(sw);
		Toggle(sw);
		// Once a is broken, neither toggle changes its angle.
		Assert.Equal(stopped, angle());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SwitchVisible_ShowsWhileOn_StaysOnceBroken()
	{
		World.Reset();
		SwitchBlock sw = null;
		SwitchVisible a = null, b = null;
		Level(l =>
		{
			sw = Switch(l);
			a = Switched<SwitchVisible>(l, 1, 0f);
			b = Switched<SwitchVisible>(l, 2, 1f);
		});
		// Reactions start hidden with their collider off.
		Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
		Assert.False(a.GetComponent<Collider2D>().enabled);

		// 0.6 s lets the shown reaction grow to full scale with its collider on.
		Toggle(sw, 0.6f);
		Assert.True(a.gameObject.activeSelf && a.GetComponent<Collider2D>().enabled);
		Assert.Equal(1f, a.transform.localScale.x, 3);
		Assert.False(b.gameObject.activeSelf);
		Toggle(sw);
		Assert.False(a.gameObject.activeSelf || a.GetComponent<Collider2D>().enabled);

		Toggle(sw, 0.6f);
		Break(a);
		Toggle(sw);
		// Once a is broken, turning the switch off leaves it shown at full scale.
		Assert.True(a.gameObject.activeSelf);
		Assert.Equal(1f, a.transform.localScale.x, 3);
		Assert.Empty(Host.Exceptions);
	}

	static SwitchChange Change(Transform parent, int id, float x)
	{
		GameObject go = Child(parent, "Change" + id, x);
		var change = go.AddComponent<SwitchChange>();
		change.SwitchID = id;
		// Object1 sits at the origin of its parent and Object2 one unit above it.
		change.Object1 = Block<BlockWaterDrop>(go.transform, "WaterDrop").gameObject;
		change.Object2 = Block<BlockWaterDrop>(go.transform, "Chocolate_1", 0f, 1f).gameObject;
		return change;
	}

	[Fact]
	public void SwitchChange_SwapsItsTwoBlocks_KeepsTheBrokenOne()
	{
		World.Reset();
		SwitchBlock sw = null;
		SwitchChange a = null, b = null;
		Level(l =>
		{
			sw = Switch(l);
			a = Change(l, 1, 0f);
			b = Change(l, 2, 2f);
		});
		// Object2 shows first.
		Assert.True(!a.Object1.activeSelf && a.Object2.activeSelf);

		Toggle(sw);
		Assert.True(a.Object1.activeSelf && !a.Object2.activeSelf);
		// Object1 shows at y 1, the height Object2 was placed at.
		Assert.Equal(1f, a.Object1.transform.position.y, 3);
		Assert.True(!b.Object1.activeSelf && b.Object2.activeSelf);
		Toggle(sw);
		Assert.True(!a.Object1.activeSelf && a.Object2.activeSelf);

		Toggle(sw);
		Break(a.Object1.GetComponent<BlockBase>());
		Toggle(sw);
		// Once Object1 is broken, turning the switch off leaves it shown.
		Assert.True(a.Object1.activeSelf && !a.Object2.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SwitchLevel_ShowsOrHidesAtTheNextLanding()
	{
		World.Reset();
		SwitchBlock sw = null;
		SwitchLevel shown = null, hidden = null, other = null;
		Level(l =>
		{
			sw = Switch(l);
			shown = Child(l, "Shown").AddComponent<SwitchLevel>();
			shown.SwitchID = 1;
			hidden = Child(l, "Hidden").AddComponent<SwitchLevel>();
			hidden.SwitchID = 1;
			hidden.SwitchOnShow = false;
			other = Child(l, "Other").AddComponent<SwitchLevel>();
			other.SwitchID = 2;
		});
		// SwitchOnShow left at its default shows the object while on; set to false, the object
		// starts shown.
		Assert.True(!shown.gameObject.activeSelf && hidden.gameObject.activeSelf);

		Toggle(sw);
		// Toggling alone changes nothing until the next ball landing and a frame.
		Assert.True(!shown.gameObject.activeSelf && hidden.gameObject.activeSelf);
		Send(MessageID.BallAll_Collision_Bottom);
		Host.Frame();
		Assert.True(shown.gameObject.activeSelf && !hidden.gameObject.activeSelf);
		// other, with id 2, stays hidden.
		Assert.False(other.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SwitchAnimation_PausesAndPlaysItsLoop_StopsOnceBroken()
	{
		World.Reset();
		SwitchBlock sw = null;
		SwitchAnimation a = null, b = null, on = null;
		Level(l =>
		{
			l.position = new Vector3(1f, 0f, 0f);
			sw = Switch(l);
			a = Switched<SwitchAnimation>(l, 1, 0f, s => { s.SwitchOnAnimation = false; s.MovePos = new Vector3(0f, 2f, 0f); });
			b = Switched<SwitchAnimation>(l, 2, 1f, s => { s.SwitchOnAnimation = false; s.MovePos = new Vector3(1f, 2f, 0f); });
			// on keeps the default SwitchOnAnimation and starts at local (2, 0).
			on = Switched<SwitchAnimation>(l, 1, 2f, s => s.MovePos = new Vector3(2f, 2f, 0f));
		});
		Func<float> ay = () => a.transform.position.y;
		float by = b.transform.position.y;
		Assert.Equal(new Vector3(2f, 0f, 0f), on.transform.localPosition);

		Toggle(sw);
		// With SwitchOnAnimation false, a's loop holds still while on, while b (id 2) keeps moving
		// and on rises with its x kept at 2.
		float paused = ay();
		Host.Run(0.3f);
		Assert.Equal(paused, ay());
		Assert.NotEqual(by, b.transform.position.y);
		Assert.True(0f < on.transform.localPosition.y);
		Assert.Equal(2f, on.transform.localPosition.x, 3);
		Toggle(sw);
		// Switching off lets a move again.
		Assert.NotEqual(paused, ay());

		Break(a);
		paused = ay();
		Toggle(sw);
		Toggle(sw);
		// Once broken, a stays still through both toggles.
		Assert.Equal(paused, ay());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SwitchAnimationPlay_DrivesTheBlockAnimation_WhichStopsOnceBroken()
	{
		World.Reset();
		SwitchBlock sw = null;
		SwitchAnimationPlay a = null, b = null;
		Level(l =>
		{
			sw = Switch(l);
			foreach (int id in new[] { 1, 2 })
			{
				// Each reaction stands at x equal to its id and animates towards (id, 2).
				var play = Switched<SwitchAnimationPlay>(l, id, id, s => s.gameObject.AddComponent<BlockAnimation>());
				play.GetComponent<BlockAnimation>().Move = true;
				play.GetComponent<BlockAnimation>().ArrivalMovePos = new Vector2(id, 2f);
				if (id == 1) a = play; else b = play;
			}
		});
		Func<float> ay = () => a.transform.position.y;
		Assert.True(ay() < 0.2f && b.transform.position.y < 0.2f);

		Toggle(sw);
		// Turning on drives a's animation upward; b, with id 2, stays below 0.2.
		Assert.True(ay() > 0.3f);
		Assert.True(b.transform.position.y < 0.2f);
		Toggle(sw);
		float paused = ay();
		Host.Run(0.3f);
		// Turning off holds a where it is.
		Assert.Equal(paused, ay());

		Toggle(sw);
		Break(a);
		paused = ay();
		Toggle(sw);
		Toggle(sw);
		// Once broken, a stays where it was through both toggles.
		Assert.Equal(paused, ay());
		Assert.Empty(Host.Exceptions);
	}
}
