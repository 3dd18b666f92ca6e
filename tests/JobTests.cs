/*
 * Drives the example game with the same text commands a player types and checks its state through
 * Game's static fields and the engine's statics. xUnit builds a new JobTests for each test, so
 * every test starts with Engine.Start and a "play" click, which loads the level at the end of that
 * frame. After play the frame rate is 60, so 60 frames are one second of game time and 30 frames
 * half a second. Offsets are measured from the player standing at x 0, y -2.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A test a job of ../shared/jobs.md on the example's scenes, then the rules the jobs rest on.
public class JobTests
{
    public JobTests()
    {
        Game.Start();
        Run("play");
    }

    /// <summary>
    /// Command's result is dropped, so a quit during a run goes unnoticed here.
    /// </summary>
    static void Run(params string[] commands) => Array.ForEach(commands, c => Game.Command(c));
    static Vector3 Pos => Game.player.transform.position;
    static Rigidbody2D Body => Game.player.GetComponent<Rigidbody2D>();
    static bool Trail => Game.player.GetComponent<TrailRenderer>().enabled;
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    // An enemy of the level's prefabs beside the player, as Spawn puts one.
    static T Place<T>(float dx, float dy = 0) where T : Enemy => UnityEngine.Object.Instantiate(
        Game.enemies.First(e => e.GetComponent<T>() != null), Pos + new Vector3(dx, dy, 0), Quaternion.identity).GetComponent<T>();

    /// <summary>
    /// vSync 0 and 60 frames a second differ from what Engine.Start sets, so they come from the
    /// level's scripts.
    /// </summary>
    [Fact]
    public void PlayLoadsTheLevelWithItsSettings() =>
        Assert.Equal((1, 0, 60, CursorLockMode.Locked, false), (SceneManager.GetActiveScene().buildIndex, QualitySettings.vSyncCount, Application.targetFrameRate, Cursor.lockState, Cursor.visible));

    [Fact]
    public void QuitFromTheMainMenuEndsTheProgram()
    {
        // The constructor has already left the main menu, so the test restarts into it for "quit"
        // to reach the menu's QuitGame.
        Game.Start();
        Assert.False(Game.Command("quit"));
    }

    [Fact]
    public void EscapePausesEverythingUntilResume()
    {
        Run("escape");
        var screen = Game.Show();
        // With timeScale 0 each frame's delta is 0, so 30 frames move nothing and even the clock
        // in Show stays the same.
        Run("right 30");
        Assert.Equal(screen, Game.Show());
        Assert.Matches("timeScale 0 cursor None visible True.* pause menu True", screen);
        Run("resume");
        Assert.Matches("timeScale 1 cursor Locked visible False.* pause menu False", Game.Show());
    }

    [Fact]
    public void MainMenuFromPauseThenPlayRunsTheLevel()
    {
        Run("escape", "menu", "play", "right 30");
        Assert.True(Pos.x > 1.5f);
    }

    [Fact]
    public void WalkFacesTheWayAtFourUnitsASecond()
    {
        // 30 frames are half a second. At 4 units a second the player goes from x 0 to about 2.
        Run("right 30");
        Assert.Equal((true, true), (Pos.x is > 1.8f and < 2.1f, Game.player.anim.GetBool("Moving")));
        // Two frames with nothing held let Moving clear, while the facing stays left.
        Run("left 30", "none 2");
        Assert.Equal((true, false), (Game.player.transform.right.x < 0, Game.player.anim.GetBool("Moving")));
    }

    [Fact]
    public void JumpOnAnyFrameButNotInTheAir()
    {
        Run("up");
        Assert.Equal(12, Body.velocity.y);
        for (int i = 0; i < 6; i++)
        {
            // Frames of 1/60 s meet the 0.02 s fixed step only every 6 frames (0.1 s, 5 fixed
            // steps). Waits of 160 to 165 frames let the player land and put each press at a
            // different one of those six phases. Every press must still lift the player above y
            // -1.
            Run("none " + (160 + i), "up", "none 10");
            Assert.True(Pos.y > -1);
        }
        // This press comes right after the last 10 frames, while the player is still in the air,
        // so no new jump of 12 is given.
        Run("up");
        Assert.True(Body.velocity.y < 12);
    }

    [Fact]
    public void ShotsEachPointThreeSecondsUntilSerumRunsOutAndNoDashWithoutDirection()
    {
        Run("left", "space 60");
        // Shots 0.3 s apart fit 4 into one second of holding space, taking serum from 10 down to
        // 6.
        Assert.Equal((4, 6), (Tagged("bullet").Length, Game.gun.serum));
        Run("space 200");
        // Once serum reaches 0, space with no arrow held gives no dash: the trail stays off and
        // the x speed stays 0.
        Assert.Equal((10, 0, false, 0f), (Tagged("bullet").Length, Game.gun.serum, Trail, Body.velocity.x));
    }

    [Fact]
    public void DashAtZeroSerumThrowsThePlayerAndRefills()
    {
        Run("none");
        Game.gun.serum = 0;
        // At zero serum, space with right held dashes on that one frame: x speed 12, serum
        // refilled to 10, trail on. After 260 more frames the trail is off and the player has
        // stopped.
        Run("right+space");
        Assert.Equal((12f, 0f, 10, true), (Body.velocity.x, Body.velocity.y, Game.gun.serum, Trail));
        Run("none 260");
        Assert.Equal((false, 0f), (Trail, Body.velocity.x));
    }

    [Fact]
    public void BulletFliesTheWayThePlayerFacesAndTakesOneHealth()
    {
        Run("left");
        var kiwi = Place<Kiwi>(-4);
        Run("space", "none 6");
        // The player faces left, so the bullet is left of the player, matched to two decimal
        // places.
        Assert.Equal(Pos.x - 1.5f, Tagged("bullet").Single().transform.position.x, 2);
        Run("none 30");
        // Kiwi health goes from 3 to 2, and the bullet is gone after the hit.
        Assert.Equal((2, 0), (kiwi.Health, Tagged("bullet").Length));
    }

    [Fact]
    public void EnemyAtZeroHealthLeavesItsFruitWhereItStood()
    {
        Run("left");
        var pineapple = Place<Pineapple>(-2).gameObject;
        var last = Vector3.zero;
        // Fires one frame at a time, up to 300 frames, while the pineapple is still found live,
        // keeping its last seen position. Three hits use up its 3 health and take serum from 10
        // down to 7.
        for (int i = 0; i < 300 && Tagged("Enemy").Contains(pineapple); i++, Run("space")) last = pineapple.transform.position;
        Assert.Equal((false, 7), (Tagged("Enemy").Contains(pineapple), Game.gun.serum));
        Assert.Contains(Tagged("fruit"), f => Vector3.Distance(f.transform.position, last) < 0.1f);
    }

    [Fact]
    public void GroundEnemiesChaseAlongXWithTheirOwnStats()
    {
        // All four start 6 units right of the player, at y -2.
        var chasers = new Enemy[] { Place<Kiwi>(6), Place<Orange>(6), Place<Pineapple>(6), Place<Tomato>(6) };
        Run("none 30");
        // The tuples are health, speed and damage per type. After half a second each has moved
        // left toward the player and kept y -2, since its gravity scale is 0.
        Assert.Equal(new[] { (3, 1f, 2), (10, 0.15f, 3), (3, 0.25f, 2), (10, 0.7f, 3) }, chasers.Select(e => (e.Health, e.Speed, e.Damage)));
        Assert.All(chasers, e => Assert.Equal((true, -2f), (e.transform.position.x < 5.9f, e.transform.position.y)));
    }

    [Fact]
    public void ChaseEndsThreeSecondsAfterThePlayerIsOverThreeUnitsAway()
    {
        var orange = Place<Orange>(9).transform;
        // The player walks left 150 frames, 2.5 s at 4 units a second, and ends far from the
        // orange. The orange still closes in over the next 6 frames but has stopped by the end of
        // the next 50, so the last 30 leave it where it is.
        var x = new[] { 150, 6, 50, 30 }.Select(frames => { Run("left " + frames); return orange.position.x; }).ToArray();
        Assert.Equal((true, true), (x[1] < x[0], x[3] == x[2]));
    }

    [Fact]
    public void RqpaFliesToThePlayer()
    {
        var rqpa = Place<Rqpa>(12, 4).transform;
        Run("none 20");
        // Starts at x 12, y 2 and must drop in both x and y within a third of a second.
        Assert.True(rqpa.position.x < 11.5f && rqpa.position.y < 1.5f);
    }

    [Fact]
    public void EnemyInsideThePlayerHurtsAtMostEachTwoSeconds()
    {
        var log = new System.IO.StringWriter();
        Console.SetOut(log);
        Place<Kiwi>(0);
        // Select is lazy, so the frames run only as ToArray walks it, in order, reading hp after
        // 110, 130, 230 and 260 frames in all.
        var hp = new[] { 110, 20, 100, 30 }.Select(frames => { Run("none " + frames); return Player.hp; });
        // hp drops by 2 between 110 and 130 frames and again between 230 and 260, with no drop in
        // the 100 frames between.
        Assert.Equal(new[] { 10, 8, 8, 6 }, hp.ToArray());
        Assert.Contains("10 - 2", log.ToString());
    }

    [Fact]
    public void DeathReloadsTheLevelWithFullHp()
    {
        Run("none");
        var dead = Game.player;
        Player.hp = 0;
        // Two frames give the death time to reload the level, which Engine does at the end of a
        // frame. The rebuilt level has a new Player, and hp is back at 10.
        Run("none", "none");
        Assert.Equal((false, 10), (dead == Game.player, Player.hp));
    }

    [Fact]
    public void SpawnerSendsARandomEnemyAtOneSecondThenEachTwelve()
    {
        // 55 frames are under a second and 65 are over it. The next spawn falls at 13 s, frame
        // 780, which lies between 775 and 785.
        Run("none 55");
        Assert.Empty(Tagged("Enemy"));
        Run("none 10");
        var enemy = Tagged("Enemy").Single();
        Assert.Contains(Game.enemies, e => e.name == enemy.name);
        Assert.Contains(Game.spawners, s => s.position == enemy.transform.position);
        Run("none 710");
        Assert.Single(Tagged("Enemy"));
        Run("none 10");
        Assert.Equal(2, Tagged("Enemy").Length);
    }

    [Fact]
    public void TouchedFruitDropsOnce()
    {
        Run("right 40", "none 2");
        var fruit = Game.fruit.transform;
        // 40 frames at 4 units a second take the player to about x 2.7, touching the fruit at x 3.
        // The fruit gains gravity, jumps to its drop point x 10, y 1, and falls a little over the
        // next frames.
        Assert.Equal((1f, 10f, true), (fruit.GetComponent<Rigidbody2D>().gravityScale, fruit.position.x, fruit.position.y is > 0.5f and < 1));
        fruit.position = Pos;
        Run("none 2");
        // Put back on the player, the fruit is not sent to x 10 again.
        Assert.True(fruit.position.x < 5);
    }

    [Fact]
    public void BlenderTurnsAFruitIntoASplash()
    {
        // The dropped fruit falls onto the blender at x 10, which removes it and leaves a splash
        // there.
        Run("right 45", "none 60");
        var splash = Tagged("splash").Single().transform.position;
        Assert.Equal((false, 10f, true), (Tagged("fruit").Contains(Game.fruit), splash.x, splash.y is > -1.5f and < 0));
    }

    [Fact]
    public void CameraEasesAfterThePlayerWithinTheLevel()
    {
        Run("right 60");
        var c = Game.cam.transform.position;
        Assert.Equal((true, 0f, -10f), (c.x > 0.01f && c.x < Pos.x - 0.01f, c.y, c.z));
        Run("left 180");
        // Three seconds of walking left take the player back past the start, yet the camera stays
        // within half a unit left of 0.
        Assert.InRange(Game.cam.transform.position.x, -0.51f, 0);
    }

    [Fact]
    public void PlatformCirclesItsCentreTwoRadiansASecond()
    {
        Run("none 47");
        var (p, t) = (Game.platform.position, Time.time);
        // The centre is x 8.84, y -0.65 and the radius 2. At t 0 the formula gives x 6.84, y
        // -0.65, the platform's start.
        Assert.Equal((8.84f - 2 * MathF.Cos(2 * t), -0.65f - 2 * MathF.Sin(2 * t)), (p.x, p.y));
    }
}
