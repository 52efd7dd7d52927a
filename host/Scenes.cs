/*
 * Registers a builder for each level index and holds the builders that create each level's
 * GameObjects, components and cross-references. The engine runs a builder when that level loads.
 * Small helpers make a named object with one component, a camera, a collider box, a renderer with
 * a named material, or an audio source with a named clip. The names later show up in the "show"
 * output. Each level builder first makes every object and only then wires their fields to each
 * other.
 */
using UnityEngine;

/// <summary>
/// Builds the three levels as the Unity scenes hold them: the GameObjects, the real scripts and
/// their public fields. Missing art and sounds are blank placeholders named after their role.
/// </summary>
public static class Scenes
{
	public static void register ()
	{
		// Level 0 is the one `Program` loads first; the other levels load only when a script asks
		// the engine for them.
		Engine.register (0, menu);
		Engine.register (1, match);
		Engine.register (2, match2D);
	}

	/// <summary>
	/// Every call creates a separate GameObject that holds just this one component.
	/// </summary>
	static T script<T> (string name) where T : Component, new()
	{
		return new GameObject (name).AddComponent<T> ();
	}

	static Camera camera (Vector3 position, Quaternion rotation, float size)
	{
		Camera c = script<Camera> ("Main Camera");
		// The tag is what lets `Camera.main` find this camera, which "show" needs to print screen
		// positions.
		c.gameObject.tag = "MainCamera";
		c.transform.position = position;
		c.transform.rotation = rotation;
		c.orthographicSize = size;
		return c;
	}

	static UIToolkit toolkit (string name)
	{
		return script<UIToolkit> (name);
	}

	static Material material (string name)
	{
		Material m = new Material (Shader.Find ("Diffuse"));
		m.name = name;
		return m;
	}

	static AudioClip sound (string name)
	{
		AudioClip clip = new AudioClip ();
		clip.name = name;
		return clip;
	}

	static GameObject box (string name, Vector3 position, Vector3 size, bool trigger)
	{
		GameObject go = new GameObject (name);
		go.transform.position = position;
		// The box is centred on the position and sized by `size`. A trigger box reports overlaps
		// without stopping bodies; a solid one bounces them.
		Collider c = go.AddComponent<Collider> ();
		c.size = size;
		c.isTrigger = trigger;
		return go;
	}

	static GameObject drawn (GameObject go, string materialName)
	{
		go.AddComponent<Renderer> ().material = material (materialName);
		return go;
	}

	static AudioSource speaker (Component owner, string clipName)
	{
		AudioSource source = owner.gameObject.AddComponent<AudioSource> ();
		// A null name leaves the source with no clip, for scripts that play clips kept in their
		// own fields.
		if (clipName != null) source.clip = sound (clipName);
		return source;
	}

	/// <summary>
	/// The court's two renderers and the initializer with the eight looks.
	/// </summary>
	static CourtInitializer court (GameObject ground, CourtInitializer.GameMode mode)
	{
		CourtInitializer c = ground.AddComponent<CourtInitializer> ();
		c.mode = mode;
		c.outerCourt = drawn (new GameObject ("outerCourt"), "outerCourt");
		c.innerCourt = drawn (new GameObject ("innerCourt"), "innerCourt");
		c.c1Inner = material ("c1Inner");
		c.c1Outer = material ("c1Outer");
		c.c2Inner = material ("c2Inner");
		c.c2Outer = material ("c2Outer");
		c.c3Inner = material ("c3Inner");
		c.c3Outer = material ("c3Outer");
		c.c4Inner = material ("c4Inner");
		c.c4Outer = material ("c4Outer");
		return c;
	}

	static NativeHandler native ()
	{
		return script<NativeHandler> ("NativeHandler");
	}

	static void menu ()
	{
		camera (new Vector3 (0, 0, -10), Quaternion.identity, 5);
		GameObject update = new GameObject ("btnUpdateGame");
		// The object starts inactive, so the frame loop skips it until something activates it.
		update.SetActive (false);
		native ().btnUpdateGame = update;
		MenuController menu = script<MenuController> ("MenuController");
		menu.imgToolkit = toolkit ("imgToolkit");
		menu.flagsToolkit = toolkit ("flagsToolkit");
	}

	/// <summary>
	/// Level 1: the court seen from behind the player's baseline, looking down at 50 degrees; the
	/// player's side is z &lt; 0.
	/// </summary>
	static void match ()
	{
		Camera view = camera (new Vector3 (0, 9, -7), Quaternion.Euler (50, 0, 0), 5);
		// A 1-high box centred at y −0.5 puts the court's top face at y 0. It spans 40 along x and
		// 60 along z.
		CourtInitializer ground = court (box ("court", new Vector3 (0, -0.5f, 0), new Vector3 (40, 1, 60), false), CourtInitializer.GameMode.GAME_3D);
		// `prefab` keeps these objects out of the level, so they are only templates to copy. They
		// get a renderer first so that copies carry a material.
		ground.ambient1 = drawn (Engine.prefab ("ambient1"), "ambient1").transform;
		ground.ambient2 = drawn (Engine.prefab ("ambient2"), "ambient2").transform;
		// The net spans y 0 to 0.9 and is 0.1 thick at z 0, so the ball must clear it to change
		// sides.
		box ("net", new Vector3 (0, 0.45f, 0), new Vector3 (12, 0.9f, 0.1f), false);
		box ("seats", new Vector3 (0, 1.5f, -13), new Vector3 (40, 3, 1), false).tag = "seats";
		box ("seats", new Vector3 (0, 1.5f, 13), new Vector3 (40, 3, 1), false).tag = "seats";

		// The ball starts at z −5 on the player's side, above the court's top face.
		GameObject ball = box ("ball", new Vector3 (1.4f, 1.35f, -5), new Vector3 (0.2f, 0.2f, 0.2f), false);
		ball.AddComponent<Rigidbody> ();
		ball.AddComponent<TrailRenderer> ();
		BallController ballController = ball.AddComponent<BallController> ();

		// The rackets are triggers, so touching the ball produces `OnTriggerEnter` on both sides
		// instead of a bounce.
		PlayerController player = box ("racket", new Vector3 (2, 0.5f, -4), new Vector3 (1.2f, 3, 0.6f), true).AddComponent<PlayerController> ();
		speaker (player, "racket_hit");
		ComController computer = box ("computer", new Vector3 (-2, 1, 4), new Vector3 (3, 3, 1.6f), true).AddComponent<ComController> ();
		speaker (computer, "racket_hit");

		CameraController2 follow = view.gameObject.AddComponent<CameraController2> ();
		follow.target = player.transform;

		MatchController matchController = script<MatchController> ("MatchController");
		speaker (matchController, null);
		matchController.netHitSound = sound ("net_hit");
		matchController.applauseSound = sound ("applause");
		MatchUIController ui = script<MatchUIController> ("MatchUIController");
		// This level makes a handler object without keeping a reference to it.
		native ();

		// Scripts are woken and started only after the builder returns, so the references set here
		// are in place before any `Awake` or `Start` runs.
		ballController.matchController = matchController;
		player.ballController = ballController;
		player.matchController = matchController;
		player.computer = computer;
		player.cameraController = follow;
		computer.ballController = ballController;
		computer.matchController = matchController;
		computer.player = player;
		matchController.ballController = ballController;
		matchController.playerController = player;
		matchController.comController = computer;
		matchController.matchUIController = ui;
		ui.gameOverToolkit = toolkit ("gameOverToolkit");
		ui.inGameItemsToolkit = toolkit ("inGameItemsToolkit");
		ui.textToolkit = toolkit ("textToolkit");
		ui.matchController = matchController;
	}

	/// <summary>
	/// A paddle of the two-player match: P1 plays from below the net, P2 from above it and aims
	/// down.
	/// </summary>
	static Player1Controller2D paddle (string name, PlayerController2D.Player who, float side)
	{
		// With side −1, P1 serves from (2.5, −10.2, −1); with side 1, P2 serves from (2.5, 10.2,
		// −1).
		Vector3 spot = new Vector3 (2.5f, 10.2f * side, -1);
		Player1Controller2D p = box (name, spot, new Vector3 (2.5f, 1, 4), true).AddComponent<Player1Controller2D> ();
		p.playerName = who;
		p.servingPosition = spot;
		p.minMaxCourtX = new Vector2 (0, 7);
		p.minMaxCourtY = new Vector2 (2 * -side, 14 * -side);
		return p;
	}

	/// <summary>
	/// Level 2: the 2D court seen along +z, P1 below the net.
	/// </summary>
	static void match2D ()
	{
		// The orthographic size is 14 here against 5 in the other levels, so the whole 2D court
		// fits in view.
		camera (new Vector3 (0, 0, -10), Quaternion.identity, 14);
		court (new GameObject ("court"), CourtInitializer.GameMode.GAME_2D);
		// Before the paddles, so that they follow the fingers in the same fixed step.
		MultitouchDispatcher dispatcher = script<MultitouchDispatcher> ("MultitouchDispatcher");
		Player1Controller2D p1 = paddle ("player1", PlayerController2D.Player.P1, -1);
		Player1Controller2D p2 = paddle ("player2", PlayerController2D.Player.P2, 1);

		GameObject ball = box ("ball", new Vector3 (2.5f, -9, 0), new Vector3 (0.5f, 0.5f, 0.5f), false);
		// Gravity is off, so the physics step moves this ball only by the velocity that scripts
		// give it.
		ball.AddComponent<Rigidbody> ().useGravity = false;
		ball.AddComponent<TrailRenderer> ();
		speaker (ball.transform, "bounce");
		AnimationClip arc = new AnimationClip ();
		arc.length = 1;
		// Events fire at 0.5 and 1.0 of the one-second clip, so each play of the arc calls
		// `onBallGrounded` twice.
		for (int i = 1; i <= 2; i++) {
			AnimationEvent grounded = new AnimationEvent ();
			grounded.time = i * 0.5f;
			grounded.functionName = "onBallGrounded";
			arc.AddEvent (grounded);
		}
		Animation animation = ball.AddComponent<Animation> ();
		// The clip is registered under "ball2d" and also set as the default, so either way of
		// playing it picks the same clip.
		animation.AddClip (arc, "ball2d");
		animation.clip = arc;
		BallController2D ballController = ball.AddComponent<BallController2D> ();

		MatchController2D matchController = script<MatchController2D> ("MatchController2D");
		speaker (matchController, "applause");
		MatchUIController2D ui = script<MatchUIController2D> ("MatchUIController2D");
		native ();

		ballController.racketHit = sound ("racket_hit");
		// This serve spot mirrors P2's side at y 9, opposite the ball's start at y −9.
		ballController.rightServingPosition = new Vector3 (2.5f, 9, 0);
		ballController.playerController = p1;
		ballController.opponentController = p2;
		ballController.matchController = matchController;
		p1.ballController = ballController;
		p2.ballController = ballController;
		// The dispatcher gets both paddles, so it can route touches to P1 or P2.
		dispatcher.p1 = p1;
		dispatcher.p2 = p2;
		matchController.player1 = p1;
		matchController.player2 = p2;
		matchController.ball = ballController;
		matchController.matchUIController = ui;
		ui.gameOverToolkit = toolkit ("gameOverToolkit");
		ui.inGameItemsToolkit = toolkit ("inGameItemsToolkit");
		ui.textToolkit = toolkit ("textToolkit");
		ui.matchController = matchController;
	}
}
