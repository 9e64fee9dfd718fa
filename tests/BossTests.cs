/*
 * Runs each stage's boss through a fight by stepping frames, then checks its movement, firing and
 * the scene that follows its death. Boss loads a stage, steps two frames, sets lives to 9 and
 * returns the one object of the boss type. Statue also scrolls the first boss onto the screen.
 * FramesUntil polls a condition once a frame, so scene-change timings are asserted as ranges of
 * frame counts. Each test kills its boss by setting hp to 0 on a GeneralEnemy and then waits for
 * the next scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests : GameTest
{
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Tests the condition before each step, so it returns 0 when the condition already holds and
    /// returns limit when it never does. Callers compare the result with limit to tell success from
    /// a timeout.
    /// </summary>
    static int FramesUntil(System.Func<bool> done, int limit)
    {
        int frames = 0;
        while (!done() && frames < limit) { Frames(1); frames++; }
        return frames;
    }

    /// <summary>Enters a scene with lives to spare and gives its boss.</summary>
    static T Boss<T>(string scene) where T : Object
    {
        Load(scene);
        Frames(2);
        GameManager.instance.Life = 9;
        // Single throws unless exactly one object of type T exists, so every boss test also
        // requires one boss in its scene.
        return Object.FindObjectsOfType<T>().Single();
    }

    /// <summary>The statue, scrolled to x on the screen and woken.</summary>
    static Moai_Boss Statue(float x)
    {
        var moai = Boss<Moai_Boss>("Stage1");
        // Places the stage so that its local x 84 sits at world x; for example, x 5 puts the stage
        // at world -79.
        ScrollTo(84, x);
        Frames(2);
        return moai;
    }

    [Fact]
    public void TheStatueWalksKicksAndItsCoresDeathLeadsToStage2()
    {
        var moai = Statue(5);
        Assert.True(moai.enabled);
        var kicks = new List<int>();
        // Kick is sampled after every one of the 60 frames, so each asserted value only has to
        // appear on some frame, not on a fixed one.
        for (int i = 0; i < 60; i++) { Frames(1); kicks.Add(moai.Kick); }
        Assert.Equal("Boss1", GameObject.Find("BGM").GetComponent<AudioSource>().clip.name);
        Assert.Equal(-1, moai.State);
        Assert.Contains(1, kicks);
        Assert.Contains(810, kicks);

        // The statue is killed through the GeneralEnemy on its EmitPoint; two frames later its
        // Animator's Death flag must be set.
        moai.EmitPoint.GetComponent<GeneralEnemy>().hp = 0;
        Frames(2);
        Assert.True(moai.GetComponent<Animator>().GetBool("Death"));
        // Stage2 must load 50 to 60 frames after polling starts; 100 is only the timeout.
        Assert.InRange(FramesUntil(() => Scene == "Stage2", 100), 50, 60);
    }

    [Fact]
    public void TheStatueSpraysABulletAFrameWhileEmittingAndLiftsOncePerJump()
    {
        var moai = Statue(0);
        Ship.transform.position = moai.transform.position + new Vector3(5, 3, 0);
        Assert.True(FramesUntil(() => moai.Emit == 1, 10) < 10);
        int before = GameObject.FindGameObjectsWithTag("EnemyBullet").Length;
        Frames(10);
        // Ten frames at one bullet a frame gives 10; the range allows one more.
        Assert.InRange(GameObject.FindGameObjectsWithTag("EnemyBullet").Length - before, 10, 11);

        Assert.True(FramesUntil(() => moai.Emit == 0, 100) < 100);
        var heights = new List<float>();
        for (int i = 0; i < 50; i++)
        {
            // The ship is moved again every frame because the statue itself moves.
            Ship.transform.position = moai.transform.position + new Vector3(0.5f, 3, 0);
            Frames(1);
            heights.Add(moai.transform.position.y);
        }
        Assert.True(moai.B);
        // Zip pairs each height with the next one, giving the rise for each frame. Exactly one
        // rise over 0.4 is allowed in these 50 frames.
        Assert.Single(heights.Zip(heights.Skip(1), (a, b) => b - a), rise => rise > 0.4f);
    }

    [Fact]
    public void TheWormsPartsFollowItsTrailAndItsDeathLeadsToStage3()
    {
        var worm = Boss<ParaControl>("Stage2");
        var heads = new List<Vector3>();
        for (int i = 0; i < 120; i++) { Frames(1); heads.Add(worm.Head.position); }
        // A sample each 0.03 s is one each second frame: 13 samples a place are 26 frames apart.
        for (int part = 0; part < 2; part++)
            Assert.Contains(Enumerable.Range(26 * (part + 1) - 1, 4), back => (worm.Parts[part].position - heads[heads.Count - 1 - back]).magnitude < 0.01f);
        // Requires the first part to stand more than 0.5 from the head, so the trail check above
        // cannot pass with the parts stacked on the head.
        Assert.True((worm.Parts[0].position - worm.Head.position).magnitude > 0.5f);

        // Single requires the head to carry exactly one GeneralEnemy among its children.
        worm.Head.GetComponentsInChildren<GeneralEnemy>().Single().hp = 0;
        Frames(2);
        Assert.True(worm.Destroyed);
        Frames(155);
        // == null uses Unity's overloaded equality, which is true for destroyed objects.
        // Assert.Null checks the plain reference and would fail here.
        Assert.All(worm.Parts, part => Assert.True(part == null));
        Assert.True(worm.VisualHead == null);
        Assert.Equal(1f, worm.flush.GetComponent<SpriteRenderer>().color.a, 1);
        Assert.InRange(FramesUntil(() => Scene == "Stage3", 300), 240, 255);
    }

    [Fact]
    public void TheTentacleShipFightsOnlyOnceInPlaceAndItsDeathLeadsToStage4()
    {
        var ship = Boss<NoticeControl>("Stage3");
        var core = ship.Core[0];
        Assert.False(core.enabled);
        // The core starts disabled and must turn on within 400 frames. By then the ship stands
        // right of x 2.5 and its root body is not kinematic.
        Assert.True(FramesUntil(() => core.enabled, 400) < 400);
        Assert.True(ship.transform.position.x > 2.5f);
        Assert.False(ship.RootRigidBody2D.isKinematic);
        Frames(30);
        Assert.Contains(GameObject.FindGameObjectsWithTag("EnemyBullet"), b => b.name.StartsWith("EnemyLaser"));

        ((GeneralEnemy)core).hp = 0;
        Frames(2);
        // Two frames after the core's death, every part is detached from its parent. The parts,
        // and those in parts2, are gone 160 frames later.
        Assert.All(ship.parts, part => Assert.Null(part.parent));
        Frames(160);
        Assert.All(ship.parts.Concat(ship.parts2), part => Assert.True(part == null));
        Assert.InRange(FramesUntil(() => Scene == "Stage4", 300), 235, 250);
    }

    [Fact]
    public void TheArmBossBendsWithinItsLimitsAndItsDeathBlowsUpItsArmsAndLeadsToTheTitle()
    {
        var tomy = Boss<Tomy>("Stage4");
        for (int i = 0; i < 100; i++)
        {
            Frames(1);
            foreach (var arm in tomy.Arm)
            {
                // DeltaAngle gives the shortest signed difference across the wrap at 360. Each arm
                // must stay within 70 degrees of 150 for the first arm and 210 for the second, and
                // its first segment within 0.81 rad, about 46.4 degrees, of zero.
                Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(arm.transform.eulerAngles.z, arm == tomy.Arm[0] ? 150 : 210)), 0, 70);
                Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0, arm.ArmComponents[0].localRotation.eulerAngles.z)), 0, 0.81f * Mathf.Rad2Deg);
            }
        }
        // At hp 20 the visual must be scaled to 1.05 on the next frame.
        tomy.GeneralEnemy.hp = 20;
        Frames(1);
        Assert.Equal(1.05f, tomy.TomyVisual.localScale.x, 2);

        var lower = tomy.Arm[1];
        // Destroying the lower arm's core removes that whole arm within two frames.
        Object.Destroy(lower.Core.gameObject);
        Frames(2);
        Assert.True(lower == null);
        // The segments are captured before the kill because they are destroyed along with the
        // boss. The Title scene is active on that same frame.
        var segments = tomy.Arm[0].ArmComponents;
        tomy.GeneralEnemy.hp = 0;
        Frames(1);
        Assert.All(segments, segment => Assert.True(segment == null));
        Assert.Equal("Title", Scene);
    }
}
