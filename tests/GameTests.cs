/*
 * xUnit tests that drive the game through Program.Run commands, or Scene.Frame directly, and check
 * panels, time scale, PlayerPrefs, the enemy, bullets and the barrel. Engine and example state
 * sits in static fields, so the constructor clears PlayerPrefs, the quit flag and the time scale
 * and reruns Setup before each test, and every test loads its scene as its first step. A command
 * of 0.02 runs one frame, and that first frame is when the new scene's Awake and Start run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The example builds each scene as the editor would; the stand-in's frame loop runs it.
public class GameTests {
	public GameTests() {
		PlayerPrefs.ints.Clear();
		Application.quit = false;
		Time.timeScale = 1;
		Program.Setup();
	}

	static void Run(params string[] commands) {
		foreach (var command in commands) {
			Program.Run(command);
		}
	}
	static GameObject Named(string name) => Scene.objects.FirstOrDefault(o => o.name == name);
	static bool Active(string name) => Named(name).activeSelf;
	static T Find<T>() where T : Component => Scene.objects.Select(o => o.GetComponent<T>()).First(c => c != null);
	static GameObject Shoot(float x, float z, Vector3 toward) => Object.Instantiate((GameObject)Resources.assets["Bullet"], new Vector3(x, 0, z), Quaternion.LookRotation(toward));

	[Fact]
	public void MenuShowsTheStoredSoundButton() {
		Run("MainMenu", "0.02");
		Assert.True(Active("SoundOff") && !Active("SoundOn"));
		// Reloading the menu shows the choice survived in PlayerPrefs, which a scene load does not
		// clear.
		Run("SoundOff", "MainMenu", "0.02");
		Assert.True(!Active("SoundOff") && Active("SoundOn"));
		Run("SoundOn");
		Assert.True(PlayerPrefs.GetInt("Sound") == 0 && Active("SoundOff") && !Active("SoundOn"));
	}

	[Fact]
	public void MenuButtons() {
		Run("MainMenu", "Escape", "0.02");
		Assert.True(Active("ExitPanel") && !Active("MainPanel"));
		Run("ExitNo", "OptionButton", "0.02");
		Assert.True(!Active("ExitPanel") && !Active("MainPanel"));
		Run("ExitButton", "0.02");
		Assert.True(Active("ExitPanel"));
		Run("ExitNo", "OptionCross", "0.02");
		Assert.True(Active("MainPanel") && !Application.quit);
		// Select is lazy, so each button runs once, when Distinct().Count() enumerates it; three
		// distinct URLs means each button opens its own page.
		var pages = new[] { "moreGames", "Rate", "PrivacyPolicy" }.Select(button => { Run(button); return Application.openedURL; });
		Assert.Equal(3, pages.Distinct().Count());
		Run("ExitYes");
		Assert.True(Application.quit);
		Run("Play");
		Assert.Equal("LevelSelection", Application.scenes[Application.loadedLevel]);
	}

	[Fact]
	public void HealthBarAndPause() {
		Run("Level1", "totalHealthBarLength=150", "0.02");
		Assert.Equal(150, Find<UISprite>().width);
		Run("Escape", "0.02");
		Assert.True(Time.timeScale == 0 && Active("PausePanel") && !Active("GamePanel") && !Active("Controls"));
		Run("Resume", "0.02");
		Assert.True(Time.timeScale == 1 && !Active("PausePanel") && Active("GamePanel") && Active("Controls"));
		Run("Pause", "0.02");
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void GameOverWinsOverLevelComplete() {
		Run("Level3", "isPause=true", "isLevelCompleted=true", "isGameOver=true", "0.02");
		Assert.True(Active("FailPanel") && !Active("CompletePanel") && PlayerPrefs.ints.Count == 0);
		Run("isGameOver=false", "0.02");
		Assert.True(Active("CompletePanel") && !Active("PausePanel") && Active("Next"));
		Assert.Equal(new[] { "L3" }, PlayerPrefs.ints.Keys);
		// A level past the fifth unlocks nothing and has no Next.
		Application.loadedLevel = 6;
		PlayerPrefs.ints.Clear();
		Run("0.02");
		Assert.True(PlayerPrefs.ints.Count == 0 && !Active("Next"));
	}

	[Fact]
	public void LevelButtons() {
		// Level2 has index 2, so Restart stays at 2, Next goes to 3 and Menu to 0, and each must
		// also undo the pause.
		foreach (var (button, level) in new[] { ("Restart", 2), ("Next", 3), ("Menu", 0) }) {
			Run("Level2", "Pause", "0.02", button);
			Assert.True(Application.loadedLevel == level && Time.timeScale == 1);
		}
		Run("Level1", "Yes");
		Assert.True(Application.quit);
	}

	[Fact]
	public void EnemyPatrols() {
		Run("Level1", "0.02");
		var enemy = Find<EnemyAINavMesh>();
		// Waypoint 1 is WaypointB at z 45 while the enemy started at 40, so a distance under 4
		// after one second shows movement toward it.
		enemy.currentWayPoint = 1;
		var waypoint = enemy.waypoints[1].transform.position;
		Run("1");
		Assert.Equal("WalkForward", enemy.GetComponent<Animation>().current);
		Assert.True(Vector3.Distance(enemy.transform.position, waypoint) < 4);
		enemy.transform.position = waypoint;
		Run("0.02");
		Assert.Equal(0, enemy.currentWayPoint);
	}

	[Fact]
	public void EnemyChases() {
		// The player at z 25 is 15 units from the enemy: inside AttackingDistance 20 but outside
		// FiringDistance 10. Walking back 9 leaves it about 24 away.
		Run("Level1", "walk 25", "0.02");
		var enemy = Find<EnemyAINavMesh>();
		var agent = enemy.GetComponent<NavMeshAgent>();
		Assert.Equal("RunForward", enemy.GetComponent<Animation>().current);
		Assert.True(!agent.isStopped && agent.destination.Equals(Named("Player").transform.position));
		Run("walk -9", "0.02");
		Assert.True(agent.isStopped);
	}

	[Fact]
	public void EnemyFiresOncePerCycle() {
		// 5 units away, inside FiringDistance; 0.74 s is 37 frames.
		Run("Level1", "walk 35", "0.74");
		var enemy = Find<EnemyAINavMesh>();
		Assert.Equal("ShootStraight", enemy.GetComponent<Animation>().current);
		Assert.True(enemy.GetComponent<NavMeshAgent>().isStopped && Active("MuzzleFlash") && Active("Bullet(Clone)"));
		Run("0.1");
		Assert.False(Active("MuzzleFlash"));
		Run("0.76");
		Assert.Equal(new[] { "FireSound", "FireSound" }, enemy.GetComponent<AudioSource>().played.Select(c => c.name));
		// 200 less two hits of 13, the same loss per hit as in BulletHitsPlayerOrWall.
		Assert.Equal(174, Find<GameMaster>().totalHealthBarLength);
	}

	[Fact]
	public void DeadEnemyLeavesOneRagdoll() {
		Run("Level1", "0.02", "isDead=3", "0.16");
		Assert.Null(Named("Enemy"));
		Assert.Single(Scene.objects, o => o.name == "HumanRagdoll(Clone)");
	}

	[Fact]
	public void BulletFliesAndExpires() {
		Run("Level1");
		var bullet = Shoot(0, 20, new Vector3(1, 0, 0));
		// Without the example's collisions.
		Scene.Frame();
		Assert.True(Vector3.Distance(bullet.transform.position, new Vector3(1.6f, 0, 20)) < .001f);
		// Its lifetime ends after frame 250 and by frame 252, about 5 s of game time at 0.02 s a
		// frame.
		for (int frame = 2; frame <= 250; frame++) {
			Scene.Frame();
		}
		Assert.Contains(bullet, Scene.objects);
		Scene.Frame();
		Scene.Frame();
		Assert.DoesNotContain(bullet, Scene.objects);
	}

	[Fact]
	public void BulletHitsPlayerOrWall() {
		Run("Level1");
		// Fired from z 3 straight at the player at z 0; Collide reports the hit once it is within
		// 1 unit, and health falls from 200 to 187.
		Shoot(0, 3, new Vector3(0, 0, -1));
		Run("0.1");
		Assert.True(Find<GameMaster>().totalHealthBarLength == 187 && Active("Blood(Clone)") && Active("Bullet(Clone)"));
		Run("0.2");
		Assert.Null(Named("Bullet(Clone)"));
		// Passes 3 units beside the player; once past it, the negative dot product sends the hit
		// to the wall.
		var miss = Shoot(3, 0, new Vector3(0, 0, 1));
		Run("0.04");
		Assert.True(!Scene.objects.Contains(miss) && Find<GameMaster>().totalHealthBarLength == 187);
	}

	[Fact]
	public void BarrelExplodes() {
		// Explode reaches the barrel as a message to every scene object.
		Run("Level1", "Explode");
		Assert.Equal(Named("Barrel").transform.position, Named("Explosion(Clone)").transform.position);
		Run("0.1");
		Assert.NotNull(Named("Barrel"));
		Run("0.2");
		Assert.Null(Named("Barrel"));
	}

	[Fact]
	public void PlayerKeepsItsTag() {
		Run("Level1", "0.02");
		// The player object carries RetainTag; one frame later its tag is Player again.
		Named("Player").tag = "Untagged";
		Run("0.02");
		Assert.Equal("Player", Named("Player").tag);
	}
}
