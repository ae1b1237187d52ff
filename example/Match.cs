using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the game's scripts. Builds the scene, runs the frames,
/// moves the balls, hands on contacts, the pointer and the animation events, and plays a match
/// with the user's pointer actions from standard input, one a line.
/// </summary>
public class Match {
	public const float step = 0.02f;
	public const float gravity = 40;
	public const float characterRadius = 4;
	public const float ballRadius = 0.5f;
	public const float triggerRange = 20;
	public const float eventDelay = 0.5f;
	public const float gameTime = 60;
	public const int grabOnlyLayer = 9;

	public List<GameObject> characters = new List<GameObject>();
	public float time;

	private GameObject ground;
	private GameObject pressed;
	private HashSet<GameObject> started = new HashSet<GameObject>();
	private HashSet<(Animator, string)> parametersOn = new HashSet<(Animator, string)>();
	private HashSet<(GameObject, GameObject)> entered = new HashSet<(GameObject, GameObject)>();
	private List<(float at, GameObject target, string message)> events = new List<(float, GameObject, string)>();
	private Dictionary<GameObject, CharacterScript.states> shownStates = new Dictionary<GameObject, CharacterScript.states>();

	// A new round clears the characters of the last one.
	public Match () {
		Time.deltaTime = step;
		Globals.Instance.clearPlayers();
		Globals.Instance.clearEnemies();
		ground = new GameObject("Ground");
		ground.layer = LayerMask.NameToLayer("Ground");
		character("Player", "Player", 0, 50);
		character("Enemy 1", "Enemy", -6, -50);
		character("Enemy 2", "Enemy", 6, -50);
		start();
	}

	private void character (string name, string side, float x, float z) {
		GameObject root = new GameObject(name);
		root.transform.position = new Vector3(x, Globals.currentY, z);
		GameObject body = child(root, side, 0);
		body.tag = side;
		body.AddComponent<Collider>();
		body.AddComponent<Animator>();
		body.AddComponent<AudioSource>();
		CharacterScript script = side == "Player" ? body.AddComponent<CharacterScript>() : body.AddComponent<AI>();
		ThrowBall thrower = body.AddComponent<ThrowBall>();
		child(body, "Aim", 0);
		GameObject indicator = child(body, "ForceIndicator", 0);
		indicator.AddComponent<Renderer>().material.color = new Color(1, 0, 0, 1);
		indicator.SetActive(false);
		thrower.forceIndicator = indicator.transform;
		thrower.throwMarker = child(body, "ThrowMarker", 2).transform;
		thrower.throwSound = new AudioClip { name = "throw" };
		thrower.throwToLeft = side == "Player";
		script.snowballObject = child(body, "SnowballInHand", 2).transform;
		script.snowballObject.gameObject.SetActive(false);
		script.snowSplashMarker = child(body, "SplashMarker", 2).transform;
		script.snowSplash = prefab("SnowSplash").transform;
		script.hitSound = new AudioClip { name = "hit" };
		script.deathSound = new AudioClip { name = "death" };
		GameObject ball = prefab("Snowball");
		ball.tag = "Snowball";
		ball.AddComponent<Collider>();
		ball.AddComponent<SnowBallHit>().canGetHitTag = side == "Player" ? "Enemy" : "Player";
		thrower.ballInstance = ball.AddComponent<Rigidbody>();
		if (side == "Player"){
			body.AddComponent<DragableObject>();
			body.AddComponent<ResetLayer>().grabOnlyLayer = grabOnlyLayer;
			body.layer = grabOnlyLayer;
			Globals.Instance.addPlayer(root.transform);
		}else{
			Globals.Instance.addEnemy(root.transform);
		}
		characters.Add(body);
	}

	private static GameObject child (GameObject parent, string name, float height) {
		GameObject o = new GameObject(name);
		o.transform.parent = parent.transform;
		o.transform.localPosition = new Vector3(0, height, 0);
		return o;
	}

	// A prefab is kept out of the scene; only its clones are run.
	private static GameObject prefab (string name) {
		GameObject o = new GameObject(name);
		GameObject.all.Remove(o);
		return o;
	}

	private void start () {
		foreach (GameObject o in GameObject.all.ToArray()){
			if (o && o.activeInHierarchy && started.Add(o))
				o.SendMessage("Start");
		}
	}

	public void frame () {
		start();
		foreach (GameObject o in GameObject.all.ToArray()){
			foreach (Component c in o.components.ToArray()){
				if (o && o.activeInHierarchy && c is Behaviour && ((Behaviour)c).enabled)
					c.receive("Update");
			}
		}
		foreach (GameObject ball in GameObject.all.ToArray()){
			Rigidbody body = ball.GetComponent<Rigidbody>();
			if (ball && body && ball.activeInHierarchy){
				body.velocity.y -= gravity * step;
				ball.transform.position += body.velocity * step;
				touch(ball, body.collider);
			}
		}
		time += step;
		foreach (var e in events.FindAll(e => e.at <= time + step / 2)){
			events.Remove(e);
			e.target.SendMessage(e.message);
		}
		foreach (GameObject body in characters)
			animate(body);
		foreach (GameObject body in characters){
			CharacterScript.states state = body.GetComponent<CharacterScript>().CurrentState;
			CharacterScript.states shown;
			shownStates.TryGetValue(body, out shown);
			if (state != shown)
				Console.WriteLine(body.transform.parent.gameObject.name + ": " + state);
			shownStates[body] = state;
		}
		GameObject.all.RemoveAll(o => !o);
		characters.RemoveAll(o => !o);
	}

	private void touch (GameObject ball, Collider ballCollider) {
		foreach (GameObject body in characters){
			Collider target = body.GetComponent<Collider>();
			if (!ball || !target.enabled || Physics.GetIgnoreCollision(ballCollider, target))
				continue;
			float distance = Vector3.Distance(ball.transform.position, body.transform.position);
			if (distance <= characterRadius + ballRadius)
				ball.SendMessage("OnCollisionEnter", new Collision { gameObject = body });
			else if (distance <= triggerRange && entered.Add((ball, body)))
				body.SendMessage("OnTriggerEnter", ballCollider);
		}
		if (ball && ball.transform.position.y <= 0)
			ball.SendMessage("OnCollisionEnter", new Collision { gameObject = ground });
	}

	// The animator's events: the ball in hand shows as the ready phase starts; a throw, a shock
	// and a creep end a moment after they start.
	private void animate (GameObject body) {
		Animator animator = body.GetComponent<Animator>();
		if (turnedOn(animator, "IsReadyToThrow"))
			body.SendMessage("showSnowball");
		if (turnedOn(animator, "IsThrow"))
			events.Add((time + eventDelay, body, "endThrow"));
		if (turnedOn(animator, "IsShock"))
			events.Add((time + eventDelay, body, "endShock"));
		if (animator.GetBool("DoCreep")){
			animator.ResetTrigger("DoCreep");
			body.SendMessage("doCreeping");
			events.Add((time + eventDelay, body, "endCreeping"));
		}
	}

	private bool turnedOn (Animator animator, string parameter) {
		if (animator.GetBool(parameter))
			return parametersOn.Add((animator, parameter));
		parametersOn.Remove((animator, parameter));
		return false;
	}

	private bool allDead (string side) {
		return characters.TrueForAll(body => body.tag != side || body.GetComponent<CharacterScript>().CurrentState == CharacterScript.states.Dead);
	}

	public bool over () {
		return allDead("Player") || allDead("Enemy");
	}

	public void run (float seconds) {
		for (float end = time + seconds - step / 2; time < end && !over(); )
			frame();
	}

	// press X Z, move X Z, wait SECONDS, release. The pointer is at field point X, Z.
	public void command (string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float x = 0, z = 0;
		bool point = words.Length == 3 && number(words[1], out x) && number(words[2], out z);
		if (point && (words[0] == "press" || words[0] == "move")){
			Input.mousePosition = new Vector3(x, z, 0);
			if (words[0] == "press")
				press();
		}else if (words.Length == 2 && words[0] == "wait" && number(words[1], out x)){
			run(x);
		}else if (words.Length == 1 && words[0] == "release"){
			if (pressed)
				pressed.SendMessage("OnMouseUp");
			pressed = null;
		}else{
			Console.WriteLine("bad line: " + line);
		}
	}

	private static bool number (string text, out float value) {
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	private void press () {
		Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		pressed = characters.Find(body => body.GetComponent<Collider>().enabled &&
			Vector3.Distance(new Vector3(point.x, body.transform.position.y, point.z), body.transform.position) <= characterRadius);
		if (pressed)
			pressed.SendMessage("OnMouseDown");
	}

	public void finish () {
		Globals globals = Globals.Instance;
		if (allDead("Enemy")){
			globals.playerWin();
			Console.WriteLine(globals.getTranslatedWord(Globals.words.Victory));
		}else if (allDead("Player")){
			globals.playerDefeated();
			Console.WriteLine(globals.getTranslatedWord(Globals.words.Defeat));
		}
		foreach (GameObject body in characters)
			Console.WriteLine(body.transform.parent.gameObject.name + ": " + body.GetComponent<CharacterScript>().CurrentState);
		Console.WriteLine(globals.getTranslatedWord(Globals.words.DefeatedEnemy) + globals.enemyDefeated);
	}

	// An optional argument seeds Random, so that a match can be played again.
	public static void Main (string[] args) {
		if (args.Length > 0)
			UnityEngine.Random.seed = int.Parse(args[0]);
		Match match = new Match();
		string line;
		while (!match.over() && (line = Console.ReadLine()) != null)
			match.command(line);
		match.run(gameTime);
		match.finish();
	}
}
