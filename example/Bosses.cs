// The bosses and the later stages, built as their scene files would hold them.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static BGMManager StageMusic() => GameObject.Find("BGM").GetComponent<BGMManager>();

    /// <summary>A boss's GeneralBoss: the battle music, the script it starts and the scene after it.</summary>
    static GeneralBoss Boss(GameObject obj, string track, MonoBehaviour move, string nextScene)
    {
        obj.AddComponent<AudioSource>();
        var boss = obj.AddComponent<GeneralBoss>();
        (boss.BGM, boss.BattleBGM, boss.moveComponent, boss.NextScene, boss.DMG_sound) = (StageMusic(), new AudioClip(track), move, nextScene, new AudioClip("hit"));
        move.enabled = false;
        return boss;
    }

    /// <summary>A boss's core: the enemy whose death is the boss's, calling it through BossComponent.</summary>
    static GeneralEnemy Core(GameObject obj, float hp, UnityEngine.Events.UnityAction death)
    {
        var core = Enemy(obj, hp, 10000);
        core.IsBossCore = true;
        core.BossComponent.AddListener(death);
        return core;
    }

    /// <summary>A shot that flies along its own facing, as the worm's shots leave at its angles.</summary>
    static GameObject TurnedShot(float speed)
    {
        var shot = GameObject.Prefab("EnemyBullet2");
        shot.tag = "EnemyBullet";
        Box(shot, 0.2f, 0.2f);
        Body(shot);
        Object("Sprite", shot.transform).AddComponent<SpriteRenderer>().sprite = new Sprite("enemyBullet2");
        shot.AddComponent<LinearMove2>().velMax = speed;
        return shot;
    }

    static Transform Part(string name, Transform parent, float x, float y, string sprite)
    {
        var part = Object(name, parent, x, y);
        part.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
        return part.transform;
    }

    static FlushController Flash() => Sprite<FlushController>(Object("Flash"), "flash");

    /// <summary>The walking statue at the end of the first stage, dormant until it nears the screen.</summary>
    public static Moai_Boss MoaiBoss(Transform stage, float x)
    {
        var obj = Object("Moai_Boss", stage, x, -3.2f);
        Body(obj, false, 1).mass = 2;
        Box(obj, 2, 0.4f).offset = new Vector2(0, -1.4f); // its feet, on the ground
        obj.AddComponent<Animator>();
        var moai = Sprite<Moai_Boss>(obj, "moaiBoss");
        (moai.Head, moai.sprites) = (Object("Head", obj.transform, -0.5f, 1).AddComponent<SpriteRenderer>(), Sprites("moaiHead", 2));
        var boss = moai.GeneralBoss = Boss(obj, "Boss1", moai, "Stage2");
        var core = Core(Object("Core", obj.transform, -0.8f, 0.8f), 30, moai.Death);
        core.IsDamageMovement = true;
        core.DamageMovement.AddListener(boss.Damaged);
        (moai.EmitPoint, moai.EmitCol, moai.Bullet) = (core.transform, core.GetComponent<BoxCollider2D>(), core.enemyBullet);
        core.enemyBullet = null;
        boss.enabled = false;
        var appear = obj.AddComponent<Appear>();
        (appear.moveComponent, appear.GeneralEnemy) = (boss, core);
        obj.AddComponent<MoaiClips>().groundY = -3.2f;
        return moai;
    }

    static void Stage2()
    {
        Stage("Stage2", 0, true);
        var arena = Object("Arena", null, 0, -15);
        var patch = Object("Stage3Patch", null, 0, -20).AddComponent<Stage3Patch>();
        Box(patch.gameObject, 20, 20);
        (patch.target, patch.deltaY) = (arena.transform, 2);
        Worm(arena.transform.position.y);
    }

    /// <summary>The worm: ParaControl steers its head, its parts follow the trail, every other part has legs.</summary>
    public static ParaControl Worm(float y)
    {
        var root = Object("Para", null, 0, y);
        root.transform.rotation = Quaternion.Euler(0, 0, 180); // its shots leave toward the player
        var worm = root.AddComponent<ParaControl>();
        worm.Head = Object("Head", root.transform, -6).transform;
        worm.BulletPoint = Object("BulletPoint", worm.Head, 0.8f).transform;
        var visual = Object("VisualHead", worm.Head);
        worm.VisualHead = visual.AddComponent<SpriteRenderer>();
        visual.AddComponent<AudioSource>();
        var kick = visual.AddComponent<ParaDMG>();
        kick.sound = new AudioClip("hit");
        var core = Core(Object("Core", worm.Head), 20, worm.CoreDestroyed);
        core.enemyBullet = null;
        core.IsDamageMovement = true;
        core.DamageMovement.AddListener(kick.Damage);
        (worm.enemyBullet, worm.explode2, worm.flush, worm.NextScene, worm.vel, worm.RotationSpeed) = (TurnedShot(3), Explosion(), Flash(), "Stage3", 1.5f, 1);
        worm.Parts = Enumerable.Range(0, 8).Select(i => Part("Part" + i, root.transform, -7 - i, 0, "paraPart")).ToArray();
        for (int i = 1; i < worm.Parts.Length; i += 2)
        {
            var legs = worm.Parts[i].gameObject.AddComponent<LegControl>();
            legs.Legs = Enumerable.Range(0, 4).Select(j => Part("Leg" + j, worm.Parts[i], 0, 0, "paraLeg")).ToArray();
            (legs.Para, legs.enemyBullet, legs.explode, legs.OffSet) = (worm, worm.enemyBullet, Explosion(), i);
        }
        return worm;
    }

    static void Stage3(GameManager manager)
    {
        Stage("Stage3", 0);
        Sprite<ColonyRotate>(Object("Colony"), "colony");
        TentacleShip(manager);
    }

    /// <summary>The tentacle ship: it enters, chains its tentacles to the covers that it sends out, and fights once in place.</summary>
    public static NoticeControl TentacleShip(GameManager manager)
    {
        var root = Object("Notice");
        var ship = Sprite<NoticeControl>(root, "notice");
        var body = Body(root);
        body.drag = 10;
        root.AddComponent<AudioSource>();
        (ship.Root, ship.RootRigidBody2D, ship.Rootsr, ship.GM, ship.NextScene) = (root.transform, body, new[] { root.GetComponent<SpriteRenderer>() }, manager, "Stage4");
        (ship.EnemyLaser, ship.sound) = (Shot("EnemyLaser", "EnemyBullet", -10, 0).gameObject, new AudioClip("laser"));
        (ship.explode, ship.explode2, ship.flush) = (Explosion(), Explosion(), Flash());
        ship.LaserPos = new[] { Object("LaserPos0", root.transform, -1, 0.5f).transform, Object("LaserPos1", root.transform, -1, -0.5f).transform };
        ship.TentStartPos = new[] { Object("TentStart0", root.transform, -0.5f, 1).transform, Object("TentStart1", root.transform, -0.5f, -1).transform };
        ship.ReturnTGT = new[] { Object("Return0", root.transform, -1.5f, 1.5f).transform, Object("Return1", root.transform, -1.5f, -1.5f).transform };
        ship.Cover = new[] { Part("Cover0", root.transform, -1.5f, 1.5f, "cover"), Part("Cover1", root.transform, -1.5f, -1.5f, "cover") };
        ship.Tentacle_Above = Enumerable.Range(0, 5).Select(i => Part("TentacleAbove" + i, root.transform, 0, 0, "tentacle")).ToArray();
        ship.Tentacle_Under = Enumerable.Range(0, 5).Select(i => Part("TentacleUnder" + i, root.transform, 0, 0, "tentacle")).ToArray();
        ship.parts = Enumerable.Range(0, 3).Select(i => Object("Armour" + i, root.transform, 0.5f, i - 1)).Select(part =>
        {
            part.AddComponent<SpriteRenderer>().sprite = new Sprite("armour");
            Body(part, true, 1);
            return part.transform;
        }).ToArray();
        ship.parts2 = ship.Tentacle_Above.Concat(ship.Tentacle_Under).Concat(ship.Cover).ToArray();
        var core = Core(Object("Core", root.transform, 0.5f), 40, ship.CoreDestroyed);
        core.enemyBullet = null;
        core.enabled = false;
        ship.Core = new MonoBehaviour[] { core };
        return ship;
    }

    /// <summary>The arm boss: a body drifting after the player, an arm above and below, back to the title when it dies.</summary>
    static void Stage4()
    {
        Stage("Stage4", 0);
        var obj = Object("Tomy", null, 4);
        var tomy = obj.AddComponent<Tomy>();
        tomy.TomyVisual = Object("TomyVisual", obj.transform).transform;
        var boss = Boss(obj, "Boss4", tomy, "Title");
        tomy.GeneralEnemy = Core(obj, 40, boss.onDeath);
        tomy.GeneralEnemy.IsDamageMovement = true;
        tomy.GeneralEnemy.DamageMovement.AddListener(boss.Damaged);
        tomy.GeneralEnemy.activateOnDeath = new MonoBehaviourAccept[] { tomy };
        tomy.Arm = new[] { Arm(obj.transform, 1, 150), Arm(obj.transform, -1, 210) };
        tomy.ArmRoot = tomy.Arm.Select(arm => arm.transform).ToArray();
    }

    /// <summary>An arm: a chain of segments from its root to the hand, held by a core at the root.</summary>
    public static TomyArm Arm(Transform body, float y, float angle)
    {
        var root = Object("ArmRoot", body, -0.5f, y);
        root.transform.rotation = Quaternion.Euler(0, 0, angle);
        var arm = root.AddComponent<TomyArm>();
        var last = root.transform;
        arm.ArmComponents = Enumerable.Range(0, 4).Select(i => last = Part("Arm" + i, last, 0.7f, 0, "arm")).ToArray();
        arm.Hand = Part("Hand", last, 0.7f, 0, "hand");
        var core = Enemy(Object("ArmCore", root.transform), 8, 1000);
        (arm.Core, arm.Bullet, arm.explode) = (core.transform, core.enemyBullet, Explosion());
        core.enemyBullet = null;
        return arm;
    }
}

/// <summary>
/// The host's part for the walking statue: no animation clip runs on the stand-in, so this plays what
/// Moai_Boss's clips would set, from the Animator parameters that it sets. It also stands the statue on
/// the ground, as the ground's collider would under Unity's physics.
/// </summary>
public class MoaiClips : MonoBehaviour
{
    public float groundY, JumpTime = 1, EmitTime = 1, KickTime = 0.3f, DeathTime = 1;
    Animator anim;
    Moai_Boss boss;
    Rigidbody2D body;
    float jump = -1, emit = -1, kick = -1, death = -1; // time into each clip, -1 when it is not playing

    void Start()
    {
        (anim, boss, body) = (GetComponent<Animator>(), GetComponent<Moai_Boss>(), GetComponent<Rigidbody2D>());
    }

    float Clip(float time, string parameter)
    {
        if (time >= 0) return time + Time.deltaTime;
        return anim.GetBool(parameter) ? 0 : -1;
    }

    void LateUpdate()
    {
        boss.State = anim.GetInteger("WalkState");
        jump = Clip(jump, "Jump");
        if (jump > JumpTime) jump = -1;
        (boss.Jump, boss.RST) = (jump >= 0, jump < 0);
        emit = Clip(emit, "Emit");
        if (emit > EmitTime && !anim.GetBool("Emit")) emit = -1;
        boss.Emit = emit < 0 ? 0 : emit <= EmitTime ? 1 : 2;
        kick = Clip(kick, "Kick");
        if (kick > 2 * KickTime && !anim.GetBool("Kick")) kick = -1;
        boss.Kick = kick < 0 ? 0 : kick <= KickTime ? 1 : kick <= 2 * KickTime ? 810 : -1;
        boss.RST2 = kick < 0;
        death = Clip(death, "Death");
        boss.death = death > DeathTime;
        if (death >= 0) // the death clip, from any state, plays in place: the ground's friction would stop the statue
            (jump, emit, kick, boss.Jump, boss.Emit, boss.Kick, body.velocity) = (-1, -1, -1, false, 0, 0, Vector2.zero);

        if (transform.position.y < groundY && body.velocity.y <= 0)
        {
            transform.position = new Vector3(transform.position.x, groundY, transform.position.z);
            body.velocity = new Vector2(body.velocity.x, 0);
        }
    }
}
