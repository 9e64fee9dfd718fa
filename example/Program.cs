// The start: loads the first scene as Unity would, then reads lines of "N [KEY ...]" from its input,
// steps N frames holding those keys, and prints what the game's own state says.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// KeyNames and Keys are parallel arrays: a name's index in the first picks its key in the
    /// second, so they must keep the same order and length.
    /// </summary>
    static readonly string[] KeyNames = { "Up", "Down", "Left", "Right", "Z", "X", "C", "Return" };
    static readonly KeyCode[] Keys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.Return };

    static void Main(string[] args)
    {
        // The handler is added before the first LoadScene so that the opening scene is built too;
        // every later load goes through Scenes.Build the same way.
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        // The first argument picks the starting scene, for example Stage3 to begin at the tentacle
        // ship; without one the game opens on the title.
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Title");
        string line;
        for (int number = 1; (line = Console.ReadLine()) != null; number++)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // A bad count, a negative one or any unknown key name skips the whole line before
            // Input.Hold, so the keys held before stay held.
            if (!int.TryParse(words[0], out int frames) || frames < 0 || words.Skip(1).Any(w => !KeyNames.Contains(w)))
            {
                Console.WriteLine($"line {number} skipped: expected \"N [KEY ...]\" with keys {string.Join(" ", KeyNames)}: {line}");
                continue;
            }
            // Hold replaces the held set: "1 Z" then "1 Z" presses Z only once, since a key goes
            // down only when it was not held before, and "0" releases every key and prints the
            // state without stepping.
            Input.Hold(words.Skip(1).Select(w => Keys[Array.IndexOf(KeyNames, w)]).ToArray());
            // The status is printed once after all N frames, not after each.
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
        // The test is on the Unity object, so a destroyed player prints as none and its fields are
        // not read.
        if (ship)
            text += $" power {ship.selectedPowerUp} options {ship.option.transform.childCount} shields {ship.shieldCount}";
        foreach (var bgm in UnityEngine.Object.FindObjectsOfType<BGMManager>())
            text += $" music {bgm.audioSource.clip?.name}";
        text += $" bullets {GameObject.FindGameObjectsWithTag("PlayerBullet").Length} enemy bullets {GameObject.FindGameObjectsWithTag("EnemyBullet").Length}";
        foreach (var enemy in UnityEngine.Object.FindObjectsOfType<GeneralEnemy>())
            text += $"\n  {enemy.name} {enemy.transform.position} hp {enemy.hp}";
        foreach (var moai in UnityEngine.Object.FindObjectsOfType<Moai_Boss>())
            text += $"\n  {moai.name} {moai.transform.position} State {moai.State} Jump {moai.Jump} Emit {moai.Emit} Kick {moai.Kick} death {moai.death}";
        foreach (var worm in UnityEngine.Object.FindObjectsOfType<ParaControl>())
            text += $"\n  {worm.name} head {worm.Head.position} part 0 {(worm.Parts[0] ? worm.Parts[0].position.ToString() : "gone")} Destroyed {worm.Destroyed}";
        foreach (var notice in UnityEngine.Object.FindObjectsOfType<NoticeControl>())
            text += $"\n  {notice.name} {notice.transform.position} cover {notice.Cover[0].position}";
        foreach (var tomy in UnityEngine.Object.FindObjectsOfType<Tomy>())
            text += $"\n  {tomy.name} {tomy.transform.position} scale {tomy.TomyVisual.localScale.x:0.00} arms {string.Join(" ", tomy.Arm.Select(arm => arm ? $"{arm.transform.eulerAngles.z:0} {arm.ArmComponents[0].localRotation.eulerAngles.z:0}" : "gone"))}";
        // Only barriers whose material holds a _Tex2 texture are listed; a pixel counts as full
        // when its red is at least 0.5.
        foreach (var barrier in UnityEngine.Object.FindObjectsOfType<Unti>())
            if (barrier.GetComponent<Renderer>().material.GetTexture("_Tex2") is Texture2D mask)
                text += $"\n  {barrier.name} {barrier.transform.position} mask {mask.GetPixels().Count(pixel => pixel.r >= 0.5f)} of {mask.GetPixels().Length} pixels full";
        return text;
    }
}
