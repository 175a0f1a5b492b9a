// The engine's part: builds the scenes as the inspector wires them and plays lines of words.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    // The loaded scene's buttons: what a click calls, and the panel that must show for it (or null).
    static Dictionary<string, (GameObject panel, Action click)> buttons;
    /// <summary>
    /// Objects whose active state Status prints under "shown", in this order. Only Game assigns it,
    /// and Status reads it only in the Game scene.
    /// </summary>
    static GameObject[] shown;

    /// <summary>
    /// Prints the status after the menu's first frame, then one status for each line of standard
    /// input until the input ends.
    /// </summary>
    public static void Main(string[] args)
    {
        Console.WriteLine(Start(args[0]));
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Play(line));
        }
    }

    // The save files go inside dataDir, the scripts' backslashes being part of their names.
    public static string Start(string dataDir)
    {
        // Trailing slashes are trimmed and one is put back, so "/tmp/d//" and "/tmp/d" both give
        // "/tmp/d/".
        Application.persistentDataPath = dataDir.TrimEnd('/') + "/";
        // These are registered before the first frame because LoadScene only queues a name, and
        // RunFrame looks up that name's builder when the frame ends.
        SceneManager.builders["MainMenu"] = MainMenu;
        SceneManager.builders["Game"] = Game;
        SceneManager.builders["GameOver"] = GameOver;
        SceneManager.LoadScene("MainMenu");
        // This frame loads MainMenu at its end, and Frame then runs the new scene's first frame,
        // so the menu's scripts have started before the status is taken.
        Frame(new(), true, 0, 0);
        return Status();
    }

    static void MainMenu()
    {
        CreateSaveDataFiles saveData = new GameObject("SaveData").AddComponent<CreateSaveDataFiles>();
        BtnLoadsScene loader = new GameObject("Buttons").AddComponent<BtnLoadsScene>();
        buttons = new() { ["Play"] = (null, () => loader.LoadScene("Game")), ["Reset"] = (null, saveData.ResetData) };
    }

    static void GameOver()
    {
        BtnLoadsScene loader = new GameObject("Buttons").AddComponent<BtnLoadsScene>();
        buttons = new() { ["Menu"] = (null, () => loader.LoadScene("MainMenu")) };
    }

    static void Game()
    {
        GameObject player = new GameObject("Player");
        Character_Anims anims = player.AddComponent<Character_Anims>();
        TPMPlayerMove move = player.AddComponent<TPMPlayerMove>();
        player.AddComponent<Animator>();
        player.AddComponent<CharacterController>();

        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        TPMCameraMove orbit = cam.AddComponent<TPMCameraMove>();
        orbit.lookAt = orbit.Player = player.transform;
        // Only bit 8 is set, so a raycast with this mask sees only the wall, the one object on
        // layer 8.
        orbit.collisionLayer = 1 << 8;
        move.Speed = 5;
        move.Cam = cam.transform;

        GameScript game = new GameObject("GameController").AddComponent<GameScript>();
        game.torchFuel = new GameObject("TorchFuel").AddComponent<Slider>();
        game.gameOverScene = "GameOver";

        for (int i = 1; i <= 4; i++)
        {
            GameObject lantern = new GameObject("Lantern" + i) { tag = "Lantern" };
            lantern.AddComponent<Collider>();
            lantern.AddComponent<Lantern>().fire = Hidden("Fire" + i);
        }
        new GameObject("Campfire") { tag = "Campfire" }.AddComponent<Collider>();
        new GameObject("Billboard").AddComponent<TextureBillboard>().transform.position = new Vector3(0, 2, 6);
        GameObject wall = new GameObject("Wall") { layer = 8 };
        wall.transform.position = new Vector3(0, 0, -5);
        // The box spans z from -5.5 to -4.5, so a ray from the player towards -z meets it at -4.5,
        // the camera's z in the tests.
        wall.AddComponent<Collider>().size = new Vector3(10, 4, 1);

        anims.gameController = game;
        anims.lanternTooltip = Hidden("LanternTooltip");
        anims.campfireTooltip = Hidden("CampfireTooltip");
        anims.lanternsLitLimit = 4;
        anims.lanternsToLight = new string[0];

        PauseMenu pause = new GameObject("PauseMenu").AddComponent<PauseMenu>();
        pause.character = player;
        pause.pauseMenu = Hidden("PausePanel");
        shown = new[] { anims.lanternTooltip, anims.campfireTooltip, pause.pauseMenu };
        // Both buttons need the pause panel active; while the panel is hidden, a click on either
        // is refused as an unknown word.
        buttons = new() { ["Resume"] = (pause.pauseMenu, pause.Unpause), ["SaveQuit"] = (pause.pauseMenu, anims.SaveQuit) };
    }

    /// <summary>
    /// Inactive objects can't be found by GameObject.Find, and Status omits them until a script
    /// activates them.
    /// </summary>
    static GameObject Hidden(string name)
    {
        GameObject hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    // Plays one line of words (see README.md); returns what the scene shows after it.
    public static string Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        bool counted = words.Length > 0 && int.TryParse(words[0], out frames);
        // int.TryParse leaves 0 when it fails, so without this a line with no count would run no
        // frame; "50 W" runs 50 frames, "W" one, and "0 W" none.
        frames = counted ? frames : 1;
        HashSet<KeyCode> keys = new();
        List<Action> once = new();
        float dx = 0, dy = 0;
        // This is null outside the Game scene, so touch and leave there fall through to the
        // unknown-word reply.
        GameObject player = GameObject.Find("Player");
        for (int i = counted ? 1 : 0; i < words.Length; i++)
        {
            string word = words[i], name = i + 1 < words.Length ? words[i + 1] : "";
            GameObject touched = GameObject.Find(name);
            // Names match exactly, case included, so "e" is unknown; each named key is held on
            // every frame of the line.
            if (Enum.GetNames<KeyCode>().Contains(word))
            {
                keys.Add(Enum.Parse<KeyCode>(word));
            }
            else if (word == "mouse" && i + 2 < words.Length && float.TryParse(name, out dx) && float.TryParse(words[i + 2], out dy))
            {
                // Skips both numbers. A later mouse word overwrites dx and dy, which apply on
                // every frame of the line.
                i += 2;
            }
            else if ((word == "touch" || word == "leave") && player != null && touched?.GetComponent<Collider>() != null)
            {
                once.Add(() => player.SendMessage(word == "touch" ? "OnTriggerEnter" : "OnTriggerExit", touched.GetComponent<Collider>()));
                i++;
            }
            else if (word == "click" && buttons.TryGetValue(name, out var button) && (button.panel == null || button.panel.activeSelf))
            {
                once.Add(button.click);
                i++;
            }
            else
            {
                // Returns before any collected action or frame runs, so a line with one bad word
                // changes nothing. The reply shows that word and the next one, e.g. "click Resume"
                // while unpaused.
                return "unknown word, line skipped: " + string.Join(" ", words.Skip(i).Take(2));
            }
        }
        // Actions run in word order before the first frame, so in "touch Lantern2 E" the trigger
        // is entered before E is pressed.
        once.ForEach(action => action());
        for (int i = 0; i < frames; i++)
        {
            // Keys are held on every frame but count as pressed only on the first, so "50 E"
            // presses E once.
            Frame(keys, i == 0, dx, dy);
        }
        return Status();
    }

    // A newly loaded scene runs its first frame before any input reaches it.
    static void Frame(HashSet<KeyCode> keys, bool pressed, float dx, float dy)
    {
        Input.keys = keys;
        Input.down = pressed ? keys : new();
        Input.mouseX = dx;
        Input.mouseY = dy;
        if (SceneManager.RunFrame())
        {
            // Recursing also covers a scene loaded by a new scene's first frame. These extra
            // frames don't count toward the line's frames, and any frames left then play in the
            // new scene with the same keys held.
            Frame(new(), true, 0, 0);
        }
    }

    static string Status()
    {
        if (SceneManager.loaded != "Game")
        {
            return SceneManager.loaded;
        }
        GameObject player = GameObject.Find("Player");
        Character_Anims anims = player.GetComponent<Character_Anims>();
        Animator animator = player.GetComponent<Animator>();
        // Lanterns come in creation order and objects without a Lantern are skipped, giving e.g.
        // "fires [Lantern1 Lantern3]".
        IEnumerable<string> fires = SceneManager.objects.Where(g => g.GetComponent<Lantern>()?.fire.activeSelf == true).Select(g => g.name);
        return $"Game fuel {anims.gameController.torchFuel.value} lanternsLit {anims.lanternsLit} fires [{string.Join(" ", fires)}]"
            + $" shown [{string.Join(" ", shown.Where(g => g.activeSelf).Select(g => g.name))}] Walking {animator.GetBool("Walking")} state {animator.state}"
            + $" player {player.transform.position} camera {GameObject.Find("Main Camera").transform.position} billboard {GameObject.Find("Billboard").transform.forward}";
    }
}
