// Plays Unity's part for SkinViewer: builds in code the scene that its //assign fields name, calls
// Start once, then runs one frame per typed command and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    public SkinViewer viewer;
    /// <summary>
    /// Kept as a list so Show prints the renderers in the order the constructor adds them, male
    /// chest first and the four hands last.
    /// </summary>
    readonly List<KeyValuePair<string, Renderer>> renderers = new List<KeyValuePair<string, Renderer>>();
    /// <summary>
    /// Cleared by the quitting handler; Run tests it before reading each line, so no command after
    /// quit is read.
    /// </summary>
    bool running = true;

    public Host()
    {
        viewer = new GameObject().AddComponent<SkinViewer>();
        viewer.characterTransform = new GameObject().transform;
        // Show reports this panel as open when it and its parents are active; it has no parent, so
        // only its own flag counts.
        viewer.instructionPanel = new GameObject();
        // Options in enum order: Chest Hands Head Hair; Male Female; Albedo Normal Emissive.
        viewer.choiceDrop = new GameObject().AddComponent<Dropdown>();
        viewer.sexDrop = new GameObject().AddComponent<Dropdown>();
        viewer.textureDrop = new GameObject().AddComponent<Dropdown>();

        // The prefab holds a Button, one child with a Text and another with a RawImage;
        // Instantiate copies the children along, and Show finds them with GetComponentInChildren.
        viewer.prefabButton = new GameObject();
        viewer.prefabButton.AddComponent<Button>();
        Child(viewer.prefabButton).AddComponent<Text>();
        Child(viewer.prefabButton).AddComponent<RawImage>();
        viewer.buttonList = new GameObject().transform;

        // Each renderer sits under characterTransform and is recorded under its name for Show.
        viewer.maleChestRenderer = Add<Renderer>("maleChest");
        viewer.maleHeadRender = Add<Renderer>("maleHead");
        viewer.maleEyes = Add<Renderer>("maleEyes");
        viewer.maleMouth = Add<Renderer>("maleMouth");
        viewer.femaleChestRenderer = Add<Renderer>("femaleChest");
        viewer.femaleHeadRender = Add<Renderer>("femaleHead");
        viewer.femaleEyes = Add<Renderer>("femaleEyes");
        viewer.femaleMouth = Add<Renderer>("femaleMouth");
        viewer.hairRenderer = Add<Renderer>("hair");
        viewer.handRenderers = new SkinnedMeshRenderer[4];
        for (int i = 0; i < 4; i++)
            viewer.handRenderers[i] = Add<SkinnedMeshRenderer>("hand" + i);

        // Application.Quit raises this event, which ends Run's loop after the current frame.
        Application.quitting += () => running = false;
    }

    static GameObject Child(GameObject parent)
    {
        GameObject child = new GameObject();
        child.transform.parent = parent.transform;
        return child;
    }

    T Add<T>(string name) where T : Renderer, new()
    {
        T renderer = Child(viewer.characterTransform.gameObject).AddComponent<T>();
        renderers.Add(new KeyValuePair<string, Renderer>(name, renderer));
        return renderer;
    }

    public static void Main(string[] args)
    {
        // The first argument must name the data folder; it is set before the scene is built and
        // started.
        Application.dataPath = args[0];
        Host host = new Host();
        host.Start(Console.Out);
        host.Run(Console.In, Console.Out);
    }

    /// <summary>
    /// Calls Start once, as Unity does before the first frame.
    /// </summary>
    public void Start(TextWriter output)
    {
        // Start goes through Frame, so its exceptions are printed, Update runs once and the first
        // screen is shown.
        Frame(output, () => Call("Start"));
    }

    /// <summary>
    /// Reads commands one a line, each one frame: the command's event, Update, the end of the
    /// frame. Stops at quit or at the end of the input.
    /// </summary>
    public void Run(TextReader input, TextWriter output)
    {
        string line;
        while (running && (line = input.ReadLine()) != null)
        {
            // Runs of spaces are ignored and a blank line is skipped without a frame; with no
            // argument the argument is "0", so "click" alone clicks button 0.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Action handler = Handler(words[0], words.Length > 1 ? words[1] : "0");
            if (handler == null)
            {
                output.WriteLine("commands: left right part N sex N map N click N instructions remove last reload save quit");
                continue;
            }
            Frame(output, handler);
        }
    }

    Action Handler(string command, string argument)
    {
        int n;
        // A missing or non-numeric argument leaves n at 0; no range is checked here, so "part 9"
        // reaches the dropdown as 9.
        int.TryParse(argument, out n);
        switch (command)
        {
            // Only holds the key; Frame clears the held keys after Update, so each left or right
            // command counts as one frame of holding.
            case "left": return () => Input.keysHeld.Add(KeyCode.LeftArrow);
            case "right": return () => Input.keysHeld.Add(KeyCode.RightArrow);
            // Sets the value, then calls ChanceChoice itself, since the stub Dropdown raises no
            // change event.
            case "part": return () => { viewer.choiceDrop.value = n; viewer.ChanceChoice(); };
            case "sex": return () => { viewer.sexDrop.value = n; viewer.ChanceChoice(); };
            case "map": return () => { viewer.textureDrop.value = n; viewer.ChanceChoice(); };
            case "click": return () => viewer.buttonList.GetChild(n).GetComponent<Button>().onClick.Invoke();
            case "instructions": return viewer.ToggleInstructions;
            case "remove": return viewer.RemoveTexture;
            case "last": return viewer.ReloadLast;
            case "reload": return viewer.ReloadFiles;
            case "save": return viewer.AutoRename;
            case "quit": return viewer.Quit;
        }
        return null;
    }

    // Unity calls Start and Update however they are declared.
    void Call(string method)
    {
        // Only non-public instance methods are found; Invoke wraps whatever the method throws in a
        // TargetInvocationException, which Catch unwraps.
        typeof(SkinViewer).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewer, null);
    }

    void Frame(TextWriter output, Action handler)
    {
        // Handler and Update are caught apart, so a failing command still gets its Update.
        Catch(output, handler);
        Catch(output, () => Call("Update"));
        // Destroyed objects leave the scene before Show, so removed buttons are not printed.
        UnityEngine.Object.EndFrame();
        Input.keysHeld.Clear();
        Show(output);
    }

    // As in Unity, an exception from a handler is printed and the run goes on.
    static void Catch(TextWriter output, Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            // Unwrapped so the printed type and message are the viewer's own, not the reflection
            // wrapper's.
            if (e is TargetInvocationException) e = e.InnerException;
            output.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }

    void Show(TextWriter output)
    {
        output.WriteLine("turn " + viewer.characterTransform.eulerAngles.y);
        foreach (KeyValuePair<string, Renderer> pair in renderers)
        {
            // Disabled renderers are skipped, so only the renderers the viewer left enabled appear
            // on the screen.
            if (!pair.Value.enabled) continue;
            // An emission color never set prints RGBA(0, 0, 0, 0), the default that Material.Get
            // falls back to.
            Material material = pair.Value.material;
            output.WriteLine(pair.Key + ": albedo " + Size(material.GetTexture("_MainTex")) + ", normal " + Size(material.GetTexture("_BumpMap"))
                + ", emission " + Size(material.GetTexture("_EmissionMap")) + " " + material.GetColor("_EmissionColor"));
        }
        output.Write("buttons:");
        for (int i = 0; i < viewer.buttonList.childCount; i++)
        {
            GameObject button = viewer.buttonList.GetChild(i).gameObject;
            output.Write(" " + button.GetComponentInChildren<Text>().text + " " + Size(button.GetComponentInChildren<RawImage>().texture) + ";");
        }
        output.WriteLine();
        output.WriteLine("instructions " + (viewer.instructionPanel.activeInHierarchy ? "open" : "closed"));
    }

    static string Size(Texture texture)
    {
        return texture == null ? "none" : texture.width + "x" + texture.height;
    }
}
