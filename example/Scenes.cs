// The build's scenes, made in code in their plainest form (the engine's scene files are not part of the project):
// objects carrying the game's scripts with their inspector values, blank textures and silent clips.
using UnityEngine;

public static class Scenes {

	/// <summary>
	/// The level's scene name, used both to register the scene and as the main menu's LevelToLoad,
	/// so the two always agree.
	/// </summary>
	public const string Level = "NoMansLand";

	// The project's layers; the masks in the scripts fix Terrain 8, Item 10, SafeZone 11, Dino 13 and Immovable 14.
	static readonly string[] sLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
		"Terrain", "Enemy", "Item", "SafeZone", "Player", "Dino", "Immovable", "CutFlesh", "ThrownItem", "Decoration" };

	// Registers the layers and the scenes in build order: 0 Menu, 1 the level, 2 Outro.
	public static void Register() {
		// The index is the layer number, so the blank entries fill slots 3 and 5 to 7 and keep
		// Terrain at 8; the names must be set before any scene calls Tagged, which looks layers up
		// by name.
		for(int i = 0; i < sLayers.Length; i++)
			Engine.SetLayerName(i, sLayers[i]);
		// Program calls Register before its first Engine.LoadLevel; each scene is given as a
		// method that builds its objects.
		Engine.AddScene("Menu", Menu);
		Engine.AddScene(Level, NoMansLand);
		Engine.AddScene("Outro", Outro);
	}

	// ---- helpers ----

	static GameObject Obj(string name, Transform parent, float x, float y, float z) {
		GameObject g = new GameObject(name);
		// The parent is set before the local position, so x, y, z are relative to it: SpawnPoint
		// at 3, 0, 0 under the trigger at 0, 1, 30 lands at 3, 1, 30; with no parent the local
		// position is the world position.
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		g.transform.localRotation = Quaternion.identity;
		return g;
	}

	static GameObject Tagged(string name, string tag, string layer, Transform parent, float x, float y, float z) {
		GameObject g = Obj(name, parent, x, y, z);
		g.tag = tag;
		// Tags and layers set here are what the scripts and layer masks match on, such as the
		// Player tag EnemyVariables checks.
		g.layer = LayerMask.NameToLayer(layer);
		return g;
	}

	static BoxCollider Box(GameObject g, float sx, float sy, float sz, bool trigger) {
		BoxCollider box = g.AddComponent<BoxCollider>();
		// The centre stays at the default origin, so a box 2 high on an object at y 1 spans y 0 to
		// 2.
		box.size = new Vector3(sx, sy, sz);
		box.isTrigger = trigger;
		return box;
	}

	static T Trigger<T>(string name, float z, float depth) where T : AbstractTrigger {
		// Every trigger stands at x 0, y 1 and is 8 wide and 2 high, spanning x -4 to 4 and y 0 to
		// 2 across the way; depth 1 at z 24 spans z 23.5 to 24.5.
		GameObject g = Obj(name, null, 0, 1, z);
		Box(g, 8, 2, depth, true);
		T t = g.AddComponent<T>();
		// Each trigger is set to the player with probabilityToTrigger 1; callers adjust only their
		// own fields.
		t.objectTrigger = AbstractTrigger.TriggerObjects.Player;
		t.probabilityToTrigger = 1f;
		return t;
	}

	static AudioClip Clip(string name, float length) {
		return new AudioClip(name, length);
	}

	static AudioClip[] Clips(string name, int count, float length) {
		AudioClip[] clips = new AudioClip[count];
		for(int i = 0; i < count; i++)
			clips[i] = Clip(name + (i + 1), length);
		return clips;
	}

	static AudioSource Source(Transform parent, string name) {
		GameObject g = Obj(name, parent, 0, 0, 0);
		// Each source built here has a switched-off low-pass filter on the same object, which show
		// reports as low-pass off.
		g.AddComponent<AudioLowPassFilter>().enabled = false;
		return g.AddComponent<AudioSource>();
	}

	// Clips given as name and length; a name ending in "*" loops.
	static Animation Anim(GameObject g, params object[] clips) {
		Animation a = g.AddComponent<Animation>();
		// Arguments must come in name and length pairs and each length must be a float literal
		// such as 2f: the cast unboxes, so an int 2 would throw InvalidCastException.
		for(int i = 0; i < clips.Length; i += 2) {
			// The clip is stored under the name without its star, so idle* becomes a looping clip
			// named idle that GetClip finds by that name.
			string name = ((string)clips[i]).TrimEnd('*');
			AnimationClip clip = new AnimationClip(name, (float)clips[i + 1]);
			clip.wrapMode = ((string)clips[i]).EndsWith("*") ? WrapMode.Loop : WrapMode.Once;
			a.AddClip(clip, name);
		}
		return a;
	}

	static Texture2D Tex(string name, int width, int height) {
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	// A rect of the menu's pages: x, y from the screen's centre in screen heights, width in button heights, height.
	static Rect Place(float x, float y) {
		// Every menu button gets the same size, 3 wide and 0.1 high; the main menu's buttons step
		// 0.15 in y, so they don't overlap.
		return new Rect(x, y, 3f, 0.1f);
	}

	// ---- Menu ----

	static void Menu() {
		// All the menu's scripts share this one root object; its two audio sources sit on the
		// children Music and Buttons.
		GameObject g = Obj("Menu", null, 0, 0, 0);
		MenuSoundManager sound = g.AddComponent<MenuSoundManager>();
		sound.musicAudioSource = Source(g.transform, "Music");
		sound.btnClickAudioSource = Source(g.transform, "Buttons");
		sound.btnClickSound = Clip("click", 0.2f);

		LanguageSelect language = g.AddComponent<LanguageSelect>();
		language.background = Tex("language-select", 1024, 768);
		language.backgroundHeight = 1f;
		// 4 to 3 is the 1024 by 768 textures' own ratio, 1.33, and every page uses the same pair.
		language.backgroundAspect = 4f / 3f;
		language.dkButtonPosition = Place(-0.35f, 0.1f);
		language.engButtonPosition = Place(0.05f, 0.1f);

		MainMenu main = g.AddComponent<MainMenu>();
		main.LevelToLoad = Level;
		main.dkBackground = Tex("main-menu-dk", 1024, 768);
		main.engBackground = Tex("main-menu-en", 1024, 768);
		main.backgroundHeight = 1f;
		main.backgroundAspect = 4f / 3f;
		main.startButtonPosition = Place(-0.15f, -0.3f);
		main.creditsButtonPosition = Place(-0.15f, -0.15f);
		main.languageButtonPosition = Place(-0.15f, 0f);
		main.helpButtonPosition = Place(-0.15f, 0.15f);
		main.exitButtonPosition = Place(-0.15f, 0.3f);

		Credits credits = g.AddComponent<Credits>();
		credits.background = Tex("credits", 1024, 768);
		credits.backgroundHeight = 1f;
		credits.backgroundAspect = 4f / 3f;
		credits.backButtonPosition = Place(-0.6f, 0.35f);
		credits.moreCreditsButtonPosition = Place(0.3f, 0.35f);

		MoreCredits more = g.AddComponent<MoreCredits>();
		more.background = Tex("more-credits", 1024, 768);
		more.backgroundHeight = 1f;
		more.backgroundAspect = 4f / 3f;
		more.backButtonPosition = Place(-0.6f, 0.35f);

		Help help = g.AddComponent<Help>();
		help.dkBackground = Tex("help-dk", 1024, 768);
		help.engBackground = Tex("help-en", 1024, 768);
		help.backgroundHeight = 1f;
		help.backgroundAspect = 4f / 3f;
		help.backButtonPosition = Place(-0.6f, 0.35f);

		Loading loading = g.AddComponent<Loading>();
		loading.loading = Tex("loading", 256, 64);
		// The 256 by 64 texture is four times as wide as high, matching the width 4 here in place
		// of Place's 3.
		loading.loadingPosition = new Rect(-0.2f, 0.3f, 4f, 0.1f);

		g.AddComponent<Menu>();
	}

	// ---- the level: the player walks north (+z) from the origin past everything ----

	static void NoMansLand() {
		// A box 1 high centred at -0.51 has its top at -0.01, just under y 0 where objects stand;
		// it spans x -100 to 100 and z -100 to 200.
		GameObject ground = Tagged("Ground", "Untagged", "Terrain", null, 0, -0.51f, 50);
		Box(ground, 200, 1, 300, false);

		PlayerRig();
		// The waypoints must exist before the raptors built later in this method, which take them.
		Waypoint[] waypoints = WaypointGrid();
		Ambience();

		// Pickups ahead, 3 units apart; each pickup's collider is its child.
		Pickup("FlarePickup", "PickupFlare", 3, 20f);
		// Only the flare and bullet pickups get a respawn time, 20; the rest get 0.
		Pickup("BulletPickup", "PickupBullet", 6, 20f);
		Pickup("RiflePickup", "PickupRifle", 9, 0);
		Pickup("GasmaskPickup", "PickupGasmask", 12, 0);
		GameObject letter = Pickup("LetterPickup", "PickupLetter", 15, 0);
		// The Letter script goes on the root beside the PickupTrigger, not on the model child that
		// holds the collider.
		Letter letterScript = letter.AddComponent<Letter>();
		letterScript.letter = Tex("letter", 512, 512);
		letterScript.letterHeight = 0.8f;
		letterScript.letterAspect = 0.7f;
		// Unlike the pickups, the piano carries its own solid collider on the Item layer, with no
		// model child.
		GameObject piano = Tagged("Piano", "Piano", "Item", null, 0, 1, 18);
		Box(piano, 1, 2, 1, false);
		Flesh(null, 0, 0, 21);

		// One of each trigger, across the way.
		// The mask goes on well before the gas, so its handling (4 s) is over when the way leaves the gas.
		Trigger<GasmaskTrigger>("GasmaskTrigger", 24, 1).triggerType = GasmaskTrigger.gasmaskTriggerType.Equip;
		SoundTrigger sound = Trigger<SoundTrigger>("SoundTrigger", 26, 1);
		// Three clips, whistle1 to whistle3, with timesToPlay 1; the source is a child named
		// SoundTriggerSource.
		sound.sounds = Clips("whistle", 3, 1f);
		sound.timesToPlay = 1;
		Source(sound.transform, "SoundTriggerSource");
		// Picking up the letter sounds the whistles, if they haven't sounded yet.
		letter.GetComponent<PickupTrigger>().triggersToActivate = new[] { sound.gameObject };

		ActivationTrigger activation = Trigger<ActivationTrigger>("ActivationTrigger", 28, 1);
		GameObject searchlight = Obj("Searchlight", null, 4, 3, 30);
		// The searchlight starts inactive and is the one object the activation trigger lists; show
		// still finds it by name.
		searchlight.active = false;
		activation.gameObjectsToActivate = new[] { searchlight };

		PrefabSpawnTrigger spawn = Trigger<PrefabSpawnTrigger>("PrefabSpawnTrigger", 30, 1);
		Obj("SpawnPoint", spawn.transform, 3, 0, 0);
		// Like every prefab here, the crate is first built as a scene object at the origin and
		// then passed to Engine.MakePrefab.
		spawn.prefabToSpawn = Engine.MakePrefab(Obj("Crate", null, 0, 0, 0));

		PlayAnimationTrigger animTrigger = Trigger<PlayAnimationTrigger>("PlayAnimationTrigger", 32, 1);
		GameObject flag = Obj("Flag", null, -4, 0, 32);
		animTrigger.objectToPlayAnim = flag;
		// GetClip finds wave under the name Anim gave it; having no star, the clip plays once.
		animTrigger.animationToPlay = Anim(flag, "wave", 2f).GetClip("wave");
		animTrigger.playOnlyOnce = true;

		ExplosionTrigger explosion = Trigger<ExplosionTrigger>("ExplosionTrigger", 34, 1);
		explosion.ExplosionSound = Clip("explosion", 2f);
		// The blast sits 5 to the side of the trigger, at 5, 1, 34, with a particle emitter and
		// its own audio source.
		GameObject blast = Obj("Blast", explosion.transform, 5, 0, 0);
		blast.AddComponent<ParticleEmitter>();
		blast.AddComponent<AudioSource>();

		FallingRocksTrigger rocks = Trigger<FallingRocksTrigger>("FallingRocksTrigger", 36, 1);
		// The rockslide at 6, 1, 36 holds the Rocks 3 above it and a solid Board 1 by 2 by 2.
		GameObject rockslide = Obj("Rockslide", rocks.transform, 6, 0, 0);
		Obj("Rocks", rockslide.transform, 0, 3, 0);
		Box(Obj("Board", rockslide.transform, 0, 0, 0), 1, 2, 2, false);
		rocks.rocksPrefab = Engine.MakePrefab(Obj("FallingRocks", null, 0, 0, 0));
		rocks.rocksAudioSource = Source(rocks.transform, "RockslideSource");
		rocks.fallingStonesSound = Clips("stones", 2, 2f);

		GameObject gas = Obj("MustardGas", null, 0, 1, 44);
		// Six deep around z 44, the gas fills z 41 to 47 and y -1 to 3 across the 8-wide way.
		Box(gas, 8, 4, 6, true);
		gas.AddComponent<MustardGas>();
		// The unequip trigger spans z 48 to 49, starting 1 past the gas's far edge at 47.
		Trigger<GasmaskTrigger>("GasmaskOffTrigger", 48.5f, 1).triggerType = GasmaskTrigger.gasmaskTriggerType.Unequip;

		GameObject water = Obj("WaterStepZone", null, 0, 1, 52);
		// The water zone spans z 50 to 54, with the puddle at its middle.
		Box(water, 8, 2, 4, true);
		water.AddComponent<WaterStepZone>();
		PuddleWaterLogics puddle = Obj("Puddle", null, 0, 0, 52).AddComponent<PuddleWaterLogics>();
		puddle.waterMovement = true;
		puddle.raiseAmmount = 0.1f;
		puddle.movementSpeed = 1f;
		puddle.maxHeight = 0.2f;
		puddle.minHeight = -0.2f;

		// The raptors: one waiting ahead, one roaming far off; a third comes from the spawn trigger.
		GameObject raptor = Raptor("Raptor", 0, 95, 180, AiStateMachine.State.Idle, waypoints);
		// Waypoints 6 and 8 are at -15, 105 and 15, 105, the grid's far row.
		GameObject farRaptor = Raptor("FarRaptor", -20, 120, 0, AiStateMachine.State.Roaming, new[] { waypoints[6], waypoints[8] });

		EnemySpawnTrigger enemySpawn = Trigger<EnemySpawnTrigger>("EnemySpawnTrigger", 56, 1);
		// Local 20, -1, 50 under the trigger at 0, 1, 56 puts the spawn point at 20, 0, 106 in the
		// world.
		Obj("RaptorSpawnPoint", enemySpawn.transform, 20, -1, 50);
		// The prefab's raptor is built in Idle with no waypoints; the waypoints 6 and 8 and the
		// Roaming state are set on the trigger instead.
		enemySpawn.enemyPrefabToSpawn = Engine.MakePrefab(Raptor("SpawnedRaptor", 0, 0, 0, AiStateMachine.State.Idle, new Waypoint[0]));
		enemySpawn.wayPointList = new[] { waypoints[6], waypoints[8] };
		enemySpawn.spawnState = AiStateMachine.State.Roaming;

		EnemyTrigger enemyTrigger = Trigger<EnemyTrigger>("EnemyTrigger", 58, 1);
		// Component.tag sets the tag of the trigger's object, replacing the Untagged it had from
		// Obj.
		enemyTrigger.tag = "EnemyTrigger";
		enemyTrigger.enemies = new[] { raptor };
		enemyTrigger.modeTrigger = EnemyTrigger.TriggerModes.ScareRoam;

		// Only the far raptor is listed here, while the enemy trigger lists only the waiting one.
		Trigger<EnemyDespawnTrigger>("EnemyDespawnTrigger", 60, 1).enemies = new[] { farRaptor };

		SafeZone();

		// The dead zone at -30, 0, 70 lies off the way's x -4 to 4.
		DeadZone dead = Obj("DeadZone", null, -30, 0, 70).AddComponent<DeadZone>();
		dead.startVolumeAdjustmentRadius = 12f;
		dead.muteVolumeRadius = 4f;

		// A wall between two waypoints of the grid, that raptors steer around.
		Box(Tagged("Wall", "Untagged", "Immovable", null, 5, 0, 90), 1, 8, 6, false);
	}

	static GameObject PlayerRig() {
		// Tag Player is what EnemyVariables checks to set its attack range.
		GameObject player = Tagged("Player", "Player", "Player", null, 0, 0, 0);
		CharacterController controller = player.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 1, 0);
		controller.radius = 0.4f;
		// The body turns only on the mouse's X axis and the neck below pitches on Y down to -60,
		// so the camera under Neck and Head gets both.
		player.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
		player.AddComponent<CharacterMotor>();

		GameObject neck = Obj("Neck", player.transform, 0, 1.6f, 0);
		MouseLook look = neck.AddComponent<MouseLook>();
		look.axes = MouseLook.RotationAxes.MouseY;
		look.minimumY = -60f;
		GameObject head = Obj("Head", neck.transform, 0, 0, 0);
		// MainCamera is the tag Unity's Camera.main looks for.
		GameObject camera = Tagged("Camera", "MainCamera", "Player", head.transform, 0, 0, 0);
		camera.AddComponent<Camera>();
		Anim(camera, "playerHurt1", 0.5f);

		// The arms and the models they hold.
		GameObject arms = Obj("Arms", camera.transform, 0, -0.3f, 0.3f);
		PlayerAnimationManager animations = player.AddComponent<PlayerAnimationManager>();
		// None of the arm clips has a star, so each plays once.
		animations.armsAnimation = Anim(arms, "Death", 1.5f, "TakeDamage", 0.5f, "Gasmask", 1f, "PickupSwipe", 1f, "Shoot", 1f,
			"PutAwayRifle", 0.5f, "PrepareFlare", 0.5f, "Reload", 1.5f, "ReactToEnvironment", 1f);
		animations.pickupIndicator = Obj("PickupIndicator", camera.transform, 0, 0, 1);
		// The pickup indicator's one clip loops.
		Anim(animations.pickupIndicator, "indicator*", 1f);
		GameObject flareModel = Obj("FlareModel", arms.transform, 0, 0, 0);
		GameObject rifleModel = Obj("RifleModel", arms.transform, 0, 0, 0);
		GameObject muzzle = Obj("MuzzleFlare", rifleModel.transform, 0, 0, 1);
		muzzle.AddComponent<ParticleEmitter>();
		// Five ammo models, matching maxRifleAmmo 5 below.
		GameObject[] ammo = new GameObject[5];
		for(int i = 0; i < ammo.Length; i++)
			ammo[i] = Obj("Ammo" + (i + 1), rifleModel.transform, 0, 0, 0);

		GameObject weapons = Obj("WeaponSelect", camera.transform, 0, 0, 0);
		WeaponSelect select = weapons.AddComponent<WeaponSelect>();
		select.flareGameObject = flareModel;
		select.rifleGameObject = rifleModel;
		select.fleshGameObjects = new[] { Obj("LeftArm", arms.transform, 0, 0, 0), Obj("RightArm", arms.transform, 0, 0, 0),
			Obj("LeftLeg", arms.transform, 0, 0, 0), Obj("RightLeg", arms.transform, 0, 0, 0) };
		// WeaponSelect's children are, in this order, Empty, Flare, Flesh and Rifle.
		Obj("Empty", weapons.transform, 0, 0, 0);

		FlareWeapon flare = Obj("Flare", weapons.transform, 0, 0, 0).AddComponent<FlareWeapon>();
		flare.maxFlareAmmo = 3;
		flare.throwDistance = 6f;
		// One source plays both the select and the throw clips; the rifle below pairs its four
		// roles onto two sources the same way.
		flare.selectAudioSource = flare.throwAudioSource = Source(flare.transform, "FlareSource");
		flare.select = Clip("flare-select", 0.3f);
		flare.throwFlare = Clip("flare-throw", 0.5f);
		GameObject litFlare = Obj("LitFlare", null, 0, 0, 0);
		// The lit flare's trigger box is 8 by 4 by 8 around it, with burnTime 10.
		Box(litFlare, 8, 4, 8, true);
		litFlare.AddComponent<FlareItem>().burnTime = 10f;
		litFlare.AddComponent<ParticleEmitter>();
		flare.flarePrefab = Engine.MakePrefab(litFlare);

		FleshWeapon flesh = Obj("Flesh", weapons.transform, 0, 0, 0).AddComponent<FleshWeapon>();
		flesh.selectAudioSource = Source(flesh.transform, "FleshSource");
		flesh.select = Clip("flesh-select", 0.3f);
		flesh.dropDistance = 1.5f;
		// Flesh at the origin with no parent is a full copy of the cut flesh at z 21, used as the
		// dropped flesh's prefab.
		flesh.fleshPrefab = Engine.MakePrefab(Flesh(null, 0, 0, 0));

		RifleWeapon rifle = Obj("Rifle", weapons.transform, 0, 0, 0).AddComponent<RifleWeapon>();
		rifle.selectAudioSource = rifle.fireAudioSource = Source(rifle.transform, "RifleFire");
		rifle.noAmmoAudioSource = rifle.reloadAudioSource = Source(rifle.transform, "RifleHandling");
		rifle.select = Clip("rifle-select", 0.3f);
		rifle.shoot = Clip("rifle-shot", 1f);
		rifle.reload = Clip("rifle-reload", 1.5f);
		rifle.shootNoAmmo = Clip("rifle-click", 0.2f);
		rifle.putAwayRifle = Clip("rifle-away", 0.5f);
		rifle.showRifle = Clip("rifle-show", 0.5f);
		rifle.crosshairTexture = Tex("crosshair", 16, 16);
		rifle.maxRifleAmmo = 5;
		rifle.shootingDistance = 60f;
		rifle.damageDoneByShot = 1;
		rifle.muzzleFlare = muzzle;
		rifle.reloadBullet = Obj("ReloadBullet", rifleModel.transform, 0, 0, 0);
		rifle.rifleAmmunition = ammo;

		// Intro meshes, rain, drones.
		GameObject body = Obj("BodyMesh", player.transform, 0, 0, 0);
		GameObject mission = Obj("MissionMesh", player.transform, 0, 0, 0);
		Anim(mission, "readMission", 2f);
		GameObject rain = Obj("RainParticles", player.transform, 0, 5, 0);
		GameObject huntDrone = Obj("HuntDrone", player.transform, 0, 0, 0);
		huntDrone.AddComponent<AudioSource>();
		// Count 1 gives a one-element array holding hunt-drone1.
		huntDrone.AddComponent<RaptorHuntDronePlayer>().huntDrones = Clips("hunt-drone", 1, 8f);
		GameObject gasDrone = Obj("GasDrone", player.transform, 0, 0, 0);
		gasDrone.AddComponent<AudioSource>();
		gasDrone.AddComponent<GasDronePlayer>().gasDrones = Clips("gas-drone", 1, 8f);

		Player p = player.AddComponent<Player>();
		p.maxHealth = 3;
		p.timeBeforeRegen = 5f;
		p.lifeRegenSpeed = 0.5f;
		p.playIntro = true;
		p.normalSpeed = 4f;
		p.sprintSpeed = 8f;
		p.sprintAgainProcentage = 30f;
		p.sprintDrain = 20f;
		p.sprintRecharge = 10f;
		p.gasDamageTime = 2f;
		p.gasCoughTime = 1.5f;
		p.RainEmitter = rain.AddComponent<ParticleEmitter>();
		p.showGuiText = true;
		p.allowCheats = true;

		Pickup pickup = player.AddComponent<Pickup>();
		// pickUpDistance 3 equals the pickups' spacing along z.
		pickup.pickUpDistance = 3f;
		pickup.pickUpFieldOfView = 60f;
		pickup.lookDownAtSelfTime = 0.5f;
		pickup.lookDownAtSelfMiddleWaitTime = 1f;

		GuiEffects effects = player.AddComponent<GuiEffects>();
		effects.takeDamageColor = new Color(1, 0, 0, 0.5f);
		effects.takeDamageTime = 0.5f;
		effects.safeZoneFadeColor = Color.black;
		effects.safeZoneFadeInTime = 1f;
		effects.safeZoneFadeOutTime = 1f;
		effects.safeZoneTimeFadedIn = 0.5f;
		effects.introFadeColor = Color.black;
		effects.introFadedIn = 1f;
		effects.introFadeOutTime = 2f;
		effects.introGivePlayerControlTime = 3f;
		effects.introStartAngle = 40f;
		effects.introCameraTiltOffset = -0.5f;
		effects.introBodyMesh = body;
		effects.introMissionMesh = mission;
		effects.introMeshSwithTime = 2f;
		effects.GasMaskTexture = Tex("gasmask-overlay", 2048, 1024);

		PlayerSoundManager sounds = player.AddComponent<PlayerSoundManager>();
		// Four separate sources, on the children Feet, Breath, Voice and Hands.
		sounds.stepAudioSource = Source(player.transform, "Feet");
		sounds.breathingAudioSource = Source(player.transform, "Breath");
		sounds.voiceAudioSource = Source(player.transform, "Voice");
		sounds.itemAudioSource = Source(player.transform, "Hands");
		sounds.stepSounds = Clips("step", 2, 0.3f);
		sounds.stepWaterSounds = Clips("water-step", 2, 0.3f);
		sounds.damageSounds = Clips("hurt", 2, 0.5f);
		sounds.gasCoughSounds = Clips("cough", 2, 0.8f);
		sounds.pianoSounds = Clips("piano", 2, 2f);
		sounds.dinoDeathSound = Clip("death-raptor", 2f);
		sounds.gasDeathSound = Clip("death-gas", 2f);
		sounds.heavyBreathingSound = Clip("heavy-breathing", 3f);
		sounds.equipGasmaskSound = Clip("gasmask-on", 1f);
		sounds.unequipGasmaskSound = Clip("gasmask-off", 1f);
		sounds.failToPickupSound = Clip("refuse", 0.3f);
		sounds.pickupFlareSound = Clip("pickup-flare", 0.5f);
		sounds.pickupBulletSound = Clip("pickup-bullet", 0.5f);
		sounds.pickupGasmaskSound = Clip("pickup-gasmask", 0.5f);
		sounds.pickupRifleSound = Clip("pickup-rifle", 0.5f);
		sounds.pickupFleshSound = Clip("pickup-flesh", 0.5f);
		sounds.pickupLetterSound = Clip("pickup-letter", 0.5f);
		sounds.stepDistance = 2f;
		return player;
	}

	// A pickup: the PickupTrigger on the root, the collider the ray hits on its child, both carrying the tag.
	static GameObject Pickup(string name, string tag, float z, float respawnTime) {
		// The root stays on Default; only the model child is on Item, its box 1 by 2 by 1 at y 1
		// spanning y 0 to 2 above the root.
		GameObject root = Tagged(name, tag, "Default", null, 0, 0, z);
		Box(Tagged(name + "Model", tag, "Item", root.transform, 0, 1, 0), 1, 2, 1, false);
		PickupTrigger trigger = root.AddComponent<PickupTrigger>();
		trigger.itemRespawnTime = respawnTime;
		// Empty by default; the letter's array is replaced once the sound trigger exists.
		trigger.triggersToActivate = new GameObject[0];
		return root;
	}

	// Cut flesh: the limb (rigidbody, the collider the ray hits) and under it the FleshItem's reach for raptors.
	static GameObject Flesh(Transform parent, float x, float y, float z) {
		// Three levels: the root on CutFlesh, the limb on Item tagged PickupFlesh with a
		// non-kinematic rigidbody, and the reach under the limb, so the reach follows the limb.
		GameObject root = Tagged("CutFlesh", "CutFlesh", "CutFlesh", parent, x, y, z);
		GameObject limb = Tagged("Limb", "PickupFlesh", "Item", root.transform, 0, 1, 0);
		Box(limb, 1, 2, 1, false);
		limb.AddComponent<Rigidbody>();
		GameObject reach = Obj("FleshReach", limb.transform, 0, 0, 0);
		// The reach is a 6 by 4 by 6 trigger, far larger than the limb's 1 by 2 by 1 box.
		Box(reach, 6, 4, 6, true);
		reach.AddComponent<FleshItem>().timeToEat = 3f;
		return root;
	}

	static void SafeZone() {
		GameObject zone = Obj("SafeZone", null, 0, 0, 66);
		SafeZone safe = zone.AddComponent<SafeZone>();
		// Door at local 2.5, 1, 0 lies on the way at z 66; InsideDoor at local 0, 1, -164 sits at
		// world z -98.
		Box(Tagged("Door", "Untagged", "SafeZone", zone.transform, 2.5f, 1, 0), 1, 2, 2, false);
		Box(Tagged("InsideDoor", "Untagged", "SafeZone", zone.transform, 0, 1, -164), 2, 2, 1, false);
		// The inside point is at world 0, 0, -100, behind the start and away from the level.
		safe.teleportInPosition = Obj("Inside", zone.transform, 0, 0, -166).transform;
		GameObject outside = Obj("Outside", zone.transform, 0, 0, 0);
		// The outside point is at the zone's origin, turned 90 about y to face +x.
		outside.transform.rotation = Quaternion.Euler(0, 90, 0);
		safe.teleportOutPosition = outside.transform;
		safe.Rain = Obj("ShelterRain", zone.transform, 0, 3, -165).AddComponent<ParticleEmitter>();
		safe.Rain.emit = false;
		safe.doorAudioSource = Source(zone.transform, "DoorSource");
		safe.dripAudioSource = Source(zone.transform, "DripSource");
		safe.windAudioSource = Source(zone.transform, "WindSource");
		safe.drippingSounds = Clips("drip", 2, 0.5f);
		safe.enterSafeZone = Clip("door-in", 1f);
		safe.exitSafeZone = Clip("door-out", 1f);
		safe.windSound = Clip("wind", 4f);
		safe.timeBetweenDrips = 2f;
		safe.windMaxPitch = 1.2f;
		safe.windPitchStepSize = 0.5f;
	}

	static void Ambience() {
		GameObject ambient = Tagged("AmbientSound", "AmbientSound", "Default", null, 0, 0, 0);
		// Five sources named for the ambience they carry, each at volume 0.8 and each with its
		// low-pass filter.
		foreach(string name in new[] { "Thunder", "Rain", "Gunshots", "Dinosaur", "SpeakAndExplosions" })
			Source(ambient.transform, name).volume = 0.8f;
		AmbienceSoundManager manager = ambient.AddComponent<AmbienceSoundManager>();
		manager.rainSound = Clip("rain", 10f);
		manager.thunderSounds = Clips("thunder", 2, 3f);
		manager.ambientDinoSounds = Clips("distant-raptor", 2, 2f);
		manager.ambientGunShotSounds = Clips("gunshot", 2, 1f);
		manager.ambientSpeakBoomSounds = Clips("speech-explosion", 2, 3f);

		GameObject land = Obj("NoMansLands", null, 0, 2, 100);
		// At 60 by 4 by 60 around 0, 2, 100, the area spans x -30 to 30, z 70 to 130 and y 0 to 4,
		// holding the waypoint grid and both placed raptors.
		Box(land, 60, 4, 60, true);
		NoMansLands sounds = land.AddComponent<NoMansLands>();
		sounds.noMansLandSounds = Clips("no-mans-land", 2, 2f);
		sounds.noMansLandMinimumRepeat = 4f;
		sounds.noMansLandMaximumRepeat = 8f;
		Source(land.transform, "NoMansLandSource");
	}

	// Waypoints 3 x 3, 15 apart, around the raptor's ground; neighbours joined, not through the wall at (5, 90).
	static Waypoint[] WaypointGrid() {
		Waypoint[] points = new Waypoint[9];
		for(int i = 0; i < 9; i++) {
			// Index i gives column i % 3 and row i / 3: waypoint 0 is at -15, 0, 75, waypoint 4 at
			// 0, 0, 90 and waypoint 8 at 15, 0, 105.
			GameObject g = Tagged("Waypoint" + i, "Waypoint", "Default", null, -15 + 15 * (i % 3), 0, 75 + 15 * (i / 3));
			points[i] = g.AddComponent<Waypoint>();
			points[i].DrawGizmos = true;
		}
		// Eleven pairs: a full 3 by 3 grid has twelve neighbour links, and the one left out, 4 to
		// 5, would cross the wall.
		int[,] links = { { 0, 1 }, { 1, 2 }, { 3, 4 }, { 6, 7 }, { 7, 8 }, { 0, 3 }, { 3, 6 }, { 1, 4 }, { 4, 7 }, { 2, 5 }, { 5, 8 } };
		for(int i = 0; i < links.GetLength(0); i++) {
			// Each link is added both ways, so both waypoints list each other's GameObject.
			points[links[i, 0]].ConnectedWaypoints.Add(points[links[i, 1]].gameObject);
			points[links[i, 1]].ConnectedWaypoints.Add(points[links[i, 0]].gameObject);
		}
		return points;
	}

	static GameObject Raptor(string name, float x, float z, float heading, AiStateMachine.State state, Waypoint[] waypoints) {
		// Tag and layer Enemy on the root; the hit box below is on Dino instead.
		GameObject raptor = Tagged(name, "Enemy", "Enemy", null, x, 0, z);
		raptor.transform.rotation = Quaternion.Euler(0, heading, 0);
		CharacterController controller = raptor.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 1, 0);
		controller.radius = 0.8f;
		// A rigidbody on the root lets trigger messages from the child AttackTrigger reach
		// EnemyVariables there.
		raptor.AddComponent<Rigidbody>().isKinematic = true;

		Animation animation = Anim(raptor, "idle*", 2f, "walkCycle*", 1f, "runCycle*", 0.6f, "spotPlayer", 1f, "attack", 1f, "killPlayer", 1.5f,
			"tauntPlayer", 2f, "eatFromGround*", 1f, "reactMeat", 0.8f, "scare", 1.5f, "reactFlare", 1f, "waitFlare*", 1f,
			"call", 1f, "roar", 1f, "death", 2f);
		// Its feet: a step event halfway through each walk and run cycle.
		foreach(string cycle in new[] { "walkCycle", "runCycle" })
			animation.GetClip(cycle).AddEvent(new AnimationEvent { functionName = "TakeStep", time = animation.GetClip(cycle).length / 2 });
		Box(Tagged("HitBox", "Untagged", "Dino", raptor.transform, 0, 1.2f, 0), 1.4f, 2, 2.5f, false);
		// Centred 1.8 ahead and 1.6 deep, the attack trigger spans z 1 to 2.6 in front; the player
		// entering it sets EnemyVariables.playerInAttackRange.
		Box(Obj("AttackTrigger", raptor.transform, 0, 1, 1.8f), 1.6f, 2, 1.6f, true);
		GameObject eye = Obj("Eye", raptor.transform, 0, 1.5f, 0.8f);
		// The tail bone is what Tail turns: with maxTailAngle 30 a left swing of 45 is cut to 30
		// and set as -30, and nothing moves until ToggleTail(true).
		GameObject tail = Obj("TailBone", raptor.transform, 0, 1, -1.2f);

		PrototypeBehavior ai = raptor.AddComponent<PrototypeBehavior>();
		ai.initialState = state;
		ai.animationWalkSpeedFactor = 0.5f;
		ai.animationRunSpeedFactor = 0.3f;
		ai.huntSpeed = 3f;
		ai.huntFastSpeed = 6f;
		ai.huntMaxSpeed = 6f;
		ai.huntSpeedIncreasePerSecond = 0.5f;
		ai.roamSpeed = 2f;
		ai.roamFastSpeed = 4f;
		ai.rotationSpeed = 5f;
		ai.eatFleshSpeed = 1f;
		ai.flareScareBackupSpeed = 2f;
		ai.attackBackupSpeed = 2f;
		ai.lineOfSightTriggerDistance = 20f;
		ai.audialTriggerDistance = 15f;
		ai.smellTriggerDistance = 3f;
		ai.fovAngle = 90f;
		ai.flareRecoveryTime = 2f;
		ai.flareBackoffDistance = 8f;
		ai.attackBackoffTime = 1f;
		ai.attackCooldown = 3f;
		ai.attackDamage = 1;
		ai.enemyMaxHealth = 2;
		ai.wayPointList = waypoints;

		AiMover mover = raptor.AddComponent<AiMover>();
		mover.distanceToReachWaypoint = 1f;
		mover.steeringDistance = 3f;
		mover.steeringTurnFactor = 30f;
		mover.rotationCorrectionSpeed = 5f;
		mover.DrawPath = true;

		raptor.AddComponent<EnemyVariables>().aiEyes = new[] { eye };
		Tail t = raptor.AddComponent<Tail>();
		t.tailBone = tail.transform;
		t.maxTailAngle = 30f;
		// JerkMovement's Model is the raptor's own root.
		raptor.AddComponent<JerkMovement>().Model = raptor;

		EnemySoundManager sounds = raptor.AddComponent<EnemySoundManager>();
		// Sources are named after the raptor, so each raptor's can be told apart in show; four
		// sources serve ten roles: feet, mouth, hunt and breath.
		sounds.stepAudioSource = Source(raptor.transform, name + "Feet");
		sounds.stepWaterAudioSource = sounds.stepAudioSource;
		sounds.collidingAudioSource = sounds.stepAudioSource;
		sounds.mouthAudioSource = Source(raptor.transform, name + "Mouth");
		sounds.damageAudioSource = sounds.mouthAudioSource;
		sounds.awareOfPlayerAudioSource = sounds.mouthAudioSource;
		sounds.attackAudioSource = sounds.mouthAudioSource;
		sounds.scaredByFlareAudioSource = sounds.mouthAudioSource;
		sounds.huntAudioSource = Source(raptor.transform, name + "Hunt");
		sounds.continuousAudioSource = Source(raptor.transform, name + "Breath");
		sounds.stepSounds = Clips("raptor-step", 2, 0.3f);
		sounds.stepWaterSounds = Clips("raptor-water-step", 2, 0.3f);
		sounds.collidingSounds = Clips("raptor-bump", 1, 0.5f);
		sounds.damageSounds = Clips("raptor-hurt", 2, 1f);
		sounds.attackSounds = Clips("raptor-attack", 2, 1f);
		sounds.continuousSounds = Clips("raptor-breath", 2, 2f);
		sounds.awareOfPlayerSound = Clip("raptor-aware", 1f);
		sounds.huntingScreamSound = Clip("raptor-hunt-scream", 2f);
		sounds.huntingFastScreamSound = Clip("raptor-hunt-fast-scream", 1.5f);
		sounds.scaredByFlareSound = Clip("raptor-scared", 1f);
		sounds.continuousSoundsCooldown = 4f;
		sounds.huntScreamMaxPitch = 1.5f;
		sounds.huntScreamPitchStepSize = 0.2f;
		sounds.huntScreamCooldown = 3f;
		sounds.doMuffleRaptorCheck = true;
		return raptor;
	}

	// ---- Outro: the player runs north into an explosion, then to the end ----

	static void Outro() {
		// A separate player tagged Player with an OutroPlayer script and none of the level's rig.
		GameObject player = Tagged("OutroPlayer", "Player", "Player", null, 0, 0, 0);
		CharacterController controller = player.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 1, 0);
		player.AddComponent<OutroPlayer>().movementSpeed = 3f;
		Animation run = Anim(Obj("OutroBody", player.transform, 0, 0, 0), "runCycle*", 0.6f, "reactToEnvironment", 1f, "lookAtSky", 3f);
		// The run cycle starts at once, before any trigger is reached.
		run.Play("runCycle");

		// The explosion trigger spans z 5.5 to 6.5 and the end trigger z 14.5 to 15.5 on the
		// player's way north.
		ExplosionTrigger explosion = Trigger<ExplosionTrigger>("OutroExplosion", 6, 1);
		explosion.isOutro = true;
		explosion.ExplosionSound = Clip("explosion", 2f);
		// The blast sits 4 to the side, at 4, 1, 6.
		GameObject blast = Obj("Blast", explosion.transform, 4, 0, 0);
		blast.AddComponent<ParticleEmitter>();
		blast.AddComponent<AudioSource>();
		// The rain over the run, that stops when the player looks at the sky.
		GameObject rain = Obj("OutroRain", null, 0, 5, 8);
		rain.AddComponent<ParticleEmitter>();

		EndOutroTrigger end = Trigger<EndOutroTrigger>("EndOutroTrigger", 15, 1);
		end.doFade = true;
		end.timeBeforeFade = 1f;
		end.fadeTime = 1f;
		end.fadedInTime = 1f;
		// lookAtSky must match the clip name added on OutroBody, 3 long.
		end.animationToPlay = "lookAtSky";
		end.music = Clip("outro-music", 4f);
		end.audioSource = Source(end.transform, "OutroMusic");
		// The rain object is the only one disabled.
		end.objectsToDisable = new[] { rain };
		end.audioFadeInSpeed = 1f;
		end.audioFadeOutSpeed = 1f;
		end.doStartFade = true;
		end.startFadeInTime = 2f;
	}
}
