/*
 * Drives the built scenes end to end, one test per game feature. Each fact starts the menu or the
 * game through Play's helpers and feeds typed commands (wait, hold, press, aim, mouse, call)
 * through Do. It then asserts on the printed lines such as "sound: ...", on Engine.SceneName, on
 * the static PlayerGloableConstraints values, and on components found in the live scene. Attack
 * tests call Quiet so that only the coroutine the test starts itself runs. The facts share static
 * state such as Time.timeScale, so they depend on the non-parallel collection setting declared
 * beside Play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job of ../shared/jobs.md.</summary>
public class JobTests : Play
{
    [Fact]
    public void Menu_plays_the_intro_starts_the_game_returns_and_quits()
    {
        Commands.Start(1);
        // The intro button reports its animation in Do's printed output rather than changing
        // scene.
        Assert.Contains("animation: TenticalSteal", Do("call Menu PlayStartSceneOnClick"));
        Do("call Menu StartGame");
        Assert.Equal("Game", Engine.SceneName);
        Engine.Load(3);
        Do("call Menu GotoMenu");
        Assert.Equal("Menu", Engine.SceneName);
        // Quitting is checked twice, by its printed line and by the Engine flag.
        Assert.Contains("quit", Do("call Menu QuitGame"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Menu_boat_is_pushed_turned_and_floats()
    {
        Commands.Start(1);
        var boat = GameObject.Find("Boat").transform;
        Do("hold W 1");
        Assert.True(boat.position.z > 1);
        float speed = boat.GetComponent<Rigidbody>().velocity.magnitude;
        Time.timeScale = 10; // ten physics steps a frame: the same push a second
        Do("hold W 0.1");
        // The short hold at ten times speed must add more than 1 unit/s to the speed measured
        // after the first push.
        Assert.True(boat.GetComponent<Rigidbody>().velocity.magnitude > speed + 1);
        Time.timeScale = 1;
        // D steers right, so the bow's x component turns positive.
        Do("hold D 0.5");
        Assert.True(boat.forward.x > 0.1f);
        Do("wait 3");
        // After three idle seconds the boat must have settled in a band from 1.5 below to 0.5
        // above zero.
        Assert.InRange(boat.position.y, -1.5f, 0.5f);
    }

    [Fact]
    public void Sailing_drives_the_boat_round_the_pivot_on_the_water()
    {
        StartGame();
        var boat = One<PlayerMovement>();
        var start = boat.transform.position;
        // Four seconds of thrust must carry the boat over 20 units while it stays within 3 of its
        // radius limits, within 1 unit of the water surface, and with its engine audio above half
        // volume.
        Do("hold W 4");
        var p = boat.transform.position;
        Assert.True(Vector3.Distance(p, start) > 20);
        Assert.InRange(Radius(p), boat.MinRadius - 3, boat.MaxRadius + 3);
        Assert.InRange(p.y - Whirlpool.GetHeightAt(p), -1f, 1f);
        Assert.True(boat.MoveAudio.volume > 0.5f);
    }

    [Fact]
    public void Aiming_turns_barrel_and_pan_to_the_lifted_aim_point()
    {
        StartGame();
        var gun = One<AimGun>();
        var armour = GameObject.Find("Armour1").transform.position;
        // The aim command points at Armour1, and the wait gives the barrel and pan time to turn.
        Do("aim Armour1", "wait 1");
        var target = gun.GetTargetPoint();
        Assert.InRange(target.x - armour.x, -6f, 6f);
        // The aim point sits within 6 units of the armour in x and over 2 units above it.
        Assert.True(target.y > armour.y + 2);
        // A dot product above 0.999 means the barrel points within about 2.6 degrees of the aim
        // point.
        Assert.True(Vector3.Dot(gun.barrel.forward, (target - gun.barrel.position).normalized) > 0.999f);
        // A point one unit along the pan's forward axis has zero local height, so the pan turns
        // only in the gun's own horizontal plane.
        Assert.Equal(0, gun.transform.InverseTransformPoint(gun.barrelPan.position + gun.barrelPan.forward).y, 3);
    }

    [Fact]
    public void Shooting_costs_ammo_and_the_ball_explodes_or_splashes()
    {
        StartGame();
        Do("aim Armour1", "wait 1");
        var printed = Do("press Mouse0");
        // One shot takes the 10 rounds the HUD test expects at start down to 9.
        Assert.Equal(9, PlayerGloableConstraints.Ammo);
        Assert.Contains("sound: CannonShot", printed);
        Assert.True(One<CannonShoot>().MuzzleFlash.isPlaying);
        // The ball needs about a second of flight before the hit on the armour prints.
        printed = Do("wait 1");
        Assert.Contains("sound: KrakenHit", printed);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        // The second shot, fired after the pointer moves to screen point (640, 40), is expected to
        // land in the water.
        printed = Do("mouse 640 40", "wait 1", "press Mouse0", "wait 1.5");
        Assert.Contains("sound: WaterSplash", printed);
        Assert.NotNull(GameObject.Find("Splash(Clone)"));
    }

    [Fact]
    public void Crates_come_in_rounds_ride_the_water_and_give_ammo()
    {
        StartGame();
        // Crates spawn a moment after the scene loads, so the first round is counted after this
        // wait.
        Do("wait 0.1");
        var spawner = One<crateSpawner>();
        var crates = Object.FindObjectsOfType<CrateController>();
        Assert.Equal(spawner.spawnAmount, crates.Length);
        // Each crate's height matches the water surface at its position to 3 decimal places.
        Assert.All(crates, c => Assert.Equal(Whirlpool.GetHeightAt(c.transform.position), c.transform.position.y, 3));
        // Moving a crate onto the boat's x and z triggers the pickup.
        crates[0].transform.position = new Vector3(Boat.position.x, 0, Boat.position.z);
        Do("wait 0.1");
        // The pickup adds ammo, taking 10 to 12, and removes that crate.
        Assert.Equal(12, PlayerGloableConstraints.Ammo);
        Assert.Equal(spawner.spawnAmount - 1, Object.FindObjectsOfType<CrateController>().Length);
        // Ten seconds later a second round of spawnAmount crates joins the spawnAmount - 1 that
        // remain.
        Do("wait 10");
        Assert.Equal(2 * spawner.spawnAmount - 1, Object.FindObjectsOfType<CrateController>().Length);
    }

    [Fact]
    public void Attacks_start_after_three_seconds_and_the_kraken_turns_slowly()
    {
        StartGame();
        var kraken = One<KrakenCoordinator>();
        // StartGame has already run 0.02 s, so the private attack coroutine is checked just before
        // and just after the three-second mark.
        Do("wait 2.9");
        Assert.Null(Field(kraken, "coroutine"));
        Do("wait 0.2");
        Assert.NotNull(Field(kraken, "coroutine"));
        // Moving the boat to x = 50 makes the kraken turn, and the 1 to 20 degree bound in one
        // second checks that the turn is gradual.
        Boat.position = new Vector3(50, Boat.position.y, 0);
        var before = kraken.transform.rotation;
        Do("wait 1");
        Assert.InRange(Quaternion.Angle(before, kraken.transform.rotation), 1f, 20f);
    }

    [Fact]
    public void Eye_lasers_burst_for_eight_seconds_and_hurt_on_entry()
    {
        var kraken = Quiet();
        // Starting RunWaves directly bypasses the disabled coordinator.
        kraken.StartCoroutine(kraken.Eyeballs.RunWaves());
        Do("wait 0.6");
        // After 0.6 s the boat has taken two laser hits of 15 each, so health is 100 - 30 = 70.
        Assert.Equal(100 - 2 * 15, Health);
        var overlay = Get<Graphic>("ScreenOverlay");
        // Damage shows as a red overlay, with the red channel full and green zero.
        Assert.True(overlay.enabled && overlay.color.r == 1 && overlay.color.g == 0);
        Assert.True(kraken.Eyeballs.eyelasers.All(e => e.GetComponent<LineRenderer>().enabled));
        // By 8.1 s every laser's LineRenderer is off again.
        Do("wait 7.5");
        Assert.False(kraken.Eyeballs.eyelasers.Any(e => e.GetComponent<LineRenderer>().enabled));
    }

    [Fact]
    public void Missiles_climb_then_dive_on_the_boat_with_a_reticle()
    {
        var kraken = Quiet();
        // The launcher height is read before firing, so the climb can be measured against it.
        float launcher = kraken.Missiles.missileLaunchers[0].transform.position.y;
        kraken.StartCoroutine(kraken.Missiles.StageredFire());
        Do("wait 2");
        Assert.True(One<MissileController>().transform.position.y > launcher + 5);
        bool reticle = false;
        // The loop polls every 0.2 s, up to 50 times (10 s), until no missile remains, and records
        // whether a reticle appeared at any poll.
        for (int i = 0; i < 50 && Object.FindObjectsOfType<MissileController>().Any(); i++)
        {
            Do("wait 0.2");
            reticle |= GameObject.Find("Reticle(Clone)") != null;
        }
        Assert.True(reticle);
        Assert.Empty(Object.FindObjectsOfType<MissileController>());
        // Three missile hits of 8 each leave 100 - 24 = 76.
        Assert.Equal(100 - 3 * 8, Health);
    }

    [Fact]
    public void Tentacles_slam_return_after_six_seconds_and_hurt_on_touch()
    {
        var kraken = Quiet();
        var tentacles = kraken.Tentacles.tentacles;
        int slammed = 0;
        // Each of four rounds drops the tentacles and counts how many are Slammed 0.1 s later.
        // After six seconds every tentacle must be back in Waiting before the next round.
        for (int round = 0; round < 4; round++)
        {
            kraken.StartCoroutine(kraken.Tentacles.DropTenatcles());
            Do("wait 0.1");
            slammed += tentacles.Count(t => t.State == TentacleController.States.Slammed);
            Do("wait 6");
            Assert.All(tentacles, t => Assert.Equal(TentacleController.States.Waiting, t.State));
        }
        // Across the four rounds, between 2 and 10 slams in total are accepted.
        Assert.InRange(slammed, 2, 10);
        Boat.position = new Vector3(tentacles[0].transform.position.x, Boat.position.y, tentacles[0].transform.position.z);
        Do("wait 0.1");
        // Touching a slammed tentacle costs 6, leaving 94.
        Assert.Equal(94, Health);
    }

    [Fact]
    public void Fire_breath_raises_the_kraken_and_each_flame_costs_one()
    {
        var kraken = Quiet();
        kraken.StartCoroutine(kraken.FireBreath.RunWaves());
        Do("wait 1");
        // The Animator's Raised flag is on one second in and off by 3.5 s.
        Assert.True(kraken.Animator.GetBool("Raised"));
        Do("wait 2.5");
        Assert.False(kraken.Animator.GetBool("Raised"));
        // Health ending between 84 and 86 means 14 to 16 flames reached the boat at one point
        // each.
        Assert.InRange(Health, 84, 86);
    }

    [Fact]
    public void Lure_opens_the_front_armour_to_cannonballs()
    {
        var kraken = Quiet();
        var armours = kraken.GetComponent<ArmourLogic>().armours;
        var front = armours[0];
        Do("aim Armour1", "wait 1");
        // Holding the fire button through the lure fires repeatedly while the front armour opens.
        kraken.StartCoroutine(kraken.vulnerable.Lure());
        Assert.Contains("sound: Squeal", Do("hold Mouse0 3.5"));
        // Unity's overloaded equality reports a destroyed object as null, so this checks that the
        // front armour was destroyed.
        Assert.True(front == null);
        // After the front layer goes, the list holds two layers, and the new front one is active
        // with one hit and two counters.
        Assert.Equal(2, armours.Count);
        Assert.True(armours[0].isActive);
        Assert.Equal(1, armours[0].HitCount);
        Assert.Equal(2, armours[0].counters.Count);
        Do("wait 2");
        // Two seconds later the new front layer has closed again.
        Assert.False(armours[0].isActive);
    }

    [Fact]
    public void Killshot_after_the_armour_wins_the_game()
    {
        StartGame();
        var logic = One<ArmourLogic>();
        logic.setArmourState(true);
        // Filling every layer to MaxHitCount opens the path to the killshot without shooting each
        // armour.
        foreach (var layer in logic.armours) layer.HitCount = layer.MaxHitCount;
        Do("aim Killshot", "wait 1", "press Mouse0", "wait 1");
        var kraken = One<KrakenCoordinator>();
        // The win stops the coordinator and all three attack modules, and sinks the kraken below y
        // = -30.
        Assert.False(kraken.enabled || kraken.Eyeballs.Enable || kraken.Missiles.Enable || kraken.Tentacles.Enable);
        Assert.True(kraken.transform.position.y < -30);
        Do("wait 2");
        Assert.Equal("GameWon", Engine.SceneName);
    }

    [Fact]
    public void No_health_fades_to_black_and_loses()
    {
        StartGame();
        Do("wait 0.1");
        // Health is set to zero directly, after a short wait that lets the scene finish starting.
        PlayerGloableConstraints.Health = 0;
        Do("wait 0.5");
        var overlay = Get<Graphic>("ScreenOverlay").color;
        // The loss fades the overlay toward black: red is zero and alpha is already past 0.3 after
        // half a second.
        Assert.True(overlay.r == 0 && overlay.a > 0.3f);
        Do("wait 1");
        Assert.Equal("GameLost", Engine.SceneName);
    }

    [Fact]
    public void Hud_counts_and_bounces_and_keys_set_the_time_scale()
    {
        StartGame();
        Do("wait 1");
        var ui = One<UIGame>();
        // At start the HUD reads full health and 10 rounds.
        Assert.Equal(("100%", "10"), (ui.HPText.text, ui.AmmoText.text));
        PlayerGloableConstraints.Health = 50;
        Do("wait 0.1");
        // A tenth of a second after health drops to 50, the number is still counting down, so it
        // lies strictly between 50 and 100.
        Assert.InRange(int.Parse(ui.HPText.text.TrimEnd('%')), 51, 99);
        float bounce = 0;
        // The loop samples the HP label's vertical offset every 0.02 s for one second and keeps
        // the largest shift, which shows the bounce.
        for (int i = 0; i < 50; i++, Do("wait 0.02"))
            bounce = Mathf.Max(bounce, Mathf.Abs(ui.HPText.rectTransform.offsetMin.y));
        Assert.True(bounce > 1);
        Do("wait 1");
        // Once settled, the label shows the exact value and its offset is back at zero.
        Assert.Equal("50%", ui.HPText.text);
        Assert.Equal(0, ui.HPText.rectTransform.offsetMin.y, 1);
        // F sets ten times speed, LeftShift restores normal speed, LeftShift+F sets 0.01, and P
        // toggles a pause.
        Do("hold F 0.2");
        Assert.Equal(10, Time.timeScale);
        Do("hold LeftShift 0.1");
        Assert.Equal(1, Time.timeScale);
        Do("hold LeftShift+F 0.1");
        Assert.Equal(0.01f, Time.timeScale);
        Do("wait 0.1", "press P");
        Assert.Equal(0, Time.timeScale);
        Do("wait 0.1", "press P");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Escape_returns_to_the_menu()
    {
        StartGame();
        Do("press Escape");
        Assert.Equal("Menu", Engine.SceneName);
    }

    [Fact]
    public void Camera_follows_the_boat_above_the_water_and_shakes_on_damage()
    {
        StartGame();
        Do("wait 2");
        var camera = Camera.main.transform;
        Assert.InRange(Vector3.Distance(camera.position, Boat.position), 5f, 30f);
        // The camera stays at least 0.149 above the water height taken without its second option.
        Assert.True(camera.position.y >= Whirlpool.GetHeightAt(camera.position, false) + 0.149f);
        // A dot product above 0.8 keeps the kraken within about 37 degrees of the camera's view
        // direction.
        Assert.True(Vector3.Dot(camera.forward, (One<KrakenCoordinator>().transform.position - camera.position).normalized) > 0.8f);
        var before = camera.position;
        Do("wait 0.02");
        // The camera's movement over one calm frame is the baseline for the shake.
        float calm = Vector3.Distance(before, camera.position);
        // After damage, one frame's movement must exceed the baseline by 0.3.
        Game.Instance.NotifyDamage(10);
        before = camera.position;
        Do("wait 0.02");
        Assert.True(Vector3.Distance(before, camera.position) > calm + 0.3f);
    }

    [Fact]
    public void Overlay_fades_in_holds_fades_out_and_switches_off()
    {
        StartGame();
        Do("wait 0.1");
        var overlay = Game.Instance.ScreenOverlay;
        var image = overlay.GetComponent<Graphic>();
        overlay.AddInstance(new Color(0, 0, 1), 1);
        // The samples fall about halfway through the fade-in, during the hold at full alpha, and
        // about halfway through the fade-out, after which the overlay object is deactivated.
        Do("wait 0.24");
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Do("wait 0.5");
        Assert.Equal(1, image.color.a, 3);
        Do("wait 1");
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Do("wait 0.5");
        Assert.False(overlay.gameObject.activeSelf);
    }

    [Fact]
    public void Health_sets_the_gauge_the_bubbles_and_the_fire()
    {
        StartGame();
        Do("wait 0.1");
        var fire = One<boatonfire>().fire;
        // At full health the boat's fire emits nothing.
        Assert.False(fire.emission.enabled);
        PlayerGloableConstraints.Health = 40;
        Do("wait 0.02");
        // The gauge fill is health over 100, so 40 gives 0.4.
        Assert.Equal(0.4f, Get<MeshRenderer>("waterTention").material.GetFloat("_Fill"), 3);
        Assert.Equal(1.9f, Get<ParticleSystem>("HealthBubbles").startLifetime, 3);
        Assert.True(fire.emission.enabled);
    }

    [Fact]
    public void Water_is_a_bowl_and_the_wakes_build_their_meshes()
    {
        StartGame();
        // The water surface is a bowl: -30 at the centre and about 0 at radius 100.
        Assert.Equal(-30, Whirlpool.GetHeightAt(Vector3.zero), 3);
        Assert.Equal(0, Whirlpool.GetHeightAt(new Vector3(100, 0, 0), false), 1);
        Do("hold W 2");
        var wake = One<BoatWake>();
        // The wake mesh has two vertices per recorded point, and after two seconds of sailing its
        // oldest point trails the boat by over 10 units.
        Assert.Equal(wake.points.Length * 2, wake.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        Assert.True(Vector3.Distance(wake.points.Last().Position, Boat.position) > 10);
        // The ring mesh has 16 vertices and the sea edge mesh 32.
        Assert.Equal(16, One<WakeRing>().GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        Do("call SeaEdge UpdateMesh");
        var edge = Get<MeshFilter>("SeaEdge").sharedMesh;
        var (v, tri) = (edge.vertices, edge.triangles);
        Assert.Equal(32, v.Length);
        // A cross product longer than 0.1 means the first sea-edge triangle has an area above 0.05
        // and is not degenerate.
        Assert.True(Vector3.Cross(v[tri[1]] - v[tri[0]], v[tri[2]] - v[tri[0]]).magnitude > 0.1f);
    }
}
