/*
 * Drives Player from xunit through the same text lines a user types, then checks the status it
 * returns, the save files in the data folder and the scripts' fields. Each test gets a new
 * instance, so the constructor makes its temporary folder, captures console output and loads the
 * menu, and Dispose deletes the folder. Player, SceneManager and Input keep static state, so every
 * test depends on that Player.Start to replace the previous test's scene. The expected positions
 * and fuel values follow from the stub's fixed 0.02-second frames and the layout Player's Game
 * builds.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static System.IO.File;

// Each test plays examples/Player's scenes from "MainMenu" with a fresh data folder, as a user would.
public class Jobs : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter console = new StringWriter();

    public Jobs()
    {
        Console.SetOut(console);
        Player.Start(dir);
    }

    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// ToArray makes every line play: Select over an array followed by Last can call the selector
    /// on the last element only.
    /// </summary>
    static string Play(params string[] lines) => lines.Select(Player.Play).ToArray().Last();
    static string Save(string name) => Application.persistentDataPath + "\\SaveData\\" + name;
    static Transform Find(string name) => GameObject.Find(name).transform;
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static bool Near(Vector3 a, Vector3 b, float tolerance) => (a - b).magnitude < tolerance;

    [Fact]
    public void SaveFilesAreMadeWhereMissingAndKeptOtherwise()
    {
        // Start's first frame has already made the default files. The second Start below runs the
        // menu again over files that now exist.
        Assert.Equal("0\n1\n", ReadAllText(Save("progress.txt")));
        Assert.Equal("", ReadAllText(Save("lit_lanterns.txt")));
        WriteAllText(Save("progress.txt"), "2\n0.5\n");
        WriteAllText(Save("lit_lanterns.txt"), "Lantern1\n");
        Player.Start(dir);
        Assert.Equal("2\n0.5\n", ReadAllText(Save("progress.txt")));
        Assert.Equal("Lantern1\n", ReadAllText(Save("lit_lanterns.txt")));
    }

    [Fact]
    public void ResetWritesNoLanternsAndFullFuelKeepingLaterLines()
    {
        WriteAllText(Save("progress.txt"), "3\n0.4\nextra\n");
        WriteAllText(Save("lit_lanterns.txt"), "Lantern1\n");
        Assert.Equal("MainMenu", Play("click Reset"));
        Assert.Equal(new[] { "0", "1", "extra" }, ReadAllLines(Save("progress.txt")));
        Assert.Equal("", ReadAllText(Save("lit_lanterns.txt")));
    }

    [Fact]
    public void ButtonsLoadScenes()
    {
        Assert.StartsWith("Game ", Play("click Play"));
        // An empty line plays one frame without input, and that frame ends the game because the
        // fuel is at 0.
        Get<GameScript>("GameController").torchFuel.value = 0;
        Assert.Equal("GameOver", Play(""));
        Assert.Equal("MainMenu", Play("click Menu"));
    }

    [Fact]
    public void GameRestoresProgressAndWarnsOfLanternsTheSceneLacks()
    {
        WriteAllText(Save("progress.txt"), "2\n0.4\n");
        WriteAllText(Save("lit_lanterns.txt"), "Lantern1\nLantern9\nLantern3\n");
        // The count comes from the progress file's first line, not from the names found: three
        // names, one of them missing, still give lanternsLit 2.
        Assert.Contains("fuel 0.4 lanternsLit 2 fires [Lantern1 Lantern3]", Play("click Play"));
        Assert.Contains("Lantern not found: Lantern9", console.ToString());
    }

    [Fact]
    public void LightingCostsFuelCountsAndDancesAtTheLimit()
    {
        Play("click Play");
        Assert.Contains("shown [LanternTooltip]", Play("touch Lantern1"));
        // Lighting takes the fuel from 1 to 0.7 and hides the tooltip; repeating this on the same
        // lantern below costs nothing.
        Assert.Contains("fuel 0.7 lanternsLit 1 fires [Lantern1] shown []", Play("E"));
        Assert.Contains("fuel 0.7 lanternsLit 1 fires [Lantern1] shown []", Play("leave Lantern1", "touch Lantern1", "E"));
        Play("leave Lantern1", "touch Lantern2 E", "leave Lantern2", "touch Lantern3 E", "leave Lantern3", "touch Campfire E", "leave Campfire");
        Assert.Null(Get<Animator>("Player").state);
        // Lanterns 2 and 3 drop the fuel to about 0.1, the campfire refills it to 1, and Lantern4,
        // the fourth lit, brings it back to 0.7.
        Assert.Contains("fuel 0.7 lanternsLit 4", Play("touch Lantern4 E"));
        Assert.Equal("Character_dance", Get<Animator>("Player").state);
        Assert.Equal(new[] { "Lantern1", "Lantern2", "Lantern3", "Lantern4" }, Get<Character_Anims>("Player").lanternsToLight);
    }

    [Fact]
    public void CampfireRefuelsAndLeavingHidesTooltips()
    {
        Play("click Play", "touch Lantern1 E", "touch Lantern2");
        Assert.Contains("fuel 0.7 lanternsLit 1 fires [Lantern1] shown []", Play("leave Lantern2"));
        Assert.Contains("shown [CampfireTooltip]", Play("touch Campfire"));
        Assert.Contains("fuel 1 ", Play("E"));
        Assert.Contains("shown []", Play("leave Campfire"));
        // Both triggers are entered before the single E, which lights Lantern2 and refuels, ending
        // at full fuel.
        Assert.Contains("fuel 1 lanternsLit 2 fires [Lantern1 Lantern2]", Play("touch Lantern2 touch Campfire E"));
    }

    [Fact]
    public void FourthLanternFromFullEmptiesTheTorchAndEndsTheGame()
    {
        Play("click Play", "touch Lantern1 E", "leave Lantern1", "touch Lantern2 E", "leave Lantern2", "touch Lantern3 E", "leave Lantern3");
        UnityEngine.UI.Slider fuel = Get<GameScript>("GameController").torchFuel;
        // Three lanterns leave about 0.1, and the fourth's 0.3 takes the slider to exactly 0, not
        // below.
        Assert.Equal("GameOver", Play("touch Lantern4 E"));
        Assert.Equal(0, fuel.value);
    }

    [Fact]
    public void SaveQuitWritesProgressAndPlayingAgainRestoresIt()
    {
        WriteAllText(Save("progress.txt"), "0\n1\nextra\n");
        // Escape pauses the game, which shows the panel that SaveQuit needs to be clickable.
        Play("click Play", "touch Lantern2 E", "Escape");
        Assert.Equal("MainMenu", Play("click SaveQuit"));
        Assert.Equal(new[] { "1", "0.7", "extra" }, ReadAllLines(Save("progress.txt")));
        Assert.Equal("Lantern2\n", ReadAllText(Save("lit_lanterns.txt")));
        Assert.Contains("fuel 0.7 lanternsLit 1 fires [Lantern2]", Play("click Play"));
    }

    [Fact]
    public void EscapePausesAndEscapeOrResumeUnpauses()
    {
        Play("click Play");
        Behaviour anims = Get<Character_Anims>("Player"), move = Get<TPMPlayerMove>("Player");
        Assert.Contains("shown [PausePanel]", Play("Escape"));
        Assert.False(anims.enabled || move.enabled);
        // Held W moves nothing while both scripts are disabled.
        Assert.Contains("player (0.00, 0.00, 0.00)", Play("W"));
        Assert.Contains("shown []", Play("Escape"));
        Assert.True(anims.enabled && move.enabled);
        // Resume is clickable only because the Escape line before it showed the panel.
        Assert.Contains("shown []", Play("Escape", "click Resume"));
        Assert.True(anims.enabled && move.enabled);
        Get<PauseMenu>("PauseMenu").canPause = false;
        Assert.Contains("shown []", Play("Escape"));
    }

    [Fact]
    public void WalkingMovesRelativeToTheCameraWithGravityAndTurnsToItsYaw()
    {
        Play("click Play");
        Transform player = Find("Player"), cam = Find("Main Camera");
        player.position = new Vector3(0, 1, 0);
        // 50 frames of 0.02 seconds at speed 5 move the player 5 units along z, and gravity brings
        // y from 1 to 0.
        Assert.Contains("Walking True state  player (0.00, 0.00, 5.00)", Play("50 W"));
        Play("mouse 1000 0");
        Vector3 start = player.position;
        Assert.Contains("Walking False", Play("30 D"));
        // 30 frames at 5 units a second give 3 units along the camera's right, which the mouse
        // turn changed.
        Assert.True(Near(player.position - start, 3 * cam.right, 0.01f));
        Assert.True(Near(player.forward, cam.forward, 0.1f));
        Play("mouse 0 500", "S");
        Assert.Equal(0, player.position.y);
    }

    [Fact]
    public void CameraOrbitsWithinPitchLimitsAndTheWallPullsItIn()
    {
        // -4.5 is the front face of the wall centred at z -5.
        Assert.Contains("camera (0.00, 0.00, -4.50)", Play("click Play"));
        // (0, 7.66, -6.43) lies 10 units from the player at the origin, at 50 degrees above level.
        Assert.Contains("camera (0.00, 7.66, -6.43)", Play("mouse 0 1000"));
        Assert.Contains("camera (0.00, 0.00, -4.50)", Play("mouse 0 -2000"));
        Transform cam = Find("Main Camera");
        Vector3 toPlayer = Find("Player").position - cam.position;
        Assert.True(Near(cam.forward, toPlayer * (1 / toPlayer.magnitude), 0.001f));
    }

    [Fact]
    public void BillboardFacesTheCameraUnlessTheCameraIsOnIt()
    {
        Play("click Play", "");
        Transform billboard = Find("Billboard"), cam = Find("Main Camera");
        Vector3 toCamera = cam.position - billboard.position;
        Assert.True(Near(billboard.forward, toCamera * (1 / toCamera.magnitude), 0.001f));
        Quaternion kept = billboard.rotation;
        // The billboard sits 0.05 above the camera, nearly on it, so it must keep its rotation.
        billboard.position = cam.position + new Vector3(0, 0.05f, 0);
        Play("");
        Assert.Equal(kept, billboard.rotation);
    }
}
