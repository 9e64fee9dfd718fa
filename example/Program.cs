// The start: loads the first scene as Unity would, then reads lines of "N [KEY ...]" from its input,
// steps N frames holding those keys, and prints what the game's own state says.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static readonly string[] KeyNames = { "Up", "Down", "Left", "Right", "Z", "X", "C", "Return" };
    static readonly KeyCode[] Keys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.Return };

    static void Main(string[] args)
    {
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Title");
        string line;
        for (int number = 1; (line = Console.ReadLine()) != null; number++)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (!int.TryParse(words[0], out int frames) || frames < 0 || words.Skip(1).Any(w => !KeyNames.Contains(w)))
            {
                Console.WriteLine($"line {number} skipped: expected \"N [KEY ...]\" with keys {string.Join(" ", KeyNames)}: {line}");
                continue;
            }
            Input.Hold(words.Skip(1).Select(w => Keys[Array.IndexOf(KeyNames, w)]).ToArray());
            for (int i = 0; i < frames; i++) Runtime.Step();
            Console.WriteLine(Status());
        }
    }

    static string Status()
    {
        var game = GameManager.instance;
        var ship = Player.instance;
        string text = $"frame {Time.frameCount} scene {SceneManager.GetActiveScene().name} ship {(ship ? ship.transform.position.ToString() : "none")}"
            + $" Score {game.Score} Highscore {game.Highscore} Life {game.Life} Rank {game.Rank}";
        if (ship)
            text += $" power {ship.selectedPowerUp} options {ship.option.transform.childCount} shields {ship.shieldCount}";
        text += $" bullets {GameObject.FindGameObjectsWithTag("PlayerBullet").Length} enemy bullets {GameObject.FindGameObjectsWithTag("EnemyBullet").Length}";
        foreach (var enemy in UnityEngine.Object.FindObjectsOfType<GeneralEnemy>())
            text += $"\n  {enemy.name} {enemy.transform.position} hp {enemy.hp}";
        foreach (var barrier in UnityEngine.Object.FindObjectsOfType<Unti>())
            if (barrier.GetComponent<Renderer>().material.GetTexture("_Tex2") is Texture2D mask)
                text += $"\n  {barrier.name} {barrier.transform.position} mask {mask.GetPixels().Count(pixel => pixel.r >= 0.5f)} of {mask.GetPixels().Length} pixels full";
        return text;
    }
}
