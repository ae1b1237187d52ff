using System;
using System.IO;
using UnityEngine;
using Xunit;

// Globals and the engine's stand-in are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the game, each through the example's scene and frames: character 0 is the player,
/// 1 and 2 the enemies.
/// </summary>
public class JobTests {
	private Match match;
	private StringWriter output = new StringWriter();
	private Globals globals = Globals.Instance;

	public JobTests () {
		GameObject.all.Clear();
		UnityEngine.Random.seed = 1;
		globals.enemyDefeated = 0;
		globals.IsSoundOn = true;
		globals.DragEnabled = true;
		globals.globalDragedObject = null;
		globals.currentLocale = Globals.availableLocale.En;
		Console.SetOut(output);
		match = new Match();
	}

	private GameObject body (int i) { return match.characters[i]; }
	private Transform root (int i) { return body(i).transform.parent; }
	private AI ai (int i) { return body(i).GetComponent<AI>(); }
	private CharacterScript script (int i) { return body(i).GetComponent<CharacterScript>(); }
	private Animator animator (int i) { return body(i).GetComponent<Animator>(); }
	private ThrowBall thrower (int i) { return body(i).GetComponent<ThrowBall>(); }
	private GameObject ballOf (string side) {
		return GameObject.all.Find(o => o && o.GetComponent<SnowBallHit>() && o.GetComponent<SnowBallHit>().canGetHitTag != side);
	}

	private void runUntil (Func<bool> done) {
		for (int i = 0; i < 500 && !done(); i++)
			match.frame();
		Assert.True(done());
	}

	// The enemies stand, never dodge, and the player throws from x after holding for seconds.
	private void throwFrom (float x, float seconds) {
		ai(1).chanceToMove = ai(2).chanceToMove = 0;
		ai(1).chanceToCreep = ai(2).chanceToCreep = 0;
		match.command("press " + root(0).position.x + " 50");
		match.command("move " + x + " 50");
		match.command("wait " + seconds);
		match.command("release");
	}

	[Fact]
	public void enemyWandersInsideItsHalfAtItsSpeed () {
		ai(1).chanceToThrow = 0;
		root(1).position = new Vector3(-6, 0, -1);
		int forward = 0, back = 0, stops = 0;
		for (int i = 0; i < 2000; i++){
			Vector3 before = root(1).position;
			int moving = animator(1).GetInteger("MoveTo");
			match.frame();
			int moveTo = animator(1).GetInteger("MoveTo");
			forward += moveTo == 1 ? 1 : 0;
			back += moveTo == -1 ? 1 : 0;
			stops += moving != 0 && moveTo == 0 ? 1 : 0;
			Assert.InRange(root(1).position.z, Globals.minZ, Globals.ZLimit);
			Assert.True(Vector3.Distance(before, root(1).position) <= ai(1).speed * Match.step + 1e-4f);
		}
		Assert.True(forward > 0 && back > 0 && stops > 2);
	}

	[Fact]
	public void chanceRollsGiveTheirChancesExactly () {
		ai(1).chanceToMove = 0;
		ai(1).chanceToThrow = 1;
		ai(2).chanceToThrow = 0;
		ai(2).chanceToMoveDiagonal = 1;
		ai(2).chanceToMoveLinear = 0;
		Vector3 start = root(1).position;
		float moveStartX = 0;
		int moves = 0;
		for (int i = 0; i < 1000; i++){
			bool moving = animator(2).GetInteger("MoveTo") != 0;
			match.frame();
			Assert.Equal(start, root(1).position);
			if (!moving && animator(2).GetInteger("MoveTo") != 0)
				moveStartX = root(2).position.x;
			if (moving && animator(2).GetInteger("MoveTo") == 0){
				Assert.NotEqual(moveStartX, root(2).position.x);
				moves++;
			}
		}
		Assert.True(moves > 2);
	}

	[Fact]
	public void enemyThrowsAfterARandomWaitAndWaitsForEndThrow () {
		ai(1).chanceToMove = 0;
		ai(2).enabled = false;
		Transform inHand = script(1).snowballObject;
		runUntil(() => animator(1).GetBool("IsReadyToThrow"));
		float ready = match.time;
		Assert.True(inHand.gameObject.activeSelf);
		runUntil(() => ballOf("Enemy"));
		Assert.InRange(match.time - ready, ai(1).minThrowDelay, ai(1).maxThrowDelay + 2 * Match.step);
		Assert.True(animator(1).GetBool("IsThrow"));
		Assert.InRange(ballOf("Enemy").GetComponent<Rigidbody>().velocity.z, thrower(1).minSpeed, thrower(1).maxSpeed);
		match.run(Match.eventDelay - 2 * Match.step);
		Assert.False(animator(1).GetBool("IsReadyToThrow"));
		Assert.True(inHand.gameObject.activeSelf);
		runUntil(() => !inHand.gameObject.activeSelf);
		runUntil(() => animator(1).GetBool("IsReadyToThrow"));
	}

	[Fact]
	public void enemyCreepsFromABallAndComesBack () {
		throwFrom(-6, 0.5f);
		ai(1).chanceToCreep = 100;
		runUntil(() => !body(1).GetComponent<Collider>().enabled);
		Assert.Contains("Creep!", output.ToString());
		ai(1).gotHit();
		Assert.Equal(CharacterScript.states.FullHealth, ai(1).CurrentState);
		runUntil(() => body(1).GetComponent<Collider>().enabled);
		runUntil(() => !ballOf("Enemy"));
		Assert.Equal(CharacterScript.states.FullHealth, ai(1).CurrentState);
		runUntil(() => animator(1).GetBool("IsReadyToThrow") || animator(1).GetInteger("MoveTo") != 0);
	}

	[Fact]
	public void firstHitShocksAndEndShockBringsThePlayerBack () {
		script(0).gotHit();
		Assert.Equal(CharacterScript.states.HalfHealth, script(0).CurrentState);
		Assert.True(animator(0).GetBool("IsShock"));
		Assert.False(body(0).GetComponent<Collider>().enabled);
		Assert.False(body(0).GetComponent<DragableObject>().enabled);
		Assert.Contains("sound: hit", output.ToString());
		GameObject splash = GameObject.all.Find(o => o.name == "SnowSplash");
		Assert.Equal(script(0).snowSplashMarker.position, splash.transform.position);
		match.run(Match.eventDelay + Match.step);
		Assert.False(animator(0).GetBool("IsShock"));
		Assert.True(body(0).GetComponent<Collider>().enabled);
		Assert.True(body(0).GetComponent<DragableObject>().enabled);
		script(0).gotHit();
		Assert.Equal(CharacterScript.states.Dead, script(0).CurrentState);
		Assert.True(animator(0).GetBool("IsDead"));
		Assert.Contains("sound: death", output.ToString());
		Assert.False(body(0).transform.FindChild("Aim").gameObject.activeSelf);
		Assert.False(body(0).transform.FindChild("ForceIndicator").gameObject.activeSelf);
		Assert.Equal(0, globals.enemyDefeated);
	}

	[Fact]
	public void shockedEnemyThrowsAtOnceAfterAndDeadEnemyIsCountedAndStill () {
		ai(1).chanceToMove = 0;
		ai(2).enabled = false;
		runUntil(() => animator(1).GetBool("IsReadyToThrow"));
		ai(1).gotHit();
		runUntil(() => !animator(1).GetBool("IsShock"));
		match.frame();
		Assert.True(animator(1).GetBool("IsReadyToThrow"));
		ai(1).gotHit();
		Assert.Equal(1, globals.enemyDefeated);
		Vector3 position = root(1).position;
		match.run(3);
		Assert.Equal(position, root(1).position);
		Assert.Null(ballOf("Enemy"));
	}

	[Fact]
	public void thrownBallPassesItsOwnSideHitsTheOtherAndLands () {
		throwFrom(-6, 0.5f);
		GameObject ball = ballOf("Player");
		Assert.True(Physics.GetIgnoreCollision(ball.GetComponent<Collider>(), body(0).GetComponent<Collider>()));
		runUntil(() => !ball);
		Assert.Equal(CharacterScript.states.HalfHealth, ai(1).CurrentState);
		throwFrom(-6, 0);
		ball = ballOf("Player");
		runUntil(() => !ball);
		Assert.True(ball.transform.position.y <= 0);
		Assert.Equal(CharacterScript.states.HalfHealth, ai(1).CurrentState);
	}

	[Fact]
	public void playerIsDraggedInsideHisHalf () {
		match.command("press 0 50");
		Assert.Equal(body(0).transform, globals.globalDragedObject);
		Assert.Equal(0, body(0).layer);
		match.command("move 100 -20");
		match.command("wait 0.1");
		Assert.Equal(new Vector3(Globals.maxX, Globals.currentY, Globals.ZLimit), root(0).position);
		match.command("release");
		Assert.Null(globals.globalDragedObject);
		Assert.Equal(body(0).transform, globals.lastDragedObject);
		match.frame();
		Assert.Equal(Match.grabOnlyLayer, body(0).layer);
	}

	[Fact]
	public void noDragWhenOffOrShockedAndAHitCutsTheDrag () {
		globals.DragEnabled = false;
		match.command("press 0 50");
		Assert.Null(globals.globalDragedObject);
		match.command("release");
		globals.DragEnabled = true;
		script(0).gotHit();
		match.command("press 0 50");
		Assert.Null(globals.globalDragedObject);
		match.command("release");
		match.run(1);
		match.command("press 0 50");
		script(0).gotHit();
		match.command("move 10 60");
		match.command("wait 0.5");
		match.command("release");
		Assert.Equal(new Vector3(0, 0, 50), root(0).position);
		Assert.Null(globals.globalDragedObject);
		Assert.Null(ballOf("Player"));
	}

	[Fact]
	public void holdChargesAndReleaseThrowsAtThatSpeed () {
		Transform indicator = thrower(0).forceIndicator;
		match.command("press 0 50");
		match.command("wait 0.5");
		Assert.True(indicator.gameObject.activeSelf);
		Assert.Equal(0.2f, indicator.localScale.x, 3);
		match.command("release");
		Assert.Equal(-100, ballOf("Player").GetComponent<Rigidbody>().velocity.z, 3);
		Assert.False(indicator.gameObject.activeSelf);
		Assert.Contains("sound: throw", output.ToString());
		Color start = indicator.renderer.material.color;
		match.command("press 0 50");
		match.command("wait 1.5");
		Assert.Equal(0.4f, indicator.localScale.x, 3);
		Assert.NotEqual(start.g, indicator.renderer.material.color.g);
		thrower(0).forceIndicator = null;
		match.command("wait 0.1");
		match.command("release");
		Assert.Equal(-150, ballOf("Player").GetComponent<Rigidbody>().velocity.z, 3);
	}

	[Fact]
	public void winnersTakeTheWinPose () {
		globals.playerWin();
		Assert.True(animator(0).GetBool("IsWin"));
		Assert.False(animator(1).GetBool("IsWin"));
		globals.playerDefeated();
		Assert.True(animator(1).GetBool("IsWin") && animator(2).GetBool("IsWin"));
	}

	[Fact]
	public void everyWordInEnglishAndRussian () {
		foreach (Globals.words word in Enum.GetValues(typeof(Globals.words)))
			Assert.NotEmpty(globals.getTranslatedWord(word));
		Assert.Equal("Victory!", globals.getTranslatedWord(Globals.words.Victory));
		globals.switchLocale();
		foreach (Globals.words word in Enum.GetValues(typeof(Globals.words)))
			Assert.Matches("[А-Яа-я]", globals.getTranslatedWord(word));
		globals.switchLocale();
		Assert.Equal("Defeat!", globals.getTranslatedWord(Globals.words.Defeat));
	}

	[Fact]
	public void clearingAListDestroysItsCharacters () {
		Assert.Single(globals.Players);
		Assert.Equal(2, globals.Enemies.Count);
		GameObject enemy = body(1);
		globals.clearEnemies();
		Assert.Empty(globals.Enemies);
		Assert.False(enemy || body(2));
		Assert.True(body(0));
		match.frame();
		Assert.DoesNotContain(enemy, GameObject.all);
		Assert.Single(match.characters);
	}

	[Fact]
	public void soundOffPlaysNoSound () {
		globals.IsSoundOn = false;
		ai(1).gotHit();
		ai(1).gotHit();
		match.run(3);
		Assert.Contains("Random speed", output.ToString());
		Assert.DoesNotContain("sound:", output.ToString());
	}

	[Fact]
	public void matchPlaysTheInputToTheEnd () {
		Console.SetIn(new StringReader("press 0 50\nmove -6 50\nwait 0.5\nrelease\nbad\n"));
		Match.Main(new[] { "3" });
		string text = output.ToString();
		Assert.Contains("bad line: bad", text);
		Assert.Contains("Enemy 1: HalfHealth", text);
		Assert.Matches("(Victory!|Defeat!)\nPlayer: \\w+\nEnemy 1: \\w+\nEnemy 2: \\w+\nHited enemies: \\d\n$", text);
	}
}
