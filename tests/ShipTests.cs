/*
 * Tests the player ship in Stage1: movement and screen limits, firing limits, power-up capsules,
 * options, shields, hits and game over. The constructor loads Stage1 and steps one frame. Each
 * test then holds keys through Frames: Z fires, X launches a missile, C buys the highlighted
 * power-up and the arrows move the ship. AtShip drops a capsule or an enemy bullet made by Scenes
 * onto the ship to act as a pickup or a hit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShipTests : GameTest
{
    public ShipTests() { Load("Stage1"); Frames(1); }

    static GameObject Capsule() => Scenes.Capsule();

    [Fact]
    public void ShipMovesWithinTheScreenAndShowsItsHeading()
    {
        // A stage starts with the ship shown and still: no squish push and no blinking.
        Assert.True(Ship.GetComponent<SpriteRenderer>().enabled);
        Frames(1);
        // The ship starts at x -4. Holding right for 50 frames brings it near -1, about 0.06 a
        // frame, and holding longer stops it at 95–96% of the viewport width.
        Assert.Equal(-4f, Ship.transform.position.x);
        Frames(50, KeyCode.RightArrow);
        Assert.InRange(Ship.transform.position.x, -1.1f, -0.9f);
        Frames(200, KeyCode.RightArrow);
        Assert.InRange(Camera.main.WorldToViewportPoint(Ship.transform.position).x, 0.95f, 0.96f);
        var sprite = Ship.GetComponent<SpriteRenderer>();
        Frames(1, KeyCode.UpArrow);
        Assert.Equal("up", sprite.sprite.name);
        Frames(1, KeyCode.DownArrow);
        Assert.Equal("down", sprite.sprite.name);
        // Holding up and down together shows the neutral sprite.
        Frames(1, KeyCode.UpArrow, KeyCode.DownArrow);
        Assert.Equal("neutral", sprite.sprite.name);

        // In a vertical stage the ship leaves the screen's lower band and the camera sinks with it.
        GameObject.Find("Stage").GetComponent<StageScroll>().VerticalScroll = true;
        // With vertical scroll on, 60 frames of holding down bring the ship into the lower band.
        // Ten more set MovementState_V to 1 and lower the camera by 0.6, 0.06 a frame.
        Frames(60, KeyCode.DownArrow);
        float cameraY = Camera.main.transform.position.y;
        Frames(10, KeyCode.DownArrow);
        Assert.Equal(1, Ship.MovementState_V);
        Assert.Equal(cameraY - 0.6f, Camera.main.transform.position.y, 2);
    }

    [Fact]
    public void ShotsAreLimitedAndFollowTheWeapon()
    {
        var bullets = GameObject.Find("PlayerBulletCounter").transform;
        // Each press is followed by a release frame. Three presses leave only two bullets, and X
        // fires no missile before maxMissile is raised.
        for (int i = 0; i < 3; i++) { Frames(1, KeyCode.Z); Frames(1); }
        Assert.Equal(2, bullets.childCount);
        Frames(1, KeyCode.X);
        Assert.Equal(0, GameObject.Find("PlayerMissileCounter").transform.childCount);

        Ship.laserEnabled = true;
        var track = GameObject.Find("PlayerTrack").transform;
        // With the laser, 12 frames of held Z give 4 track children, and 3 further frames give 5.
        Frames(12, KeyCode.Z);
        Assert.Equal(4, track.childCount);
        Frames(3);
        Assert.Equal(5, track.childCount);

        Ship.maxMissile = 1;
        Frames(1, KeyCode.X);
        var missile = GameObject.Find("PlayerMissileCounter").transform.GetChild(0);
        Vector3 start = missile.position;
        Frames(5);
        // The missile must move right and down.
        Assert.True(missile.position.x > start.x && missile.position.y < start.y);
    }

    [Fact]
    public void CapsulesHighlightAndCBuysThePowerUp()
    {
        var bar = GameObject.Find("PowerBar").GetComponent<AnimateState>();
        // C with nothing highlighted buys nothing, so speed stays 3.
        Frames(1, KeyCode.C);
        Assert.Equal(3f, Ship.speed);
        // A capsule gives 100 points and highlights slot 0. C then buys speed 5 and resets the
        // selection to -1.
        AtShip(Capsule());
        Frames(2);
        Assert.Equal(100, GameManager.instance.Score);
        Assert.Equal(0, Ship.selectedPowerUp);
        Assert.Equal("powerSelected0", bar.spriteRenderers[0].sprite.name);
        Frames(1, KeyCode.C);
        Assert.Equal(5f, Ship.speed);
        Assert.Equal(-1, Ship.selectedPowerUp);

        // Each capsule moves the highlight on one slot. From -1, seven capsules reach 6 and an
        // eighth wraps to 0. C on the already bought slot 1 keeps it selected. Buying the laser
        // clears doubleBullet and refills slot 2.
        void Collect(int count) { for (int i = 0; i < count; i++) { AtShip(Capsule()); Frames(2); } }
        Collect(2);
        Frames(1, KeyCode.C);
        Assert.Equal(1, Ship.maxMissile);
        Frames(1);
        Assert.Equal("empty", bar.spriteRenderers[1].sprite.name);
        Collect(2);
        Frames(1, KeyCode.C);
        Assert.Equal(1, Ship.selectedPowerUp);
        Collect(1);
        Frames(1, KeyCode.C);
        Assert.True(Ship.doubleBullet);
        Collect(4);
        Frames(1, KeyCode.C);
        Assert.True(Ship.laserEnabled && !Ship.doubleBullet && !bar.isEmpty[2]);
        Collect(7);
        Assert.Equal(6, Ship.selectedPowerUp);
        Frames(1, KeyCode.C);
        Assert.Equal(5, GameManager.instance.Life);
        Collect(8);
        Assert.Equal(0, Ship.selectedPowerUp);
    }

    [Fact]
    public void OptionsTrailTheShipAndFireAgain()
    {
        Ship.selectedPowerUp = 4;
        Frames(1, KeyCode.C);
        var container = Ship.option.transform;
        Assert.Equal(1, container.childCount);
        var path = Enumerable.Range(0, 120).Select(i => { Frames(1, i < 60 ? KeyCode.UpArrow : KeyCode.DownArrow); return Ship.transform.position; }).ToList();
        // The newest sample is head - 1, so the option sits 100 moves behind it.
        Assert.Equal(path[path.Count - 100].y, container.GetChild(0).position.y, 3);
        // One Z press with one option gives two player bullets. With a missile allowed, X gives
        // two missiles and changes the container's x scale.
        var scale = container.localScale.x;
        Frames(1, KeyCode.Z);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("PlayerBullet").Length);
        Ship.maxMissile = 1;
        Frames(1, KeyCode.X);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("PlayerBullet").Count(b => b.name == "Missile(Clone)"));
        Assert.NotEqual(scale, container.localScale.x);
    }

    [Fact]
    public void ShieldsAbsorbBulletsUntilWornOut()
    {
        Ship.selectedPowerUp = 5;
        Frames(1, KeyCode.C);
        Frames(100);
        // 100 frames after the purchase there are two shields; the upper one sits 0.8 right of and
        // 0.3 above the ship.
        Assert.Equal(2, Ship.shieldCount);
        Assert.True(Ship.shieldEnabled);
        var shields = Object.FindObjectsOfType<Shield>();
        var upper = shields.First(s => s.transform.position.y > Ship.transform.position.y);
        Assert.Equal(Ship.transform.position.x + 0.8f, upper.transform.position.x, 2);
        Assert.Equal(Ship.transform.position.y + 0.3f, upper.transform.position.y, 2);

        var bullet = Scenes.Shot("EnemyBullet", "EnemyBullet", 0, 0).gameObject;
        int score = GameManager.instance.Score;
        // Two bullets on the upper shield add 400 to the score, leave the shield at hp 19 and are
        // destroyed.
        var shots = new[] { Object.Instantiate(bullet, upper.transform.position, Quaternion.identity), Object.Instantiate(bullet, upper.transform.position, Quaternion.identity) };
        Frames(1);
        Assert.Equal(score + 400, GameManager.instance.Score);
        Assert.Equal(19f, upper.hp);
        Assert.False(shots[0] || shots[1]);
        upper.hp = 8;
        Frames(3);
        // Wear 0.6 picks the last row of four sprites.
        Assert.InRange(int.Parse(upper.GetComponent<SpriteRenderer>().sprite.name.Substring(6)), 12, 15);
        // Zeroing every shield removes both shields and marks slot 5 as not empty again.
        foreach (var shield in shields) shield.hp = 0;
        Frames(2);
        Assert.Equal(0, Ship.shieldCount);
        Assert.False(Ship.shieldEnabled);
        Assert.False(Ship.animateState.isEmpty[5]);
    }

    [Fact]
    public void HitsCostLivesAndTheLastEndsTheGame()
    {
        // A hit at 1 life drops the lives to 0, counts one hit, emits 30 particles and shakes the
        // camera, and the ship then blinks.
        GameManager.instance.Life = 1;
        var bullet = Scenes.Shot("EnemyBullet", "EnemyBullet", 0, 0).gameObject;
        AtShip(bullet);
        Frames(1);
        Assert.Equal(0, GameManager.instance.Life);
        Assert.Equal(1, Ship.HitCount);
        Assert.Equal(30, Ship.transform.GetChild(0).GetComponent<ParticleSystem>().particleCount);
        Frames(1);
        Assert.NotEqual(Vector3.zero, Camera.main.transform.localPosition);
        var sprite = Ship.GetComponent<SpriteRenderer>();
        bool hidden = false;
        for (int i = 0; i < 10; i++) { Frames(1); hidden |= !sprite.enabled; }
        Assert.True(hidden);

        // A second hit during the blink costs nothing; life stays 0.
        AtShip(bullet);
        Frames(1);
        Assert.Equal(0, GameManager.instance.Life);
        Frames(150);
        // After 150 frames a hit lands and hides the ship. The scene is still Stage1 99 frames
        // after it and is GameOver by 103.
        AtShip(bullet);
        Frames(2);
        Assert.False(sprite.enabled);
        Frames(97);
        Assert.Equal("Stage1", SceneManager.GetActiveScene().name);
        Frames(4);
        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PushedOffTheLeftEdgeTheShipDiesAtOnce()
    {
        Frames(150);
        // At x -7 the ship counts a hit within one frame, and the GameOver scene is active 102
        // frames later.
        Ship.transform.position = new Vector3(-7f, 0, 0);
        Frames(1);
        Assert.Equal(1, Ship.HitCount);
        Frames(102);
        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
    }
}
