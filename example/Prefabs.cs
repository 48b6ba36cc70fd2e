// The host's prefabs: what the engine's asset files would hold, built from the project's classes and the
// stand-ins' components. Registered under the names the maps and the scripts load them by.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every object that the maps, scenes and game scripts fetch by name, and keeps each one in
/// a table keyed by that name. Register rebuilds the whole set from an emptied table. Make is the
/// one entry point: it creates the object, applies tag and layer, registers it with Resources and
/// records it in the table. The other helpers add bodies, colliders, weapons and skeletons onto
/// those objects. Later steps of Register read earlier entries back from the table, so the order of
/// its steps matters, and Scenes.Register adds its UI items through Make afterwards.
/// </summary>
public static class Prefabs {
	/// <summary>
	/// Keyed by prefab name. A later Make with the same name replaces the earlier entry, and an
	/// index such as all["Smoke"] throws KeyNotFoundException if that entry has not been made yet.
	/// </summary>
	public static readonly Dictionary<string, GameObject> all = new Dictionary<string, GameObject>();

	/// <summary>
	/// A null tag or layer leaves the object as Engine.Prefab returned it. The layer is given by
	/// name and turned into its number through LayerMask.NameToLayer.
	/// </summary>
	public static GameObject Make(string name, string tag = null, string layer = null) {
		GameObject go = Engine.Prefab(name);
		if (tag != null) go.tag = tag;
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		Resources.Register(name, go);
		all[name] = go;
		return go;
	}

	/// <summary>
	/// Creates a plain object under the parent at a local offset with z 0. It copies the parent's
	/// layer so both collide alike. The child is not registered in the table.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.layer = parent.layer;
		return go;
	}

	public static AudioClip Clip(string name) { return new AudioClip(name, 0.5f); }

	/// <summary>
	/// Adds the Rigidbody2D before the collider and returns the collider, so callers size the box
	/// on the result and can reach the same box later with GetComponent.
	/// </summary>
	static T Body<T>(GameObject go, bool kinematic, float gravity = 1) where T : Collider2D {
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.isKinematic = kinematic;
		body.gravityScale = gravity;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The center is an offset from the object's origin, so Obj passes half the width and minus
	/// half the height to hang the box below and to the right of that origin.
	/// </summary>
	static BoxCollider2D Box(GameObject go, float w, float h, float cx = 0, float cy = 0, bool trigger = false) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.center = new Vector2(cx, cy);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Each call makes and registers a new particle object. Bullet checks the table first, so
	/// BulletHit is made only once.
	/// </summary>
	static ParticleSystem Particle(string name) {
		ParticleSystem p = Make(name).AddComponent<ParticleSystem>();
		p.duration = 0.5f;
		return p;
	}

	/// <summary>
	/// Every bullet is tagged Weapon on the Bullet layer, has gravity scale 0 and a 0.3 by 0.3
	/// trigger box. The first call creates the BulletHit particle, and later calls take it from the
	/// table, so all bullets refer to the same effect.
	/// </summary>
	static CCBullet Bullet(string name, float damage, Vector2 hitForce) {
		GameObject go = Make(name, "Weapon", "Bullet");
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		Box(go, 0.3f, 0.3f, 0, 0, true);
		go.AddComponent<SpriteRenderer>();
		CCBullet b = go.AddComponent<CCBullet>();
		b.damage = damage;
		b.hitForce = hitForce;
		b.lifetime = 2f;
		b.destroySFX = new AudioClip[] { Clip("bullet_hit") };
		b.collideEffect = all.ContainsKey("BulletHit") ? all["BulletHit"].GetComponent<ParticleSystem>() : Particle("BulletHit");
		return b;
	}

	/// <summary>
	/// Adds the weapon to an existing object and gives it a Muzzle child 0.6 to the right. The
	/// speed becomes an x-only vector, so 15 gives (15, 0).
	/// </summary>
	static CCWeapon Weapon(GameObject go, CCBullet bullet, float speed, float range, float coolDown) {
		CCWeapon w = go.AddComponent<CCWeapon>();
		w.bullet = bullet;
		w.muzzle = Child(go, "Muzzle", 0.6f, 0).transform;
		w.speed = new Vector2(speed, 0);
		w.range = range;
		w.coolDown = coolDown;
		w.shootSFX = Clip("shoot");
		return w;
	}

	/// <summary>
	/// Registers the five animation names that the player and the enemy both use. Only Attack gets
	/// the extra name argument.
	/// </summary>
	static SkeletonAnimation Skeleton(GameObject go) {
		SkeletonAnimation s = go.AddComponent<SkeletonAnimation>();
		s.AddAnimation("Idle", 30);
		s.AddAnimation("Walk", 30);
		s.AddAnimation("Run", 20);
		s.AddAnimation("Jump", 20);
		s.AddAnimation("Attack", 30, "Attack");
		return s;
	}

	/// <summary>
	/// Example: Destructible with w 1 and h 3 gets a box centred at (0.5, -1.5), spanning x 0 to 1
	/// and y -3 to 0, so the object's origin is the box's top-left corner. No Rigidbody2D is added
	/// here, so callers that need one add it themselves.
	/// </summary>
	static T Obj<T>(string type, float w, float h, bool trigger, string layer = "Default") where T : CCObject {
		GameObject go = Make(type, null, layer);
		Box(go, w, h, w / 2, -h / 2, trigger);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Animator>();
		return go.AddComponent<T>();
	}

	public static void Register() {
		// Clearing first lets Register rebuild every entry when it is called again. It also drops
		// any UI items that Scenes.Register added through Make, so Scenes.Register has to run
		// after this.
		all.Clear();
		// pools and the pool manager's default parent
		Make("PoolParent");
		Make("ObjectPool").AddComponent<CCObjectPool>();
		Make("ParticlePool").AddComponent<CCParticlePool>();
		Make("AudioPool").AddComponent<CCAudioPool>();
		// These particles must exist before the player, key, box, teleport, destructible and enemy
		// below read them from the table.
		Particle("SpawnParticle");
		Particle("DeathParticle");
		Particle("Smoke");
		Resources.Register("Stoneage", Clip("Stoneage")); // the levels' music

		// weapons: the player's pistol and the one an item box holds
		CCBullet bullet = Bullet("Bullet", 0.25f, new Vector2(200, 100));
		CCBullet laser = Bullet("Laser", 0.5f, new Vector2(300, 100));
		Weapon(Make("Pistol"), bullet, 15, 10, 0.3f);
		Weapon(Make("Blaster"), laser, 20, 14, 0.15f);

		// the player
		GameObject player = Make("Player", "Player", "Player");
		// The 1.5 high box centred at y 0.75 spans y 0 to 1.5, so the player's origin sits at its
		// feet. Gravity scale 3 triples the gravity the body feels.
		Body<BoxCollider2D>(player, false, 3).size = new Vector2(0.8f, 1.5f);
		player.GetComponent<BoxCollider2D>().center = new Vector2(0, 0.75f);
		player.GetComponent<BoxCollider2D>().sharedMaterial = new PhysicsMaterial2D { friction = 0 }; // runs without friction
		player.AddComponent<Animator>();
		SkeletonAnimation playerSkeleton = Skeleton(player);
		// The links run from CCPlayer to the spine helper and from the helper to the skeleton with
		// its five animations.
		CCPlayerSpine spine = player.AddComponent<CCPlayerSpine>();
		spine.skeletonAnimation = playerSkeleton;
		CCPlayer p = player.AddComponent<CCPlayer>();
		p.playerSpine = spine;
		// The player's own weapon sits on a Weapon child 0.8 up. It has the same bullet, speed,
		// range and cool-down as Pistol, but it is a separate component.
		p.weapon = Weapon(Child(player, "Weapon", 0, 0.8f), bullet, 15, 10, 0.3f);
		p.spawnParticle = all["SpawnParticle"].GetComponent<ParticleSystem>();
		p.spawnSFX = Clip("spawn");
		p.jumpSFX = Clip("jump");
		p.hitSFX = Clip("hit");
		p.deathSFX = Clip("death");

		// map objects, by the type names the maps use
		Make("PlayerSpawnPosition", "PlayerSpawnPosition");

		CCCoin coin = Obj<CCCoin>("Coin", 0.8f, 0.8f, true, "Item");
		// The box from Obj is replaced by a trigger circle of radius 0.4, whose 0.8 diameter
		// matches the box size. A kinematic body is then added.
		Object.Destroy(coin.GetComponent<BoxCollider2D>());
		coin.gameObject.AddComponent<CircleCollider2D>().radius = 0.4f;
		coin.GetComponent<CircleCollider2D>().isTrigger = true;
		Rigidbody2D coinBody = coin.gameObject.AddComponent<Rigidbody2D>();
		coinBody.isKinematic = true;
		coin.collectSFX = new AudioClip[] { Clip("coin") };

		CCCoinBulk bulk = Obj<CCCoinBulk>("CoinBulk", 1, 1, true, "Item");
		// CoinBulk refers to the registered Coin component itself.
		bulk.coin = coin;

		Obj<CCDiamond>("Diamond", 1, 1, true, "Item").collectSFX = Clip("diamond");

		CCKey key = Obj<CCKey>("Key", 1, 1, true, "Item");
		key.keyType = CCKey.KeyType.Stoneage;
		key.collectSFX = Clip("key");
		key.collectParticle = all["Smoke"].GetComponent<ParticleSystem>();

		// Box, Destructible, ItemBox, ShootingTrap and MovablePlatform get solid boxes on the
		// Ground layer, the same layer the enemy's patrol checks for ground and obstacles.
		CCBox box = Obj<CCBox>("Box", 1, 1, false, "Ground");
		box.destroySFX = Clip("box");
		box.destroyParticleEffect = all["Smoke"].GetComponent<ParticleSystem>();

		CCDestructible wall = Obj<CCDestructible>("Destructible", 1, 3, false, "Ground");
		wall.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		wall._DestroyParticle = all["Smoke"].GetComponent<ParticleSystem>();
		wall._DestroySFX = Clip("crash");

		CCItemBox itemBox = Obj<CCItemBox>("ItemBox", 1, 1, false, "Ground");
		itemBox.collectSFX = Clip("item");
		itemBox.collectParticle = all["Smoke"].GetComponent<ParticleSystem>();
		// Host.Screen prints every TextMesh without checking whether it is enabled, so this label
		// is listed whenever the item box is active.
		itemBox.containLabel = Child(itemBox.gameObject, "ItemLabel", 0.5f, 0.5f).AddComponent<TextMesh>();

		Obj<CCSwitch>("Switch", 1, 1, true);
		Obj<CCTrampoline>("Trampoline", 1, 0.5f, true).jumpSFX = Clip("boing");
		CCTeleport teleport = Obj<CCTeleport>("Teleport", 1, 2, true);
		teleport.teleportSFX = Clip("teleport");
		teleport.teleportParticle = all["Smoke"].GetComponent<ParticleSystem>();
		Make("Target").AddComponent<CCTarget>();
		// A 3 by 0.5 solid box placed top-left the same way Obj places its boxes, with no script
		// and no body.
		Box(Make("OneWayPlatform", null, "OneWayPlatform"), 3, 0.5f, 1.5f, -0.25f);

		CCMovablePlatform platform = Obj<CCMovablePlatform>("MovablePlatform", 3, 0.5f, false, "Ground");
		platform.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		platform.startMovementSound = Clip("platform");

		// the trap's spear: a bullet that sticks in the ground and hurts the player it touches
		GameObject spear = Bullet("Spear", 0.3f, new Vector2(100, 50)).gameObject;
		// The spear is a full bullet (tagged Weapon, trigger, no gravity) plus a component that
		// sticks it in the ground and one that pushes the player with force (200, 200). The trap
		// holds its CCSpear component.
		spear.AddComponent<CCStickAndRemoveOnTriggerGround>();
		spear.AddComponent<CCDamagePlayer>().force = new Vector2(200, 200);
		CCShootingTrap trap = Obj<CCShootingTrap>("ShootingTrap", 1, 1, false, "Ground");
		trap.shootingObject = spear.AddComponent<CCSpear>();
		// (0.5, -0.5) is the centre of the trap's 1 by 1 box under the top-left placement.
		trap.bulletSpawnPosition = Child(trap.gameObject, "Spawn", 0.5f, -0.5f).transform;
		trap.shootSFX = Clip("trap");

		// The chain link and the rock are dynamic bodies whose boxes are centred on their origin,
		// unlike Obj items. The link's HingeJoint2D gets no connected body here.
		GameObject link = Make("ChainLink");
		link.AddComponent<Rigidbody2D>();
		Box(link, 0.2f, 0.5f);
		link.AddComponent<HingeJoint2D>();
		GameObject rock = Make("HangingRock");
		rock.AddComponent<Rigidbody2D>();
		Box(rock, 1, 1);
		rock.AddComponent<CCDamagePlayer>().force = new Vector2(300, 200);
		// A small kinematic trigger that holds the link and rock objects by reference.
		CCHangingObject hanging = Obj<CCHangingObject>("HangingObject", 0.2f, 0.2f, true);
		hanging.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		hanging.linkPrefab = link;
		hanging.hangingObjectPrefab = rock;

		Obj<CCCameraEffect>("CameraEffect", 1, 1, true);
		Obj<CCFinish>("Finish", 1, 2, true);

		// the enemy: patrol, viewshed, attack and search behaviours, a Spine skeleton driven by its animator
		GameObject enemy = Make("Enemy", "Enemy", "Enemy");
		// Same body layout as the player: 1.5 high, origin at the feet, gravity scale 3, but 1
		// wide.
		Body<BoxCollider2D>(enemy, false, 3).size = new Vector2(1, 1.5f);
		enemy.GetComponent<BoxCollider2D>().center = new Vector2(0, 0.75f);
		Animator animator = enemy.AddComponent<Animator>();
		// States are added in the order Attack, Run, Walk. Attack and Run each get two parameter
		// names, and Walk gets none.
		animator.AddState("Attack", "IsAttacking");
		animator.AddState("Attack", "PlayerInAttackRange");
		animator.AddState("Run", "AlwaysRun");
		animator.AddState("Run", "PlayerSpotted");
		animator.AddState("Walk", null);
		CCEnemy e = enemy.AddComponent<CCEnemy>();
		e.flashColor = Color.red;
		e.hurtSFX = new AudioClip[] { Clip("enemy_hurt") };
		e.deathSFX = new AudioClip[] { Clip("enemy_death") };
		e.deathParticle = new ParticleSystem[] { all["DeathParticle"].GetComponent<ParticleSystem>() };
		e.loot = "";
		// Skeleton is called again here, so the enemy has its own SkeletonAnimation with the same
		// five animations.
		CCEnemySpine enemySpine = enemy.AddComponent<CCEnemySpine>();
		enemySpine.skeletonAnimation = Skeleton(enemy);
		// This single Eyes child at (0.5, 0.8) is the ray start for all four behaviours.
		Transform eyes = Child(enemy, "Eyes", 0.5f, 0.8f).transform;
		CCEnemyBehaviorPatrol patrol = enemy.AddComponent<CCEnemyBehaviorPatrol>();
		patrol.RaycastStartTransform = eyes;
		patrol.groundRaycasts = new Vector2[] { new Vector2(0.3f, -1.2f) };
		patrol.obstacleRaycasts = new Vector2[] { new Vector2(0.6f, 0) };
		// Patrol uses the Ground mask for both walkable ground and obstacles. The viewshed looks
		// only at the Player layer, which the player prefab was put on.
		patrol.whatIsGround = LayerMask.GetMask("Ground");
		patrol.whatIsObstacle = LayerMask.GetMask("Ground");
		CCEnemyBehaviorViewshed view = enemy.AddComponent<CCEnemyBehaviorViewshed>();
		view.RaycastStartTransform = eyes;
		// Spotting reaches 8 along x and attack range 4. The enemy weapon below has range 6 and
		// cool-down 1.
		view.playerSpottedRaycasts = new Vector2[] { new Vector2(8, 0) };
		view.playerInAttackRangeRaycasts = new Vector2[] { new Vector2(4, 0) };
		view.whatIsPlayer = LayerMask.GetMask("Player");
		CCEnemyBehaviorAttack attack = enemy.AddComponent<CCEnemyBehaviorAttack>();
		attack.RaycastStartTransform = eyes;
		attack.weapon = Weapon(Child(enemy, "EnemyWeapon", 0, 0.8f), bullet, 10, 6, 1f);
		CCEnemyBehaviorSearchPlayer search = enemy.AddComponent<CCEnemyBehaviorSearchPlayer>();
		search.RaycastStartTransform = eyes;
	}
}
