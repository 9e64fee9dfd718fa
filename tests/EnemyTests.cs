/*
 * Checks the ordinary enemies of Stage1: damage and drops, aimed shots and how they scale with
 * rank, waking, spawning, paths, homing, turrets and the barrier. Before each test the constructor
 * loads Stage1, steps one frame and sets lives to 9. Most tests then bring a place on the stage
 * into view with ScrollTo and step frames. FramesUntilShot takes a snapshot of the enemy bullets
 * already present and waits for a new one near the shooter, then reads its LinearMove velocity.
 * Degrees turns that velocity into an angle for the 15-degree checks. The rank is raised by
 * raising Score.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    public EnemyTests() { Load("Stage1"); Frames(1); GameManager.instance.Life = 9; }

    static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// Spawns the ship's own bullet prefab at a point to hit an enemy or the barrier directly.
    /// </summary>
    static GameObject Bullet(Vector3 at) => Object.Instantiate(Ship.bullet, at, Quaternion.identity);

    /// <summary>
    /// Compares positions as Vector2, so differences in z are ignored.
    /// </summary>
    static GameObject[] EnemyBulletsNear(Vector3 at, float distance = 0.5f) =>
        GameObject.FindGameObjectsWithTag("EnemyBullet").Where(b => ((Vector2)b.transform.position - (Vector2)at).magnitude < distance).ToArray();

    /// <summary>Steps until a shot stands at the shooter, at most the limit; returns the frames taken.</summary>
    static int FramesUntilShot(Transform shooter, int limit = 200, float distance = 0.1f) => FramesUntilShot(shooter, out _, limit, distance);

    /// <summary>
    /// Except(before) drops bullets that existed at the start, so a shot already passing the
    /// shooter does not count. The check runs before each step: the result is 0 if a new shot is
    /// already there and limit on a timeout.
    /// </summary>
    static int FramesUntilShot(Transform shooter, out Vector3 shot, int limit = 200, float distance = 0.1f)
    {
        var before = GameObject.FindGameObjectsWithTag("EnemyBullet");
        GameObject[] fired = { };
        int frames = 0;
        while (frames < limit && (fired = EnemyBulletsNear(shooter.position, distance).Except(before).ToArray()).Length == 0) { Frames(1); frames++; }
        // shot holds the velocity only when exactly one new bullet was found; with none or several
        // it is zero.
        shot = fired.Length == 1 ? fired[0].GetComponent<LinearMove>().vel : Vector3.zero;
        return frames;
    }

    /// <summary>
    /// Atan2 gives an angle from -180 to 180 degrees measured from +x; for example, (0, 2) gives
    /// 90.
    /// </summary>
    static float Degrees(Vector3 v) => Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;

    [Fact]
    public void BulletsWearAnEnemyDownAndItsDeathSpawnsWhatItCarries()
    {
        // With hp 3 the first bullet lowers hp to 2 and is destroyed, and the third bullet kills
        // the enemy.
        ScrollTo(22, 4);
        Frames(2);
        var scail = Find("Scail").GetComponent<GeneralEnemy>();
        scail.hp = 3;
        var bullet = Bullet(scail.transform.position);
        Frames(1);
        Assert.Equal(2, scail.hp);
        Assert.True(bullet == null);
        Bullet(scail.transform.position);
        Frames(1);
        Bullet(scail.transform.position);
        Frames(1);
        Assert.True(scail == null);
        // The kill must bring the score, which starts fresh for each run, to exactly 100, and
        // leave a drop, an explosion and a ShotBack.
        Assert.Equal(100, GameManager.instance.Score);
        Assert.NotNull(Find("Drop(Clone)"));
        Assert.NotNull(Find("Explosion(Clone)"));
        Assert.NotNull(Find("ShotBack(Clone)"));
    }

    [Fact]
    public void AimedShotsSnapToFifteenDegreesAndQuickenWithRank()
    {
        var enemy = Find("Enemy(Clone)");
        // With limit 95 the call returns 95 only if no shot appears, so the enemy holds fire for
        // 95 frames. Its next shot then comes 4 to 6 frames later, at speed 2.
        Assert.Equal(95, FramesUntilShot(enemy.transform, 95));
        Assert.InRange(FramesUntilShot(enemy.transform, out var shot), 4, 6);
        Vector3 toShip = Ship.transform.position - enemy.transform.position;
        Assert.Equal(2f, shot.magnitude, 3);
        // The angle rounds to a multiple of 15 and lies within half a step, 7.5 degrees, of the
        // true direction to the ship.
        Assert.Equal(0, Mathf.Round(Degrees(shot)) % 15);
        Assert.InRange(Mathf.DeltaAngle(Degrees(shot), Degrees(toShip)), -7.5f, 7.5f);

        // At score 20000 the next shot comes after 49 to 51 frames, at speed 4, twice the base
        // speed.
        GameManager.instance.Score = 20000;
        Assert.InRange(FramesUntilShot(enemy.transform, out shot), 49, 51);
        Assert.Equal(4f, shot.magnitude, 3);
    }

    [Fact]
    public void MutekiKeepsAnEnemyAliveAndDamageIntervalSpacesHits()
    {
        var enemy = Find("Enemy(Clone)").GetComponent<GeneralEnemy>();
        (enemy.Muteki, enemy.DamageInterval) = (true, 0.5f);
        Frames(30);
        Bullet(enemy.transform.position);
        Frames(1);
        Assert.Equal(0, enemy.hp);
        var passing = Bullet(enemy.transform.position);
        Frames(1);
        Assert.True(enemy != null && passing != null && enemy.hp == 0);
        enemy.Muteki = false;
        Frames(1);
        Assert.True(enemy == null);
    }

    [Fact]
    public void DormantEnemiesWakeNearTheScreenAndSpawnersRelease()
    {
        var rebsaw = Find("Rebsaw");
        // Both components start disabled. Scrolling the enemy to world x 7.2 turns them on and
        // detaches it from the stage.
        Assert.False(rebsaw.GetComponent<Rebsaw>().enabled || rebsaw.GetComponent<GeneralEnemy>().enabled);
        ScrollTo(10, 7.2f);
        Frames(1);
        Assert.True(rebsaw.GetComponent<Rebsaw>().enabled && rebsaw.GetComponent<GeneralEnemy>().enabled);
        Assert.Null(rebsaw.transform.parent);

        Assert.Empty(Object.FindObjectsOfType<Placto>());
        ScrollTo(28, -0.5f);
        Frames(2);
        // PlactoRoot must be gone and its three Placto released, each with no parent.
        Assert.Null(Find("PlactoRoot"));
        Assert.Equal(3, Object.FindObjectsOfType<Placto>().Count(p => p.transform.parent == null));
        ScrollTo(34, 2);
        var hatch = Find("Hatch").GetComponent<SpriteRenderer>();
        // The hatch shows hatch3 after 70 frames; after 110 more there are seven LinearMove2
        // movers, and 30 frames later it shows hatch0.
        Frames(70);
        Assert.Equal("hatch3", hatch.sprite.name);
        Frames(110);
        Assert.Equal(7, Object.FindObjectsOfType<LinearMove2>().Length);
        Frames(30);
        Assert.Equal("hatch0", hatch.sprite.name);
        // Scrolled far left, the hatch is removed, and exactly two Enemy(Clone) movers remain,
        // both between y -3 and 3.
        ScrollTo(34, -6.7f);
        Frames(1);
        Assert.True(hatch == null);
        var spawned = Object.FindObjectsOfType<LinearMove>().Where(m => m.name == "Enemy(Clone)").ToArray();
        Assert.Equal(2, spawned.Length);
        Assert.All(spawned, m => Assert.InRange(m.transform.position.y, -3, 3));
    }

    [Fact]
    public void AppearWakesAtItsXposAndRemovesPastItsDeathLimit()
    {
        var nifan = Find("nifan").GetComponent<Appear>();
        // edge = -20/3 + 1.05 * 40/3 ≈ 7.333. At 0.05 beyond it the enemy stays dormant; at 0.01
        // inside it wakes.
        float edge = -20f / 3 + 1.05f * 40f / 3;
        ScrollTo(16, edge + 0.05f);
        Frames(1);
        Assert.False(nifan.moveComponent.enabled);
        ScrollTo(16, edge - 0.01f);
        Frames(1);
        Assert.True(nifan.moveComponent.enabled);
        // At y -5 - 1.9 = -6.9 it survives. At x -20/3 - 0.21 * 40/3 ≈ -9.467 it is removed.
        nifan.transform.position = new Vector3(0, -5 - 0.19f * 10, 0);
        Frames(1);
        Assert.True(nifan != null);
        nifan.transform.position = new Vector3(-20f / 3 - 0.21f * 40 / 3, 0, 0);
        Frames(1);
        Assert.True(nifan == null);
    }

    [Fact]
    public void MoversFollowTheirPaths()
    {
        var enemy = Find("Enemy(Clone)");
        float x = enemy.transform.position.x;
        Frames(50);
        // Over 50 frames the enemy moves 2 to the left, and a bullet at y -4.8 is removed within
        // one frame.
        Assert.Equal(x - 2, enemy.transform.position.x, 2);
        var ground = Bullet(new Vector3(0, -4.8f, 0));
        Frames(1);
        Assert.True(ground == null);

        ScrollTo(34, 2);
        // Waits up to 200 frames for the hatch's first mover.
        for (int i = 0; i < 200 && Object.FindObjectsOfType<LinearMove2>().Length == 0; i++) Frames(1);
        var hatched = Object.FindObjectsOfType<LinearMove2>().First().transform;
        Vector3 start = hatched.position;
        Frames(50);
        // Over 50 frames the mover travels 0.3 at 120 degrees, while its first child keeps a
        // quaternion z of 0.
        Assert.Equal(0.3f, (hatched.position - start).magnitude, 2);
        Assert.Equal(120f, Degrees(hatched.position - start), 0);
        Assert.Equal(0, hatched.GetChild(0).rotation.z, 3);

        ScrollTo(40, -1);
        Frames(1);
        var wave = Find("SineWave").transform;
        var seq = Find("SeqMove").transform;
        start = seq.position;
        var path = Enumerable.Range(0, 40).Select(i => { Frames(1); return wave.position; }).ToList();
        // Forty samples span 39 frames, so SineWave moves -2.8 * 39 / 50 ≈ -2.184 in x and swings
        // more than 0.5 in y.
        Assert.Equal(-2.8f * 39 / 50, path[39].x - path[0].x, 2);
        Assert.True(path.Max(p => p.y) - path.Min(p => p.y) > 0.5f);

        // SeqMove is 5 left of its start after 60 frames and 4 above it after 50 more, then it is
        // gone 105 frames later.
        Frames(60);
        Assert.Equal(start.x - 5, seq.position.x, 1);
        Frames(50);
        Assert.Equal(start.y + 4, seq.position.y, 1);
        Frames(105);
        Assert.True(seq == null);
    }

    [Fact]
    public void SmallEnemiesHomeOnTheShip()
    {
        ScrollTo(10, 2);
        Frames(1);
        var rebsaw = Find("Rebsaw").transform;
        Vector3 start = rebsaw.position;
        // Rebsaw keeps its x for 5 frames. After 150 more it is within 0.4 of the ship's height
        // and over 1 left of its start.
        Frames(5);
        Assert.Equal(start.x, rebsaw.position.x, 3);
        Frames(150);
        Assert.InRange(rebsaw.position.y - Ship.transform.position.y, -0.4f, 0.4f);
        Assert.True(rebsaw.position.x < start.x - 1);

        ScrollTo(16, 3);
        Frames(1);
        var nifan = Find("nifan").transform;
        float lowest = 9, leftmost = 9;
        // lowest and leftmost start at 9 and keep the minimum seen over 200 frames.
        for (int i = 0; i < 200; i++) { Frames(1); lowest = System.Math.Min(lowest, nifan.position.y); leftmost = System.Math.Min(leftmost, nifan.position.x); }
        // nifan must reach 0.23 to 0.3 right of the ship, dip at most 0.07 below it and never
        // above it, then turn back over 1 to the right.
        Assert.InRange(leftmost, Ship.transform.position.x + 0.23f, Ship.transform.position.x + 0.3f);
        Assert.InRange(Ship.transform.position.y - lowest, 0, 0.07f);
        Assert.True(nifan.position.x > leftmost + 1);

        ScrollTo(22, 4);
        Frames(1);
        var scail = Find("Scail");
        start = scail.transform.position;
        Frames(10);
        // In 10 frames Scail shows scail4 and moves 0.3 left at a constant y.
        Assert.Equal("scail4", scail.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(start.y, scail.transform.position.y, 3);
        Assert.Equal(start.x - 0.3f, scail.transform.position.x, 2);

        ScrollTo(28, -0.5f);
        Frames(2);
        var placto = Object.FindObjectsOfType<Placto>().First();
        // Placto starts with its collider and GeneralEnemy off. After 30 frames both are on and it
        // shows placto3, then it moves 0.8 in 10 frames at a multiple of 15 degrees.
        Assert.False(placto.GetComponent<BoxCollider2D>().enabled || placto.GetComponent<GeneralEnemy>().enabled);
        Frames(30);
        Assert.True(placto.GetComponent<BoxCollider2D>().enabled && placto.GetComponent<GeneralEnemy>().enabled);
        Assert.Equal("placto3", placto.GetComponent<SpriteRenderer>().sprite.name);
        start = placto.transform.position;
        Frames(10);
        Assert.Equal(0.8f, (placto.transform.position - start).magnitude, 2);
        Assert.Equal(0, Mathf.Round(Degrees(placto.transform.position - start)) % 15);
    }

    [Fact]
    public void PanjamJumpsHoversAndFiresByRank()
    {
        ScrollTo(52, 6);
        Frames(1);
        var panjam = Object.FindObjectsOfType<Panjam>().First();
        var body = panjam.GetComponent<Rigidbody2D>();
        int frames = 0;
        while (body.velocity.y <= 0 && frames++ < 50) Frames(1);
        Assert.Equal(new Vector2(-1, 5), body.velocity);
        while (body.gravityScale != 0 && frames++ < 100) Frames(1);
        // Hovering is marked by gravityScale 0 and zero velocity. Thirteen frames later one shot
        // is near the apex, and 13 more bring back gravity 0.7 with x velocity -1.
        Assert.Equal(Vector2.zero, body.velocity);
        Vector3 apex = panjam.transform.position;
        Frames(13);
        Assert.Single(EnemyBulletsNear(apex));
        Frames(13);
        Assert.Equal(0.7f, body.gravityScale);
        Assert.True(body.velocity.x == -1 && body.velocity.y < 0.2f);

        // At score 40000 the next hover leaves four shots near its apex.
        GameManager.instance.Score = 40000;
        while (body.gravityScale != 0 && frames++ < 300) Frames(1);
        apex = panjam.transform.position;
        Frames(13);
        Assert.Equal(4, EnemyBulletsNear(apex).Length);
    }

    [Fact]
    public void TurretsAimFireAndBreak()
    {
        // The ShotBack prefab is taken from Scail so copies can be spawned later in the test.
        var shotBack = Find("Scail").GetComponent<GeneralEnemy>().ShotBack;
        ScrollTo(64, 4);
        Frames(1);
        var moai = Find("Moai").GetComponent<Moai>();
        var mouth = moai.EmitPoint;
        // Idling with the ship behind it leaves the whole charge to come once the ship is in front.
        Ship.transform.position = new Vector3(6, 0, 0);
        Frames(30);
        // state stays 0 while the ship is at x 6. It turns 2 with the mouth collider on, 3 after
        // 17 frames and 4 after 70 more, by which time six bullets of speed 3 exist.
        Assert.Equal(0, moai.state);
        Ship.transform.position = new Vector3(-4, 0, 0);
        Frames(2);
        Assert.True(moai.state == 2 && mouth.GetComponent<Collider2D>().enabled);
        Frames(17);
        Assert.Equal(3, moai.state);
        Frames(70);
        Assert.Equal(4, moai.state);
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("EnemyBullet").Count(b => Mathf.Abs(b.GetComponent<LinearMove>().vel.magnitude - 3) < 0.01f));
        // Destroying the mouth gives the Moai sprite moai3 with its collider off and leaves a
        // single AnimateSprite.
        Object.Destroy(mouth.gameObject);
        Frames(10);
        Assert.Equal("moai3", moai.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(moai.GetComponent<Collider2D>().enabled);
        Assert.Single(Object.FindObjectsOfType<AnimateSprite>());

        ScrollTo(58, 2);
        Frames(2);
        var rumines = Object.FindObjectsOfType<Rumine>().OrderBy(r => r.transform.position.y).ToArray();
        // The Rumine are ordered by y. The sprite index is the aim angle in 15-degree steps; for
        // example, a shot at 150 degrees gives rumine10.
        Assert.Equal("rumine10", rumines[0].GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("rumine2", rumines[1].GetComponent<SpriteRenderer>().sprite.name);
        FramesUntilShot(rumines[0].transform, out var shot, 100, 0.3f);
        Assert.Equal("rumine" + (int)Mathf.Round(Degrees(shot) / 15), rumines[0].GetComponent<SpriteRenderer>().sprite.name);
        GameManager.instance.Score = 20000;
        // The first call at the new score only waits for the next shot. The second measures a full
        // interval between shots, 36 to 39 frames.
        FramesUntilShot(rumines[0].transform, 100, 0.3f);
        Assert.InRange(FramesUntilShot(rumines[0].transform, 100, 0.3f), 36, 39);

        GameManager.instance.Score = 40000;
        // At score 40000 a plain ShotBack leaves two bullets and one with ShotSelect leaves one;
        // both remove themselves within 5 frames.
        var back = Object.Instantiate(shotBack, new Vector3(0, 3, 0), Quaternion.identity);
        var single = Object.Instantiate(shotBack, new Vector3(0, -3, 0), Quaternion.identity);
        single.GetComponent<ShotBack>().ShotSelect = true;
        Frames(5);
        Assert.True(back == null && single == null);
        Assert.Equal(2, EnemyBulletsNear(new Vector3(0, 3, 0)).Length);
        Assert.Single(EnemyBulletsNear(new Vector3(0, -3, 0)));
    }

    [Fact]
    public void TheBarrierStopsBulletsWhereItsMaskIsFull()
    {
        ScrollTo(72, 2);
        Frames(1);
        var center = Find("Unti").transform.position;
        var early = Bullet(center);
        Frames(1);
        // A bullet at the barrier's centre survives at first. After 110 frames a bullet there is
        // stopped.
        Assert.True(early != null);
        Object.Destroy(early);
        Frames(110);
        var texture = Find("Unti").GetComponent<Renderer>().material.GetTexture("_Tex2");
        center = Find("Unti").transform.position;
        var stopped = Bullet(center);
        Frames(1);
        Assert.True(stopped == null);
        // The stopped bullet leaves the red of mask pixel 96*96+48 near 0 while pixel 0 stays at
        // least 0.5. A bullet there then passes, and 50 frames later that pixel's red is back to
        // 0.24–0.27.
        var mask = texture.GetPixels();
        Assert.InRange(mask[96 * 96 + 48].r, 0, 0.01f);
        Assert.True(mask[0].r >= 0.5f);
        var through = Bullet(Find("Unti").transform.position);
        Frames(1);
        Assert.True(through != null);
        Object.Destroy(through);
        Frames(50);
        Assert.InRange(texture.GetPixels()[96 * 96 + 48].r, 0.24f, 0.27f);
    }
}
