/*
 * Follows one round trip through the shelter door: at z 66 the player uses the door, is faded and
 * moved to (0, 0, -100) in the safe zone with thunder filtered and the shelter rain on, then uses
 * it again and returns to where they stood. The waits separate the fade, the move and the return
 * of the controls.
 */
using UnityEngine;
using Xunit;

public class SafeZoneTests {
	[Fact]
	public void UseOnTheDoorFadesTeleportsInMufflesAndSwapsTheRainThenOutAgain() {
		Play.Level();
		Player player = Play.Get<Player>("Player");
		AudioLowPassFilter thunder = Play.Get<AudioLowPassFilter>("Thunder");
		player.transform.position = new Vector3(0, 0, 66);
		// The first Use, before turning 90 degrees toward the door, leaves the controls on; once
		// turned, the pickup indicator shows.
		Play.Do("press Use", "wait 0.1");
		Assert.False(player.ControlsDisabled);
		Play.Do("axis Mouse X 90", "wait 0.5");
		Assert.True(Play.Get<Pickup>("Player").indicatePickup);
		string printed = Play.Output();
		Assert.Contains("[sound] DripSource: drip", printed);
		Assert.Contains("[sound] WindSource: wind", printed);

		Play.Do("press Use", "wait 0.5");
		Assert.Contains("[sound] DoorSource: door-in", Play.Output());
		Assert.True(player.ControlsDisabled);
		Assert.Contains(Engine.Gui, c => c.kind == "box");
		Play.Do("wait 0.6");
		Assert.True(player.inSafeZone);
		Assert.Equal(new Vector3(0, 0, -100), player.transform.position);
		Assert.True(thunder.enabled);
		Assert.True(Play.Get<ParticleEmitter>("ShelterRain").emit && !player.RainEmitter.emit);
		Play.Do("wait 1.5");
		Assert.False(player.ControlsDisabled);

		Play.Do("press Use", "wait 1.1");
		printed = Play.Output();
		Assert.Contains("[sound] DoorSource: door-out", printed);
		// No footstep plays on the way out.
		Assert.DoesNotContain("[sound] Feet: step", printed);
		Assert.False(player.inSafeZone);
		Assert.Equal(new Vector3(0, 0, 66), player.transform.position);
		Assert.False(thunder.enabled);
		Assert.True(player.RainEmitter.emit && !Play.Get<ParticleEmitter>("ShelterRain").emit);
	}
}
