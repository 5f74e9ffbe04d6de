using System;
using FoW;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes of SceneController.Scene (Logo, Agree, Login, Main) made of the game's real components;
/// what a scene would hold besides them (art, labels, buttons) is a blank placeholder (Host.Fill).
/// Logo also makes the objects the game keeps across scenes (DontDestroyOnLoad): AudioController,
/// BackKeyController, UserController and NetController with GameSparksManager.
/// </summary>
public static class Scenes
{
	private static Action<string> _loaded;

	/// <summary>
	/// Registers the four scene builders; loaded is told each scene's name as it loads.
	/// </summary>
	public static void Register(Action<string> loaded = null)
	{
		_loaded = loaded;
		Host.RegisterScene("Logo", () => Load("Logo", Logo));
		Host.RegisterScene("Agree", () => Load("Agree", Agree));
		Host.RegisterScene("Login", () => Load("Login", Login));
		Host.RegisterScene("Main", () => Load("Main", MainBuild));
	}

	/// <summary>
	/// The Main scene shows the level map and FirstLoading's cover is gone.
	/// </summary>
	public static bool MapShown
	{
		get { return "Main" == SceneManager.GetActiveScene().name && null != UnityEngine.Object.FindObjectOfType<UILevelMap>() && null == UnityEngine.Object.FindObjectOfType<FirstLoading>(); }
	}

	/// <summary>
	/// Registers the scenes, loads Logo and runs frames until MapShown (false if it never is).
	/// </summary>
	public static bool RunToMap(float maxSeconds = 30f)
	{
		Register();
		SceneManager.LoadScene("Logo");
		return Host.RunUntil(() => MapShown, maxSeconds);
	}

	// ---- building helpers ----

	/// <summary>
	/// A new object (with a RectTransform under a RectTransform) holding a filled T; set runs
	/// before Fill, so fields it sets keep their values.
	/// </summary>
	public static T Add<T>(string name, Transform parent = null, Action<T> set = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent is RectTransform)
		{
			go.AddComponent<RectTransform>();
		}
		go.transform.SetParent(parent, false);
		return Put(go, set);
	}

	/// <summary>
	/// Adds a T to the object, runs set, then fills its unset fields.
	/// </summary>
	public static T Put<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T component = go.GetComponent<T>() ?? go.AddComponent<T>();
		if (null != set)
		{
			set(component);
		}
		return Host.Fill(component);
	}

	/// <summary>
	/// A prefab (an asset outside the scene), with a RectTransform for UI.
	/// </summary>
	public static GameObject Prefab(string name, bool ui = false)
	{
		GameObject prefab = Host.CreatePrefab(name);
		if (ui)
		{
			prefab.AddComponent<RectTransform>();
		}
		return prefab;
	}

	/// <summary>
	/// Blank sprites named name0, name1, ...
	/// </summary>
	public static Sprite[] Sprites(string name, int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			sprites[i] = Resources.Load<Sprite>("Sprites/" + name + i);
		}
		return sprites;
	}

	/// <summary>
	/// count placeholder objects under parent, named name0, name1, ...
	/// </summary>
	public static GameObject[] Objects(string name, Transform parent, int count)
	{
		var list = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			list[i] = Add<RectTransform>(name + i, parent).gameObject;
		}
		return list;
	}

	/// <summary>
	/// A button object: an Image with a Button (Button.image is the object's Image).
	/// </summary>
	public static Button NewButton(string name, Transform parent)
	{
		return Put<Button>(Add<Image>(name, parent).gameObject);
	}

	private static void Load(string name, Action build)
	{
		if (null != _loaded)
		{
			_loaded(name);
		}
		build();
	}

	private static RectTransform Canvas()
	{
		var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
		canvas.gameObject.AddComponent<Canvas>();
		Put<CanvasScaler>(canvas.gameObject, s => s.referenceResolution = new Vector2(720, 1280));
		Put<UIResolutionCanvas>(canvas.gameObject);
		return canvas;
	}

	// A window that slides in on show and registers with the back key (UIWindowShowHide, UIBackBase).
	private static void Popup(GameObject go, string show, string hide, string window)
	{
		Put<UIWindowShowHide>(go, w => { w.ShowMessageID = show; w.HideMessageID = hide; });
		Put<UIBackBase>(go, b => { b.ShowMessageID = show; b.HideMessageID = hide; b.WindowName = window; });
	}

	// A toggle that starts on and calls changed when its value changes, as the scene wires it.
	private static Toggle OnToggle(string name, Transform parent, UnityAction changed)
	{
		Toggle toggle = Add<Toggle>(name, parent, t => t.isOn = true);
		UnityEventTools.AddVoidPersistentListener(toggle.onValueChanged, changed);
		return toggle;
	}

	private static void Label(Transform parent, TextManager.Text id)
	{
		Put<UIText>(Add<TextMeshProUGUI>(id.ToString(), parent).gameObject, t => t.TextID = id);
	}

	// ---- scenes ----

	private static void Logo()
	{
		GameObject audioSource = Prefab("AudioSource");
		audioSource.AddComponent<AudioSource>();
		Host.RegisterResource("Audios/AudioSource", audioSource);

		var audio = new GameObject("AudioController");
		audio.AddComponent<ObjectSpawnPool>();
		Put<AudioController>(audio);
		Add<BackKeyController>("BackKeyController");
		Add<UserController>("UserController");
		var net = new GameObject("GameSparks");
		net.AddComponent<GameSparksManager>();
		Put<NetController>(net);

		Add<UILogo>("UILogo", Canvas());
	}

	private static void Agree()
	{
		Add<UIAgree>("UIAgree", Canvas(), a =>
		{
			a.PolicyButton = NewButton("PolicyButton", a.transform);
			a.PrivacyButton = NewButton("PrivacyButton", a.transform);
			a.CloseButton = NewButton("CloseButton", a.transform);
			a.HideObjects = Objects("Hide", a.transform, 2);
		});
	}

	private static void Login()
	{
		RectTransform canvas = Canvas();
		Add<UILoginWindow>("UILoginWindow", canvas);
		// A sign-in that fails here (a Facebook link from the Main scene) is told by toast.
		Add<PopupController>("PopupController", canvas);
	}

	private static void MainBuild()
	{
		Add<MainScene>("MainScene");

		// Camera and play field.
		Camera camera = Add<Camera>("Main Camera", null, c => c.orthographicSize = 6.4f);
		camera.tag = "MainCamera";
		Put<PlayCamera>(camera.gameObject);
		Put<UIResolutionCamera>(camera.gameObject);
		Add<ScreenShot>("ScreenShot", null, s => s.ScreenShotCamera = camera);

		PlayGround ground = Add<PlayGround>("PlayGround");
		Add<PlayBoard>("PlayBoard", ground.transform);
		SpriteRenderer background = Add<SpriteRenderer>("PlayBackground", ground.transform);
		Put<PlayBackgroundController>(background.gameObject);
		Put<UIResolutionPlayBackground>(background.gameObject);
		Add<PlayDarkChange>("PlayDarkChange", ground.transform);

		Add<PlayController>("PlayController");
		var balls = new GameObject("BallController");
		balls.AddComponent<ObjectSpawnPool>();
		GameObject lightBend = Prefab("LightBend");
		lightBend.SetActive(false);
		Put<BallController>(balls, b =>
		{
			b.BallObject = Ball<BallBase>("Ball", "Col_Ball");
			b.BallLollibomb = Ball<BallLollibomb>("BallLollibomb", Tag.Col_Lollibomb, l => { l.LightBend = lightBend; l.Boom = Inactive("Boom", l.transform); });
			b.BallFirework = Ball<BallFirework>("BallFirework", Tag.Col_Firework, f => f.LightBend = lightBend);
		});
		ShotDirection shot = Add<ShotDirection>("ShotDirection", null, s => s.ShotLine = Put<ShotLine>(Add<LineRenderer>("ShotLine", s.transform).gameObject));
		Add<PlayBonus>("PlayBonus", null, p => p.BonusBlock = Block<BlockBonus>("BonusBlock", null));

		// UI. The engine fits a camera canvas of 720x1280 to the camera's view, 12.8 units high.
		RectTransform canvas = Canvas();
		canvas.localScale = Vector3.one * (2f * camera.orthographicSize / 1280f);
		Add<Image>("UIMainBacktround", canvas, i => Put<UIMainBacktround>(i.gameObject, b => b.BackgroundList = Sprites("bg_main", 2)));
		UIMain main = Add<UIMain>("UIMain", canvas, m => m.Window = Add<RectTransform>("MainWindow", m.transform).gameObject);
		LevelSelect(main.Window.transform);
		Put<UIMainArchievementButton>(NewButton("UIMainArchievementButton", main.Window.transform).gameObject);

		Add<BoostController>("BoostController", canvas, b =>
		{
			b.UIButton = new RectTransform[4];
			for (int i = 0; i < 4; i++)
			{
				b.UIButton[i] = Add<RectTransform>("BoostButton" + (i + 1), b.transform);
			}
			b.DynamiteBlock = Block<BlockDynamite>("DynamiteBlock", d =>
			{
				d.LightBend = lightBend;
				d.Boom = Inactive("Boom", d.transform);
				d.Boom.AddComponent<CircleCollider2D>().isTrigger = true;
				d.Boom.AddComponent<BlockDynamiteBoom>();
			});
		});

		UILevelReady ready = Add<UILevelReady>("UILevelReady", canvas, r =>
		{
			r.Window = Add<RectTransform>("Window", r.transform).gameObject;
			r.MissionInfoList = new UIPlayMission[4];
			for (int i = 0; i < 4; i++)
			{
				r.MissionInfoList[i] = Add<UIPlayMission>("Mission" + i, r.Window.transform);
			}
			r.StarList = Objects("Star", r.Window.transform, 3);
		});
		Popup(ready.gameObject, "LevelReady_Show", "LevelReady_Hide", "LevelReady");

		UISetting setting = Add<UISetting>("UISetting", canvas, s =>
		{
			s.LanguageButtonImageList = new Image[Enum.GetValues(typeof(TextManager.Language)).Length];
			for (int i = 0; i < s.LanguageButtonImageList.Length; i++)
			{
				s.LanguageButtonImageList[i] = Add<Image>("Language" + i, s.transform);
			}
		});
		Label(setting.transform, TextManager.Text.Setting);
		Popup(setting.gameObject, "Setting_Show", "Setting_Hide", "Menu");

		// Windows the game loads by resource name (UILoader) when their show message comes.
		GameObject friend = Prefab("UIFriend", true);
		Put<UIFriend>(friend, f =>
		{
			f.SelectToggle = OnToggle("SelectToggle", f.transform, f.OnToggleValueChange);
			f.FrameList = Sprites("friend_frame", 2);
			f.IconList = Sprites("friend_icon", 2);
		});
		Loader<UIFortuneWheel>(canvas, "FortuneWheel", null, null, w =>
		{
			w.IconSprite = Sprites("wheel_icon", 5);
			w.Wheel = Add<RectTransform>("Wheel", w.transform);
			for (int i = 0; i < 8; i++)
			{
				Add<BoxCollider2D>(i.ToString(), w.Wheel).isTrigger = true;
			}
		});
		Loader<UIHeartSender>(canvas, "HeartSender", friend, "HeartSender", w => w.SelectAllToggle = OnToggle("SelectAllToggle", w.transform, w.OnToggleValueChange));
		Loader<UIAskFriend>(canvas, "AskFriend", friend, "AskFriend", w => w.SelectAllToggle = OnToggle("SelectAllToggle", w.transform, w.OnToggleValueChange));
		Loader<UIInvite>(canvas, "Invite", friend, "Invite", w => w.SelectAllToggle = OnToggle("SelectAllToggle", w.transform, w.OnToggleValueChange));

		Add<UIGameClear>("UIGameClear", canvas, c =>
		{
			c.Stars = Objects("Star", c.transform, 3);
			c.StarBack = Add<RectTransform>("StarBack", c.transform).gameObject;
			for (int i = 0; i < 3; i++)
			{
				Add<Image>("Back" + i, c.StarBack.transform);
			}
		});
		Add<UIGameOver>("UIGameOver", canvas);
		Add<UIGameEnd>("UIGameEnd", canvas);
		Add<PopupController>("PopupController", canvas);
		UILoading loading = Add<UILoading>("UILoading", canvas);
		Put<UIText>(loading.Tip.gameObject, t => t.TextID = TextManager.Text.Loading);
		Add<UILightLoading>("UILightLoading", canvas);
		Add<InputDefender>("InputDefender", canvas);
		Add<FirstLoading>("FirstLoading", canvas, f =>
		{
			f.Window = Add<Image>("Cover", f.transform).gameObject;
			Label(f.Window.transform, TextManager.Text.Loading);
		});
	}

	// The map: UILevelSelect with its pool of maps (17 / 22 level places), level buttons and the
	// level-open effect, the player's mark and the last-level mark.
	private static void LevelSelect(Transform window)
	{
		GameObject map = Prefab("UILevelMap", true);
		Put<UILevelMap>(map, m =>
		{
			m.LevelPlace = new Transform[2];
			for (int i = 0; i < 2; i++)
			{
				m.LevelPlace[i] = Add<RectTransform>("LevelPlace" + i, m.transform);
				for (int level = 0; level < (0 == i ? 17 : 22); level++)
				{
					Add<RectTransform>("Level", m.LevelPlace[i]).localPosition = new Vector3(0, level, 0);
				}
			}
		});

		GameObject button = Prefab("UILevelButton", true);
		Put<UILevelButton>(button, b =>
		{
			b.Button = NewButton("Button", b.transform);
			b.OpenStarList = Objects("Star", b.transform, 3);
		});

		GameObject mark = Prefab("UIMark", true);
		Put<UIMark>(mark, m => m.BackSpriteList = Sprites("mark_back", 2));

		GameObject select = Add<RectTransform>("UILevelSelect", window).gameObject;
		Put<ObjectSpawnPool>(select, p => p.PrefabList = new GameObject[] { map, button, Prefab("Effect_LevelOpen", true) });
		Put<UILevelSelect>(select, s =>
		{
			s.MarkObject = mark;
			s.LevelLast = Prefab("LevelLast", true);
		});
	}

	// A ball prefab: sprite, collider and body, then the ball class.
	private static GameObject Ball<T>(string name, string tag, Action<T> set = null) where T : BallBase
	{
		GameObject ball = Prefab(name);
		ball.tag = tag;
		ball.AddComponent<SpriteRenderer>();
		ball.AddComponent<CircleCollider2D>();
		ball.AddComponent<Rigidbody2D>();
		Put(ball, set);
		return ball;
	}

	// A block prefab: a sprite named after it and a trigger collider, then the block class.
	private static GameObject Block<T>(string name, Action<T> set) where T : Component
	{
		GameObject block = Prefab(name);
		block.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Blocks/" + name);
		block.AddComponent<BoxCollider2D>().isTrigger = true;
		Put(block, set);
		return block;
	}

	private static GameObject Inactive(string name, Transform parent)
	{
		GameObject go = Add<Transform>(name, parent).gameObject;
		go.SetActive(false);
		return go;
	}

	// A UILoader for <name>_Show with the window prefab UI/UI<name>; friend windows get the UIFriend
	// row in their pool and register with the back key.
	private static void Loader<T>(RectTransform canvas, string name, GameObject row, string backWindow, Action<T> set) where T : MessageListener
	{
		GameObject window = Prefab("UI" + name, true);
		if (null != row)
		{
			Put<ObjectSpawnPool>(window, p => p.PrefabList = new GameObject[] { row });
		}
		Put(window, set);
		if (null != backWindow)
		{
			Popup(window, name + "_Show", name + "_Hide", backWindow);
		}
		Host.RegisterResource("UI/UI" + name, window);
		Add<UILoader>("UILoader_" + name, canvas, l =>
		{
			l.OpenMessage = name + "_Show";
			l.ResourceName = "UI" + name;
		});
	}
}
