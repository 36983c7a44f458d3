/*
 * Checks the player's own behaviour in the level: the intro and outro camera moves, walking and
 * sprinting with the sprint bar and breathing, health loss, regeneration and death, and gas with
 * the gasmask. State is read from Player, GuiEffects and AudioSource components found by object
 * name, and effects through the printed sound and animation lines. Each wait is set to end just
 * before or just after a change, so the waits record the durations the game uses.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests {
	/// <summary>
	/// The fade is drawn as a box GUI element, so any box counts as faded.
	/// </summary>
	static bool Faded() { return Engine.Gui.Any(c => c.kind == "box"); }

	[Fact]
	public void IntroTiltsTheNeckUpSwitchesTheMeshesAndGivesTheControlsBack() {
		// Started without Play.Level's wait, so the intro is checked while it runs.
		Play.Start(Scenes.Level);
		Play.Do("wait 0.1");
		Player player = Play.Get<Player>("Player");
		Transform neck = Play.Find("Neck").transform;
		Assert.True(player.ControlsDisabled);
		// A neck forward y above 0.4 means the view is tilted up.
		Assert.True(neck.forward.y > 0.4f);
		Assert.True(Play.Find("MissionMesh").active && !Play.Find("BodyMesh").active);
		Assert.True(Faded());
		Play.Do("wait 2");
		// The meshes swap somewhere between 0.1 and 2.1 seconds in.
		Assert.True(Play.Find("BodyMesh").active && !Play.Find("MissionMesh").active);
		Play.Do("wait 1.4");
		// By 3.5 seconds the controls are back, the fade is gone and the neck is level within
		// 0.01.
		Assert.False(player.ControlsDisabled);
		Assert.False(Faded());
		Assert.InRange(neck.forward.y, -0.01f, 0.01f);

		// Without its intro meshes the intro still gives the controls back
		Play.Start(Scenes.Level);
		Play.Get<GuiEffects>("Player").introMissionMesh = null;
		Play.Do("wait 3.5");
		Assert.False(Play.Get<Player>("Player").ControlsDisabled);
	}

	[Fact]
	public void OutroFadeTiltsTheNeckAndFadesToWhite() {
		Play.Level();
		Play.Get<Player>("Player").ToggleControls(false);
		// The -30 given here reads as a local x near 330 after 1.2 seconds, because Euler angles
		// wrap into 0..360.
		Play.Get<GuiEffects>("Player").OutroFadeOut(1f, 1f, -30f, 1f);
		Play.Do("wait 1.2");
		Assert.InRange(Play.Find("Neck").transform.localEulerAngles.x, 329f, 331f);
		// A full blue channel in the box texture's first pixel tells a white fade from a black
		// one.
		Assert.Contains(Engine.Gui, c => c.kind == "box" && c.style.normal.background.GetPixel(0, 0).b == 1f);
	}

	[Fact]
	public void WalkingAndSprintingMoveThePlayerWithStepsAndHeavyBreathing() {
		Play.Level();
		Transform player = Play.Find("Player").transform;
		// Walking 4 units ends near z 4; one second of sprint then carries the player from 4 to
		// about 12, near 8 units a second, twice the speed Play.Walk uses.
		Play.Walk(4);
		Assert.InRange(player.position.z, 3.9f, 4.1f);
		Assert.Contains("[sound] Feet: step", Play.Output());
		Play.Do("hold Sprint", "axis Vertical 1", "wait 1", "release Sprint", "axis Vertical 0");
		Assert.InRange(player.position.z, 11.9f, 12.4f);
		Assert.Contains("[sound] Breath: heavy-breathing (loop)", Play.Output());
		Assert.True(Play.Get<AudioSource>("Breath").isPlaying);
		// At z 51 the player stands in water, where the steps play a different sound.
		player.position = new Vector3(0, 0, 51);
		Play.Walk(2);
		Assert.Contains("[sound] Feet: water-step", Play.Output());
	}

	[Fact]
	public void AnEmptySprintBarStopsTheSprintUntilItRechargesAndBreathingLastsUntilFullRecovery() {
		Play.Level();
		Player player = Play.Get<Player>("Player");
		// With Sprint held at half forward axis, the bar empties within 5.2 seconds and sprinting
		// stops by itself.
		Play.Do("hold Sprint", "axis Vertical 0.5", "wait 5.2");
		Assert.False(player.isSprinting);
		// Pressing Sprint again does not restart it while the bar recharges; sprinting returns
		// between 2.5 and 3.1 seconds later.
		Play.Do("release Sprint", "hold Sprint", "wait 2.5");
		Assert.False(player.isSprinting);
		Play.Do("wait 0.6");
		Assert.True(player.isSprinting);
		// Heavy breathing outlasts the sprint: still playing 6.5 seconds after stopping, silent
		// 1.2 seconds later.
		Play.Do("release Sprint", "axis Vertical 0", "wait 6.5");
		Assert.True(Play.Get<AudioSource>("Breath").isPlaying);
		Play.Do("wait 1.2");
		Assert.False(Play.Get<AudioSource>("Breath").isPlaying);
	}

	[Fact]
	public void DamageHurtsRegeneratesAfterAPauseAndDeathReloadsTheLevel() {
		Play.Level();
		Player player = Play.Get<Player>("Player");
		// One point of Dino damage plays the hurt camera, voice and arm animations within one
		// short wait.
		player.TakeDamage(1, Player.damageType.Dino);
		Play.Do("wait 0.02");
		string printed = Play.Output();
		Assert.Contains("[anim] Camera: playerHurt1", printed);
		Assert.Contains("[sound] Voice: hurt", printed);
		Assert.Contains("[anim] Arms: TakeDamage", printed);
		Play.Do("wait 3");
		// Gas damage brings health to 1; it is still 1 after 4.9 seconds, 2 by 7.1 and 3 by 9.1.
		player.TakeDamage(1, Player.damageType.Gas);
		Play.Do("wait 4.9");
		Assert.Equal(1, player.currentHealth);
		Play.Do("wait 2.2");
		Assert.Equal(2, player.currentHealth);
		Play.Do("wait 2");
		Assert.Equal(3, player.currentHealth);
		// Several points regenerated in one frame stop at the maximum
		player.lifeRegenSpeed = 200f;
		player.TakeDamage(2, Player.damageType.Gas);
		Play.Do("wait 5.2");
		Assert.Equal(3, player.currentHealth);

		// Three points of gas from full health kill: death animation, gas death voice, controls
		// off and the fade, all within a second.
		player.TakeDamage(3, Player.damageType.Gas);
		Play.Do("wait 1");
		printed = Play.Output();
		Assert.Contains("[anim] Arms: Death", printed);
		Assert.Contains("[sound] Voice: death-gas", printed);
		Assert.True(player.ControlsDisabled);
		Assert.True(Faded());
		Play.Do("wait 1.1");
		// Unity's overloaded == makes the destroyed Player equal null after the level reloads; the
		// new Player found by name has full health of 3.
		Assert.True(player == null);
		Assert.Equal(3, Play.Get<Player>("Player").currentHealth);
	}

	[Fact]
	public void GasMakesAnUnmaskedPlayerCoughAndLoseHealthAndTheMaskProtects() {
		Play.Level();
		Player player = Play.Get<Player>("Player");
		AudioSource drone = Play.Get<AudioSource>("GasDrone");
		// z 44 is inside the gas; pressing Gasmask without owning a mask is refused.
		player.transform.position = new Vector3(0, 0, 44);
		Play.Do("wait 1", "press Gasmask");
		Assert.Contains("[sound] Hands: refuse", Play.Output());
		// Within 2.3 seconds in the gas the player coughs and loses one point, and the drone plays
		// near full volume.
		Play.Do("wait 1.3");
		Assert.Equal(2, player.currentHealth);
		Assert.Contains("[sound] Voice: cough", Play.Output());
		Assert.True(drone.isPlaying && drone.volume > 0.9f);

		// The mask is granted directly; a press puts it on with its animation, sound and overlay.
		player.hasGasmask = true;
		Play.Do("press Gasmask", "wait 1.1");
		string printed = Play.Output();
		Assert.Contains("[anim] Arms: Gasmask", printed);
		Assert.Contains("[sound] Hands: gasmask-on", printed);
		Assert.Contains(Engine.Gui, c => c.texture != null && c.texture.name == "gasmask-overlay");
		// A press right after equipping leaves the mask on.
		Play.Do("press Gasmask");
		Assert.True(player.gasmaskEquipped);
		Play.Do("wait 3");
		// With the mask on, three more seconds in the gas cost no health.
		Assert.Equal(2, player.currentHealth);
		Play.Do("press Gasmask");
		Assert.False(player.gasmaskEquipped);
		Assert.Contains("[anim] Arms: Gasmask (backwards)", Play.Output());

		// At the origin, out of the gas, the drone fades to zero within 2.3 seconds.
		player.transform.position = Vector3.zero;
		Play.Do("wait 2.3");
		Assert.Equal(0f, drone.volume, 2);
	}
}
