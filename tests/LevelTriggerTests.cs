/*
 * Drives the level scene through the Play helper. Each test loads the level and moves the player,
 * either by walking or by setting its position. It then lets simulated time pass with "wait"
 * commands and checks the printed sound, animation and particle lines or the state of scene
 * objects. Most tests exercise the level's own triggers. The rest place a Counter, an
 * AbstractTrigger that only counts its firings, as a trigger box at (20, 1, 0), and treat
 * PlayerAt(20, 0) as inside it and PlayerAt(25, 0) as outside.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelTriggerTests {
	/// <summary>
	/// Counting in DoOnTrigger lets a test see how often the base class decides to fire for a given
	/// type, object filter, probability and activateAfter.
	/// </summary>
	class Counter : AbstractTrigger {
		public int fired;
		public override void DoOnTrigger(Collider trigger) { fired++; }
	}

	/// <summary>
	/// Teleports the player, with y at 0, rather than walking, so a test can jump straight into or
	/// out of a trigger.
	/// </summary>
	static void PlayerAt(float x, float z) { Play.Find("Player").transform.position = new Vector3(x, 0, z); }

	// Walks north to z; returns what was printed.
	static string WalkTo(float z) {
		// Walk takes a distance, so the current z is subtracted: from z 10.5, WalkTo(26.5f) walks
		// 16 units.
		Play.Walk(z - Play.Find("Player").transform.position.z);
		// The short wait gives triggers reached at the end of the walk time to act before the
		// output is read.
		Play.Do("wait 0.1");
		return Play.Output();
	}

	/// <summary>
	/// The tests pass probability 1 or 0 so that the counts do not depend on chance.
	/// </summary>
	static Counter Make(AbstractTrigger.TriggerType type, AbstractTrigger.TriggerObjects who, float probability) {
		GameObject g = new GameObject("Counter");
		g.transform.position = new Vector3(20, 1, 0);
		g.AddComponent<BoxCollider>().isTrigger = true;
		Counter c = g.AddComponent<Counter>();
		c.typeOfTrigger = type;
		c.objectTrigger = who;
		c.probabilityToTrigger = probability;
		return c;
	}

	/// <summary>
	/// Matches by name, so it can check both that a trigger destroyed an object and that an
	/// Instantiate copy, named with "(Clone)", has appeared.
	/// </summary>
	static bool Exists(string name) { return Engine.Objects.Any(g => g.name == name); }

	[Fact]
	public void WalkingNorthFiresEachLevelTrigger() {
		Play.Level();
		Player player = Play.Get<Player>("Player");
		WalkTo(10.5f);
		Play.Do("press Use");
		Assert.True(player.hasGasmask);
		Assert.Contains("[sound] SoundTriggerSource: whistle", WalkTo(26.5f));
		WalkTo(28.5f);
		Assert.True(Play.Find("Searchlight").active);
		// The searchlight is on, and the trigger that switched it on has removed itself.
		Assert.False(Exists("ActivationTrigger"));
		WalkTo(30.5f);
		Assert.True(Exists("Crate(Clone)"));
		Assert.Contains("[anim] Flag: wave", WalkTo(32.5f));
		string s = WalkTo(34.5f);
		Assert.Contains("[particles] Blast: burst", s);
		Assert.Contains("[sound] Blast: explosion", s);
		Assert.Contains("[anim] Arms: ReactToEnvironment", s);
		Assert.Contains("[sound] RockslideSource: stones", WalkTo(36.5f));
		Assert.True(Play.Find("Board").collider.isTrigger);
		WalkTo(38.5f);
		Assert.True(player.gasmaskEquipped);
		Assert.Contains("[sound] Hands: gasmask-off", WalkTo(49.5f));

		AiStateMachine raptor = Play.Get<AiStateMachine>("Raptor");
		WalkTo(56.5f);
		// Reaching z 56.5 spawns a second raptor that roams at once, while the raptor already in
		// the level stays idle until the scare at z 58.5.
		Assert.Equal(AiStateMachine.State.Roaming, Play.Get<AiStateMachine>("SpawnedRaptor(Clone)").CurrentState);
		Assert.Equal(AiStateMachine.State.Idle, raptor.CurrentState);
		Assert.Contains("[anim] Raptor: scare", WalkTo(58.5f));
		// Within 1.5 seconds of the scare animation, the raptor starts roaming and its walk cycle
		// plays.
		Play.Do("wait 1.5");
		Assert.Equal(AiStateMachine.State.Roaming, raptor.CurrentState);
		Assert.Contains("[anim] Raptor: walkCycle", Play.Output());
		Assert.True(Exists("FarRaptor"));
		EnemyDespawnTrigger despawn = Play.Get<EnemyDespawnTrigger>("EnemyDespawnTrigger");
		// Because the null entry is placed first, the trigger must pass over it before reaching
		// FarRaptor; the trigger then also removes itself.
		despawn.enemies = new GameObject[] { null }.Concat(despawn.enemies).ToArray();	// an enemy that is gone already
		WalkTo(60.5f);
		Assert.False(Exists("FarRaptor"));
		Assert.False(Exists("EnemyDespawnTrigger"));
	}

	[Fact]
	public void TriggerFiresOnEnterStayOrExitAsSet() {
		Play.Level();
		Counter enter = Make(AbstractTrigger.TriggerType.Enter, AbstractTrigger.TriggerObjects.Player, 1);
		Counter stay = Make(AbstractTrigger.TriggerType.Stay, AbstractTrigger.TriggerObjects.Player, 1);
		Counter exit = Make(AbstractTrigger.TriggerType.Exit, AbstractTrigger.TriggerObjects.Player, 1);
		PlayerAt(20, 0);
		Play.Do("wait 0.2");
		Assert.Equal(new[] { 1, 9, 0 }, new[] { enter.fired, stay.fired, exit.fired });
		PlayerAt(25, 0);
		Play.Do("wait 0.2");
		Assert.Equal(new[] { 1, 9, 1 }, new[] { enter.fired, stay.fired, exit.fired });
	}

	[Fact]
	public void PlayerTriggerIgnoresOtherObjectsAndAllTriggerTakesThem() {
		Play.Level();
		Counter player = Make(AbstractTrigger.TriggerType.Enter, AbstractTrigger.TriggerObjects.Player, 1);
		Counter all = Make(AbstractTrigger.TriggerType.Enter, AbstractTrigger.TriggerObjects.All, 1);
		GameObject crate = new GameObject("Crate");
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<BoxCollider>();
		crate.transform.position = new Vector3(20, 1, 0);
		Play.Do("wait 0.1");
		Assert.Equal(new[] { 0, 1 }, new[] { player.fired, all.fired });
		PlayerAt(20, 0);
		Play.Do("wait 0.1");
		Assert.Equal(new[] { 1, 2 }, new[] { player.fired, all.fired });
	}

	[Fact]
	public void ProbabilityZeroNeverFires() {
		Play.Level();
		Counter never = Make(AbstractTrigger.TriggerType.Stay, AbstractTrigger.TriggerObjects.Player, 0);
		PlayerAt(20, 0);
		Play.Do("wait 5");
		Assert.Equal(0, never.fired);
	}

	[Fact]
	public void ActivateAfterFiresOnlyAfterThatManyPasses() {
		Play.Level();
		Counter c = Make(AbstractTrigger.TriggerType.Enter, AbstractTrigger.TriggerObjects.Player, 1);
		// With activateAfter 3, two passes give no firing; after four passes the count is only
		// required to be 1 or 2.
		c.activateAfter = 3;
		for(int pass = 1; pass <= 4; pass++) {
			PlayerAt(20, 0);
			Play.Do("wait 0.2");
			PlayerAt(25, 0);
			Play.Do("wait 0.1");
			if(pass == 2)
				Assert.Equal(0, c.fired);
		}
		Assert.InRange(c.fired, 1, 2);
	}

	[Fact]
	public void SoundTriggerPlaysOneRandomClipTheNextInSequenceOrAllInSequence() {
		// Each pass walks into the sound trigger at z 26 and back out, and appends the whistles
		// heard plus "|". Random plays one clip on the first pass only, and Sequence plays one
		// clip per pass in order. PlayAllInSequence plays whistle1 and whistle2 in the first pass
		// and whistle3 in the second.
		var modes = new[] { (SoundTrigger.PlaySoundMode.Random, @"^whistle\d\|\|\|$"),
			(SoundTrigger.PlaySoundMode.Sequence, @"^whistle1\|whistle2\|whistle3\|$"),
			(SoundTrigger.PlaySoundMode.PlayAllInSequence, @"^whistle1whistle2\|whistle3\|\|$") };
		foreach(var (mode, heard) in modes) {
			Play.Level();
			Play.Get<SoundTrigger>("SoundTrigger").playMode = mode;
			// Reading the output here drops what loading printed, so the passes collect only their
			// own whistles.
			Play.Output();
			string passes = "";
			for(int pass = 0; pass < 3; pass++) {
				PlayerAt(0, 26);
				Play.Do("wait 0.1");
				PlayerAt(0, 24);
				Play.Do("wait 1.5");
				// Keeps only the clip names in printed order, for example "whistle1whistle2".
				passes += string.Concat(Regex.Matches(Play.Output(), @"whistle\d").Select(m => m.Value)) + "|";
			}
			Assert.Matches(heard, passes);
		}
	}

	[Fact]
	public void AmbiencePlaysAroundThePlayerAndIsMuffledInASafeZone() {
		Play.Level();
		Play.Do("wait 22");
		string s = Play.Output();
		Assert.Contains("[sound] Rain: rain (loop)", s);
		Assert.True(Play.Get<AudioSource>("Rain").isPlaying);
		foreach(string name in new[] { "Thunder: thunder", "Gunshots: gunshot", "Dinosaur: distant-raptor",
			"SpeakAndExplosions: speech-explosion", "NoMansLandSource: no-mans-land" })
			Assert.Contains("[sound] " + name, s);
		foreach(string name in new[] { "Thunder", "Gunshots", "Dinosaur", "SpeakAndExplosions" }) {
			Vector3 p = Play.Find(name).transform.position;
			// Each of these sources must lie within 50 units of the origin horizontally and not at
			// its very centre.
			Assert.InRange(Mathf.Sqrt(p.x * p.x + p.z * p.z), 0.01f, 50f);
		}
		Assert.Equal(10f, Play.Find("Thunder").transform.position.y);
		Vector3 n = Play.Find("NoMansLandSource").transform.position;
		// The no-man's-land source must have moved off (0, 2, 100), but stay within 30 units of it
		// in x and z and within 2 in y.
		Assert.True(n != new Vector3(0, 2, 100) && Mathf.Abs(n.x) <= 30 && Mathf.Abs(n.y - 2) <= 2 && Mathf.Abs(n.z - 100) <= 30);

		string[] filtered = { "Thunder", "Rain", "Gunshots", "Dinosaur", "SpeakAndExplosions", "NoMansLandSource" };
		// MuffleAmbience switches the low-pass filter of all six sources on, and then off.
		foreach(bool muffle in new[] { true, false }) {
			Play.Get<AmbienceSoundManager>("AmbientSound").MuffleAmbience(muffle);
			Assert.All(filtered, f => Assert.Equal(muffle, Play.Get<AudioLowPassFilter>(f).enabled));
		}
	}

	[Fact]
	public void DeadZoneFadesTheAmbienceTowardsItsCentre() {
		Play.Level();
		// Distances from the dead zone's centre at (-30, 70): Rain and Thunder fall from volume
		// 0.8 at 20 units to 0.3 at 8 and 0 at 2, checked to three decimals.
		float[] distance = { 20, 8, 2 }, volume = { 0.8f, 0.3f, 0 };
		for(int i = 0; i < distance.Length; i++) {
			PlayerAt(-30 + distance[i], 70);
			Play.Do("wait 0.1");
			Assert.Equal(volume[i], Play.Get<AudioSource>("Rain").volume, 3);
			Assert.Equal(volume[i], Play.Get<AudioSource>("Thunder").volume, 3);
		}
	}

	[Fact]
	public void PuddleRisesAndFallsBetweenItsHeightsOrRisesOnce() {
		// The level is reloaded for each setting. 400 waits of 0.02 cover 8 seconds, in which the
		// puddle must peak between 0.2 and 0.21 and, unless raiseOnly is set, dip to between -0.21
		// and -0.2.
		foreach(bool raiseOnly in new[] { false, true }) {
			Play.Start(Scenes.Level);
			Transform puddle = Play.Find("Puddle").transform;
			puddle.GetComponent<PuddleWaterLogics>().raiseOnly = raiseOnly;
			float low = 0, high = 0;
			for(int i = 0; i < 400; i++) {
				Play.Do("wait 0.02");
				low = Mathf.Min(low, puddle.position.y);
				high = Mathf.Max(high, puddle.position.y);
			}
			Assert.InRange(high, 0.2f, 0.21f);
			Assert.InRange(low, raiseOnly ? 0 : -0.21f, raiseOnly ? 0 : -0.2f);
			// At the end, a raiseOnly puddle rests near its top, while one that rises and falls is
			// back near 0.
			Assert.InRange(puddle.position.y, raiseOnly ? 0.19f : -0.1f, raiseOnly ? 0.21f : 0.1f);
		}
	}
}
