/*
 * Checks switching between flare, rifle and flesh and what each does when fired or dropped,
 * reading the HUD through Engine.Gui texts and textures and the five ammo icons. Helpers give a
 * fresh level with the rifle in hand or move the player along z, and InOrder checks that printed
 * lines come in a given order. Several tests end on the raptor's state, because flares and flesh
 * act on it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests {
	static WeaponSelect Weapons { get { return Play.Get<WeaponSelect>("WeaponSelect"); } }
	static RifleWeapon Rifle { get { return Play.Get<RifleWeapon>("Rifle"); } }
	static AiStateMachine.State RaptorState { get { return Play.Get<AiStateMachine>("Raptor").CurrentState; } }
	/// <summary>
	/// Matches either a label's text, such as an ammo count, or a texture name, such as the
	/// crosshair.
	/// </summary>
	static bool Shows(string text) { return Engine.Gui.Any(c => c.text == text || (c.texture != null && c.texture.name == text)); }

	/// <summary>
	/// Each line is searched for from where the previous one was found, so they must appear in
	/// order; the added newline stops a line from matching the start of a longer one, as
	/// PutAwayRifle inside "PutAwayRifle (backwards)".
	/// </summary>
	static void InOrder(string output, params string[] lines) {
		int at = 0;
		foreach(string line in lines) {
			at = output.IndexOf(line + "\n", at);
			Assert.True(at >= 0, line);
		}
	}

	/// <summary>
	/// One character per icon Ammo1 to Ammo5, | when shown and . when hidden; one round left reads
	/// "|....".
	/// </summary>
	static string Bullets() { return string.Concat(Enumerable.Range(1, 5).Select(i => Play.Find("Ammo" + i).active ? "|" : ".")); }

	static void MoveTo(float z) { Play.Find("Player").transform.position = new Vector3(0, 0, z); }

	// The level with the rifle in hand, loaded, and the given ammo.
	static void RifleInHand(int ammo) {
		// hasRifle and ammo are set directly, skipping the pickups; the 2 second wait lets the
		// rifle come out.
		Play.Level();
		Weapons.hasRifle = true;
		Rifle.currentRifleAmmo = ammo;
		Play.Do("press Rifle", "wait 2");
	}

	[Fact]
	public void WeaponKeysSwitchAndTheRifleShootsTheRaptor() {
		Play.Level();
		// Takes the flare, the bullet and the rifle as in the pickup walk.
		Play.Do("press Use", "wait 1");
		Play.Walk(3);
		Play.Do("press Use", "wait 1");
		Play.Walk(3);
		Play.Do("press Use", "wait 2.5");
		Assert.True(Shows("3/3") && Shows("Rifle 2") && Shows("Gasmask Off") && Shows("crosshair"));
		Play.Output();
		Play.Do("press Flare", "wait 1");
		Assert.Equal(WeaponSelect.weapon.Flare, Weapons.currentWeapon);
		// Switching from the rifle puts it away before the flare comes out; switching back plays
		// both in reverse.
		InOrder(Play.Output(), "[anim] Arms: PutAwayRifle", "[anim] Arms: PrepareFlare");
		Assert.True(Shows("Flare 1"));
		Assert.False(Shows("crosshair"));
		Play.Do("press Rifle", "wait 1");
		Assert.Equal(WeaponSelect.weapon.Rifle, Weapons.currentWeapon);
		InOrder(Play.Output(), "[anim] Arms: PrepareFlare (backwards)", "[anim] Arms: PutAwayRifle (backwards)");
		// At z 80 the raptor at 95 is straight ahead; one shot takes it from 2 health to 1.
		MoveTo(80);
		Play.Do("press Fire1");
		Assert.Contains("[sound] RifleFire: rifle-shot", Play.Output());
		Play.Do("wait 1");
		Assert.Contains("[particles] MuzzleFlare: burst", Play.Output());
		Assert.Equal(1, Play.Get<EnemyVariables>("Raptor").enemyCurrentHealth);
		Assert.True(Shows("Rifle 1"));
		// One round is left of the 2 the bullet and the rifle gave.
		Assert.Equal("|....", Bullets());
	}

	[Fact]
	public void AThrownFlareScaresTheRaptorItReaches() {
		Play.Level();
		Play.Get<FlareWeapon>("Flare").currentFlareAmmo = 1;
		Play.Do("press Flare", "wait 1");
		// Thrown from z 86, the flare comes to rest near z 92 on the ThrownItem layer and is
		// listed in the raptor's flares.
		MoveTo(86);
		Play.Do("press Fire1", "wait 1.5");
		GameObject flare = Play.Find("LitFlare(Clone)");
		Assert.Equal(LayerMask.NameToLayer("ThrownItem"), flare.layer);
		Assert.Equal(92f, flare.transform.position.z, 1);
		Assert.Contains(flare.GetComponent<FlareItem>(), Play.Get<EnemyVariables>("Raptor").flares);
		Assert.Equal(AiStateMachine.State.ScaredByFlare, RaptorState);
		// Throwing the only flare leaves the hands empty.
		Assert.Equal(WeaponSelect.weapon.Empty, Weapons.currentWeapon);
	}

	[Fact]
	public void FleshDroppedOnSwitchingAwayIsEatenByTheRaptor() {
		Play.Level();
		Play.Get<FleshWeapon>("Flesh").hasFlesh = true;
		Weapons.hasRifle = true;
		Play.Do("press Flesh", "wait 0.5");
		MoveTo(99.5f);
		// Turning 180 degrees and switching to the rifle drops the flesh, which lands near z 98,
		// 1.5 units from the player.
		Play.Do("axis Mouse X 180", "press Rifle", "wait 1.5");
		GameObject flesh = Play.Find("CutFlesh(Clone)");
		Assert.Equal(98f, flesh.transform.position.z, 1);
		Assert.False(Play.Get<FleshWeapon>("Flesh").hasFlesh);
		Assert.Equal(AiStateMachine.State.EatFlesh, RaptorState);
		Play.Do("wait 8");
		Assert.Null(flesh.GetComponentInChildren<FleshItem>());
	}

	[Fact]
	public void NoSwitchWhileReloadingOrShootingOrWithoutFlaresOrFlesh() {
		RifleInHand(2);
		FlareWeapon flare = Play.Get<FlareWeapon>("Flare");
		flare.currentFlareAmmo = 1;
		// Firing starts a reload, and Flare pressed during it is ignored; the rifle is still
		// loading at 0.6 seconds.
		Play.Do("press Fire1", "press Flare", "wait 0.6");
		Assert.True(Rifle.loadingRifle);
		Play.Do("press Flare", "wait 2");
		Assert.Equal(WeaponSelect.weapon.Rifle, Weapons.currentWeapon);
		// With no flares and no flesh, neither key switches.
		flare.currentFlareAmmo = 0;
		Play.Do("press Flare", "press Flesh", "wait 1");
		Assert.Equal(WeaponSelect.weapon.Rifle, Weapons.currentWeapon);
		flare.currentFlareAmmo = 1;
		Play.Do("press Flare", "wait 1");
		Assert.Equal(WeaponSelect.weapon.Flare, Weapons.currentWeapon);
	}

	[Fact]
	public void TheRifleReloadsBetweenShotsAndClicksWhenEmpty() {
		RifleInHand(4);
		// Adding 3 to 4 rounds stops at 5.
		Rifle.PickupRifleAmmo(3);
		Assert.Equal(5, Rifle.currentRifleAmmo);
		Play.Output();
		// The second press 1.2 seconds after the first comes while reloading, so only one round is
		// spent.
		Play.Do("press Fire1", "wait 1.2", "press Fire1");
		Assert.Equal(4, Rifle.currentRifleAmmo);
		InOrder(Play.Output(), "[sound] RifleFire: rifle-shot", "[anim] Arms: Reload");
		Play.Do("wait 1.5", "press Fire1");
		Assert.Equal(3, Rifle.currentRifleAmmo);
		// With no ammo, two presses 0.5 seconds apart click only once; a press 0.6 seconds later
		// clicks again.
		Rifle.currentRifleAmmo = 0;
		Play.Do("wait 2.5", "press Fire1", "wait 0.5", "press Fire1");
		Assert.Single(Play.Output().Split('\n'), l => l == "[sound] RifleHandling: rifle-click");
		Play.Do("wait 0.6", "press Fire1");
		Assert.Contains("[sound] RifleHandling: rifle-click", Play.Output());
	}

	[Fact]
	public void CheatKeysToggleImmortalityAndFillTheInventory() {
		Play.Level();
		Player player = Play.Get<Player>("Player");
		// KeypadPlus makes the player immortal, so 5 points of damage leave 1 health and the
		// controls on; KeypadMinus fills the inventory; a second KeypadPlus ends immortality.
		Play.Do("key KeypadPlus");
		player.TakeDamage(5, Player.damageType.Dino);
		Assert.Equal(1, player.currentHealth);
		Assert.False(player.ControlsDisabled);
		Play.Do("key KeypadMinus");
		Assert.Equal(3, Play.Get<FlareWeapon>("Flare").currentFlareAmmo);
		Assert.Equal(5, Rifle.currentRifleAmmo);
		Assert.True(Play.Get<FleshWeapon>("Flesh").hasFlesh && Weapons.hasRifle && player.hasGasmask);
		Play.Do("key KeypadPlus");
		player.TakeDamage(5, Player.damageType.Dino);
		Assert.True(player.ControlsDisabled);
	}
}
