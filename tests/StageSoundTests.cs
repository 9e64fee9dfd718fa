/*
 * Checks stage and camera scrolling, the background-music crossfade, sprite animation and
 * key-driven scene loading by stepping a shared runtime one frame per Runtime.Step. Each test
 * builds its objects fresh, steps a counted number of frames, then compares positions, colors,
 * clips or scene state. Most float asserts give a precision because values build up frame by
 * frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one shared world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StageSoundTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset clears the shared world the previous
    /// test left behind.
    /// </summary>
    public StageSoundTests() => Runtime.Reset();

    /// <summary>
    /// Each iteration advances exactly one frame; a count of zero or less steps nothing.
    /// </summary>
    static void Frames(int count) { for (int i = 0; i < count; i++) Runtime.Step(); }

    [Fact]
    public void StageAndCameraScroll()
    {
        var stage = new GameObject("Stage").AddComponent<StageScroll>();
        stage.ScrollSpeed = 2f;
        stage.ScrollLimit = -1f;
        var rig = new GameObject("CameraRig").AddComponent<CameraScroll>();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.SetParent(rig.transform);
        // A ship in the lower band of a vertical stage, as Player leaves its fields.
        var ship = GameObject.Prefab("Ship").AddComponent<Player>();
        // Assigned before the first frame so the static field is set when stepping begins.
        Player.instance = ship;
        ship.speed = 3f;
        ship.MovementState_V = 1;
        var colony = new GameObject("Colony");
        var colonySprite = colony.AddComponent<SpriteRenderer>();
        colony.AddComponent<ColonyRotate>();
        var patch = new GameObject("Patch");
        patch.AddComponent<BoxCollider2D>().isTrigger = true;
        patch.transform.localScale = new Vector3(4, 20, 1);
        patch.AddComponent<Stage3Patch>().deltaY = 2f;
        patch.GetComponent<Stage3Patch>().target = new GameObject("Target").transform;
        var player = new GameObject("Body") { tag = "Player" };
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<Rigidbody2D>().gravityScale = 0;
        player.transform.position = new Vector3(0, -3, 0);

        Frames(25);
        // ScrollLimit is -1, and after 25 frames the stage sits at that limit.
        Assert.Equal(-1f, stage.transform.position.x, 2);
        Assert.Equal(-1.5f, rig.transform.position.y, 2);
        // The first step of the overlap is an Enter, then 24 Stays pull 2 a second; the camera
        // takes the player's height, then the rig's LateUpdate sinks it one frame's worth.
        Assert.Equal(-2.04f, player.transform.position.y, 3);
        Assert.Equal(-2.1f, camera.transform.position.y, 3);
        // After 25 frames the colony alpha is 0.1 and the angle is 357.5, which is -2.5 degrees
        // wrapped into the 0 to 360 range.
        Assert.Equal(0.1f, colonySprite.color.a, 3);
        Assert.Equal(357.5f, colony.transform.eulerAngles.z, 1);

        // Fifty more frames leave the stage just past -1, not beyond -1.05, and raise the alpha
        // from 0.1 to 0.3.
        Frames(50);
        Assert.True(stage.transform.position.x < -1f && stage.transform.position.x > -1.05f);
        Assert.Equal(0.3f, colonySprite.color.a, 3);
    }

    [Fact]
    public void MusicFadesToTheNewTrack()
    {
        var bgm = new GameObject("BGM").AddComponent<BGMManager>();
        bgm.audioSource = bgm.gameObject.AddComponent<AudioSource>();
        bgm.test = new AudioClip("title");
        var battle = new AudioClip("battle");

        // One frame is enough for the manager to start playing the test clip.
        Frames(1);
        Assert.Equal("title", bgm.audioSource.clip.name);
        Assert.True(bgm.audioSource.isPlaying);
        bgm.ChangeBGM(battle);
        Frames(25);
        // Twenty-five frames into the fade, the old clip is still loaded at half volume.
        Assert.Equal(0.5f, bgm.audioSource.volume, 3);
        Assert.Equal("title", bgm.audioSource.clip.name);
        // Fifty-one frames after ChangeBGM, the new clip is playing at full volume.
        Frames(26);
        Assert.Equal("battle", bgm.audioSource.clip.name);
        Assert.Equal(1f, bgm.audioSource.volume);
        Assert.True(bgm.audioSource.isPlaying);
    }

    [Fact]
    public void SpritesLoopAndExplosionsGo()
    {
        var sprites = new[] { new Sprite("a"), new Sprite("b"), new Sprite("c") };
        var loop = new GameObject("Loop");
        var loopRenderer = loop.AddComponent<SpriteRenderer>();
        loop.AddComponent<AnimateSprite>().sprites = sprites;
        var blast = new GameObject("Explosion");
        var blastRenderer = blast.AddComponent<SpriteRenderer>();
        var explosion = blast.AddComponent<AnimateSprite>();
        explosion.sprites = sprites;
        explosion.isExplode = true;

        Frames(6);
        Assert.Equal("b", loopRenderer.sprite.name);
        int frames = 6;
        // Counts frames from the start until the explosion hides its renderer; the test expects
        // 16.
        for (; blastRenderer.enabled; frames++) Runtime.Step();
        Assert.Equal(16, frames);
        Assert.Equal("a", loopRenderer.sprite.name);
        // A destroyed UnityEngine.Object converts to false, so this loop steps until the explosion
        // object is gone.
        for (; blast; frames++) Runtime.Step();
        Assert.InRange(frames - 16, 90, 105);
        Assert.False(blast);
        Assert.True(loop);
    }

    [Fact]
    public void KeyLoadsTheTargetScene()
    {
        string loaded = null;
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;
        SceneManager.LoadScene("Title");
        var keys = new GameObject("Keys").AddComponent<KeyToTransit>();
        keys.observed = KeyCode.Return;
        keys.targetScene = "Stage1";

        // Z is not the observed key, so three frames of it leave Title active.
        Input.Hold(KeyCode.Z);
        Frames(3);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Input.Hold(KeyCode.Return);
        Frames(1);
        Assert.Equal("Stage1", loaded);
        // The KeyToTransit object no longer exists once the load has run.
        Assert.False(keys);
    }
}
