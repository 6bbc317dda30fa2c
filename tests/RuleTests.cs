/*
 * Checks the rules beneath the feature tests: cannon cooldown and empty ammo, armour and killshot
 * order, attack sequencing, the win outranking a loss, the boat's radius limits, and collisions
 * and events between cannonballs, missiles, lasers and tentacles. Like JobTests, it drives the
 * game only through Play's helpers and the shared static state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void Cannon_waits_its_cooldown_and_stops_when_empty()
    {
        StartGame();
        // The first shot fires during a 0.9 s hold but the second comes only after 0.2 s more, so
        // the gap between shots is over 0.9 s and at most about 1.1 s.
        Do("wait 1.1", "hold Mouse0 0.9");
        Assert.Equal(9, PlayerGloableConstraints.Ammo);
        Do("hold Mouse0 0.2");
        Assert.Equal(8, PlayerGloableConstraints.Ammo);
        PlayerGloableConstraints.Ammo = 0;
        // With no ammo, holding fire prints no shot and the count does not go below zero.
        Assert.DoesNotContain("CannonShot", Do("hold Mouse0 2"));
        Assert.Equal(0, PlayerGloableConstraints.Ammo);
    }

    [Fact]
    public void Inactive_armour_eats_the_ball_and_the_killshot_waits_for_the_last_layer()
    {
        var logic = Quiet().GetComponent<ArmourLogic>();
        Do("aim Armour1", "wait 1");
        // Armour that has not been opened absorbs the ball: there is a hit sound, no splash, and
        // no counted hit.
        var printed = Do("press Mouse0", "wait 1.5");
        Assert.Contains("sound: KrakenHit", printed);
        Assert.DoesNotContain("sound: WaterSplash", printed);
        Assert.Equal(0, logic.armours[0].HitCount);
        logic.setArmourState(true);
        // The loop runs over a copy, so it is unaffected if the list changes while layers are
        // filled. The killshot stays disabled until the last layer is full, then becomes an
        // enabled trigger.
        foreach (var layer in logic.armours.ToArray())
        {
            Assert.False(logic.killshot.enabled);
            layer.HitCount = layer.MaxHitCount;
            Do("wait 0.02");
        }
        Assert.True(logic.killshot.enabled && logic.killshot.isTrigger);
    }

    [Fact]
    public void An_attack_never_follows_itself()
    {
        StartGame();
        var kraken = One<KrakenCoordinator>();
        var attacks = new List<int>();
        object running = null;
        Time.timeScale = 10;
        for (int i = 0; i < 600; i++)
        {
            // Health is refilled every step so that a loss cannot end the run. A new coroutine
            // object marks a new attack, and its lastAttack value is recorded.
            PlayerGloableConstraints.Health = 100;
            Do("wait 0.02");
            var current = Field(kraken, "coroutine");
            if (current != null && current != running) attacks.Add((int)Field(kraken, "lastAttack"));
            running = current;
        }
        Assert.True(attacks.Count > 15);
        // Zip pairs each attack with the next, and no pair may repeat.
        Assert.DoesNotContain(attacks.Zip(attacks.Skip(1)), pair => pair.First == pair.Second);
    }

    [Fact]
    public void A_win_cannot_turn_into_a_loss()
    {
        StartGame();
        Do("call Kraken Execute");
        PlayerGloableConstraints.Health = 0;
        // Health reaching zero after the execution still ends in GameWon.
        Do("wait 4");
        Assert.Equal("GameWon", Engine.SceneName);
    }

    [Fact]
    public void The_boat_is_held_between_min_and_max_radius()
    {
        StartGame();
        var boat = One<PlayerMovement>();
        // Driving while facing -z ends within the band at MaxRadius, and facing +z ends within the
        // band at MinRadius.
        Boat.rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
        Do("hold W 5");
        Assert.InRange(Radius(Boat.position), boat.MaxRadius - 1, boat.MaxRadius + 3);
        Boat.rotation = Quaternion.LookRotation(Vector3.forward);
        Do("hold W 8");
        Assert.InRange(Radius(Boat.position), boat.MinRadius - 3, boat.MinRadius + 1);
    }

    [Fact]
    public void A_cannonball_shoots_a_missile_down()
    {
        var kraken = Quiet();
        kraken.StartCoroutine(kraken.Missiles.StageredFire());
        Do("wait 0.5");
        var missile = One<MissileController>();
        var ball = Cannonball(missile.transform.position);
        Do("wait 0.1");
        // A ball placed on a missile destroys both within 0.1 s, so Unity's equality reports both
        // as null.
        Assert.True(missile == null && ball == null);
    }

    [Fact]
    public void Lasers_stop_when_the_attacks_are_stopped_mid_burst()
    {
        var kraken = Quiet();
        kraken.StartCoroutine(kraken.Eyeballs.RunWaves());
        Do("wait 1");
        // Stopping mid-burst must switch off every laser line and the laser audio.
        kraken.StopAllAttacks();
        Do("wait 7.5");
        Assert.False(kraken.Eyeballs.eyelasers.Any(e => e.GetComponent<LineRenderer>().enabled));
        Assert.False(kraken.Eyeballs.LaserAudio.isPlaying);
    }

    [Fact]
    public void A_tentacle_stops_cannonballs_and_its_events_shake_sound_and_splash()
    {
        Quiet();
        Do("wait 1.5");
        var tentacle = Get<TentacleController>("Tentacle1");
        var ring = tentacle.Wake.transform.position;
        // The tentacle's wake ring sits at the water height, rounded to whole units.
        Assert.Equal(Whirlpool.GetHeightAt(ring), ring.y, 0);
        var ball = Cannonball(tentacle.transform.position);
        Do("wait 0.1");
        Assert.True(ball == null);
        // The slam and splash events, called as commands, play the splash sound and start
        // particles placed between bones 1 and 2, with 3 units of slack below.
        var printed = Do("call Tentacle1 NotifySlam 1", "call Tentacle1 NotifySplashBegin", "wait 0.5");
        Assert.Contains("sound: TentacleSplash", printed);
        Assert.True(tentacle.SplashParticles.isPlaying);
        Assert.InRange(tentacle.SplashParticles.transform.position.y, tentacle.Bones[1].position.y - 3, tentacle.Bones[2].position.y);
    }
}
