// The host's part: builds the scene in code as Unity would load it, then runs the commands it reads,
// one a line (README lists them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {
	/// <summary>
	/// A root that stays inactive for the whole run, so the templates under it never get Awake,
	/// Start or Update. target() leaves out components under this root, so commands reach only live
	/// objects.
	/// </summary>
	static GameObject prefabs;

	public static void Main() => run(Console.In);

	/// <summary>
	/// Sets the parent first and the local position after it, because the stub's parent setter
	/// keeps the world position. The x, y and z given here are therefore offsets from the parent.
	/// </summary>
	static GameObject obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent?.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Each component gets its own new child object. AddComponent wakes an object only when it is
	/// active in the hierarchy, so nothing built under the inactive Scene or Prefabs roots wakes
	/// early.
	/// </summary>
	static T add<T>(string name, GameObject parent, float x = 0, float y = 0, float z = 0) where T : Component, new() =>
		obj(name, parent, x, y, z).AddComponent<T>();

	static SpriteText text(string name, GameObject parent, float x = 0, float y = 0) => add<SpriteText>(name, parent, x, y);

	static GameObject sprite(string name, GameObject parent, float x = 0, float y = 0) => add<PackedSprite>(name, parent, x, y).gameObject;

	/// <summary>
	/// Deactivates the component's object and returns the component itself, so it can be used
	/// inline in a field or an array.
	/// </summary>
	static T hidden<T>(T c) where T : Component {
		c.gameObject.SetActive(false);
		return c;
	}

	/// <summary>
	/// The screen's visible flag and its panel's active state both start equal to shown, without
	/// calling show(). Only the start screen is built shown.
	/// </summary>
	static T screen<T>(string name, GameObject parent, bool shown = false) where T : GameScreen, new() {
		T s = add<T>(name, parent);
		s.panel = add<UIPanel>("Panel", s.gameObject);
		s.panel.gameObject.SetActive(shown);
		s.visible = shown;
		return s;
	}

	/// <summary>The scene, wired as the inspector would; it wakes when its root is activated.</summary>
	static void build() {
		// Clears the loop's objects, components, coroutines and pending destroys, so a second
		// build starts from nothing. worldState is static, so it is set back here as well.
		PlayerLoop.reset();
		GameEngine.worldState = (int)GameStatesEnum.normal;
		// Scene stays inactive while it is wired up. If it were active, each AddComponent would
		// run Awake at once, before the fields below are set.
		GameObject scene = obj("Scene", null);
		scene.SetActive(false);
		prefabs = obj("Prefabs", null);
		prefabs.SetActive(false);

		List<Mask> masks = new List<Mask>();
		string[] names = { "CLASSIC", "KNIGHT", "SKULL", "DRAGON" };
		// Example, i = 2: the third name, 1000 coins, score 200, world CAVE, starting level 2,
		// locked and unlocked by collecting. Only mask 0 starts unlocked, and i = 3 gets starting
		// level 0 because 3 % 3 is 0.
		for (int i = 0; i < names.Length; i++) {
			Mask m = add<Mask>("Mask" + i, prefabs);
			m.maskId = i;
			m.maskName = names[i];
			m.coinsToUnlock = 500 * i;
			m.scoreToUnlock = 100 * i;
			m.worldName = i < 2 ? "CASTLE" : "CAVE";
			m.startingLevel = i % 3;
			m.maxStrength = 3;
			m.locked = i > 0;
			m.unlockedByCollecting = i > 1;
			masks.Add(m);
		}
		// An on/off pair of sprites. It becomes the strength stripe's stepPrefab below.
		OnOffObject step = add<OnOffObject>("Step", prefabs);
		step.onObject = sprite("On", step.gameObject);
		step.offObject = sprite("Off", step.gameObject);

		// The template for one shop entry. The shop list instantiates its object once for each
		// mask (see elementPrefab below).
		MaskElement e = add<MaskElement>("Entry", prefabs);
		GameObject eg = e.gameObject;
		e.maskLoc = obj("MaskLoc", eg, 0, 0.5f).transform;
		e.mocStripe = add<MocStripe>("Strength", eg, 0, -0.5f);
		e.mocStripe.stepPrefab = step.gameObject;
		e.mocStripe.centerPoint = obj("Center", e.mocStripe.gameObject).transform;
		e.mocStripe.nextPoint = obj("Next", e.mocStripe.gameObject, 0.3f).transform;
		e.mname = text("Name", eg, 0, 1.2f);
		e.buttonText = text("ButtonText", eg, 0, -1);
		e.klodka = add<OnOffObject>("Padlock", eg, 0.8f, 0.8f);
		e.klodka.onObject = sprite("Open", e.klodka.gameObject);
		e.klodka.offObject = sprite("Closed", e.klodka.gameObject);
		e.lockedObject = obj("Locked", eg);
		e.coinsLabel = text("Coins", e.lockedObject, -0.5f, -1.5f);
		e.scoreLabel = text("Score", e.lockedObject, 0.5f, -1.5f);
		e.coinObj = sprite("Coin", e.lockedObject, -0.8f, -1.5f);
		e.lockObj = sprite("Lock", e.lockedObject);
		e.unlockedObject = obj("Unlocked", eg);
		e.nextUpgradePrice = text("UpgradePrice", e.unlockedObject, 0, -1.5f);
		e.upgradedObject = sprite("Upgraded", eg, 0, -1.5f);
		e.transparentLabels = new List<SpriteText> { e.mname, e.buttonText };
		e.transparentColor = new Color(1, 1, 1, 0.5f);
		e.maskingObj = sprite("Masking", eg);
		e.backs = new[] { sprite("Back0", eg), sprite("Back1", eg), sprite("Back2", eg) };

		// One shop scene for each mask, with sceneId equal to the mask's index. The cloud on each
		// panel stays still until ShopScene.init hands it the left and right points.
		ShopScene[] shopScenes = new ShopScene[names.Length];
		for (int i = 0; i < names.Length; i++) {
			shopScenes[i] = add<ShopScene>("ShopScene" + i, prefabs);
			shopScenes[i].sceneId = i;
			shopScenes[i].panel = add<UIPanel>("Panel", shopScenes[i].gameObject);
			add<WorldMovingObject>("Cloud", shopScenes[i].panel.gameObject, 0, 1);
		}

		GroundObject ground = add<GroundObject>("Ground", prefabs);
		ground.end = obj("End", ground.gameObject, 0, 0, 2).transform;
		ground.currentRenderers = new Renderer[] { add<MeshRenderer>("Mesh", ground.gameObject) };
		add<ParticleSystem>("Dust", ground.gameObject, 0, 0.5f);

		// Engine is the first behaviour under Scene, so its Awake, and its Start in the first
		// step, run before those of the other behaviours. The stub goes through the tree and the
		// components in creation order.
		GameEngine engine = add<GameEngine>("Engine", scene);
		engine.masks = masks;
		engine.coins = 1000;
		engine.soundEngine = add<SoundEngine>("Sound", scene);
		engine.soundEngine.source = engine.soundEngine.gameObject.AddComponent<AudioSource>();
		// Clips are indexed by ClipType, and only TICKING at index 0 is present.
		engine.soundEngine.clips = new[] { new AudioClip { name = "TICKING" } };

		GUIController gui = engine.guiController = add<GUIController>("GUI", scene);
		GameObject g = gui.gameObject;
		gui.startPanel = screen<StartScreen>("Start", g, true);
		GameObject start = gui.startPanel.panel.gameObject;
		AnimatedLogo logo = add<AnimatedLogo>("Logo", start, 0, 3);
		// One sprite for each character of the string, placed at x = index - 2 under the logo.
		logo.sprites = "MUISA".Select((c, i) => add<PackedSprite>("Letter" + c, logo.gameObject, i - 2)).ToArray();
		logo.colors = new[] { new Color(1, 0, 0), new Color(1, 1, 0), new Color(0, 1, 0), new Color(0, 1, 1), new Color(1, 0, 1) };
		gui.moreCoinsButton = add<UIButton>("MoreCoins", start, 2, -2).gameObject;
		gui.removeAdsButton = add<UIButton>("RemoveAds", start, -2, -2).gameObject;
		gui.optionsScreen = screen<OptionsScreen>("Options", g);
		gui.pauseScreen = screen<GameScreen>("Pause", g);
		gui.hintPanel = screen<HintScreen>("Hint", g);

		RotateIndicator ri = gui.rotateIndicator = screen<RotateIndicator>("Display", g);
		GameObject d = ri.panel.gameObject;
		gui.timeResult = text("Score", d, 0, 4);
		ri.coinsLabel = text("Coins", d, 3, 4);
		ri.bar = add<UIPanel>("Bar", d, 0, -4);
		// The left hint comes first, because RotateIndicator reads index 0 as the left one.
		ri.sideHints = new[] { hidden(add<UIPanel>("LeftHint", d, -3)), hidden(add<UIPanel>("RightHint", d, 3)) };
		ri.sideHintLabels = ri.sideHints.Select(h => text("Label", h.gameObject)).ToArray();
		ri.specialPanel = hidden(add<UIPanel>("Special", d, 0, 2));
		ri.specialLabel = text("Label", ri.specialPanel.gameObject);
		ri.specialPos = obj("Pos", ri.specialPanel.gameObject, 0, -0.5f).transform;
		gui.skullSprite = add<PackedSprite>("Skull", d, -3, 4);
		UIButton pause = add<UIButton>("PauseButton", d, 4, 4);
		gui.spritesToColor = new[] { ri.bar.gameObject.AddComponent<PackedSprite>() };
		gui.textsToColor = new[] { gui.timeResult, ri.coinsLabel };
		gui.buttonsToColor = new[] { pause };
		gui.messagePanel = hidden(add<UIPanel>("Message", g, 0, 1));
		gui.messageLabel = text("Label", gui.messagePanel.gameObject);
		gui.totalMoneyPanel = add<UIPanel>("TotalMoney", g);
		gui.totalMoney = text("Label", gui.totalMoneyPanel.gameObject);
		// Each placement puts its object at screenPos when PositionOnScreen is called.
		gui.aligned = new[] { gui.totalMoneyPanel.gameObject.AddComponent<EZScreenPlacement>(), pause.gameObject.AddComponent<EZScreenPlacement>() };
		gui.aligned[0].screenPos = new Vector3(4, 5, 0);
		gui.aligned[1].screenPos = new Vector3(5, 4, 0);

		gui.newMaskScreen = screen<NewMaskScreen>("NewMask", g);
		gui.newMaskScreen.maskPos = obj("Pos", gui.newMaskScreen.panel.gameObject, 0, 1).transform;
		gui.continueScreen = screen<ContinueScreen>("Continue", g);
		gui.continueScreen.wskazowka = add<RotationgObject>("Hand", gui.continueScreen.panel.gameObject);
		gui.continueScreen.wskazowka.rotateSpeed = -120;

		EndScreen end = gui.endScreen = screen<EndScreen>("End", g);
		GameObject ep = end.panel.gameObject;
		end.result = text("Result", ep, 0, 3);
		end.best = text("Best", ep, 0, 2);
		end.masksParent = obj("Masks", ep).transform;
		end.destMasksPos = obj("Dest", end.masksParent.gameObject, 0, 1).transform;
		end.unlockedTr = obj("UnlockedPos", end.masksParent.gameObject, 3, 3).transform;
		end.masksTitle = add<UIPanel>("MasksTitle", ep, 0, 0.7f);
		end.newMaskUnlocked = hidden(add<UIPanel>("NewMaskUnlocked", ep, 0, 2.5f));
		// The second exclamation panel hangs under the start panel, not the end panel.
		end.wykrzyknikPanels = new[] { hidden(add<UIPanel>("Exclamation", ep, 2, -2)), hidden(add<UIPanel>("ShopExclamation", start, 2, -1)) };
		gui.removeAdsButton2 = add<UIButton>("RemoveAds", ep, -2, -2).gameObject;

		ShopScreen shop = gui.shopScreen = screen<ShopScreen>("Shop", g);
		GameObject sp = shop.panel.gameObject;
		shop.elementsList = add<ScrollableList>("List", sp);
		shop.elementsList.elementPrefab = eg;
		// The coin-pack entry is a child of the list. ScrollableList.init puts it at local x 0,
		// ahead of the mask entries.
		shop.elementsList.moreMoneyElement = add<ScrollableElement>("CoinPacks", shop.elementsList.gameObject);
		text("Label", shop.elementsList.moreMoneyElement.gameObject).Text = "MORE COINS";
		shop.shopScenesParent = obj("Scenes", sp).transform;
		shop.initialPos = obj("ScenePos", sp, 0, 3).transform;
		shop.leftTr = obj("SceneLeft", sp, -2, 3).transform;
		shop.rightTr = obj("SceneRight", sp, 2, 3).transform;
		shop.scenesPrefabs = shopScenes;

		InAppScreen inApps = gui.inAppsScreen = screen<InAppScreen>("InApps", g);
		GameObject ip = inApps.panel.gameObject;
		inApps.message = text("Message", ip, 0, 2);
		inApps.buttonsObject = obj("Buttons", ip);
		inApps.buttons = new MoreMoneyButton[3];
		// Three packs at x -2, 0 and 2, with buttonIndex 0 to 2.
		for (int i = 0; i < 3; i++) {
			inApps.buttons[i] = add<MoreMoneyButton>("Pack" + i, inApps.buttonsObject, 2 * i - 2);
			inApps.buttons[i].buttonIndex = i;
			inApps.buttons[i].price = text("Price", inApps.buttons[i].gameObject);
		}
		inApps.backObject = add<UIButton>("Back", ip, 0, -3).gameObject;

		EigMeshRendererChanger look = add<EigMeshRendererChanger>("Look", scene);
		look.normalMeshRenderersArray = new[] { add<MeshRenderer>("Normal", look.gameObject) };
		look.pixelMeshRenderersArray = new[] { add<MeshRenderer>("Pixel", look.gameObject) };

		MoneyPanel coin = add<MoneyPanel>("CoinPopup", scene, 0, 2);
		coin.panel = hidden(add<UIPanel>("Panel", coin.gameObject));
		coin.valLabel = text("Value", coin.panel.gameObject);

		MovingObject mover = add<MovingObject>("Mover", scene, -1);
		mover.firstTransform = obj("PointA", scene, -1).transform;
		mover.secondTransform = obj("PointB", scene, 1).transform;
		mover.moveSpeed = 1;
		mover.moving = true;
		mover.goUp = true;

		World world = add<World>("World", scene);
		GameObject w = world.gameObject;
		world.topPart = add<UIPanel>("Top", w, 0, 5);
		world.bottomPart = add<UIPanel>("Bottom", w, 0, -5);
		world.initialTopPos = obj("TopStart", w, 0, 8).transform;
		world.initialBottomPos = obj("BottomStart", w, 0, -8).transform;
		world.firstGroundPos = obj("FirstGround", obj("Grounds", w), 0, -1).transform;
		world.groundPrefab = ground.gameObject;
		add<ParticleSystem>("Snow", w, 0, 3, 10);
		add<WorldMovingObject>("Bird", w, 0, 2, 5);
		obj("Left", w, -4);
		obj("Right", w, 4);

		// Activating the root runs Awake for every active behaviour under it, in tree order. The
		// step then runs Start for all of them and one Update.
		scene.SetActive(true);
		PlayerLoop.step();
	}

	/// <summary>
	/// The invariant culture makes parsing and printing use '.' for decimals. Blank lines and lines
	/// that start with '#' are skipped. Every other line is echoed after "&gt; " and run. A failing
	/// command prints only its message, with the reflection wrapper's inner exception shown in
	/// place of the wrapper, and the script carries on with the next line.
	/// </summary>
	public static void run(TextReader input) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		build();
		string line;
		while ((line = input.ReadLine()) != null) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			try {
				command(w);
			} catch (Exception ex) {
				Console.WriteLine("error: " + (ex.InnerException ?? ex).Message);
			}
		}
	}

	static void command(string[] w) {
		switch (w[0]) {
		// Seconds are rounded to whole frames of 0.02 s: "wait 0.5" gives 25 steps. Anything under
		// 0.01 s gives no step at all.
		case "wait":
			for (int i = (int)Math.Round(double.Parse(w[1]) / PlayerLoop.frame); i > 0; i--)
				PlayerLoop.step();
			break;
		// Holds the mouse for six frames, moving in fifths from x1 to x2 ("drag 0 100" gives 0,
		// 20, 40, 60, 80, 100). The first frame sees the press, and one more frame sees the
		// release.
		case "drag":
			float x1 = float.Parse(w[1]), x2 = float.Parse(w[2]);
			Input.mouseHeld = true;
			for (int i = 0; i <= 5; i++) {
				Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / 5, 0, 0);
				PlayerLoop.step();
			}
			Input.mouseHeld = false;
			PlayerLoop.step();
			break;
		// With a name, prints every object that has that name; with none, prints every root.
		// Copies made by Instantiate have no parent, so they count as roots too.
		case "show":
			foreach (GameObject g in PlayerLoop.objects.Where(g => w.Length > 1 ? g.name == w[1] : g.transform.parent == null).ToList())
				show(g);
			break;
		case "set":
			// "set TYPE[#N] FIELD VALUE": a static field is set with no target object.
			FieldInfo f = type(w[1]).GetField(w[2]);
			f.SetValue(f.IsStatic ? null : target(w[1]), arg(w[3], f.FieldType));
			break;
		default:
			// "TYPE[#N] METHOD ARGS...": takes the first public method with that name and that
			// argument count, converts each word to its parameter type, and prints the result
			// unless the method returns void.
			object t = target(w[0]);
			MethodInfo m = t.GetType().GetMethods().First(x => x.Name == w[1] && x.GetParameters().Length == w.Length - 2);
			object result = m.Invoke(t, m.GetParameters().Select((p, i) => arg(w[i + 2], p.ParameterType)).ToArray());
			if (m.ReturnType != typeof(void))
				Console.WriteLine(result);
			break;
		}
	}

	/// <summary>
	/// Looks up the part before '#' in this program's assembly, and failing that with the
	/// UnityEngine. prefix.
	/// </summary>
	static Type type(string spec) => typeof(Program).Assembly.GetType(spec.Split('#')[0]) ?? typeof(Program).Assembly.GetType("UnityEngine." + spec.Split('#')[0]);

	/// <summary>TYPE#N: the N-th live component of TYPE, prefabs left out, in creation order.</summary>
	static Component target(string spec) {
		// Example: "MaskElement#1" is the second live MaskElement in creation order. An index past
		// the last match throws.
		string[] p = spec.Split('#');
		return PlayerLoop.components.Where(c => type(spec).IsInstanceOfType(c) && c.transform.root != prefabs.transform).ElementAt(p.Length > 1 ? int.Parse(p[1]) : 0);
	}

	static object arg(string s, Type t) {
		// A colour is four comma-separated numbers, with alpha required: "1,0,0,1".
		if (t == typeof(Color)) {
			float[] c = s.Split(',').Select(float.Parse).ToArray();
			return new Color(c[0], c[1], c[2], c[3]);
		}
		// Masks are passed as copies, so the method gets objects of its own rather than the
		// engine's list entries.
		if (t == typeof(List<Mask>))
			return s.Split(',').Select(id => copyMask(int.Parse(id))).ToList();
		if (t == typeof(Mask))
			return copyMask(int.Parse(s));
		// Names match the first object with that name in creation order, templates under Prefabs
		// included.
		if (t == typeof(GameObject))
			return PlayerLoop.objects.First(g => g.name == s);
		if (t == typeof(Transform))
			return PlayerLoop.objects.First(g => g.name == s).transform;
		// Enum values are given by member name. Other types go through Convert.ChangeType, so
		// "true" becomes a bool.
		return t.IsEnum ? Enum.Parse(t, s) : Convert.ChangeType(s, t);
	}

	/// <summary>
	/// An id that no mask has fails here.
	/// </summary>
	static Mask copyMask(int id) => Object.Instantiate(GameEngine.getInstance().masks.Find(m => m.maskId == id));

	/// <summary>
	/// Example: "Scene/GUI/Start/Panel".
	/// </summary>
	static string path(Transform t) => (t.parent == null ? "" : path(t.parent) + "/") + t.gameObject.name;

	/// <summary>Prints the object and its active children: path, position, scale, and what it shows.</summary>
	static void show(GameObject g) {
		// An inactive object is skipped together with its whole subtree.
		if (!g.activeInHierarchy)
			return;
		Transform t = g.transform;
		string s = path(t) + " " + t.position + " scale " + t.localScale;
		// The stub wraps angles into the range 0 to 360, so a turn of -2.4 degrees prints as
		// 357.6.
		if (t.rotation.eulerAngles.z != 0)
			s += " rot " + t.rotation.eulerAngles.z.ToString("0.#");
		foreach (Component c in g.components)
			s += c switch {
				SpriteText x => $" \"{x.text}\" {x.color}",
				SpriteRoot x => " " + x.color,
				Renderer x => $" renderer {(x.enabled ? "on" : "off")} {x.material.color}",
				ParticleSystem x => " particles " + x.startColor,
				AudioSource x => x.isPlaying ? " plays " + x.clip.name : "",
				_ => ""
			};
		Console.WriteLine(s);
		// Iterates over a snapshot of the children list.
		foreach (Transform child in t.children.ToList())
			show(child.gameObject);
	}
}
