// The host's part of the engine: builds level 0 (the title) and level 1 (the game) in code, as the
// engine would load them from the game's two scenes, with every object, name, tag, child and
// inspector value that the scripts in src/ look up. The scenes themselves are not part of the
// scripts; where nothing in the code gives a value, the plainest one that lets the job run is used.
using Coherent.UI;
using UnityEngine;

/// <summary>
/// Builds each level in code, by name, position and component, for Engine.LevelBuilder. Objects
/// stand on the ground plane at y 0, and each stage's triggers lie along its path: pits east along
/// z 0, buffalo west, berries southeast, the horse corral southwest and the flowers north.
/// </summary>
public static class Scenes
{
	public static void Build(int level)
	{
		// Any level other than 0 builds the game, so LoadLevel(2) would build level 1 again.
		if (level == 0)
			BuildTitle();
		else
			BuildGame();
	}

	/// <summary>
	/// The parent is set before the position, so the given x and z are world coordinates even for
	/// children.
	/// </summary>
	static GameObject Make(string name, float x = 0, float z = 0, Transform parent = null, string tag = null)
	{
		var g = new GameObject(name);
		if (tag != null)
			g.tag = tag;
		if (parent != null)
			g.transform.parent = parent;
		g.transform.position = new Vector3(x, 0, z);
		return g;
	}

	static GameObject Trigger(string name, float x, float z, Transform parent = null)
	{
		GameObject g = Make(name, x, z, parent);
		g.AddComponent<Collider>().isTrigger = true;
		return g;
	}

	/// <summary>
	/// Clips are one second unless given otherwise and are registered under their own name.
	/// </summary>
	static AnimationClip Clip(Animation animation, string name, float length = 1f, WrapMode wrapMode = WrapMode.Default)
	{
		var clip = new AnimationClip(name, length) { wrapMode = wrapMode };
		animation.AddClip(clip, name);
		return clip;
	}

	static Animation Clips(GameObject g, params string[] names)
	{
		var animation = g.AddComponent<Animation>();
		foreach (string name in names)
			Clip(animation, name);
		return animation;
	}

	/// <summary>
	/// The event calls the named function on the clip's object at that time, in seconds, into the
	/// clip.
	/// </summary>
	static void ClipEvent(AnimationClip clip, float time, string function) =>
		clip.AddEvent(new AnimationEvent { time = time, functionName = function });

	/// <summary>
	/// Nodes are children named Node 0, Node 1 and so on in the order given; the Spline is added
	/// only after they exist.
	/// </summary>
	static Spline Path(string name, params Vector3[] nodes)
	{
		GameObject g = Make(name);
		for (int i = 0; i < nodes.Length; i++)
			Make("Node " + i, parent: g.transform).transform.position = nodes[i];
		return g.AddComponent<Spline>();
	}

	static Vector3 At(float x, float z) => new Vector3(x, 0, z);

	static AudioSource Sound(string name, Transform parent)
	{
		AudioSource source = Make(name, parent: parent).AddComponent<AudioSource>();
		// Half volume, so look reports 0.5 until a script changes it.
		source.volume = 0.5f;
		return source;
	}

	/// <summary>
	/// The forest and camp sounds are separate child sources of the given object.
	/// </summary>
	static BackgroundSound Music(GameObject g)
	{
		var sound = g.AddComponent<BackgroundSound>();
		sound.backgroundForest = Sound("Forest Sound", g.transform);
		sound.backgroundCamp = Sound("Camp Sound", g.transform);
		return sound;
	}

	/// <summary>
	/// Each call makes a new prefab, so no two users share a sparkle template.
	/// </summary>
	static Transform Sparkles() => Engine.Prefab(new GameObject("Sparkles")).transform;

	/// <summary>The web view, its camera and listener, and the controller of the two views.</summary>
	static GameController Controller(Camera firstPersonCamera, AudioListener listener, GameHUD hud, BackgroundSound sound)
	{
		// Holds the web view and its own camera and listener for when the page shows, plus
		// references to the player's camera, listener, HUD and music; level 1 passes nulls here
		// and fills those fields once the player exists.
		GameObject g = Make("GameController");
		var view = g.AddComponent<CoherentUIView>();
		view.Page = "coui://html/oyate-movie.html";
		g.AddComponent<CoherentUISystem>();
		GameObject webCamera = Make("Web Camera", parent: g.transform);
		webCamera.AddComponent<Camera>();
		webCamera.AddComponent<AudioListener>();
		var controller = g.AddComponent<GameController>();
		controller.coherentMessages = g.AddComponent<CoherentMessages>();
		controller.webCameraObj = webCamera;
		controller.firstPersonCamera = firstPersonCamera;
		controller.characterListener = listener;
		controller.gameHUD = hud;
		controller.backgroundSound = sound;
		return controller;
	}

	static GameHUD Hud()
	{
		var hud = Make("GameHUD").AddComponent<GameHUD>();
		hud.skin = new GUISkin { name = "HUD Skin", customStyles = new[] { new GUIStyle { name = "Reply" }, new GUIStyle { name = "Counter" } } };
		foreach (string item in new[] { "lance", "arrow", "knife", "tomahawk" })
			typeof(GameHUD).GetField(item + "InventoryImage").SetValue(hud, new Texture(item + " image"));
		hud.englishImg = new Texture("english");
		hud.lakotaImg = new Texture("lakota");
		return hud;
	}

	/// <summary>Kept across loads by JSONGameData; level 1 gives it its GameState.</summary>
	static GameObject StateObject()
	{
		// Looked up by tag first, so an object kept from level 0 is reused rather than duplicated,
		// and JSONGameData is added only if missing.
		GameObject g = GameObject.FindWithTag("GameState") ?? Make("GameState", tag: "GameState");
		if (g.GetComponent<JSONGameData>() == null)
			g.AddComponent<JSONGameData>();
		return g;
	}

	static void Database()
	{
		// Made only when none exists, so each reload keeps a single DatabaseAccess.
		if (Object.FindObjectOfType<DatabaseAccess>() == null)
			Make("DatabaseAccess").AddComponent<DatabaseAccess>();
	}

	static void BuildTitle()
	{
		GameObject camera = Make("Title Camera");
		camera.AddComponent<GUIScript>().texture = new Texture("title");
		StateObject();
		Database();
		// The title camera doubles as the controller's first-person camera and listener; the title
		// music sits on its own object.
		Controller(camera.AddComponent<Camera>(), camera.AddComponent<AudioListener>(), Hud(), Music(Make("Title Music")));
	}

	static void BuildGame()
	{
		// The GameState joins the JSONGameData on the kept GameState object.
		StateObject().AddComponent<GameState>();
		Database();
		Make("Terrain").AddComponent<Terrain>();
		GameHUD hud = Hud();
		// Made first so that its Start, which the other scripts' Starts rely on, runs first.
		GameController controller = Controller(null, null, hud, null);

		// The player, its camera and what it carries.
		GameObject player = Make("First Person Controller", 0, -100, tag: "Player");
		player.AddComponent<CharacterController>();
		player.AddComponent<CharacterMotor>();
		player.AddComponent<FPSKeyboardController>();
		player.AddComponent<CharacterMotorModifier>();
		player.AddComponent<ConstrainToPath>();
		var webPlayerMessage = player.AddComponent<WebPlayerMessageScript>();
		var weapons = player.AddComponent<WeaponHandler>();
		weapons.sparkleEffect = Sparkles();
		player.AddComponent<PollingHandlers>();
		player.AddComponent<MovePlayer>();
		player.AddComponent<SaveFirstPersonControllerState>();
		player.AddComponent<KeyHandler>();
		GameObject mainCamera = Make("Main Camera", parent: player.transform);
		Camera camera = mainCamera.AddComponent<Camera>();
		AudioListener listener = mainCamera.AddComponent<AudioListener>();
		// The weapons, each with its own tag, start one unit ahead of the player, at z -99.
		Make("Knife", 0, -99, player.transform, "knife").AddComponent<MeshRenderer>();
		Make("Spear", 0, -99, player.transform, "spear").AddComponent<MeshRenderer>();
		Make("Tomahawk", 0, -99, player.transform, "tomahawk").AddComponent<MeshRenderer>();
		GameObject bow = Make("Bow and Arrow", 0, -99, player.transform, "bow-and-arrow");
		Clips(bow, "LongBowFullPull", "LongBowFire");
		GameObject arrow = Make("Arrow", 0, -99, bow.transform, "arrow");
		var arrowScript = arrow.AddComponent<Arrow>();
		arrowScript.bow = bow.transform;
		arrowScript.initialVelocity = 40;
		arrow.AddComponent<Rigidbody>().isKinematic = true;
		arrow.AddComponent<TrailRenderer>().enabled = false;
		arrow.AddComponent<AudioSource>();
		Make("Arrow01", parent: arrow.transform).AddComponent<MeshRenderer>();

		// The lodge, its music and the start of the game.
		GameObject entrance = Trigger("Entrance Trigger", 0, 0);
		// The same BackgroundSound, on the entrance trigger at the origin, goes to TipiEntrance
		// and to the controller.
		BackgroundSound music = Music(entrance);
		var tipi = entrance.AddComponent<TipiEntrance>();
		tipi.backgroundSound = music;
		// The player starts at (0, -100), the first node of Start Path To Tipi; StartHere at z -95
		// and the Instruction Collider at z -90 lie ahead on the way to the tipi at the origin.
		Trigger("StartHere", 0, -95).AddComponent<StartScript>();
		Trigger("Instruction Collider", 0, -90).AddComponent<StartingColliderScript>();
		// Now that the player exists, the fields left null when the controller was made are filled
		// in.
		controller.firstPersonCamera = camera;
		controller.characterListener = listener;
		controller.backgroundSound = music;
		controller.webPlayerMessage = webPlayerMessage;
		GameObject enterSigns = Make("Enter Signs", 0, 2);
		hud.enterSignEnglish = Make("Enter Sign English", parent: enterSigns.transform);
		hud.enterSignLakota = Make("Enter Sign Lakota", parent: enterSigns.transform);
		// Only the English sign starts visible.
		hud.enterSignLakota.SetActive(false);

		// The paths the player is held to, and the wooden signs along them.
		Path("Start Path To Tipi", At(0, -100), At(0, 0));
		// Every return path ends at the tipi at the origin and starts at its stage's return spot:
		// pits at PitReturnMarker (92, 0), buffalo at Buffalo FP Return Position (-85, 0), berries
		// at Level4ReturnMarker (75, -75), flowers at the Flower Pick Station (0, 150), corral at
		// the horse (-85, -85).
		Path("Wolves To Flowers Path", At(0, 90), At(0, 150));
		Path("Return From Flowers Path", At(0, 150), At(0, 0));
		Path("Path To Pits", At(10, 0), At(100, 0));
		Path("Return Path From Pits", At(92, 0), At(0, 0));
		Path("Path To Buffalos", At(-10, 0), At(-100, 0));
		Path("Return Path From Buffalos", At(-85, 0), At(0, 0));
		Path("Path To Berries", At(10, -10), At(80, -80));
		Path("Return Path From Berries", At(75, -75), At(0, 0));
		Path("Path To Horse Corral", At(-10, -10), At(-80, -80));
		Path("Return Path From Horse Corral", At(-85, -85), At(0, 0));
		GameObject signs = Make("Wooden Signs");
		foreach (string group in new[] { "Main Path Signs", "Level 1 Signs", "Level 2 Signs", "Level 3 Signs", "Level 4 Signs", "Level 5 Signs", "Level 1 and 3 Signs" })
		{
			// "Signs" becomes "Sign" for the child, so "Level 1 and 3 Signs" holds "Level 1 and 3
			// Sign", which holds an object named Sign.
			GameObject sign = Make(group.Replace("Signs", "Sign"), parent: Make(group, parent: signs.transform).transform);
			sign.AddComponent<SignManager>().pointsToTipi = true;
			Make("Sign", parent: sign.transform);
		}
		foreach (string marker in new[] { "Level1StartMarker:0:10", "SecondLevelStartMarker:10:0", "Level3StartMarker:-10:0",
			"Level4StartMarker:10:-10", "Level5StartMarker:-10:-10", "BeginPitsMarker:62:0", "PitReturnMarker:92:0",
			"Buffalo FP Return Position:-85:0", "Level4ReturnMarker:75:-75", "Flower Pick FP Position:0:148",
			"Berry Pick FP Position:79:-79" })
		{
			// Each entry is name:x:z; names may contain spaces but not a colon.
			string[] m = marker.Split(':');
			Make(m[0], float.Parse(m[1]), float.Parse(m[2]));
		}

		// Stage 1: the wolf tree, the wolves and the herbs.
		GameObject treePlatform = Make("Wolf Tree Platform", 0, 80);
		// The platform's WolfManager is also handed to TipiEntrance.
		tipi.wolfManager = treePlatform.AddComponent<WolfManager>();
		Trigger("Wolf Tree Hunting Station", 0, 80, treePlatform.transform).AddComponent<HuntingStation>();
		Make("Wolf Tree Empty", 0, 80, tag: "WolfTreeEmpty").AddComponent<WolfScene>();
		Make("Herb Path Start", 0, 90, tag: "HerbPathStart");
		for (int i = 1; i <= 8; i++)
		{
			// Eight wolves in a row at z 85 with x = 5i - 20, from -15 for Wolf 1 to 20 for Wolf
			// 8; each walks from z 85 to z 82.
			GameObject wolf = Make("Wolf " + i, 5 * i - 20, 85, tag: "wolf");
			wolf.AddComponent<Collider>();
			wolf.AddComponent<AudioSource>();
			Clips(wolf, "idle", "WolfDies 2");
			Make("Hips", parent: wolf.transform).AddComponent<SkinnedMeshRenderer>();
			wolf.AddComponent<SetWolfVisibility>();
			wolf.AddComponent<WolfKill>();
			Walker(wolf, At(5 * i - 20, 85), At(5 * i - 20, 82));
		}
		// The station at (0, 150) ends Wolves To Flowers Path and starts Return From Flowers Path.
		GameObject station = Trigger("Flower Pick Station", 0, 150);
		station.AddComponent<AudioSource>();
		var flowers = station.AddComponent<FlowerPickStation>();
		flowers.basketCounterImage = new Texture("basket counter");
		flowers.rightFlowerSound = new AudioClip("right flower");
		flowers.wrongFlowerSound = new AudioClip("wrong flower");
		GameObject basket = Make("Basket", 1, 149);
		// The basket starts undrawn.
		basket.AddComponent<MeshRenderer>().enabled = false;
		basket.AddComponent<AudioSource>();
		flowers.basket = basket.transform;
		var picker = basket.AddComponent<PickFlowers>();
		// The source flower stands where the purple coneflower bunch is, at (3, 152).
		picker.sourceFlower = Make("Source Flower", 3, 152);
		GameObject flowerPrefab = new GameObject("Animated Flower");
		flowerPrefab.AddComponent<AnimateFlowerMotion>();
		picker.animatedFlowerPrefab = Engine.Prefab(flowerPrefab);
		picker.sparkleEffect = Sparkles();
		for (int i = 1; i <= 3; i++)
			Make("Flower", 1, 149, Make("Flower Spot " + i, 1, 149, basket.transform).transform).AddComponent<MeshRenderer>();
		Make("Purple Coneflower Bunch", 3, 152, tag: "purple_coneflower").AddComponent<ClickOnFlowerBunch>().flowerPickStation = station.transform;
		Make("Yellow Flower Bunch", -3, 152, tag: "yellow_flower").AddComponent<ClickOnFlowerBunch>().flowerPickStation = station.transform;

		// Stage 2: the wolf ambush and the pits.
		GameObject pitWolf = Make("Pit Wolf", 50, 3);
		// Along Path To Pits, east on z 0 from x 10, the triggers come in this order: wolf attack
		// at 40, paralyze box at 42, pit gate at 60, pit jump at 61, begin pits at 63, first pit
		// at 64, pits at 70 and 80, gate exit at 90, then PitReturnMarker at 92.
		pitWolf.AddComponent<AudioSource>();
		Clips(pitWolf, "death", "dead");
		// A second object named Knife besides the player's, so a lookup by that name, such as look
		// Knife, may find either.
		Make("Knife", parent: Make("STANDARD_WOLF_", 50, 3, pitWolf.transform).transform).AddComponent<MeshRenderer>();
		var killWolf = pitWolf.AddComponent<KillWolfWIthKnife>();
		killWolf.knifeSound = new AudioClip("knife");
		killWolf.deathSound = new AudioClip("wolf death");
		// The wolf walks from (50, 3) to (43, 0), between the paralyze box and the pit gate.
		Walker(pitWolf, At(50, 3), At(43, 0));
		Trigger("wolf-attack-collider", 40, 0).AddComponent<InitiateWolfAttack>().wolf = pitWolf;
		Trigger("WolfParalyzeBox", 42, 0);
		GameObject pitGate = Trigger("PitGateCollider", 60, 0);
		pitGate.AddComponent<PitGateEntrance>();
		Trigger("Pit Jump Trigger", 61, 0, pitGate.transform).AddComponent<PitJumpEnter>();
		Trigger("Begin Pits", 63, 0).AddComponent<BeginPits>();
		Trigger("First Pit Entrance", 64, 0).AddComponent<FirstPitEntrance>();
		Trigger("Pit 1", 70, 0).AddComponent<FallInPit>();
		Trigger("Pit 2", 80, 0).AddComponent<FallInPit>();
		Trigger("Pit Gate Exit", 90, 0).AddComponent<PitGateExit>();

		// Stage 3: the buffalo hunt.
		Trigger("Hunting Station", -80, 0).AddComponent<HuntingStation>();
		Trigger("Buffalo Hunting Station", -90, 0).AddComponent<BuffaloHuntingStation>();
		for (int i = 1; i <= 5; i++)
		{
			// Five bison in a row at z 10 with x = -85 - 3i, from -88 for Bison 1 to -100 for
			// Bison 5; each body passes its collisions up to its bison.
			GameObject bison = Make("Bison " + i, -85 - 3 * i, 10);
			bison.AddComponent<Collider>();
			bison.AddComponent<AudioSource>();
			Clips(bison, "Idle", "Cartoon Death");
			bison.AddComponent<Bison>().deathSound = new AudioClip("bison death");
			Make("Bison Body", parent: bison.transform).AddComponent<PassCollisionToParent>();
		}

		// Stage 4: the berries and the bear.
		GameObject berryStation = Trigger("Berry Pick Station", 80, -80);
		var berries = berryStation.AddComponent<BerryPickStation>();
		berries.basketCounterImage = new Texture("berry counter");
		berries.rightBerrySound = new AudioClip("right berry");
		GameObject berryBasket = Make("Berry Basket", 81, -81);
		// The berry basket starts undrawn.
		berryBasket.AddComponent<MeshRenderer>().enabled = false;
		berryBasket.AddComponent<AudioSource>();
		berries.basket = berryBasket.transform;
		var berryPicker = berryBasket.AddComponent<PickBerries>();
		GameObject berryPrefab = new GameObject("Animated Berry");
		berryPrefab.AddComponent<AnimateBerryMotion>();
		berryPicker.animatedBerryPrefab = Engine.Prefab(berryPrefab);
		berryPicker.sparkleEffect = Sparkles();
		for (int i = 1; i <= 3; i++)
		{
			Make("Berry Spot " + i, 81, -81, berryBasket.transform).AddComponent<MeshRenderer>();
			// Bush berries at z -82, -81 and -80, each tagged berry-pick.
			Make("Bush Berry " + i, 83, -83 + i, tag: "berry-pick");
		}
		GameObject bearTrigger = Trigger("Level4BearCollider", 70, -70);
		var bearTriggerScript = bearTrigger.AddComponent<Level4BearTrigger>();
		Make("Bear Trigger Side", 70, -69, bearTrigger.transform).AddComponent<Collider>().enabled = false;
		// The bear trigger's own collider and its side collider both start disabled, and the berry
		// station holds the trigger object.
		bearTrigger.collider.enabled = false;
		berries.bearCollider = bearTrigger;
		GameObject bear = Make("Bear", 90, -90);
		bearTriggerScript.bear = bear;
		bear.AddComponent<AudioSource>();
		Clips(bear, "B_Stand_Taunt", "B_Attack_1", "B_Run", "B_Idle");
		Make("Bear Mesh", parent: bear.transform).AddComponent<SkinnedMeshRenderer>().enabled = false;
		// The bear's spear sits at armature/root/spear/spear, undrawn at first.
		GameObject bearSpear = Make("spear", parent: Make("root", parent: Make("armature", parent: bear.transform).transform).transform);
		Make("spear", parent: bearSpear.transform).AddComponent<MeshRenderer>().enabled = false;
		bear.AddComponent<BearLevel4>().runawaySound = new AudioClip("bear runs");
		// The bear walks (90, -90), (80, -80), (74, -74); messages match waypoints by index, so
		// only the last sends DelegateLastWaypoint.
		Walker(bear, At(90, -90), At(80, -80), At(74, -74)).messages = new[] { null, null, "DelegateLastWaypoint" };

		// Stage 5: the tree and horse pages, the rope, the gate and the horse.
		Trigger("Level5TreePageCollider", -40, -40).AddComponent<Level5TreePageCollider>();
		Trigger("Level5HorsePageCollider", -60, -60).AddComponent<Level5HorsePageCollider>();
		GameObject gate = Make("Corral Gate", -78, -78);
		Clips(gate, "Open_Gate");
		GameObject rope = Make("rope_low_poly_truncated", -77, -77);
		// Fade_Out calls OpenGate 0.9 s in, on the rope, whose DissolveRope holds the gate.
		ClipEvent(Clip(rope.AddComponent<Animation>(), "Fade_Out"), 0.9f, "OpenGate");
		rope.AddComponent<DissolveRope>().gate = gate;
		GameObject cut = Make("Tomahawk Cut", -76, -76);
		cut.AddComponent<MeshRenderer>();
		// Cut_Rope_With_Tomahawk calls CutRope 0.5 s in, on the object whose CutRopeWithTomahawk
		// holds the rope.
		ClipEvent(Clip(cut.AddComponent<Animation>(), "Cut_Rope_With_Tomahawk"), 0.5f, "CutRope");
		cut.AddComponent<CutRopeWithTomahawk>().rope = rope;
		Trigger("Rope Cutting Trigger", -75, -75).AddComponent<EnableRopeCutting>().tomahawk = cut;
		GameObject horse = Make("Horse", -85, -85, tag: "horse");
		horse.AddComponent<CharacterController>();
		Animation horseAnimation = Clips(horse, "idle", "walk", "gallop", "grazing", "kick", "rearing", "jump", "bucking");
		// Root motion along z: a gallop moves at 4, twice the walk's 2.
		horseAnimation.GetClip("walk").rootMotionVelocity = new Vector3(0, 0, 2);
		horseAnimation.GetClip("gallop").rootMotionVelocity = new Vector3(0, 0, 4);
		horse.AddComponent<RootMotionComputer>();
		horse.AddComponent<RootMotionCharacterControlOyateHorse>();
		horse.AddComponent<ConstrainToPath>();
		GameObject horseCamera = Make("Horse Camera", parent: horse.transform);
		// The horse camera starts disabled; the player's camera stays active.
		horseCamera.AddComponent<Camera>().enabled = false;
		horseCamera.AddComponent<AudioListener>();
		// The mount trigger is a child of the horse at (-84, -84), one unit off its centre.
		Trigger("Horse Collider", -84, -84, horse.transform).AddComponent<MountHorse>();

		// Life in the camp: the deer, the easter egg horse, the spline animals and the demo wolf.
		GameObject deer = Make("Deer", 20, -50);
		var deerScript = deer.AddComponent<DeerGoofingOff>();
		Animation deerAnimation = Make("Deer Model", parent: deer.transform).AddComponent<Animation>();
		// All three deer clips loop.
		deerScript.idleAnimation = Clip(deerAnimation, "idle", 1, WrapMode.Loop);
		deerScript.eatingAnimation = Clip(deerAnimation, "eating", 1, WrapMode.Loop);
		deerScript.runningAnimation = Clip(deerAnimation, "running", 1, WrapMode.Loop);
		Make("Camp Horse", 8, 8).AddComponent<HorseEasterEgg>();
		Spline birdPath = Path("Bird Spline", At(-20, 20), At(20, 20), At(20, 60));
		foreach (Transform node in birdPath.transform)
			node.gameObject.AddComponent<SplineNode>().customValue = node.position.x > 0 ? 1 : 0;
		var bird = Make("Spline Bird").AddComponent<SplineAnimator>();
		bird.spline = birdPath;
		bird.speed = 0.1f;
		var follower = Make("Closest Point Marker").AddComponent<SplineAnimatorClosestPoint>();
		follower.spline = birdPath;
		// The marker's target is the player, on the same bird spline.
		follower.target = player.transform;
		GameObject orb = Make("Custom Value Orb");
		orb.AddComponent<MeshRenderer>();
		var orbScript = orb.AddComponent<SplineAnimatorCustomValue>();
		orbScript.spline = birdPath;
		orbScript.speed = 0.1f;
		GameObject demoWolf = Make("Demo Wolf", 30, 30);
		demoWolf.AddComponent<CharacterController>();
		Animation demoWolfAnimation = Clips(demoWolf, "idle", "walk", "trot", "barking", "eating", "howl", "sitidle", "sniff");
		// The trot's root motion is three times the walk's, 3 against 1.
		demoWolfAnimation.GetClip("walk").rootMotionVelocity = new Vector3(0, 0, 1);
		demoWolfAnimation.GetClip("trot").rootMotionVelocity = new Vector3(0, 0, 3);
		demoWolf.AddComponent<RootMotionComputer>();
		demoWolf.AddComponent<RootMotionCharacterControlWOLFCustom>().animControl = 2;
	}

	static hoMove Walker(GameObject g, params Vector3[] points)
	{
		var walker = g.AddComponent<hoMove>();
		// Waypoints sit under a root object named after the walker, such as "Bear Waypoints", as
		// Waypoint 0 onward; every walker moves at speed 5.
		GameObject path = Make(g.name + " Waypoints");
		walker.waypoints = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			walker.waypoints[i] = Make("Waypoint " + i, parent: path.transform).transform;
			walker.waypoints[i].position = points[i];
		}
		walker.speed = 5;
		return walker;
	}
}
