/*
 * Builds each scene in code and registers the builders with Engine in build order, so Load(0)
 * gives the menu and index 1 the game; GameWon and GameLost hold only a menu object. BuildGame
 * first makes prefabs, which Engine keeps out of the scene. It then builds the water, the kraken
 * with its armour, eyes, launchers, tentacles and fire breath, the player's boat with gun and
 * camera, and the Game object with its HUD. Parts are wired together through public fields as they
 * are made. Engine.Load runs Awake only after the builder returns, so every field is set before
 * any behaviour wakes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: the game's scenes, built in code from the project's own classes, in build order
/// 0 "Menu", 1 "Game", then "GameWon" and "GameLost".
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer 8 holds the boat and its cannonballs and layer 2 the kraken's eyes; the gun's raycast
    /// mask leaves out both.
    /// </summary>
    const int PlayerLayer = 8, IgnoreRaycast = 2;
    static bool registered;

    public static void Register()
    {
        // Start can run more than once, and without this guard each run would append four more
        // scenes after the first four.
        if (registered) return;
        registered = true;
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("Game", BuildGame);
        Engine.AddScene("GameWon", () => MenuObject());
        Engine.AddScene("GameLost", () => MenuObject());
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        var go = new GameObject(name, components);
        // Passing false keeps the local placement, so localPosition is measured from the parent; a
        // null parent leaves the object at the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static Material Mat(string name) => new Material { name = name };

    static MeshRenderer Renderer(GameObject go, params Material[] materials)
    {
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterials = materials;
        return renderer;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static AudioSource Sound(string name, Transform parent) => Make(name, parent, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();

    /// <summary>A particle effect; one that lasts (duration > 0) plays once, for that long.</summary>
    static ParticleSystem Effect(string name, float duration, Transform parent = null)
    {
        var effect = Make(name, parent, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        var main = effect.main;
        // A duration of zero or less loops; a positive one plays once, so Splash and Explosion
        // stop after about 1 s and MuzzleFlash after 0.2 s.
        main.loop = duration <= 0;
        if (duration > 0) main.duration = duration;
        return effect;
    }

    static MenuController MenuObject()
    {
        var menu = new GameObject("Menu", typeof(Animator)).AddComponent<MenuController>();
        menu.Animator = menu.GetComponent<Animator>();
        return menu;
    }

    static void BuildMenu()
    {
        MenuObject();
        // The menu floats a boat of its own, named Boat, separate from the game's BOTA; Status
        // looks for either name.
        var boat = new GameObject("Boat", typeof(Rigidbody), typeof(moveBoat), typeof(Bouyancy), typeof(WakeRigidbodyt));
        boat.GetComponent<Rigidbody>().drag = 1;
        boat.GetComponent<Rigidbody>().angularDrag = 10;
        Box(boat, new Vector3(2, 1, 4), false);
    }

    static void BuildGame()
    {
        // Prefabs
        var splash = Engine.Prefab(Effect("Splash", 1).gameObject);
        var explosion = Engine.Prefab(Effect("Explosion", 1).gameObject);
        var reticle = Engine.Prefab(new GameObject("Reticle"));
        Renderer(reticle, Mat("Reticle"));

        // Layer 8 puts cannonballs among the gun's ignored layers, so the aim ray never stops on
        // the player's own shot.
        var ball = Engine.Prefab(new GameObject("Cannonball") { tag = "Cannonball", layer = PlayerLayer });
        var mover = ball.AddComponent<CannonBallMover>();
        mover.Splash = splash;
        mover.Exsplosion = explosion;
        // Kinematic, so the physics step neither moves nor drops it, yet it still counts as having
        // a body, which a trigger pair needs before it raises events.
        ball.AddComponent<Rigidbody>().isKinematic = true;
        Box(ball, new Vector3(1, 1, 1), true);

        var missile = Engine.Prefab(new GameObject("Missile"));
        var missileController = missile.AddComponent<MissileController>();
        missileController.Splash = splash;
        missileController.Reticle = reticle.GetComponent<MeshRenderer>();
        missileController.speed = 6;
        missileController.trail = Effect("Trail", 0, missile.transform);
        missile.AddComponent<Rigidbody>().useGravity = false;
        Box(missile, new Vector3(6, 6, 6), true);

        var crate = Engine.Prefab(new GameObject("Crate"));
        var crateController = crate.AddComponent<CrateController>();
        Box(crate, new Vector3(2, 2, 2), true);

        // World
        var boatStart = new Vector3(0, Whirlpool.GetHeightAt(new Vector3(0, 0, -50), false), -50);
        // The boat starts 50 units along -Z at the water height there, and the pivot stands at the
        // origin at that same height.
        var pivot = new GameObject("Pivot");
        pivot.transform.position = new Vector3(0, boatStart.y, 0);
        var water = new GameObject("Water", typeof(MeshFilter), typeof(Whirlpool));
        water.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "Water" };
        new GameObject("SeaEdge", typeof(MeshFilter), typeof(SeaEdge)).transform.position = new Vector3(0, 0, 100);

        // Kraken: its eyes and mouth look along its local -Z, toward the boat's start.
        var kraken = new GameObject("Kraken", typeof(Animator));
        kraken.transform.position = new Vector3(0, -20, 0);
        Renderer(Make("Body", kraken.transform, Vector3.zero), Mat("KrakenSkin"));

        var armourLogic = kraken.AddComponent<ArmourLogic>();
        Material green = Mat("Green"), red = Mat("Red");
        for (int i = 0; i < 3; i++)
        {
            // Layers sit at local z -10, -9 and -8, between the boat's start at -50 and the
            // killshot at -7, so Armour1 is the outermost.
            var layer = Make("Armour" + (i + 1), kraken.transform, new Vector3(0, 6, -10 + i));
            var armour = layer.AddComponent<ArmourController>();
            armour.greenMaterial = green;
            armour.redMaterial = red;
            // One red counter per allowed hit, 2 apart and starting at x = -2: for three hits they
            // sit at -2, 0 and 2.
            for (int c = 0; c < armour.MaxHitCount; c++)
                armour.counters.Add(Renderer(Make("Counter", layer.transform, new Vector3(c * 2 - 2, 6, 0)), red).gameObject);
            Box(layer, new Vector3(12, 10, 3), true);
            armourLogic.armours.Add(armour);
        }
        var killshotObject = Make("Killshot", kraken.transform, new Vector3(0, 6, -7));
        // The killshot is a solid box, not a trigger, and stays disabled until the armour logic
        // turns it on; Status reports its state.
        armourLogic.killshot = Box(killshotObject, new Vector3(6, 6, 3), false);
        armourLogic.killshot.enabled = false;

        var breakfast = kraken.AddComponent<BreakfastTime>();
        breakfast.killshot = killshotObject;
        killshotObject.AddComponent<killshot>().bossController = breakfast;

        var eyes = kraken.AddComponent<EyeballLaserLogic>();
        eyes.LaserAudio = Sound("Laser", kraken.transform);
        foreach (float x in new[] { -3f, 3f })
        {
            var eye = Make("Eye", kraken.transform, new Vector3(x, 10, -6), typeof(LineRenderer));
            // Eyes go on the ignore-raycast layer so that their 60-unit boxes do not catch the
            // gun's aim ray.
            eye.layer = IgnoreRaycast;
            // Each eye, like the fire breath, is turned toward the boat's starting point, not
            // toward the boat itself.
            eye.transform.rotation = Quaternion.LookRotation(boatStart - eye.transform.position);
            var laser = eye.AddComponent<laserScript>();
            laser.EyeRenderer = Renderer(eye, Mat("EyeWhite"), Mat("Pupil"));
            laser.InactiveEyeMaterial = Mat("Pupil");
            laser.ActiveEyeMaterial = Mat("Glow");
            laser.magnitude = 15;
            laser.laserParticles = new[] { Effect("LaserSparks", 0, eye.transform) };
            eye.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, 0, 60));
            // The line reaches 60 units along the eye's forward, and the trigger box, 60 long and
            // centred at z = 30, covers the same span.
            Box(eye, new Vector3(2, 2, 60), true).center = new Vector3(0, 0, 30);
            eyes.eyelasers.Add(eye);
        }

        var missiles = kraken.AddComponent<MissileLauncherLogic>();
        missiles.missileTypes.Add(missile);
        foreach (float x in new[] { -6f, 0f, 6f })
        {
            var launcher = Make("MissileLauncher", kraken.transform, new Vector3(x, 12, 2));
            // A -90 degree turn about X points each launcher's forward straight up.
            launcher.transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);
            missiles.missileLaunchers.Add(launcher);
        }

        var tentacles = kraken.AddComponent<TentacleLogic>();
        foreach (float angle in new[] { 70f, 180f, 290f })
        {
            // Rotating (0, 0, -50) places each tentacle 50 units from the kraken's centre: 180
            // degrees gives (0, 0, 50), opposite the boat's start, and 70 and 290 lie on either
            // side.
            var local = Quaternion.AngleAxis(angle, Vector3.up) * new Vector3(0, 0, -50);
            var tentacle = Make("Tentacle" + (tentacles.tentacles.Count + 1), kraken.transform, local, typeof(Animator));
            var controller = tentacle.AddComponent<TentacleController>();
            controller.animator = tentacle.GetComponent<Animator>();
            controller.Bones = Enumerable.Range(0, 4).Select(b => Make("Bone", tentacle.transform, new Vector3(0, b * 6 - 8, 0)).transform).ToArray();
            controller.Wake = Make("Wake", tentacle.transform, Vector3.zero, typeof(MeshFilter), typeof(WakeRing)).GetComponent<WakeRing>();
            controller.SplashParticles = Effect("TentacleSplashes", 1, tentacle.transform);
            controller.TentacleSplash = Sound("TentacleSplash", tentacle.transform);
            Box(tentacle, new Vector3(4, 24, 4), true);
            tentacles.tentacles.Add(controller);
        }

        var fire = Make("FireBreath", kraken.transform, new Vector3(0, 4, -10), typeof(ParticleSystem));
        fire.tag = "FireBreath";
        fire.transform.rotation = Quaternion.LookRotation(boatStart - fire.transform.position);
        var breath = fire.GetComponent<ParticleSystem>();
        var breathMain = breath.main;
        // With speed 20 and lifetime 3 the breath reaches 60 units, the length the physics step
        // casts for particle hits. Emission starts off, so nothing is cast until it is turned on.
        breathMain.startSpeed = 20;
        breathMain.startLifetime = 3;
        var breathEmission = breath.emission;
        breathEmission.enabled = false;
        breathEmission.rateOverTime = 5;
        var breathCollision = breath.collision;
        breathCollision.enabled = true;
        var fireBreath = fire.AddComponent<FireBreathController>();
        fireBreath.FireBreath = breath;
        fireBreath.LaserAudio = Sound("FireRoar", fire.transform);
        fire.AddComponent<flamethrowerControl>().fire = breath;

        var coordinator = kraken.AddComponent<KrakenCoordinator>();
        coordinator.Animator = kraken.GetComponent<Animator>();
        coordinator.Eyeballs = eyes;
        coordinator.Missiles = missiles;
        coordinator.Tentacles = tentacles;
        coordinator.FireBreath = fireBreath;
        coordinator.vulnerable = kraken.AddComponent<vulnerableState>();
        // An empty Exclude array gives HitDamage a non-null list with nothing in it.
        kraken.AddComponent<HitDamage>().Exclude = new Material[0];

        // Boat
        var boat = new GameObject("BOTA", typeof(AudioSource)) { tag = "Player", layer = PlayerLayer };
        boat.transform.position = boatStart;
        // Facing +X at (0, y, -50) points the boat along its circle round the pivot rather than at
        // the kraken. With MinRadius 40 and MaxRadius 60, the start at radius 50 is midway.
        boat.transform.rotation = Quaternion.LookRotation(Vector3.right);
        var body = boat.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.drag = 1;
        body.angularDrag = 40;
        Box(boat, new Vector3(3, 3, 6), false);
        var movement = boat.AddComponent<PlayerMovement>();
        movement.FireBreath = fire;
        movement.Pivot = pivot.transform;
        movement.MoveAudio = boat.GetComponent<AudioSource>();
        movement.MinRadius = 40;
        movement.MaxRadius = 60;
        boat.AddComponent<boatonfire>().fire = Effect("BoatFire", 0, boat.transform);
        Renderer(Make("waterTention", boat.transform, new Vector3(0, 2, 0)), Mat("Gauge"));
        Make("HealthBubbles", boat.transform, new Vector3(0, 2, 0), typeof(ParticleSystem));
        var wake = Make("Wake", boat.transform, Vector3.zero, typeof(MeshFilter)).AddComponent<BoatWake>();
        // Six wake points trail behind the boat at z = -3 down to -18 in steps of 3, widening from
        // 1 to 3.5.
        wake.points = Enumerable.Range(0, 6).Select(i => new BoatWake.Point
        { Position = new Vector3(0, 0, -3 - i * 3), Width = 1 + i * 0.5f, Stickyness = 5, Color = Color.white }).ToArray();

        var gun = Make("Gun", boat.transform, new Vector3(0, 1.5f, 0));
        var aim = gun.AddComponent<AimGun>();
        aim.barrelPan = Make("Pan", gun.transform, Vector3.zero).transform;
        aim.barrel = Make("Barrel", aim.barrelPan, new Vector3(0, 0.5f, 0)).transform;
        // Every layer but 8 and 2, that is ~(256 | 4), so the aim ray skips the boat, its
        // cannonballs and the eyes.
        aim.RaycastLayers = ~(1 << PlayerLayer | 1 << IgnoreRaycast);
        // The muzzle sits 2 units along the barrel, so it moves with the barrel as the barrel
        // turns.
        var cannon = Make("Muzzle", aim.barrel, new Vector3(0, 0, 2)).AddComponent<CannonShoot>();
        cannon.Projectile = ball;
        cannon.CannonBallSpeed = 100;
        cannon.CoolDownTime = 1;
        cannon.MuzzleFlash = Effect("MuzzleFlash", 0.2f, cannon.transform);
        cannon.ShootAudio = Sound("CannonShot", cannon.transform);

        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.AddComponent<camfollow>();
        camera.player = boat.transform;
        camera.target = kraken.transform;
        camera.gunAim = aim;
        camera.Offset = new Vector3(0, 6, -14);
        camera.stickyness = 3;

        // Game, HUD and overlay
        var game = new GameObject("Game").AddComponent<Game>();
        game.Camera = camera;
        game.Boat = movement;
        game.WaterSplash = Sound("WaterSplash", game.transform);
        game.KrakenHitSound = Sound("KrakenHit", game.transform);
        game.KrakenSqueals = new[] { Sound("Squeal", game.transform) };
        var spawner = game.gameObject.AddComponent<crateSpawner>();
        spawner.crate = crateController;
        spawner.spawnRadius = 120;

        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<UIGame>();
        canvas.HPText = Make("HPText", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        canvas.AmmoText = Make("AmmoText", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        var overlay = Make("ScreenOverlay", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(Graphic));
        game.ScreenOverlay = overlay.AddComponent<ColourStack>();
    }
}
