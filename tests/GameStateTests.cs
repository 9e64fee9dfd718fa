/*
 * Checks that GameManager survives a scene reload with the score and the ship's upgrades kept,
 * gives lives and rank as the score grows, lowers rank on hits, and carries the high score into a
 * fresh run through PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class GameStateTests : GameTest
{
    [Fact]
    public void GameManagerKeepsScoreUpgradesLivesRankAndHighscore()
    {
        Load("Stage1");
        Frames(1);
        var first = GameManager.instance;
        first.Score = 500;
        Ship.speed = 5;
        Ship.maxMissile = 1;
        Ship.laserEnabled = true;
        Ship.selectedPowerUp = 4;
        // Each press of C is followed by an empty frame. Buying slots 4 and 5 gives the one option
        // and two shields checked after the reload.
        Frames(1, KeyCode.C);
        Frames(1);
        Ship.selectedPowerUp = 5;
        Frames(1, KeyCode.C);
        Frames(1);

        first.ChangeScene("Stage1");
        Frames(2);
        Assert.Same(first, GameManager.instance);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Equal(500, first.Score);
        Assert.Equal(5f, Ship.speed);
        Assert.Equal(1, Ship.maxMissile);
        Assert.True(Ship.laserEnabled);
        Assert.Equal(1, Ship.option.transform.childCount);
        Assert.Equal(2, Ship.shieldCount);
        Assert.True(Ship.animateState.isEmpty[1] && Ship.animateState.isEmpty[3] && Ship.animateState.isEmpty[5]);

        int life = first.Life;
        // Crossing 10001 and then 20001 adds one life each and raises the rank to 2. HitCount 4
        // then lowers the rank to 1.
        first.Score = 10001;
        Frames(2);
        Assert.Equal(life + 1, first.Life);
        first.Score = 20001;
        Frames(2);
        Assert.Equal(life + 2, first.Life);
        Assert.Equal(2, first.Rank);
        Ship.HitCount = 4;
        Frames(1);
        Assert.Equal(1, first.Rank);

        // The high score follows the score, and a later run reads it back.
        Assert.Equal(20001, first.Highscore);
        NewRun();
        Load("Title");
        Frames(1);
        Assert.Equal(20001, GameManager.instance.Highscore);
        Assert.Equal(0, GameManager.instance.Score);
    }
}
