// The scenes, built as their scene files would hold them: each object with the components and field
// values that the scene gives it. Scene files are not written; the host builds a scene when it loads.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The ground's layer index; Panjam gets it as the bit mask 1 &lt;&lt; 8, which is 256.
    /// </summary>
    public const int StageLayer = 8;

    /// <summary>
    /// A GameManager is made for every scene, the title and game-over screens too; a name not in
    /// the switch gets only that manager.
    /// </summary>
    public static void Build(string scene)
    {
        var manager = Manager();
        switch (scene)
        {
            // On the title and game-over screens, Return goes to the named scene through
            // KeyToTransit.
            case "Title": Keys(KeyCode.Return, "Stage1"); Music("Title"); break;
            case "Stage1": Stage1(); break;
            case "Stage2": Stage2(); break;
            case "Stage3": Stage3(manager); break;
            case "Stage4": Stage4(); break;
            case "GameOver": Keys(KeyCode.Return, "Title"); break;
        }
    }

    // Helpers that make what an editor would: named objects, sprites, colliders, bodies, prefabs.
    public static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();

    /// <summary>
    /// The parent is set before the position, so x and y are local to the parent, or world
    /// coordinates when there is none.
    /// </summary>
    public static GameObject Object(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        var obj = new GameObject(name) { tag = tag };
        if (parent != null) obj.transform.SetParent(parent);
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    /// <summary>
    /// Colliders are triggers unless a caller passes false.
    /// </summary>
    public static BoxCollider2D Box(GameObject obj, float width, float height, bool trigger = true)
    {
        var box = obj.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Bodies are kinematic with no gravity by default; the Moai boss and the Panjams ask for
    /// falling bodies.
    /// </summary>
    public static Rigidbody2D Body(GameObject obj, bool kinematic = true, float gravity = 0)
    {
        var body = obj.AddComponent<Rigidbody2D>();
        body.isKinematic = kinematic;
        body.gravityScale = gravity;
        return body;
    }

    /// <summary>
    /// With no sprite name the renderer gets a null sprite, as for the explosions and shields whose
    /// frames their scripts hold.
    /// </summary>
    public static T Sprite<T>(GameObject obj, string sprite = null) where T : Component
    {
        obj.AddComponent<SpriteRenderer>().sprite = sprite == null ? null : new Sprite(sprite);
        return obj.AddComponent<T>();
    }

    /// <summary>A shot: a trigger box under a kinematic body, moved by LinearMove.</summary>
    public static LinearMove Shot(string name, string tag, float vx, float vy)
    {
        var shot = GameObject.Prefab(name);
        shot.tag = tag;
        shot.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        Box(shot, 0.2f, 0.2f);
        Body(shot);
        var move = shot.AddComponent<LinearMove>();
        move.vel = new Vector3(vx, vy, 0);
        return move;
    }

    public static GameObject Explosion()
    {
        var explosion = GameObject.Prefab("Explosion");
        // Six frames, explosion0 to explosion5, since Sprites appends each index to the name.
        Sprite<AnimateSprite>(explosion).sprites = Sprites("explosion", 6);
        explosion.GetComponent<AnimateSprite>().isExplode = true;
        return explosion;
    }

    public static GameObject Capsule()
    {
        // A capsule drifts left at 1 and has a lifetime of 30 on its LinearMove.
        var drop = Shot("Drop", "Drop", -1, 0).gameObject;
        drop.GetComponent<LinearMove>().lifetime = 30;
        return drop;
    }

    /// <summary>An enemy body: hp, points, its drop, explosion and aimed shot, hit by player bullets.</summary>
    public static GeneralEnemy Enemy(GameObject obj, float hp, int point, GameObject drop = null, float interval = 2f)
    {
        obj.AddComponent<SpriteRenderer>().sprite = new Sprite(obj.name);
        Box(obj, 0.8f, 0.8f);
        // An existing body is kept, so a Panjam's falling body from Body(obj, false, 0.7f) is not
        // replaced by a kinematic one.
        if (obj.GetComponent<Rigidbody2D>() == null) Body(obj);
        var enemy = obj.AddComponent<GeneralEnemy>();
        enemy.hp = hp;
        enemy.point = point;
        enemy.interval = interval;
        enemy.AudioSource = obj.AddComponent<AudioSource>();
        enemy.sound = new AudioClip("hit");
        enemy.drop = drop;
        // Each enemy gets its own explosion and aimed shot; callers that hand the shot to another
        // script read enemyBullet and then set it to null, as the Panjams, Rumines, the Moai and
        // the bosses do.
        enemy.explode = Explosion();
        enemy.enemyBullet = Shot("EnemyBullet", "EnemyBullet", 0, 0).gameObject;
        return enemy;
    }

    static GameManager Manager()
    {
        var manager = Object("GameManager").AddComponent<GameManager>();
        manager.Life = 2;
        manager.Audio = manager.gameObject.AddComponent<AudioSource>();
        manager.ExtendSE = new AudioClip("extend");
        manager.Mem_Speed = 3;
        manager.Mem_Power = -1;
        return manager;
    }

    static void Keys(KeyCode key, string target)
    {
        var keys = Object("KeyToTransit").AddComponent<KeyToTransit>();
        keys.observed = key;
        keys.targetScene = target;
    }

    public static BGMManager Music(string track)
    {
        // Named BGM, which is how the boss setup finds the stage's music with GameObject.Find.
        var bgm = Object("BGM").AddComponent<BGMManager>();
        bgm.audioSource = bgm.gameObject.AddComponent<AudioSource>();
        bgm.test = new AudioClip(track);
        return bgm;
    }

    /// <summary>The camera rig, a scrolling stage with its ground, and the ship with its parts.</summary>
    public static Transform Stage(string track, float scrollSpeed = 1f, bool vertical = false)
    {
        var rig = Object("CameraRig").AddComponent<CameraScroll>();
        // The camera is a child of the rig and tagged MainCamera, which is what Camera.main looks
        // for.
        Object("Main Camera", rig.transform, tag: "MainCamera").AddComponent<Camera>();
        var stage = Object("Stage").AddComponent<StageScroll>();
        stage.ScrollSpeed = scrollSpeed;
        // Every stage gets the same scroll limit of -200.
        stage.ScrollLimit = -200f;
        stage.VerticalScroll = vertical;
        // Only horizontal stages get ground; the vertical Stage2 has none.
        if (!vertical)
        {
            // Centred at local x 100 with width 220, the ground spans x -10 to 210 along the
            // stage, and y -5.5 to -4.7.
            var ground = Object("Ground", stage.transform, 100, -5.1f, "Stage");
            ground.layer = StageLayer;
            Box(ground, 220, 0.8f);
        }
        Music(track);
        // Every stage builds its own ship, after its music.
        Ship();
        return stage.transform;
    }

    static void Ship()
    {
        var ship = Object("Player", null, -4, 0, "Player");
        var player = Sprite<Player>(ship, "neutral");
        Body(ship);
        player.damagePoint = Box(ship, 0.4f, 0.2f);
        var animate = ship.AddComponent<Animate>();
        (animate.neutral, animate.up, animate.down) = (new Sprite("neutral"), new Sprite("up"), new Sprite("down"));
        player.Audio = ship.AddComponent<AudioSource>();
        Object("Particle", ship.transform).AddComponent<ParticleSystem>();
        Object("PlayerBulletCounter", ship.transform);
        Object("PlayerMissileCounter", ship.transform);
        Object("PlayerTrack", ship.transform);

        // The main shot flies at (12, 0); the second at (8, 8), up and forward at once.
        player.bullet = Shot("Bullet", "PlayerBullet", 12, 0).gameObject;
        player.bullet2 = Shot("Bullet2", "PlayerBullet", 8, 8).gameObject;
        var laser = GameObject.Prefab("Laser");
        laser.tag = "PlayerBullet";
        Sprite<LaserMove>(laser, "laser").velocity = 15f;
        Box(laser, 0.6f, 0.1f);
        Body(laser);
        player.laser = laser;
        var missile = GameObject.Prefab("Missile");
        missile.tag = "PlayerBullet";
        var missileMovement = Sprite<MissileMovement>(missile, "missile");
        missileMovement.sprites = Sprites("missile", 3);
        missileMovement.debugRay = Object("Ray", missile.transform).transform;
        Box(missile, 0.3f, 0.2f);
        Body(missile);
        player.missile = missile;
        var shield = GameObject.Prefab("Shield");
        Sprite<Shield>(shield).sprites = Sprites("shield", 16);
        Box(shield, 0.5f, 0.5f);
        Body(shield);
        player.Shield = shield;

        // The Option holder is a root object, not a child of the ship, and reaches it through
        // player.
        var options = Object("Option").AddComponent<Option>();
        options.player = player;
        options.option = GameObject.Prefab("OptionShip");
        options.option.AddComponent<SpriteRenderer>().sprite = new Sprite("option");
        options.OptionSize = 1.2f;
        options.sizeVelocity = 1f;
        player.option = options;

        var bar = Object("PowerBar", null, -5, -4.5f).AddComponent<AnimateState>();
        // Seven slots 0.8 apart from x -5: the last sits at -5 + 6 × 0.8 = -0.2.
        bar.spriteRenderers = Enumerable.Range(0, 7).Select(i => Object("Slot" + i, bar.transform, i * 0.8f).AddComponent<SpriteRenderer>()).ToArray();
        (bar.sprite1, bar.sprite2) = (Sprites("power", 7), Sprites("powerSelected", 7));
        (bar.empty1, bar.empty2) = (new Sprite("empty"), new Sprite("emptySelected"));
        player.animateState = bar;
    }

    static void Stage1()
    {
        Stage("Stage1");
        var spawner = Object("EnemyManager").AddComponent<EnemyManager>();
        spawner.interval = 3f;
        (spawner.range1, spawner.range2) = (new Vector3(7, -3, 0), new Vector3(7, 3, 0));
        spawner.enemy = GameObject.Prefab("Enemy");
        // The spawner's template has 1 hp, gives 100 points and drops a capsule; LinearMove then
        // sends it left at 2.
        Enemy(spawner.enemy, 1, 100, Capsule());
        spawner.enemy.AddComponent<LinearMove>().vel = new Vector3(-2, 0, 0);
        // Finds the Stage object that Stage made just above.
        Stage1Enemies(GameObject.Find("Stage").transform);
    }

    /// <summary>An enemy under the stage that Appear keeps dormant until it nears the screen.</summary>
    public static T Dormant<T>(Transform stage, string name, float x, float y, float hp = 1, Transform nextRoot = null) where T : MonoBehaviour
    {
        var obj = Object(name, stage, x, y);
        // Every dormant enemy gives 100 points and has a shot interval of 3; hp defaults to 1.
        var enemy = Enemy(obj, hp, 100, interval: 3);
        var move = obj.AddComponent<T>();
        var appear = obj.AddComponent<Appear>();
        (appear.moveComponent, appear.GeneralEnemy, appear.nextRoot) = (move, enemy, nextRoot);
        return move;
    }

    /// <summary>What the player meets along the first stage's scroll, by the stage's local x.</summary>
    public static void Stage1Enemies(Transform stage)
    {
        // Three Rebsaws on the ground line at stage x 10, 11 and 12.
        for (int i = 0; i < 3; i++) Dormant<Rebsaw>(stage, "Rebsaw", 10 + i, -4.5f).speed = 2;
        for (int i = 0; i < 3; i++) Dormant<nifan>(stage, "nifan", 16 + i, 3);
        // One ShotBack template is shared by both Scails.
        var shotBack = GameObject.Prefab("ShotBack").AddComponent<ShotBack>();
        shotBack.enemyBullet = Shot("EnemyBullet", "EnemyBullet", 0, 0).gameObject;
        for (int i = 0; i < 2; i++)
        {
            // i * 4 - 2 puts the two Scails at y -2 and 2.
            var scail = Dormant<Scail>(stage, "Scail", 22, i * 4 - 2);
            (scail.sprites, scail.speed) = (Sprites("scail", 9), 1.5f);
            scail.GetComponent<GeneralEnemy>().ShotBack = shotBack.gameObject;
            scail.GetComponent<GeneralEnemy>().drop = Capsule();
        }
        var plactos = Object("PlactoRoot", stage, 28, 0).AddComponent<PlactoRoot>();
        for (int i = 0; i < 3; i++)
        {
            // Three Plactos under one root at stage x 28, at y -2, 0 and 2.
            var placto = Object("Placto", plactos.transform, 0, i * 2 - 2);
            Enemy(placto, 1, 100);
            placto.AddComponent<Placto>().sprites = Sprites("placto", 4);
        }

        var hatch = Object("Hatch", stage, 34, -4.2f);
        hatch.transform.rotation = Quaternion.Euler(0, 0, 120);
        // The hatch has 10 hp and no aimed shot; it releases the HatchEnemy template through
        // Hatch.
        Enemy(hatch, 10, 1000).enemyBullet = null;
        var hatched = GameObject.Prefab("HatchEnemy");
        Enemy(hatched, 1, 100).enemyBullet = null;
        Object("Sprite", hatched.transform).AddComponent<SpriteRenderer>().sprite = new Sprite("hatchEnemy");
        var line = hatched.AddComponent<LinearMove2>();
        (line.velMax, line.IsAffectedRank, line.IsStageDead) = (3, true, true);
        var hatchScript = hatch.AddComponent<Hatch>();
        (hatchScript.sprites, hatchScript.Enemy) = (Sprites("hatch", 4), hatched);

        for (int i = 0; i < 3; i++)
        {
            var wave = Dormant<SineWave>(stage, "SineWave", 40 + i, 1);
            (wave.ScrollSpeed, wave.Amplitude, wave.Frequency) = (-0.02f, 0.02f, 0.1f);
        }
        Dormant<SeqMove>(stage, "SeqMove", 46, -2).move = new[] { new Vector3(-5, 0, 2), new Vector3(0, 4, 1), new Vector3(-8, 0, 2) };

        // Released by a root when it reaches the screen, so that they fall only from there.
        var panjams = Object("PanjamRoot", stage, 52, 0).AddComponent<PlactoRoot>();
        panjams.Xpos = 1;
        for (int i = 0; i < 2; i++)
        {
            // Local x 0 and 2 under a root at 52 put the Panjams at stage x 52 and 54, on falling
            // bodies with gravity 0.7.
            var obj = Object("Panjam", panjams.transform, i * 2, -4.35f);
            Body(obj, false, 0.7f);
            var enemy = Enemy(obj, 2, 200);
            var panjam = obj.AddComponent<Panjam>();
            (panjam.sprites, panjam.enemyBullet, panjam.stageLayer, panjam.dir) = (Sprites("panjam", 2), enemy.enemyBullet, 1 << StageLayer, -1);
            enemy.enemyBullet = null;
        }

        for (int i = 0; i < 2; i++)
        {
            // Two Rumines at x 58 and 60, one on the floor at y -4.3 and one on the ceiling at
            // 4.3, each with 3 hp and the stage as nextRoot.
            var rumine = Dormant<Rumine>(stage, "Rumine", 58 + i * 2, i == 0 ? -4.3f : 4.3f, 3, stage);
            // The ceiling Rumine is turned 180 degrees to face down.
            if (i == 1) rumine.transform.rotation = Quaternion.Euler(0, 0, 180);
            var enemy = rumine.GetComponent<GeneralEnemy>();
            (rumine.sprites, rumine.enemyBullet, rumine.interval) = (Sprites("rumine", 25), enemy.enemyBullet, 1.5f);
            enemy.enemyBullet = null;
        }

        var moai = Object("Moai", stage, 64, -3.7f);
        Box(moai, 1.2f, 1.6f);
        var mouth = Object("MoaiMouth", moai.transform, -0.4f, 0.2f);
        // The mouth is the Moai's enemy, with 5 hp and 2000 points; the Moai's own box carries no
        // GeneralEnemy.
        var core = Enemy(mouth, 5, 2000);
        var moaiScript = Sprite<Moai>(moai);
        (moaiScript.sprites, moaiScript.Bullet, moaiScript.explode, moaiScript.EmitPoint) = (Sprites("moai", 4), core.enemyBullet, core.explode, mouth.transform);
        moaiScript.PreDirection = new Vector3(-1, 0, 0);
        core.enemyBullet = null;
        var moaiAppear = moai.AddComponent<Appear>();
        (moaiAppear.moveComponent, moaiAppear.GeneralEnemy, moaiAppear.nextRoot) = (moaiScript, core, stage);

        var barrier = Object("Unti", stage, 72, 0);
        // The unit box scales with the object to 1.5 by 3.
        barrier.transform.localScale = new Vector3(1.5f, 3, 1);
        Box(barrier, 1, 1);
        Sprite<Unti>(barrier, "unti").recovery = 2;
        // The walking statue closes the stage at local x 84.
        MoaiBoss(stage, 84);
    }
}
