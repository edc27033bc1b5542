/*
 * Lets a user try PNG textures from the project's Skins folder on a character model and save the
 * chosen ones. ReloadFiles makes one button per PNG. A click passes that path to LoadItem, which
 * stores it in the slot picked by the part and texture dropdowns and calls the matching Reload
 * method to push textures onto cached materials. Start must run first, because it caches the
 * materials that the Load, Reload and Remove methods write to, and then builds the list. GetImage
 * keeps one texture per path, which buttons and materials share. AutoRename copies the stored
 * paths to fixed names under Skins/CustomSkin.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class SkinViewer : MonoBehaviour {

    public GameObject instructionPanel; //assign
    public Transform characterTransform; //assign
    /// <summary>
    /// ChanceChoice reads each dropdown's index and maps it by position onto TexturePart, Sex and
    /// Choice, so the option order in each dropdown has to match the enum order.
    /// </summary>
    public Dropdown choiceDrop, sexDrop, textureDrop; //assign

    /// <summary>
    /// ReloadFiles looks up a Text child, a RawImage child and a Button on each instance, so the
    /// prefab needs all three.
    /// </summary>
    public GameObject prefabButton; //assign
    public Transform buttonList; //assign

    /// <summary>
    /// Holds the full paths found by the latest ReloadFiles. Each button reads its entry by index
    /// when clicked, so changing the list between rebuilds changes what a button loads.
    /// </summary>
    public List<string> fileLocations = new List<string>();

    /// <summary>
    /// These start at the first member of each enum. ChanceChoice updates them, and LoadItem,
    /// RemoveTexture and AutoRename read them to pick the slot and target file.
    /// </summary>
    public TexturePart textureChoice = TexturePart.Albedo;
    public Sex sexChoice = Sex.Male;
    public Choice choice = Choice.Chest;

    /// <summary>
    /// Start caches these from Renderer.material, which gives each renderer its own instance, so
    /// edits here change only that renderer.
    /// </summary>
    private Material femaleChest, maleChest;
    public Renderer maleChestRenderer, femaleChestRenderer; //assign
    /// <summary>
    /// Start reads entries 0 to 3, so the array needs at least four renderers.
    /// </summary>
    public SkinnedMeshRenderer[] handRenderers; //assign

    private Material maleHead, femaleHead;
    public Renderer maleHeadRender, femaleHeadRender; //assign

    /// <summary>
    /// Only SwitchSex uses these, to turn them on or off; no textures are set on them here.
    /// </summary>
    public Renderer maleMouth, maleEyes, femaleMouth, femaleEyes; //assign

    private Material hairMaterial;
    public Renderer hairRenderer; //assign

    // One texture per file, shared by the buttons and materials that show it.
    private Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();

    #region Locations
    /// <summary>
    /// Each part keeps three source paths: the plain name holds the albedo, _N the normal map and
    /// _E the emission map. The string "None" marks an empty slot; the Reload methods then clear
    /// that texture, and AutoRename skips the copy.
    /// </summary>
    private string lastChestLocation = "None";
    private string lastChestLocation_N = "None";
    private string lastChestLocation_E = "None";

    /// <summary>
    /// Index i holds the material of handRenderers[i]. ReloadHands writes the same texture to all
    /// four.
    /// </summary>
    private Material[] hands = new Material[4]; //assoc 0,1,2,3
    private string lastHandLocation = "None";
    private string lastHandLocation_N = "None";
    private string lastHandLocation_E = "None";

    private string lastHeadLocation = "None";
    private string lastHeadLocation_N = "None";
    private string lastHeadLocation_E = "None";

    private string lastHairLocation = "None";
    private string lastHairLocation_N = "None";
    private string lastHairLocation_E = "None";
    #endregion

    #region Choices
    /// <summary>
    /// Members follow textureDrop indices 0 to 2 and choose the slot written: Albedo goes to
    /// _MainTex, Normal to _BumpMap and Emissive to _EmissionMap.
    /// </summary>
    public enum TexturePart
    {
        Albedo,
        Normal,
        Emissive
    }
    #endregion
    #region Sex
    /// <summary>
    /// Decides which renderers SwitchSex shows and which Male or Female file names AutoRename
    /// writes for chest and head.
    /// </summary>
    public enum Sex
    {
        Male,
        Female
    }
    #endregion
    #region Choice
    /// <summary>
    /// Member order matches choiceDrop indices 0 to 3. LoadItem and RemoveTexture dispatch on it.
    /// </summary>
    public enum Choice
    {
        Chest,
        Hands,
        Head,
        Hair
    }
    #endregion

    /// <summary>
    /// The toggle is based on activeInHierarchy. If a parent of the panel is inactive, the check
    /// reads false, so each call sets the panel active instead of flipping it.
    /// </summary>
    public void ToggleInstructions()
    {
        instructionPanel.SetActive(!instructionPanel.activeInHierarchy);
    }

    /// <summary>
    /// While an arrow key is held, turns the character around Y by a fixed 5 degrees per frame.
    /// There is no Time.deltaTime, so speed follows frame rate: at 60 frames per second that is 300
    /// degrees per second. Holding both keys applies +5 and then -5 in the same frame, so the model
    /// stays still.
    /// </summary>
    private void Update()
    {
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            characterTransform.Rotate(new Vector3(0, 5, 0));
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            characterTransform.Rotate(new Vector3(0, -5, 0));
        }
    }

    /// <summary>
    /// An index outside the mapped range leaves the earlier value in place. SwitchSex runs right
    /// after sexChoice is set so the visible meshes match it. The part choice set afterwards has no
    /// effect on it.
    /// </summary>
    public void ChanceChoice()
    {
        if (textureDrop.value == 0) textureChoice = TexturePart.Albedo;
        if (textureDrop.value == 1) textureChoice = TexturePart.Normal;
        if (textureDrop.value == 2) textureChoice = TexturePart.Emissive;
        if (sexDrop.value == 0) sexChoice = Sex.Male;
        if (sexDrop.value == 1) sexChoice = Sex.Female;
        SwitchSex();
        if (choiceDrop.value == 0) choice = Choice.Chest;
        if (choiceDrop.value == 1) choice = Choice.Hands;
        if (choiceDrop.value == 2) choice = Choice.Head;
        if (choiceDrop.value == 3) choice = Choice.Hair;
    }

    /// <summary>
    /// Shows one set of head, chest, eyes and mouth renderers and hides the other. Hair is shown
    /// only for Female, and the hand renderers are not touched. No material changes here, and every
    /// Reload writes both male and female materials, so loaded textures carry over when switching.
    /// </summary>
    public void SwitchSex()
    {
        if (sexChoice == Sex.Male)
        {
            maleChestRenderer.enabled = true;
            maleHeadRender.enabled = true;
            maleEyes.enabled = true;
            maleMouth.enabled = true;

            hairRenderer.enabled = false;
            femaleHeadRender.enabled = false;

            femaleChestRenderer.enabled = false;
            femaleMouth.enabled = false;
            femaleEyes.enabled = false;
        }
        else
        {
            maleChestRenderer.enabled = false;
            maleHeadRender.enabled = false;
            maleEyes.enabled = false;
            maleMouth.enabled = false;

            hairRenderer.enabled = true;
            femaleMouth.enabled = true;
            femaleEyes.enabled = true;
            
            femaleHeadRender.enabled = true;
            femaleChestRenderer.enabled = true;
        }
        
    }

    /// <summary>
    /// Copies each non-empty slot to a fixed name in Skins/CustomSkin, using backslash paths. Chest
    /// and head get Male or Female names by the current sexChoice only. Hair always gets FemaleHair
    /// names, and hands get Hands names with no sex prefix. Normal-map slots are written as
    /// *_Specular.png: with Female chosen and lastHeadLocation_N set, that file becomes
    /// FemaleHead_Specular.png. If a source file is missing, File.Copy throws and the remaining
    /// copies do not run.
    /// </summary>
    public void AutoRename()
    {
        // CreateDirectory also creates the parent Skins folder if it is absent.
        if(!Directory.Exists(Application.dataPath + "\\Skins\\CustomSkin\\"))
        {
            Directory.CreateDirectory(Application.dataPath + "\\Skins\\CustomSkin\\");
        }

        // Each slot first deletes any existing target because File.Copy without
        // overwrite throws when the target exists. If the source is the same file as the target,
        // the delete removes it before the copy.
        if (lastChestLocation != "None")
        {
            if(sexChoice == Sex.Female)
            {
                if(File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\FemaleChest_Albedo.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\FemaleChest_Albedo.png");

                File.Copy(lastChestLocation, Application.dataPath + "\\Skins\\CustomSkin\\FemaleChest_Albedo.png");
            }
            if (sexChoice == Sex.Male)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\MaleChest_Albedo.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\MaleChest_Albedo.png");

                File.Copy(lastChestLocation, Application.dataPath + "\\Skins\\CustomSkin\\MaleChest_Albedo.png");
            }

        }
        if (lastChestLocation_N != "None")
        {
            if(sexChoice == Sex.Female)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\FemaleChest_Specular.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\FemaleChest_Specular.png");
                File.Copy(lastChestLocation_N, Application.dataPath + "\\Skins\\CustomSkin\\FemaleChest_Specular.png");
            }
            if(sexChoice == Sex.Male)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\MaleChest_Specular.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\MaleChest_Specular.png");
                File.Copy(lastChestLocation_N, Application.dataPath + "\\Skins\\CustomSkin\\MaleChest_Specular.png");
            }
        }
        if (lastChestLocation_E != "None")
        {
            if(sexChoice == Sex.Female)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\FemaleChest_Emission.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\FemaleChest_Emission.png");
                File.Copy(lastChestLocation_E, Application.dataPath + "\\Skins\\CustomSkin\\FemaleChest_Emission.png");
            }
            if(sexChoice == Sex.Male)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\MaleChest_Emission.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\MaleChest_Emission.png");
                File.Copy(lastChestLocation_E, Application.dataPath + "\\Skins\\CustomSkin\\MaleChest_Emission.png");
            }
        }

        #region Head

        if (lastHeadLocation != "None")
        {
            if(sexChoice == Sex.Female)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHead_Albedo.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHead_Albedo.png");
                File.Copy(lastHeadLocation, Application.dataPath + "\\Skins\\CustomSkin\\FemaleHead_Albedo.png");
            }
            if (sexChoice == Sex.Male)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\MaleHead_Albedo.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\MaleHead_Albedo.png");
                File.Copy(lastHeadLocation, Application.dataPath + "\\Skins\\CustomSkin\\MaleHead_Albedo.png");
            }
        }
        if (lastHeadLocation_N != "None")
        {
            if(sexChoice == Sex.Female)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHead_Specular.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHead_Specular.png");
                File.Copy(lastHeadLocation_N, Application.dataPath + "\\Skins\\CustomSkin\\FemaleHead_Specular.png");
            }
            if (sexChoice == Sex.Male)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\MaleHead_Specular.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\MaleHead_Specular.png");
                File.Copy(lastHeadLocation_N, Application.dataPath + "\\Skins\\CustomSkin\\MaleHead_Specular.png");
            }
        }
        if (lastHeadLocation_E != "None")
        {
            if(sexChoice == Sex.Female)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHead_Emission.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHead_Emission.png");
                File.Copy(lastHeadLocation_E, Application.dataPath + "\\Skins\\CustomSkin\\FemaleHead_Emission.png");
            }
            if(sexChoice == Sex.Male)
            {
                if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\MaleHead_Emission.png"))
                    File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\MaleHead_Emission.png");
                File.Copy(lastHeadLocation_E, Application.dataPath + "\\Skins\\CustomSkin\\MaleHead_Emission.png");
            }
        }
        #endregion

        #region Hair
        // Hair names carry the Female prefix whatever sexChoice holds.
        if (lastHairLocation != "None")
        {
            if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHair_Albedo.png"))
                File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHair_Albedo.png");
            File.Copy(lastHairLocation, Application.dataPath + "\\Skins\\CustomSkin\\FemaleHair_Albedo.png");
        }
        if (lastHairLocation_N != "None")
        {
            if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHair_Specular.png"))
                File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHair_Specular.png");
            File.Copy(lastHairLocation_N, Application.dataPath + "\\Skins\\CustomSkin\\FemaleHair_Specular.png");
        }
        if (lastHairLocation_E != "None")
        {
            if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHair_Emission.png"))
                File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\FemaleHair_Emission.png");
            File.Copy(lastHairLocation_E, Application.dataPath + "\\Skins\\CustomSkin\\FemaleHair_Emission.png");
        }
        #endregion

        #region Hands
        if (lastHandLocation != "None")
        {
            if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\Hands_Albedo.png"))
                File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\Hands_Albedo.png");
            File.Copy(lastHandLocation, Application.dataPath + "\\Skins\\CustomSkin\\Hands_Albedo.png");
        }
        if (lastHandLocation_N != "None")
        {
            if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\Hands_Specular.png"))
                File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\Hands_Specular.png");
            File.Copy(lastHandLocation_N, Application.dataPath + "\\Skins\\CustomSkin\\Hands_Specular.png");
        }
        if (lastHandLocation_E != "None")
        {
            if (File.Exists(Application.dataPath + "\\Skins\\CustomSkin\\Hands_Emission.png"))
                File.Delete(Application.dataPath + "\\Skins\\CustomSkin\\Hands_Emission.png");
            File.Copy(lastHandLocation_E, Application.dataPath + "\\Skins\\CustomSkin\\Hands_Emission.png");
        }
        #endregion
        // ReloadFiles lists only PNGs directly inside Skins, so the copies in CustomSkin get no
        // buttons.
        ReloadFiles();
    }

    /// <summary>
    /// Rebuilds fileLocations and the button list from the PNGs directly in Skins. Each button's
    /// thumbnail comes from GetImage, so a path already on a material shares that texture, and
    /// building the list re-reads each file into it.
    /// </summary>
    public void ReloadFiles()
    {
        fileLocations.Clear();
        if(!Directory.Exists(Application.dataPath + "/Skins"))
        {
            Directory.CreateDirectory(Application.dataPath + "/Skins");
        }

        // With only a pattern, GetFiles searches the top directory and not its subfolders.
        string[] locations = Directory.GetFiles(Application.dataPath + "/Skins", "*.png");
        for (int i = 0; i < locations.Length; i++)
        {
            fileLocations.Add(locations[i]);
        }

        // Destroy waits until the end of the frame, so childCount stays fixed through this loop.
        // Every old button is removed even though new ones are added below in the same frame.
        for (int i = 0; i < buttonList.childCount; i++)
        {
            Destroy(buttonList.GetChild(i).gameObject);
        }

        GameObject newButton;
        for (int i = 0; i < fileLocations.Count; i++)
        {
            newButton = Instantiate(prefabButton);
            // Setting parent keeps the world transform, so the scale picked up under the canvas is
            // reset to one below.
            newButton.transform.parent = buttonList;
            // Strips the folder so the button shows only the file name.
            newButton.GetComponentInChildren<Text>().text = Path.GetFileName(fileLocations[i]);
            // Copying i gives each listener its own index. Capturing i directly would share one
            // variable, leaving every button pointing at fileLocations.Count once the loop ends.
            int ID = i;
            newButton.transform.localScale = Vector3.one;
            // The path is looked up when the button is clicked, not when it is built.
            newButton.GetComponent<Button>().onClick.AddListener(() => LoadItem(fileLocations[ID]));
            newButton.GetComponentInChildren<RawImage>().texture = GetImage(fileLocations[ID]);
        }

    }

    public void Quit()
    {
        // In the editor Application.Quit does nothing; it only closes a built player.
        Application.Quit();
    }

    /// <summary>
    /// Sends the path to the Load method of the current part. That method picks the texture slot
    /// from textureChoice.
    /// </summary>
    private void LoadItem(string path)
    {

        if (choice == Choice.Chest) LoadChest(path);
        if (choice == Choice.Hands) LoadHands(path);
        if (choice == Choice.Head) LoadHead(path);
        if (choice == Choice.Hair) LoadHair(path);
    }

    /// <summary>
    /// Materials are cached before ReloadFiles creates buttons whose clicks write to them. Any
    /// inspector field marked assign that is left empty throws here.
    /// </summary>
    private void Start()
    {
        maleChest = maleChestRenderer.material;
        femaleChest = femaleChestRenderer.material;

        maleHead = maleHeadRender.material;
        femaleHead = femaleHeadRender.material;

        hairMaterial = hairRenderer.material;

        // Applies the starting sexChoice so that only one body set shows.
        SwitchSex();

        // Hands are cached after SwitchSex, which is safe because SwitchSex never touches hand
        // renderers.
        hands[0] = handRenderers[0].material;
        hands[1] = handRenderers[1].material;
        hands[2] = handRenderers[2].material;
        hands[3] = handRenderers[3].material;

        ReloadFiles();
    }

    /// <summary>
    /// Resets only the current slot of the current part to "None" and re-applies that part. This
    /// clears the texture and, for emission, sets the color to black. The cached texture for that
    /// file stays in images.
    /// </summary>
    public void RemoveTexture()
    {
        if (choice == Choice.Chest)
        {
            if (textureChoice == TexturePart.Albedo)
                lastChestLocation = "None";
            if (textureChoice == TexturePart.Emissive)
                lastChestLocation_E = "None";
            if (textureChoice == TexturePart.Normal)
                lastChestLocation_N = "None";
            ReloadChest();
        }

        if (choice == Choice.Hands)
        {
            if (textureChoice == TexturePart.Albedo)
                lastHandLocation = "None";
            if (textureChoice == TexturePart.Emissive)
                lastHandLocation_E = "None";
            if (textureChoice == TexturePart.Normal)
                lastHandLocation_N = "None";
            ReloadHands();
        }
        if (choice == Choice.Head)
        {
            if (textureChoice == TexturePart.Albedo)
                lastHeadLocation = "None";
            if (textureChoice == TexturePart.Emissive)
                lastHeadLocation_E = "None";
            if (textureChoice == TexturePart.Normal)
                lastHeadLocation_N = "None";

            ReloadHeads();
        }
        if (choice == Choice.Hair)
        {
            if (textureChoice == TexturePart.Albedo)
                lastHairLocation = "None";
            if (textureChoice == TexturePart.Emissive)
                lastHairLocation_E = "None";
            if (textureChoice == TexturePart.Normal)
                lastHairLocation_N = "None";

            ReloadHair();
        }
    }

    #region Reloads
    /// <summary>
    /// Writes all three chest slots to both the male and female materials. GetImage runs once per
    /// material, so each file is read and decoded twice, and both calls return the same Texture2D.
    /// A white emission color shows the map as it is; black with no map turns emission off.
    /// </summary>
    public void ReloadChest()
    {
        if (lastChestLocation != "None")
        {
            maleChest.SetTexture("_MainTex", GetImage(lastChestLocation));
            femaleChest.SetTexture("_MainTex", GetImage(lastChestLocation));
        }
        else
        {
            maleChest.SetTexture("_MainTex", null);
            femaleChest.SetTexture("_MainTex", null);
        }

        if (lastChestLocation_N != "None")
        {
            maleChest.SetTexture("_BumpMap", GetImage(lastChestLocation_N));
            femaleChest.SetTexture("_BumpMap", GetImage(lastChestLocation_N));
        }
        else
        {
            maleChest.SetTexture("_BumpMap", null);
            femaleChest.SetTexture("_BumpMap", null);
        }


        if (lastChestLocation_E != "None")
        {
            maleChest.SetTexture("_EmissionMap", GetImage(lastChestLocation_E));
            maleChest.SetColor("_EmissionColor", Color.white);

            femaleChest.SetTexture("_EmissionMap", GetImage(lastChestLocation_E));
            femaleChest.SetColor("_EmissionColor", Color.white);
        }
        else
        {
            maleChest.SetTexture("_EmissionMap", null);
            maleChest.SetColor("_EmissionColor", Color.black);

            femaleChest.SetTexture("_EmissionMap", null);
            femaleChest.SetColor("_EmissionColor", Color.black);
        }
    }

    /// <summary>
    /// Same scheme as ReloadChest, applied to the two head materials.
    /// </summary>
    public void ReloadHeads()
    {
        if (lastHeadLocation != "None")
        {
            maleHead.SetTexture("_MainTex", GetImage(lastHeadLocation));
            femaleHead.SetTexture("_MainTex", GetImage(lastHeadLocation));
        }
        else
        {
            maleHead.SetTexture("_MainTex", null);
            femaleHead.SetTexture("_MainTex", null);
        }

        if (lastHeadLocation_N != "None")
        {
            maleHead.SetTexture("_BumpMap", GetImage(lastHeadLocation_N));
            femaleHead.SetTexture("_BumpMap", GetImage(lastHeadLocation_N));
        }
        else
        {
            maleHead.SetTexture("_BumpMap", null);
            femaleHead.SetTexture("_BumpMap", null);
        }


        if (lastHeadLocation_E != "None")
        {
            maleHead.SetTexture("_EmissionMap", GetImage(lastHeadLocation_E));
            maleHead.SetColor("_EmissionColor", Color.white);
            
            femaleHead.SetTexture("_EmissionMap", GetImage(lastHeadLocation_E));
            femaleHead.SetColor("_EmissionColor", Color.white); 
        }
        else
        {
            maleHead.SetTexture("_EmissionMap", null);
            maleHead.SetColor("_EmissionColor", Color.black);

            femaleHead.SetTexture("_EmissionMap", null);
            femaleHead.SetColor("_EmissionColor", Color.black);
        }
    }

    /// <summary>
    /// A single hair material serves both sexes, though SwitchSex shows it only for Female.
    /// </summary>
    public void ReloadHair()
    {
        if (lastHairLocation != "None")
        {
            hairMaterial.SetTexture("_MainTex", GetImage(lastHairLocation));
        }
        else
            hairMaterial.SetTexture("_MainTex", null);

        if (lastHairLocation_N != "None")
        {
            hairMaterial.SetTexture("_BumpMap", GetImage(lastHairLocation_N));
        }
        else
            hairMaterial.SetTexture("_BumpMap", null);


        if (lastHairLocation_E != "None")
        {
            hairMaterial.SetTexture("_EmissionMap", GetImage(lastHairLocation_E));
            hairMaterial.SetColor("_EmissionColor", Color.white);
        }
        else
        {
            hairMaterial.SetTexture("_EmissionMap", null);
            hairMaterial.SetColor("_EmissionColor", Color.black);
        }
    }

    /// <summary>
    /// Applies each slot to all four hand materials. When a slot is set, GetImage runs four times
    /// for it, reading the file from disk each time.
    /// </summary>
    public void ReloadHands()
    {
        if (lastHandLocation != "None")
        {
            hands[0].SetTexture("_MainTex", GetImage(lastHandLocation));
            hands[1].SetTexture("_MainTex", GetImage(lastHandLocation));
            hands[2].SetTexture("_MainTex", GetImage(lastHandLocation));
            hands[3].SetTexture("_MainTex", GetImage(lastHandLocation));
        }
        else
        {
            hands[0].SetTexture("_MainTex", null);
            hands[1].SetTexture("_MainTex", null);
            hands[2].SetTexture("_MainTex", null);
            hands[3].SetTexture("_MainTex", null);
        }

        if (lastHandLocation_N != "None")
        {
            hands[0].SetTexture("_BumpMap", GetImage(lastHandLocation_N));
            hands[1].SetTexture("_BumpMap", GetImage(lastHandLocation_N));
            hands[2].SetTexture("_BumpMap", GetImage(lastHandLocation_N));
            hands[3].SetTexture("_BumpMap", GetImage(lastHandLocation_N));
        }
        else
        {
            hands[0].SetTexture("_BumpMap", null);
            hands[1].SetTexture("_BumpMap", null);
            hands[2].SetTexture("_BumpMap", null);
            hands[3].SetTexture("_BumpMap", null);
        }

        if (lastHandLocation_E != "None")
        {
            hands[0].SetTexture("_EmissionMap", GetImage(lastHandLocation_E));
            hands[1].SetTexture("_EmissionMap", GetImage(lastHandLocation_E));
            hands[2].SetTexture("_EmissionMap", GetImage(lastHandLocation_E));
            hands[3].SetTexture("_EmissionMap", GetImage(lastHandLocation_E));

            hands[0].SetColor("_EmissionColor", Color.white);
            hands[1].SetColor("_EmissionColor", Color.white);
            hands[2].SetColor("_EmissionColor", Color.white);
            hands[3].SetColor("_EmissionColor", Color.white);
        }
        else
        {
            hands[0].SetColor("_EmissionColor", Color.black);
            hands[1].SetColor("_EmissionColor", Color.black);
            hands[2].SetColor("_EmissionColor", Color.black);
            hands[3].SetColor("_EmissionColor", Color.black);
            hands[0].SetTexture("_EmissionMap", null);
            hands[1].SetTexture("_EmissionMap", null);
            hands[2].SetTexture("_EmissionMap", null);
            hands[3].SetTexture("_EmissionMap", null);
        }
    }

    /// <summary>
    /// Re-applies every part from its stored paths. Each call re-reads the files, so changes made
    /// on disk show up.
    /// </summary>
    public void ReloadLast()
    {
        ReloadChest();
        ReloadHands();
        ReloadHeads();
        ReloadHair();
    }
    #endregion

    #region Loads
    /// <summary>
    /// Stores the path in the slot chosen by textureChoice, replacing the earlier path, and then
    /// re-applies the chest.
    /// </summary>
    public void LoadChest(string path)
    {
        if (textureChoice == TexturePart.Albedo)
            lastChestLocation = path;
        if (textureChoice == TexturePart.Normal)
            lastChestLocation_N = path;
        if (textureChoice == TexturePart.Emissive)
            lastChestLocation_E = path;

        ReloadChest();
    }

    /// <summary>
    /// Same as LoadChest, for the hair slots.
    /// </summary>
    public void LoadHair(string path)
    {
        if (textureChoice == TexturePart.Albedo)
            lastHairLocation = path;
        if (textureChoice == TexturePart.Normal)
            lastHairLocation_N = path;
        if (textureChoice == TexturePart.Emissive)
            lastHairLocation_E = path;

        ReloadHair();
    }

    /// <summary>
    /// Same as LoadChest, for the head slots.
    /// </summary>
    public void LoadHead(string path)
    {
        if (textureChoice == TexturePart.Albedo)
            lastHeadLocation = path;
        if (textureChoice == TexturePart.Normal)
            lastHeadLocation_N = path;
        if (textureChoice == TexturePart.Emissive)
            lastHeadLocation_E = path;
        ReloadHeads();
    }

    /// <summary>
    /// Same as LoadChest, for the hand slots.
    /// </summary>
    public void LoadHands(string path)
    {
        if (textureChoice == TexturePart.Albedo)
            lastHandLocation = path;
        if (textureChoice == TexturePart.Normal)
            lastHandLocation_N = path;
        if (textureChoice == TexturePart.Emissive)
            lastHandLocation_E = path;

        ReloadHands();
    }
    #endregion

    public Texture2D GetImage(string path)
    {
        // The 1920 size is only a starting value; LoadImage resizes the texture to the decoded
        // image. If the bytes are not a readable image, the texture keeps its placeholder or earlier
        // contents. Each file gets one texture, made on its first call and reloaded on the next.
        Texture2D myTexture;
        // Entries are never removed, so every path loaded so far keeps its texture in memory.
        if (!images.TryGetValue(path, out myTexture))
            images[path] = myTexture = new Texture2D(1920, 1920); //default

        // ReadAllBytes throws if the file was moved or deleted since it was listed, for example
        // for a button whose PNG was removed before the next ReloadFiles.
        myTexture.LoadImage(File.ReadAllBytes(path));

        return myTexture;
    }




}
