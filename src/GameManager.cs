/*
 * Persistent singleton holding score, high score, lives and difficulty rank. While a player exists
 * it copies the player's upgrades into the Mem_ fields every frame for the next scene's Player to
 * read in Start; without a player it resets them to starting values. It also grants a life per
 * 10000 points.
 */
using UnityEngine;

//ゲーム全体を管理する
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public Player player;
    public AudioSource Audio;
    public AudioClip ExtendSE;
    public int Score = 0;
    public int Highscore = 0;
    public int Mem_Power;
    public float Mem_Speed;
    public int Mem_Missile;
    public bool Mem_Double;
    public bool Mem_Laser;
    public int Mem_Option;
    public bool Mem_Shield;
    public int Rank = 1;
    public int Life;
    int Extend_Line = 10000; // 基礎値は1万

    void Awake()
    {
        // A copy arriving with a new scene destroys itself so the first keeps its state.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        Highscore = PlayerPrefs.GetInt("Highscore", 0);
    }

    void Update()
    {
        if (player)
        {
            Mem_Power = player.selectedPowerUp;
            Mem_Speed = player.speed;
            Mem_Missile = player.maxMissile;
            Mem_Double = player.doubleBullet;
            Mem_Laser = player.laserEnabled;
            Mem_Option = player.OptionCount;
            Mem_Shield = player.shieldEnabled;
            // Score 45000, three options and two hits give 1 + 2 + 1 - 1 = 3; rank never drops
            // below 1.
            Rank = Mathf.Max(1, 1 + Score / 20000 + Mem_Option / 2 - Player.instance.HitCount / 2);
        }
        else
        {
            instance.Mem_Power = -1;
            instance.Mem_Speed = 3f;
            instance.Mem_Missile = 0;
            instance.Mem_Double = false;
            instance.Mem_Laser = false;
            instance.Mem_Option = 0;
            instance.Mem_Shield = false;
        }
        if (Score > Highscore) PlayerPrefs.SetInt("Highscore", Highscore = Score);
        // At most one extend per frame: passing 10000 grants a life and moves the line to 20000.
        if (Extend_Line < Score && player)
        {
            Audio.PlayOneShot(ExtendSE);
            Life++;
            Extend_Line += 10000;
        }
    }

    public void ChangeScene(string name)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }
}
