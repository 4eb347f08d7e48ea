// Plays the Unity editor's part for src/: the scene list, each scene built from blank placeholders
// when it loads, the bullets' collisions, and the player's input from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Set by each level build; Collide measures bullets against it. A menu load leaves the old
	/// object here, which is why walk checks that it is still in Scene.objects.
	/// </summary>
	static GameObject player;
	/// <summary>
	/// Bullets already sent OnCollisionEnter, so each bullet collides at most once.
	/// </summary>
	static HashSet<GameObject> collided = new HashSet<GameObject>();

	/// <summary>
	/// Must run before any scene loads. Prefabs are made with asset true, so they stay out of
	/// Scene.objects and only their Instantiate copies take part in frames.
	/// </summary>
	public static void Setup() {
		Application.scenes = new[] { "MainMenu", "Level1", "Level2", "Level3", "Level4", "Level5", "LevelSelection" };
		Application.buildScene = Build;
		var bullet = new GameObject("Bullet", true);
		bullet.AddComponent<Rigidbody>();
		bullet.AddComponent<BulletScript>().Bloodparticle = new GameObject("Blood", true);
		Resources.assets["Bullet"] = bullet;
		Resources.assets["HumanRagdoll"] = new GameObject("HumanRagdoll", true);
		Resources.assets["FireSound"] = new AudioClip { name = "FireSound" };
	}

	static GameObject Make(string name, float z = 0, bool active = true) {
		var o = new GameObject(name) { activeSelf = active };
		o.transform.position.z = z;
		return o;
	}

	/// <summary>
	/// Called by LoadLevel after the scene is emptied. LevelSelection gets nothing, and each scene
	/// besides it and MainMenu gets the same layout along z: player 0, barrel 5, enemy 40 between
	/// waypoints 35 and 45, wall -50.
	/// </summary>
	static void Build(string scene) {
		if (scene == "MainMenu") {
			var menu = Make("Menu").AddComponent<MainMenuScript>();
			menu.MainPanel = Make("MainPanel");
			menu.ExitPanel = Make("ExitPanel", 0, false);
			menu.soundOffButton = Make("SoundOff");
			menu.soundOnButton = Make("SoundOn");
		} else if (scene != "LevelSelection") {
			player = Make("Player");
			player.tag = "Player";
			player.AddComponent<RetainTag>();
			var master = Make("GameMaster");
			master.tag = "GameMaster";
			var panels = Make("Functions").AddComponent<FunctionScript>();
			panels.gameMaster = master.AddComponent<GameMaster>();
			panels.gameMaster.totalHealthBarLength = 200;
			panels.gamePanel = Make("GamePanel");
			panels.pausePanel = Make("PausePanel", 0, false);
			panels.completePanel = Make("CompletePanel", 0, false);
			panels.failPanel = Make("FailPanel", 0, false);
			panels.healthBar = Make("HealthBar");
			panels.healthBar.AddComponent<UISprite>();
			panels.controls = Make("Controls");
			panels.next = Make("Next");
			// The stand-in has no child objects: the enemy is its own bullet point.
			var enemy = Make("Enemy", 40);
			enemy.AddComponent<NavMeshAgent>();
			enemy.AddComponent<Animation>();
			enemy.AddComponent<AudioSource>();
			var ai = enemy.AddComponent<EnemyAINavMesh>();
			ai.waypoints = new[] { Make("WaypointA", 35), Make("WaypointB", 45) };
			ai.bulletPoint = enemy;
			ai.muzzleFlash = Make("MuzzleFlash", 40, false);
			ai.AttackingDistance = 20;
			ai.FiringDistance = 10;
			Make("Barrel", 5).AddComponent<BarrelExplosion>().Explosion = new GameObject("Explosion", true);
			Make("Wall", -50).tag = "Enviroment";
		}
	}

	// The physics engine's part: a bullet within 1 unit of the player hits it; one flying on past, the wall.
	static void Collide() {
		// ToList snapshots the bullets because SendMessage handlers may change Scene.objects. The
		// dot product turns negative once a bullet is past the player: one at x 3 flying along +z
		// from z 0 has offset (-3, 0, -z) after its first step, so it hits the wall.
		foreach (var bullet in Scene.objects.Where(o => o.GetComponent<BulletScript>() != null && !collided.Contains(o)).ToList()) {
			var offset = player.transform.position - bullet.transform.position;
			var other = Vector3.Dot(offset, offset) < 1 ? player
				: Vector3.Dot(offset, bullet.GetComponent<Rigidbody>().velocity) < 0 ? GameObject.FindGameObjectWithTag("Enviroment") : null;
			if (other != null) {
				collided.Add(bullet);
				bullet.SendMessage("OnCollisionEnter", new Collision { gameObject = other });
			}
		}
	}

	/// <summary>
	/// Includes the components of inactive objects, so field and message commands reach them too.
	/// </summary>
	static List<Component> Scripts() => Scene.objects.SelectMany(o => o.components).ToList();

	public static void Run(string command) {
		var words = command.Split('=', ' ');
		var scripts = Scripts();
		if (float.TryParse(command, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) {
			// Each step is one 0.02 s frame plus collision checks: 0.74 runs 37 frames, 0.1 runs
			// 5.
			for (int i = 0; i < Math.Round(seconds / .02f); i++) {
				Scene.Frame();
				Collide();
			}
		} else if (command == "Escape") {
			// Stays down until the next Frame clears Input.keysDown.
			Input.keysDown.Add(KeyCode.Escape);
		} else if (Application.scenes.Contains(command)) {
			Application.LoadLevel(command);
		} else if (words[0] == "walk" && Scene.objects.Contains(player)) {
			// Moves the player that many units along z, toward the enemy that starts at z 40.
			player.transform.position.z += float.Parse(words[1], CultureInfo.InvariantCulture);
		} else if (words.Length == 2 && scripts.Any(c => c.GetType().GetField(words[0]) != null)) {
			// isPause=true sets isPause on every script that has that public field, converting the
			// text to the field's type.
			foreach (var c in scripts) {
				var field = c.GetType().GetField(words[0]);
				field?.SetValue(c, Convert.ChangeType(words[1], field.FieldType, CultureInfo.InvariantCulture));
			}
		} else if (scripts.Any(c => c.GetType().GetMethod(command) != null)) {
			// The snapshot matters because a handler may load a level, which clears Scene.objects.
			foreach (var o in Scene.objects.ToList()) {
				o.SendMessage(command);
			}
		} else {
			Console.WriteLine("unknown command: " + command);
		}
	}

	/// <summary>
	/// The health and enemy parts appear only when the scene has those scripts.
	/// </summary>
	static string Status() {
		var master = Scripts().OfType<GameMaster>().FirstOrDefault();
		var enemy = Scripts().OfType<EnemyAINavMesh>().FirstOrDefault();
		return $"[{Application.scenes[Application.loadedLevel]}] timeScale {Time.timeScale} | "
			+ string.Join(" ", Scene.objects.Where(o => o.activeSelf).Select(o => o.name))
			+ (master != null ? $" | health {master.totalHealthBarLength}" : "")
			+ (enemy != null ? $" | enemy {enemy.GetComponent<Animation>().current} at {enemy.distance:0.0}" : "")
			+ " | prefs " + string.Join(" ", PlayerPrefs.ints.Select(p => p.Key + "=" + p.Value));
	}

	/// <summary>
	/// Starts at MainMenu, index 0, and runs one trimmed command per line until input ends or
	/// Application.Quit is called.
	/// </summary>
	public static void Main() {
		Setup();
		Application.LoadLevel(0);
		Console.WriteLine(Status());
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) {
			Run(line.Trim());
			Console.WriteLine(Status());
		}
	}
}
