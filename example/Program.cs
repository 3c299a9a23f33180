using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// The start: plays the host's part. It loads the boot scene and runs frames, pressing Escape and the
/// menu's buttons, starts the game and sends the triggers that a player running through the world sets
/// off, then goes back to the menu and quits.
/// </summary>
public static class Program {
    public static void Main() {
        Scenes.Register();
        UnityEngine.Random.InitState(7);

        SceneManager.LoadScene(0);
        Host.Step();
        Host.Step();
        Console.WriteLine($"Scene {SceneManager.GetActiveScene().buildIndex} loaded: the menu");
        Host.Step(90);
        MenuController menu = Find<MenuController>().Single();
        Console.WriteLine($"Music: {GlobalState.audioSource.clip.name}, playing {GlobalState.audioSource.isPlaying}, looping {GlobalState.audioSource.loop}");
        Console.WriteLine("Fonts: " + string.Join(", ", Find<Text>().Select(t => $"{t.gameObject.name} in {t.font?.name}")));
        Console.WriteLine("Showing: " + Showing(menu));

        foreach (string button in new[] { "Escape", "Escape", "ToHowTo", "Escape", "ToCredits", "Escape" }) {
            if (button == "Escape") {
                Host.KeyUp(KeyCode.Escape);
            }
            else {
                Host.Send(menu.gameObject, button);
            }
            Host.Step();
            Console.WriteLine($"{button} -> showing {Showing(menu)}");
        }

        Host.Send(menu.gameObject, "LoadGame");
        Host.Step(30);
        Console.WriteLine($"Scene {SceneManager.GetActiveScene().buildIndex} loaded: the game, saving into {GlobalState.saveDirectory}");
        Collider player = Find<Player>().Single().GetComponent<Collider>();
        for (int run = 0; run < 5; run++) {
            // The player runs off the end of the farthest piece, which asks for the next one.
            ModularTerrain last = Find<ModularTerrain>().OrderBy(t => t.transform.position.z).Last();
            player.transform.position = last.endPoint.position;
            Host.Send(last.gameObject, "OnTriggerExit", player);
            Host.Step(30);
            Console.WriteLine("Pieces: " + string.Join(", ", Find<ModularTerrain>().Select(t => $"{t.gameObject.name} at {t.transform.position}")));
        }
        Console.WriteLine("Scales: " + string.Join(", ", Find<RandomScale>().Take(4).Select(s => $"{s.gameObject.name} {s.transform.localScale}")));

        MineBehavior mine = Find<MineBehavior>().First();
        Console.WriteLine($"The player touches {mine.gameObject.name} at {mine.transform.position}");
        Host.Send(mine.gameObject, "OnTriggerEnter", player);
        Host.Step();
        Console.WriteLine($"Player health: {Player.playerStats.health}; explosions: {Find<Transform>().Count(t => t.gameObject.name == "Explosion(Clone)")}; mine gone: {!Find<MineBehavior>().Contains(mine)}");

        // No script leads back to the menu; the host loads it to reach the quit screen.
        SceneManager.LoadScene(1);
        Host.Step(2);
        menu = Find<MenuController>().Single();
        Host.KeyUp(KeyCode.Escape);
        Host.Step();
        Console.WriteLine("Escape -> showing " + Showing(menu));
        menu.Quit();
        while (!Host.QuitRequested) {
            Host.Step();
        }
        Console.WriteLine("The application quit.");
    }

    static string Showing(MenuController menu) {
        return string.Join(", ", Shown(menu).Select(p => p.name));
    }
}
