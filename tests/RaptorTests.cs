/*
 * Drives the raptor's AI through its states by placing the player and the raptor or spawning
 * flares and flesh, then waiting for AiStateMachine.CurrentState to reach each expected state.
 * Start builds a fresh level and moves the player to a z position, and Until polls in 0.1 second
 * waits, so each test reads as a timeline of states, each with its own time limit. Printed
 * animation and sound lines confirm that each state played its effects.
 */
using UnityEngine;
using Xunit;

public class RaptorTests {
	/// <summary>
	/// Set by Start; a test that calls Start again replaces them with the new level's objects.
	/// </summary>
	GameObject mRaptor, mPlayer;
	AiStateMachine mAi;

	// The level after the intro, the raptor waiting at (0, 95) looking south.
	void Start(float playerZ) {
		Play.Level();
		mRaptor = Play.Find("Raptor");
		mAi = mRaptor.GetComponent<AiStateMachine>();
		mPlayer = Play.Find("Player");
		mPlayer.transform.position = new Vector3(0, 0, playerZ);
		// Clears the intro's output, so each scenario's checks see only its own lines.
		Play.Output();
	}

	/// <summary>
	/// Polls until the state is reached or the time runs out, then asserts; with 0.1 seconds it
	/// makes the check at t 0 and at most one wait.
	/// </summary>
	void Until(AiStateMachine.State state, float seconds) {
		for(float t = 0; t < seconds && mAi.CurrentState != state; t += 0.1f)
			Play.Do("wait 0.1");
		Assert.Equal(state, mAi.CurrentState);
	}

	[Fact]
	public void ARaptorThatSeesThePlayerHuntsAttacksBacksOffAndHuntsAgain() {
		// The player at z 80 stands 15 units in front of the raptor at 95.
		Start(80);
		Until(AiStateMachine.State.AwareOfPlayer, 0.5f);
		Until(AiStateMachine.State.Hunt, 2f);
		Assert.True(Play.Get<RaptorHuntDronePlayer>("HuntDrone").playerIsHunted);
		Until(AiStateMachine.State.Attack, 8f);
		// The raptor has run from 95 to below 84, close to the player at 80.
		Assert.True(mRaptor.transform.position.z < 84f);
		Play.Do("wait 1");
		// One attack costs one point of the 3 health.
		Assert.Equal(2, mPlayer.GetComponent<Player>().currentHealth);
		Until(AiStateMachine.State.Hunt, 3f);
		string printed = Play.Output();
		foreach(string line in new[] { "[anim] Raptor: spotPlayer", "[sound] RaptorMouth: raptor-aware", "[anim] Raptor: runCycle",
			"[sound] RaptorHunt: raptor-hunt-scream", "[sound] RaptorFeet: raptor-step", "[anim] Raptor: attack",
			"[sound] RaptorMouth: raptor-attack", "[anim] Raptor: tauntPlayer", "[sound] HuntDrone: hunt-drone1 (loop)" })
			Assert.Contains(line, printed);
		Play.Do("wait 1");
		// A second after the hunt resumes, the hunt sound's pitch is above 1.
		Assert.True(Play.Get<AudioSource>("RaptorHunt").pitch > 1f);
	}

	[Fact]
	public void TheRaptorHearsASprintingPlayerSmellsANearOneAndOnlySeesWhatIsInItsViewAndNotBehindAWall() {
		// At z 105, behind the raptor, a still player goes unnoticed; sprinting even at 0.3
		// forward axis is heard.
		Start(105);
		Play.Do("wait 1");
		Assert.Equal(AiStateMachine.State.Idle, mAi.CurrentState);
		Play.Do("hold Sprint", "axis Vertical 0.3");
		Until(AiStateMachine.State.AwareOfPlayer, 0.5f);

		// At z 97, two units behind, the player is noticed without a sprint.
		Start(97);
		Until(AiStateMachine.State.AwareOfPlayer, 0.5f);

		// With the raptor at z 90 facing yaw 90 and the player 12 units east of it, the raptor
		// stays Idle and its mouth's low-pass filter is on.
		Start(0);
		mRaptor.transform.position = new Vector3(0, 0, 90);
		mRaptor.transform.rotation = Quaternion.Euler(0, 90, 0);
		mPlayer.transform.position = new Vector3(12, 0, 90);
		Play.Do("wait 1");
		Assert.Equal(AiStateMachine.State.Idle, mAi.CurrentState);
		Assert.True(Play.Find("RaptorMouth").GetComponent<AudioLowPassFilter>().enabled);
		// Ten units further north, still 12 east, the player is noticed within 0.5 seconds.
		mPlayer.transform.position = new Vector3(12, 0, 100);
		Until(AiStateMachine.State.AwareOfPlayer, 0.5f);
	}

	[Fact]
	public void AShotRaptorRoarsHuntsFastAndDiesAtZeroHealth() {
		Start(0);
		EnemyVariables variables = mRaptor.GetComponent<EnemyVariables>();
		// One point from 2 leaves 1, and damageTaken is back to 0 by the time TakeDamage is
		// entered.
		variables.TakeDamage(1);
		Until(AiStateMachine.State.TakeDamage, 0.1f);
		Assert.Equal(1, variables.enemyCurrentHealth);
		Assert.Equal(0, variables.damageTaken);
		Until(AiStateMachine.State.HuntFast, 2.5f);
		string printed = Play.Output();
		Assert.Contains("[sound] RaptorMouth: raptor-hurt", printed);
		Assert.Contains("[anim] Raptor: call", printed);
		Assert.Contains("[anim] Raptor: roar", printed);
		// The second point kills, and Dead holds for 3 more seconds.
		variables.TakeDamage(1);
		Until(AiStateMachine.State.Dead, 0.2f);
		Assert.Contains("[anim] Raptor: death", Play.Output());
		Play.Do("wait 3");
		Assert.Equal(AiStateMachine.State.Dead, mAi.CurrentState);
	}

	[Fact]
	public void AFlareAheadScaresTheRaptorBackUntilItBurnsOutThenItRecoversAndHuntsFast() {
		Start(0);
		GameObject prefab = Play.Find("Flare").GetComponent<FlareWeapon>().flarePrefab;
		// The flare lands 4 units in front of the raptor, and its burn time is cut to 3 seconds so
		// the recovery fits the time limits.
		GameObject flare = (GameObject)Object.Instantiate(prefab, new Vector3(0, 0, 91), Quaternion.identity);
		flare.GetComponent<FlareItem>().burnTime = 3f;
		Until(AiStateMachine.State.ScaredByFlare, 0.1f);
		Assert.Contains("[sound] RaptorMouth: raptor-scared", Play.Output());
		Play.Do("wait 1.5");
		// While scared, the raptor backs north past z 95.5.
		Assert.True(mRaptor.transform.position.z > 95.5f);
		Until(AiStateMachine.State.RecoverFromFlare, 2f);
		Until(AiStateMachine.State.HuntFast, 2.2f);
		Assert.Contains("[sound] RaptorHunt: raptor-hunt-fast-scream", Play.Output());
	}

	[Fact]
	public void TheRaptorEatsFleshNearItUntilItIsGoneThenRoams() {
		Start(0);
		GameObject prefab = Play.Find("Flesh").GetComponent<FleshWeapon>().fleshPrefab;
		// Flesh 3 units in front of the raptor is marked as being eaten once EatFlesh begins.
		GameObject flesh = (GameObject)Object.Instantiate(prefab, new Vector3(0, 0, 92), Quaternion.identity);
		Until(AiStateMachine.State.EatFlesh, 0.1f);
		Assert.True(flesh.GetComponentInChildren<FleshItem>().isBeingEaten);
		Play.Do("wait 3");
		Assert.Contains("[anim] Raptor: eatFromGround", Play.Output());
		Until(AiStateMachine.State.Roaming, 3f);
		// No FleshItem is left under the flesh object once it is eaten.
		Assert.True(flesh.GetComponentInChildren<FleshItem>() == null);
	}

	[Fact]
	public void EnemyTriggersSetTheModeAndAPounceScareEndsInTheHunt() {
		Start(0);
		EnemyTrigger trigger = Play.Get<EnemyTrigger>("EnemyTrigger");
		trigger.modeTrigger = EnemyTrigger.TriggerModes.ScareHunt;
		// The trigger is fired by calling DoOnTrigger with the player's collider rather than by
		// walking into it.
		trigger.DoOnTrigger(mPlayer.collider);
		Until(AiStateMachine.State.PounceScareHunt, 0.1f);
		Assert.Contains("[anim] Raptor: scare", Play.Output());
		Until(AiStateMachine.State.Hunt, 1.7f);

		Start(0);
		trigger = Play.Get<EnemyTrigger>("EnemyTrigger");
		trigger.modeTrigger = EnemyTrigger.TriggerModes.HuntFast;
		trigger.DoOnTrigger(mPlayer.collider);
		Until(AiStateMachine.State.HuntFast, 0.1f);
		// After firing, the raptor's enemyTriggers list is empty.
		Assert.Empty(mRaptor.GetComponent<EnemyVariables>().enemyTriggers);
	}

	[Fact]
	public void AHuntingRaptorWaitsWhileThePlayerIsInASafeZoneThenRoams() {
		Start(0);
		// Setting NextState starts a hunt without the player being seen; the change happens during
		// the next wait.
		mAi.NextState = AiStateMachine.State.Hunt;
		Play.Do("wait 0.1");
		// In a safe zone the raptor taunts and waits, roams within 2.1 seconds and is still
		// roaming 3 seconds later.
		mPlayer.GetComponent<Player>().inSafeZone = true;
		Until(AiStateMachine.State.SafeZoneWait, 0.1f);
		Assert.Contains("[anim] Raptor: tauntPlayer", Play.Output());
		Until(AiStateMachine.State.Roaming, 2.1f);
		Play.Do("wait 3");
		Assert.Equal(AiStateMachine.State.Roaming, mAi.CurrentState);
	}

	[Fact]
	public void ARoamingRaptorFindsItsWayRoundTheWallWithItsTailAndJerkySteps() {
		Start(0);
		mRaptor.transform.position = new Vector3(0, 0, 90);
		// The only waypoint is near (15, 0, 90); the loop runs at most 200 waits of 0.1 seconds,
		// 20 seconds, until the raptor is within 1.5 units of it.
		mAi.wayPointList = new[] { Play.Get<Waypoint>("Waypoint5") };
		mAi.NextState = AiStateMachine.State.Roaming;
		float tail = 0, slowest = 10, fastest = 0;
		for(int i = 0; i < 200 && (mRaptor.transform.position - new Vector3(15, 0, 90)).magnitude > 1.5f; i++) {
			Play.Do("wait 0.1");
			// Records the widest tail swing and the speed range; a slowest speed under 0.5 and a
			// fastest of exactly 2 are the jerky steps.
			tail = Mathf.Max(tail, Mathf.Abs(Play.Find("TailBone").transform.localRotation.y));
			slowest = Mathf.Min(slowest, mAi.CurrentSpeed);
			fastest = Mathf.Max(fastest, mAi.CurrentSpeed);
		}
		Assert.InRange((mRaptor.transform.position - new Vector3(15, 0, 90)).magnitude, 0, 1.5f);
		Assert.True(tail > 0.01f);
		Assert.True(slowest < 0.5f && fastest == 2f);

		// z 52 is in water, where the raptor's steps change sound.
		mRaptor.transform.position = new Vector3(0, 0, 52);
		Play.Do("wait 1");
		Assert.Contains("[sound] RaptorFeet: raptor-water-step", Play.Output());
	}
}
