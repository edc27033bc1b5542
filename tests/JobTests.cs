/*
 * Drives SkinViewer end to end through Host. xUnit makes a new instance for each test: its
 * constructor writes two PNG files into a temporary Skins folder, and Dispose deletes the whole
 * folder. Run feeds commands to one host as consecutive frames and returns only the last frame's
 * screen. Click and Buttons derive button indexes and the expected buttons line from
 * Directory.GetFiles, so expectations follow the folder's own order. Tests then check the printed
 * screen, texture identity or the files that save writes.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The host's state is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of SkinViewer, each through the example's scene and typed commands, on a data
/// folder with a.png (4x2) and b.png (2x3).
/// </summary>
public class JobTests : IDisposable
{
    static readonly byte[] A = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAAEElEQVR4nGNocFCAIwZkDgBeGgcBzSxwNQAAAABJRU5ErkJggg==");
    static readonly byte[] B = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAADCAIAAAA2iEnWAAAAEElEQVR4nGNocFAAIgYUCgA5dQVB6juf/wAAAABJRU5ErkJggg==");

    readonly string data = Path.Combine(Path.GetTempPath(), "skins" + Guid.NewGuid().ToString("N"));
    readonly string skins;

    public JobTests()
    {
        skins = Path.Combine(data, "Skins");
        Directory.CreateDirectory(skins);
        File.WriteAllBytes(Path.Combine(skins, "a.png"), A);
        File.WriteAllBytes(Path.Combine(skins, "b.png"), B);
    }

    public void Dispose()
    {
        Directory.Delete(data, true);
    }

    /// <summary>
    /// Starts the example's scene on the data folder.
    /// </summary>
    Host Start(TextWriter output)
    {
        Application.dataPath = data;
        Host host = new Host();
        host.Start(output);
        return host;
    }

    /// <summary>
    /// Runs the commands and gives what the screen shows after the last of them.
    /// </summary>
    static string Run(Host host, params string[] commands)
    {
        StringWriter output = new StringWriter();
        host.Run(new StringReader(string.Join("\n", commands)), output);
        // Carriage returns are dropped so expectations written with \n match; the last "turn "
        // starts the last frame, e.g. "left", "left" prints turn 5 then turn 10, and only the turn
        // 10 screen is returned.
        string screen = output.ToString().Replace("\r", "");
        return screen.Substring(screen.LastIndexOf("turn "));
    }

    string Run(params string[] commands)
    {
        // Each call builds a fresh host, so choices made in one call do not carry into the next.
        return Run(Start(TextWriter.Null), commands);
    }

    /// <summary>
    /// The command that clicks the button of the file: buttons follow the folder's own order.
    /// </summary>
    string Click(string file)
    {
        // A file missing from the folder gives index -1, and "click -1" throws inside the frame.
        return "click " + Array.IndexOf(Directory.GetFiles(skins, "*.png"), Path.Combine(skins, file));
    }

    /// <summary>
    /// The buttons line, each label given with its image size, in the folder's order.
    /// </summary>
    string Buttons(params string[] labels)
    {
        string line = "buttons:";
        foreach (string path in Directory.GetFiles(skins, "*.png"))
            line += " " + Array.Find(labels, label => label.StartsWith(Path.GetFileName(path) + " ")) + ";";
        return line + "\n";
    }

    [Fact]
    public void StartShowsTheMaleModelAndListsTheSkins()
    {
        StringWriter output = new StringWriter();
        Start(output);
        string screen = output.ToString().Replace("\r", "");
        Assert.Contains("maleChest: albedo none", screen);
        Assert.Contains("maleHead:", screen);
        Assert.DoesNotContain("female", screen);
        Assert.DoesNotContain("hair", screen);
        Assert.Contains(Buttons("a.png 4x2", "b.png 2x3"), screen);

        // With Skins gone, a new start is expected to list no buttons and to make the folder
        // again; Environment.NewLine is used since this output is not normalized.
        Directory.Delete(skins, true);
        output = new StringWriter();
        Start(output);
        Assert.Contains("buttons:" + Environment.NewLine, output.ToString());
        Assert.True(Directory.Exists(skins));
    }

    [Fact]
    public void InstructionsOpenAndClose()
    {
        Assert.Contains("instructions closed", Run("instructions"));
        Assert.Contains("instructions open", Run("instructions", "instructions"));
    }

    [Fact]
    public void ArrowsTurnTheModelFiveDegreesAFrame()
    {
        // Two frames of left give 10; one of right takes 0 to -5, which Wrap turns into (-5 % 360
        // + 360) % 360 = 355.
        Assert.StartsWith("turn 10", Run("left", "left"));
        Assert.StartsWith("turn 355", Run("right"));
    }

    [Fact]
    public void DropdownsChooseMapSexAndPartInOptionOrder()
    {
        // Female, Emissive and Hands are picked, so a.png lands on the hands' emission map in
        // white; removing "female" must leave no "male" renderer.
        string screen = Run("sex 1", "map 2", "part 1", Click("a.png"));
        Assert.Contains("femaleChest: albedo none", screen);
        Assert.Contains("hair:", screen);
        Assert.DoesNotContain("male", screen.Replace("female", ""));
        Assert.Contains("hand3: albedo none, normal none, emission 4x2 RGBA(1, 1, 1, 1)", screen);

        // On a fresh host, Normal and Head are picked; the later out-of-range values are expected
        // to leave those choices in place.
        screen = Run("map 1", "part 2", "map 7", "part 9", "sex 5", Click("b.png"));
        Assert.Contains("maleHead: albedo none, normal 2x3, emission none", screen);
        Assert.Contains("maleChest: albedo none, normal none", screen);
    }

    [Fact]
    public void ClickPutsTheSkinOnTheChosenPartAndMap()
    {
        // While Male, the chest gets a.png as albedo, b.png as normal and a.png as emission; after
        // sex 1 the female chest is expected to show all three.
        string screen = Run(Click("a.png"), "map 1", Click("b.png"), "map 2", Click("a.png"), "sex 1");
        Assert.Contains("femaleChest: albedo 4x2, normal 2x3, emission 4x2 RGBA(1, 1, 1, 1)", screen);
        Assert.Contains("femaleHead: albedo none", screen);
        Assert.Contains("hand0: albedo none", screen);

        screen = Run("part 1", Click("b.png"));
        for (int i = 0; i < 4; i++)
            Assert.Contains("hand" + i + ": albedo 2x3", screen);
        Assert.Contains("maleChest: albedo none", screen);

        screen = Run("part 3", "sex 1", Click("a.png"));
        Assert.Contains("hair: albedo 4x2", screen);
        Assert.Contains("femaleHead: albedo none", screen);

        // Text under a .png name is not an image; the test expects the size shown below on both
        // the button and the chest.
        File.WriteAllText(Path.Combine(skins, "c.png"), "no image");
        screen = Run(Click("c.png"));
        Assert.Contains("c.png 1920x1920;", screen);
        Assert.Contains("maleChest: albedo 1920x1920", screen);
    }

    [Fact]
    public void RemoveClearsOnlyTheChosenPartAndMap()
    {
        Host host = Start(TextWriter.Null);
        // The clicks fill the chest's three maps and the head's emission; remove with part 0 and
        // map still 2 is expected to clear just the chest emission and set its color black.
        string screen = Run(host, Click("a.png"), "map 1", Click("b.png"), "map 2", Click("a.png"), "part 2", Click("a.png"), "part 0", "remove");
        Assert.Contains("maleChest: albedo 4x2, normal 2x3, emission none RGBA(0, 0, 0, 1)", screen);
        Assert.Contains("maleHead: albedo none, normal none, emission 4x2 RGBA(1, 1, 1, 1)", screen);
        Assert.Contains("maleChest: albedo 4x2, normal none", Run(host, "map 1", "remove"));
    }

    [Fact]
    public void ReapplyReadsTheFilesAgain()
    {
        Host host = Start(TextWriter.Null);
        Run(host, Click("a.png"));
        // The file changes on disk after the click; "last" is expected to read it again, so the
        // chest shows the new size.
        File.WriteAllBytes(Path.Combine(skins, "a.png"), B);
        Assert.Contains("maleChest: albedo 2x3", Run(host, "last"));
    }

    [Fact]
    public void ReloadRebuildsTheButtonsFromTheFolder()
    {
        File.WriteAllBytes(Path.Combine(skins, "d.png"), B);
        File.WriteAllBytes(Path.Combine(skins, "e.txt"), A);
        Host host = Start(TextWriter.Null);
        Texture image = host.viewer.buttonList.GetChild(0).gameObject.GetComponentInChildren<RawImage>().texture;
        string screen = Run(host, "reload", "click 0", "reload");
        Assert.Contains(Buttons("a.png 4x2", "b.png 2x3", "d.png 2x3"), screen);
        // Clicks and reloads make no new texture for a file that has one.
        Assert.Same(image, host.viewer.buttonList.GetChild(0).gameObject.GetComponentInChildren<RawImage>().texture);
        Assert.Same(image, host.viewer.maleChestRenderer.material.GetTexture("_MainTex"));
    }

    [Fact]
    public void SaveCopiesEachChosenFileUnderItsFixedName()
    {
        string custom = Path.Combine(skins, "CustomSkin");
        Directory.CreateDirectory(custom);
        // The run chooses no chest emission, so this file is expected to stay as it is, making
        // five files along with the four saved ones.
        File.WriteAllBytes(Path.Combine(custom, "MaleChest_Emission.png"), B);
        // Chest albedo gets a.png; head normal gets b.png under the _Specular name; hair emission
        // gets a.png as FemaleHair while Male; hands albedo gets b.png.
        Run(Click("a.png"), "map 1", "part 2", Click("b.png"), "part 3", "map 2", Click("a.png"), "part 1", "map 0", Click("b.png"), "save");
        Assert.Equal(A, File.ReadAllBytes(Path.Combine(custom, "MaleChest_Albedo.png")));
        Assert.Equal(B, File.ReadAllBytes(Path.Combine(custom, "MaleHead_Specular.png")));
        Assert.Equal(A, File.ReadAllBytes(Path.Combine(custom, "FemaleHair_Emission.png")));
        Assert.Equal(B, File.ReadAllBytes(Path.Combine(custom, "Hands_Albedo.png")));
        Assert.Equal(B, File.ReadAllBytes(Path.Combine(custom, "MaleChest_Emission.png")));
        Assert.Equal(5, Directory.GetFiles(custom).Length);

        Run("sex 1", Click("b.png"), "save");
        Assert.Equal(B, File.ReadAllBytes(Path.Combine(custom, "FemaleChest_Albedo.png")));
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        // The quit frame prints turn 0 and ends the loop, so "left" is never read.
        Assert.StartsWith("turn 0", Run("quit", "left"));
    }
}
