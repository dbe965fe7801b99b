/*
 * Builds in code what the game's scripts expect from the inspector. It makes a canvas with
 * LineControl and its hidden helper line, and three node prefabs registered for AbilityController,
 * with two recipes and a Steam craft action. It also makes an AudioController, a fading button and
 * two ConditionBlockers. AddComponent on an active object calls Awake at once, so each
 * controller's fields are filled after its Awake but before the first Engine.Frame calls Start.
 * Press, Drag and Release act as the pointer on one node and must come in that order, since the
 * later two use the node Press stored. Print writes the state the example shows after each
 * command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

// The engine's part for one scene: its objects wired as the inspector would, and the pointer.
public class Scene
{
    public GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
    public AbilityController abilityController;
    public AudioController audioController;
    public ButtonColorController buttonColorController;
    public Button lockedButton;
    public GameObject secret = new GameObject("Secret");
    public AbilityContainer pressed;

    public Scene()
    {
        var helperLine = new GameObject("HelperLine").AddComponent<LineRenderer>();
        helperLine.transform.parent = canvas.transform;
        helperLine.gameObject.SetActive(false);
        // The canvas is active, so LineControl's Awake runs here and sets LineControl.Instance
        // before helperLine is assigned.
        canvas.AddComponent<LineControl>().helperLine = helperLine;

        string[] names = { "Fire", "Water", "Air" };
        // Select passes each name's index, so Fire sits at x 0, Water at 200 and Air at 400.
        Resources.Register("Prefabs/Abilites", names.Select(Prefab).ToArray());
        abilityController = new GameObject("AbilityController").AddComponent<AbilityController>();
        abilityController.abilitesParent = canvas.transform;
        // Storm has a recipe but no craft action; only Steam's action prints.
        abilityController.abilityCrafts = new[] { Craft("Steam", "Fire", "Water"), Craft("Storm", "Air", "Water") };
        abilityController.craftActions = new[] { new AbilityController.CraftAction { craftName = "Steam", onCraft = new UnityEvent() } };
        abilityController.craftActions[0].onCraft.AddListener(() => Console.WriteLine("Crafted Steam"));
        abilityController.onOutOffClue = new GameObject("Clue");
        abilityController.onOutOffClue.SetActive(false);

        audioController = new GameObject("Music").AddComponent<AudioController>();
        audioController.soundGroupName = "Music";
        audioController.scrollbar = audioController.gameObject.AddComponent<Scrollbar>();
        audioController.audioMixer = new AudioMixer();

        buttonColorController = new GameObject("FadingButton").AddComponent<ButtonColorController>();
        buttonColorController.buttonText = buttonColorController.gameObject.AddComponent<TMP_Text>();
        buttonColorController.buttonImage = buttonColorController.gameObject.AddComponent<Image>();

        lockedButton = new GameObject("LockedButton").AddComponent<Button>();
        // Starts locked; its blocker needs both metSage and gotKey, while the secret's blocker
        // needs either metSage or gotMap.
        lockedButton.interactable = false;
        Blocker(lockedButton.gameObject, ConditionBlocker.CheckType.All, true, "metSage", "gotKey");
        secret.SetActive(false);
        Blocker(secret, ConditionBlocker.CheckType.Any, true, "metSage", "gotMap");
    }

    // A node prefab, each 200 to the right of the one before.
    static GameObject Prefab(string name, int index)
    {
        var prefab = new GameObject(name, typeof(RectTransform));
        prefab.SetActive(false);
        prefab.GetComponent<RectTransform>().anchoredPosition = new Vector2(200 * index, 0);
        var node = prefab.AddComponent<AbilityContainer>();
        node.abilityName = name;
        node.maxConnection = 2;
        // The tip is a child of the prefab, so Instantiate clones it and each node gets its own.
        node.shineObj = prefab.AddComponent<Outline>();
        node.shineObj.enabled = false;
        node.tip = new GameObject(name + "Tip");
        node.tip.transform.parent = prefab.transform;
        node.tip.SetActive(false);
        return prefab;
    }

    // A recipe of one link, listed both ways.
    public static AbilityController.AbilityCraft Craft(string craftName, string a, string b)
    {
        // One link has to match both ordered pairs, as the Final test shows, so a recipe lists
        // both: (Fire, Water) then (Water, Fire).
        var pairs = new List<SerializableVars.StringPair> { new(a, b), new(b, a) };
        return new AbilityController.AbilityCraft { craftName = craftName, craftStruct = pairs };
    }

    public static ConditionBlocker Blocker(GameObject target, ConditionBlocker.CheckType checkType, bool unLock, params string[] conditions)
    {
        var blocker = new GameObject(target.name + "Blocker").AddComponent<ConditionBlocker>();
        blocker.targetObject = target;
        blocker.unLock = unLock;
        // Reflection reaches non-public fields too, as the loader does.
        Engine.SetField(blocker, "conditions", conditions.ToList());
        Engine.SetField(blocker, "checkType", checkType);
        return blocker;
    }

    // A Dialog asset as the editor's Create > Dialogs menu makes it, with one new branch.
    public static DialogeContainer NewDialog()
    {
        var dialog = ScriptableObject.CreateInstance<DialogeContainer>();
        dialog.name = typeof(DialogeContainer).GetCustomAttribute<CreateAssetMenuAttribute>().fileName;
        // CreateInstance has already made the public branch list empty rather than null, so Add
        // works.
        dialog.dialogeBranches.Add(new DialogeContainer.DialogeBranch());
        return dialog;
    }

    /// <summary>
    /// The static list spans every Scene made in the process, so a second Scene's nodes follow the
    /// first's; the tests clear it before each Scene.
    /// </summary>
    public List<AbilityContainer> Nodes => AbilityContainer.abilityContainers;

    public void Press(int node, int button)
    {
        pressed = Nodes[node];
        // Button 0 makes a left drag and 1 a right drag, which LineControl reads for the helper
        // line; the pointer starts on the node, so Drag's first delta is measured from there.
        Input.mouseButtons[button] = true;
        Input.mousePosition = pressed.rectTransform.anchoredPosition;
        pressed.OnPointerDown(new PointerEventData());
        pressed.OnBeginDrag(new PointerEventData());
    }

    public void Drag(float x, float y)
    {
        var to = new Vector2(x, y);
        // Example: after Press on Fire at (0, 0), Drag(30, 40) sends delta (30, 40), and a
        // following Drag(50, 40) sends (20, 0).
        var delta = to - Input.mousePosition;
        Input.mousePosition = to;
        pressed.OnDrag(new PointerEventData { delta = delta });
    }

    public void Release()
    {
        // Buttons are cleared before OnEndDrag, so the handler reads every button as up; Release
        // with no Press before it throws on the null node.
        Array.Clear(Input.mouseButtons);
        pressed.OnEndDrag(new PointerEventData());
        pressed = null;
    }

    public void Print()
    {
        foreach (var node in Nodes)
        {
            var links = node.connectionDatas.Select(c => $" link {c.pair.abilityName} {(Vector2)c.line.GetPosition(0)}-{(Vector2)c.line.GetPosition(1)}");
            Console.WriteLine($"{node.abilityName} {node.rectTransform.anchoredPosition}{string.Concat(links)} shine {node.shineObj.enabled} tip {node.tip.activeSelf}");
        }
        audioController.audioMixer.GetFloat("Music", out var level);
        Console.WriteLine($"clue {abilityController.onOutOffClue.activeSelf}; Music {level} dB; button alpha {buttonColorController.buttonImage.color.a:0.##}; "
            + $"locked button interactable {lockedButton.interactable}; secret {secret.activeSelf}");
    }
}
