/*
 * Drives the level through the Play helper and checks what pressing Use does next to each item:
 * which inventory values change, which models hide, what sounds print and when Use is refused.
 * Each test starts a fresh level, and Play.Start resets the game's statics and output. The player
 * moves either with Play.Walk, three units a step between pickups, or by setting the position
 * directly. Play.Output clears what it returns, so a Contains check only sees lines printed since
 * the previous read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests {
	/// <summary>
	/// True when any current GUI element has a texture of that name; the null check skips elements
	/// that have no texture.
	/// </summary>
	static bool Shows(string texture) { return Engine.Gui.Any(c => c.texture != null && c.texture.name == texture); }

	/// <summary>
	/// localEulerAngles gives x in 0..360, so a 30 degree upward tilt reads 330; folding values
	/// above 180 turns that into -30, while a downward 60 stays 60.
	/// </summary>
	static float Pitch(Transform t) { float x = t.localEulerAngles.x; return x > 180 ? x - 360 : x; }

	/// <summary>
	/// The items lie three units apart from the spawn point in the order of the sound list at the
	/// end: flare, bullet, rifle, gasmask, letter, piano, flesh.
	/// </summary>
	[Fact]
	public void UsePicksUpEachItemAlongTheWay() {
		Play.Level();
		WeaponSelect weapons = Play.Get<WeaponSelect>("WeaponSelect");
		Assert.True(Play.Get<Pickup>("Player").indicatePickup);
		Assert.True(Play.Find("PickupIndicator").active);
		Play.Do("press Use", "wait 1");
		Assert.Equal(1, Play.Get<FlareWeapon>("Flare").currentFlareAmmo);
		Assert.False(Play.Find("FlarePickupModel").active);
		Play.Walk(3);
		Play.Do("press Use", "wait 1");
		// A bullet adds rifle ammo even before the rifle is owned.
		Assert.Equal(1, Play.Get<RifleWeapon>("Rifle").currentRifleAmmo);
		Play.Walk(3);
		Play.Do("press Use", "wait 1");
		// Picked with empty hands, the rifle is selected and brings one round of its own, taking
		// ammo from 1 to 2.
		Assert.True(weapons.hasRifle);
		Assert.Equal(WeaponSelect.weapon.Rifle, weapons.currentWeapon);
		Assert.Equal(2, Play.Get<RifleWeapon>("Rifle").currentRifleAmmo);
		Play.Walk(3);
		Play.Do("press Use", "wait 1");
		Assert.True(Play.Get<Player>("Player").hasGasmask);
		Play.Walk(3);
		// A short wait, so the letter is still showing when checked.
		Play.Do("press Use", "wait 0.1");
		Assert.True(Shows("letter"));
		// A Space right after the letter opens leaves it up; after 0.2 more seconds Space closes
		// it.
		Play.Do("key Space");
		Assert.True(Shows("letter"));
		Play.Do("wait 0.2", "key Space");
		Assert.False(Shows("letter"));
		Play.Walk(3);
		// This stop is only checked through the piano sound at the end.
		Play.Do("press Use", "wait 1");
		Play.Walk(3);
		Play.Do("press Use", "wait 1");
		Assert.True(Play.Get<FleshWeapon>("Flesh").hasFlesh);
		Assert.Equal(WeaponSelect.weapon.Flesh, weapons.currentWeapon);
		// Output is read once here, so it holds every line printed since the level started.
		string o = Play.Output();
		foreach(string s in new[] { "pickup-flare", "pickup-bullet", "pickup-rifle", "pickup-gasmask", "pickup-letter", "piano", "pickup-flesh" })
			Assert.Contains("[sound] Hands: " + s, o);
	}

	[Fact]
	public void FullAmmoRefusesFlaresAndBulletsWithoutIndicating() {
		// Ammo is set before the intro ends, and the 3.5 second wait matches Play.Level; 3 flares
		// and 5 rounds count as full.
		Play.Start(Scenes.Level);
		Play.Get<FlareWeapon>("Flare").currentFlareAmmo = 3;
		Play.Get<RifleWeapon>("Rifle").currentRifleAmmo = 5;
		Play.Do("wait 3.5");
		Pickup pickup = Play.Get<Pickup>("Player");
		Assert.False(pickup.indicatePickup);
		// Discards the intro's output, so the refuse check sees only this Use press.
		Play.Output();
		Play.Do("press Use", "wait 1");
		Assert.Contains("[sound] Hands: refuse", Play.Output());
		Assert.Equal(3, Play.Get<FlareWeapon>("Flare").currentFlareAmmo);
		// A refused item keeps its model visible.
		Assert.True(Play.Find("FlarePickupModel").active);
		Play.Walk(3);
		Assert.False(pickup.indicatePickup);
		Play.Do("press Use", "wait 1");
		Assert.Contains("[sound] Hands: refuse", Play.Output());
		Assert.Equal(5, Play.Get<RifleWeapon>("Rifle").currentRifleAmmo);
		Assert.True(Play.Find("BulletPickupModel").active);
	}

	[Fact]
	public void FirstFlareAndBulletPickupsTiltTheViewDownAndBackOnce() {
		// Play.Start clears the first-flare and first-bullet tutorial flags, so this test reaches
		// the level through the menu's clicks instead.
		Play.Start("Menu");
		Play.Do("click 665 499", "click 512 192", "wait 3.6");
		Transform neck = Play.Find("Neck").transform;
		Player player = Play.Get<Player>("Player");
		// A 1 second respawn lets the same flare be picked again in the second pass.
		Play.Get<PickupTrigger>("FlarePickup").itemRespawnTime = 1;
		// Pass 0 is the first flare (tilted 60, controls off), pass 1 the respawned flare (no
		// tilt, controls on), pass 2 walks to the bullet, its first pickup (tilted again); every
		// pass is level again one second later.
		for(int i = 0; i < 3; i++) {
			if(i == 2)
				Play.Walk(3);
			Play.Do("press Use", "wait 0.6");
			Assert.Equal(i == 1 ? 0f : 60f, Pitch(neck), 1);
			Assert.Equal(i != 1, player.ControlsDisabled);
			Play.Do("wait 1");
			Assert.Equal(0f, Pitch(neck), 1);
			Assert.False(player.ControlsDisabled);
		}
		// Two flares from passes 0 and 1, one round from pass 2.
		Assert.Equal(2, Play.Get<FlareWeapon>("Flare").currentFlareAmmo);
		Assert.Equal(1, Play.Get<RifleWeapon>("Rifle").currentRifleAmmo);
	}

	[Fact]
	public void PickedFlaresComeBackAfterTheirRespawnTime() {
		Play.Level();
		// After 19 seconds the flare is still gone; 2 more seconds bring it back, so its respawn
		// lies between 19 and 21 seconds.
		Play.Do("press Use", "wait 19");
		Assert.False(Play.Find("FlarePickupModel").active);
		Play.Do("wait 2", "press Use", "wait 1");
		Assert.Equal(2, Play.Get<FlareWeapon>("Flare").currentFlareAmmo);
	}

	[Fact]
	public void FleshIsRefusedWhileEatenOrWhileHoldingFlesh() {
		Play.Level();
		// Places the player next to the flesh item named FleshReach.
		Play.Find("Player").transform.position = new Vector3(0, 0, 19);
		FleshItem item = Play.Get<FleshItem>("FleshReach");
		FleshWeapon flesh = Play.Get<FleshWeapon>("Flesh");
		// An item marked as being eaten is refused.
		item.isBeingEaten = true;
		Play.Output();
		Play.Do("press Use", "wait 1");
		Assert.Contains("[sound] Hands: refuse", Play.Output());
		Assert.False(flesh.hasFlesh);
		item.isBeingEaten = false;
		// Holding flesh already also refuses, and the selected weapon stays Empty.
		flesh.hasFlesh = true;
		Play.Do("press Use", "wait 1");
		Assert.Contains("[sound] Hands: refuse", Play.Output());
		Assert.Equal(WeaponSelect.weapon.Empty, Play.Get<WeaponSelect>("WeaponSelect").currentWeapon);
		// The object named Limb is still in the scene after both refusals.
		Assert.Contains(Engine.Objects, g => g.name == "Limb");
	}

	[Fact]
	public void RiflePickupSelectsItOnlyWhenEmptyHanded() {
		Play.Level();
		// Takes the flare and selects it, so the hands are not empty when the rifle is picked at z
		// 7.
		Play.Do("press Use", "wait 1", "press Flare", "wait 1");
		Play.Find("Player").transform.position = new Vector3(0, 0, 7);
		Play.Do("press Use", "wait 1");
		WeaponSelect weapons = Play.Get<WeaponSelect>("WeaponSelect");
		Assert.True(weapons.hasRifle);
		Assert.Equal(WeaponSelect.weapon.Flare, weapons.currentWeapon);
		Assert.Equal(1, Play.Get<RifleWeapon>("Rifle").currentRifleAmmo);
	}

	[Fact]
	public void APickupFiresItsTriggers() {
		Play.Level();
		// z 13.5 is next to a pickup whose trigger plays a whistle; no wait follows Use, so the
		// sound prints during the press itself.
		Play.Find("Player").transform.position = new Vector3(0, 0, 13.5f);
		Play.Do("press Use");
		Assert.Contains("[sound] SoundTriggerSource: whistle", Play.Output());
	}
}
