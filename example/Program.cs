// The example host does the game's part: it builds a small stand-in scene of the game, loads the plug-in
// as the loader does, and takes the player's clicks as typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CraftingBook;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The first argument picks the language, and English is the default. Only "French" switches the
// words (see the constructor), though any value is passed to SetLanguage. Start loads the plug-in,
// and the first Print shows the screen before any command is read.
var scene = new Scene(args.Length > 0 ? args[0] : "English"); scene.Start(); Print();
// Each command is echoed after "> " so the output reads as a transcript. Run already runs a frame,
// so the labels printed after it show that frame's result. The loop ends when ReadLine returns
// null at the end of input.
for (string line; (line = Console.ReadLine()) != null;) { Console.WriteLine($"> {line}"); if (!scene.Run(line.Trim())) Console.WriteLine("(nothing to do)"); Print(); }
// The game destroys its plug-ins when it quits.
Object.Destroy(scene.Plugin.gameObject);

// Prints every visible label as "path: text", in the order Labels gives.
void Print() { foreach (var label in scene.Labels()) Console.WriteLine(label); }

public sealed class Scene
{
    // Each token with its English and French word.
    private static readonly string[][] Words =
    [
        ["item_wood", "Wood", "Bois"], ["item_stone", "Stone", "Pierre"], ["item_resin", "Resin", "Résine"], ["item_flint", "Flint", "Silex"], ["item_deerhide", "Deer hide", "Peau de cerf"],
        ["item_copper", "Copper", "Cuivre"], ["item_tin", "Tin", "Étain"], ["item_iron", "Iron", "Fer"], ["piece_workbench", "Workbench", "Établi"], ["piece_forge", "Forge", "Forge"],
        ["item_hammer", "Hammer", "Marteau"], ["item_hammer_description", "Builds and repairs.", "Construit et répare."], ["item_torch", "Torch", "Torche"], ["item_torch_description", "Lights the way.", "Éclaire le chemin."],
        ["item_raft", "Raft", "Radeau"], ["item_raft_description", "Floats.", "Flotte."], ["item_arrow", "Flint arrow", "Flèche en silex"], ["item_arrow_description", "Sharp.", "Pointue."],
        ["item_tunic", "Leather tunic", "Tunique de cuir"], ["item_tunic_description", "Keeps you warm.", "Tient chaud."], ["item_bronze", "Bronze", "Bronze"], ["item_bronze_description", "A strong metal.", "Un métal solide."],
        ["item_nails", "Nails", "Clous"], ["item_nails_description", "Holds planks together.", "Tient les planches."], ["item_sword", "Iron sword", "Épée de fer"], ["item_sword_description", "Cuts.", "Tranche."],
    ];
    /// <summary>
    /// Update is a non-public instance method, so it is looked up once by reflection and shared by
    /// every scene.
    /// </summary>
    private static readonly MethodInfo update = typeof(Plugin).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
    /// <summary>
    /// Items are cached by token so that each item has exactly one SharedData. Give and the recipes
    /// compare SharedData by reference, so a second ItemDrop for the same token would not match.
    /// </summary>
    private readonly Dictionary<string, ItemDrop> items = new();
    public readonly InventoryGui Gui;
    public readonly Player Player;
    public Plugin Plugin { get; private set; }

    public Scene(string language = "English")
    {
        // A new scene replaces the last one, as loading a scene does in the game.
        foreach (var root in Roots()) Object.Destroy(root.gameObject);
        // Only the chosen language's column is added: the third for "French", the second for
        // anything else. Keys already present from an earlier scene are overwritten.
        Localization.instance.SetLanguage(language); foreach (var word in Words) Localization.instance.AddWord(word[0], language == "French" ? word[2] : word[1]);
        new GameObject("EventSystem", typeof(EventSystem)); var canvas = new GameObject("Inventory canvas", typeof(RectTransform), typeof(Canvas)).transform;
        Gui = Child("InventoryGui", canvas, typeof(InventoryGui)).GetComponent<InventoryGui>(); Gui.m_info = Child("Info", Gui.transform);
        // The game's five toolbar buttons, before the plug-in moves them.
        string[] toolbar = ["Texts", "Skills", "Trophies", "Achievements", "PVP"];
        // The five buttons are centred and spaced 84 apart: -168 + index × 84 places Texts at
        // -168, Trophies at 0 and PVP at 168. The tests expect these positions again once the
        // plug-in is gone.
        for (var index = 0; index < toolbar.Length; ++index) { var button = Child(toolbar[index], Gui.m_info); button.anchorMin = button.anchorMax = button.pivot = new Vector2(0.5f, 0.5f); button.anchoredPosition = new Vector2(-168 + index * 84, 0); }
        // Only Skills gets a tooltip with a prefab.
        Gui.m_info.Find("Skills").gameObject.AddComponent<UITooltip>().m_tooltipPrefab = new GameObject("Tooltip");
        // The skills dialog starts inactive, so the "Skills" topic below it never shows up in
        // Labels.
        var skills = Child("SkillsDialog", Gui.transform, typeof(SkillsDialog), typeof(UIGroupHandler)); skills.gameObject.SetActive(false); Gui.m_skillsDialog = skills.GetComponent<SkillsDialog>(); skills.GetComponent<UIGroupHandler>().m_groupPriority = 5;
        var frame = Child("SkillsFrame", skills); Child("bkg", frame, typeof(Image)); Child("Closebutton", frame, typeof(Image)); Child("topic", frame, typeof(TextMeshProUGUI)).GetComponent<TMP_Text>().text = "Skills";
        Gui.m_crafting = Child("Crafting", Gui.transform); Gui.m_recipeDecription = Child("Description", Gui.m_crafting, typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
        var list = Child("Recipe list", Gui.m_crafting, typeof(ScrollRect)); list.GetComponent<ScrollRect>().scrollSensitivity = 40; Gui.m_recipeListRoot = Child("Root", list);
        // Hiding deactivates the toolbar and the crafting panel until Start shows the screen.
        Gui.Hide();
        // AddRecipe reads ObjectDB.instance, so the ObjectDB object has to exist before the
        // recipes are added.
        Player = new GameObject("Player", typeof(Player)).GetComponent<Player>(); Player.m_localPlayer = Player; new GameObject("ObjectDB", typeof(ObjectDB));
        CraftingStation workbench = Station("workbench"), forge = Station("forge");
        // By-hand recipes have no station and level 0. The disabled raft, and the sword (which is
        // not known), are the recipes the tests expect the book to leave out.
        AddRecipe("hammer", 1, null, 0, "wood 3, stone 2"); AddRecipe("torch", 1, null, 0, "wood 1, resin 1"); AddRecipe("raft", 1, null, 0, "wood 20", enabled: false);
        AddRecipe("arrow", 20, workbench, 1, "wood 8, flint 2"); AddRecipe("tunic", 1, workbench, 2, "deerhide 6");
        AddRecipe("bronze", 1, forge, 1, "copper 2, tin 1"); AddRecipe("nails", 10, forge, 1, "bronze 1, copper 2", oneOf: true); AddRecipe("sword", 1, forge, 2, "iron 6", known: false);
        // Starting stock that the tests read back, for example "5/3" wood for the hammer.
        foreach (var (token, count) in new[] { ("wood", 5), ("stone", 1), ("flint", 2), ("copper", 3) }) Give(Item(token), count);
    }

    // Loads the plug-in as the loader does, shows the inventory screen and runs a frame.
    public void Start() { Plugin = new GameObject("Plug-ins").AddComponent<Plugin>(); Gui.Show(); Frame(); }

    // One frame: the engine calls the plug-in's Update, then the clock moves on.
    public void Frame() { if (Plugin) update.Invoke(Plugin, null); Time.unscaledTime += 0.3f; }

    // Runs one command and a frame after it; false when the command found nothing to act on.
    public bool Run(string line)
    {
        // The verb ends at the first space, and the count starts after the last space of the rest,
        // so item names may contain spaces. For "give Deer hide 6": rest is "Deer hide 6", countAt
        // is 9, the name is "Deer hide" and the count is 6.
        var space = line.IndexOf(' '); var verb = space < 0 ? line : line[..space]; var rest = space < 0 ? "" : line[(space + 1)..]; var countAt = rest.LastIndexOf(' ');
        // For select, the recipe whose shown item name equals rest is assigned, or null when none
        // matches. The assigned Unity object converts to true only when it is set, so an empty
        // name clears the selection and still counts as done, while an unknown name also clears it
        // but returns false.
        var done = verb switch
        {
            "click" => Click(rest),
            "select" => (Gui.m_selectedRecipe.Recipe = ObjectDB.instance.m_recipes.FirstOrDefault(recipe => Shown(recipe.m_item) == rest)) || rest == "",
            "give" => countAt > 0 && int.TryParse(rest[(countAt + 1)..], out var count) && Give(items.Values.FirstOrDefault(drop => Shown(drop) == rest[..countAt]), count),
            "inventory" => Toggle(),
            _ => false,
        };
        // The frame runs even when the command did nothing, so every command moves the clock on by
        // 0.3.
        Frame(); return done;
    }

    // Every label that is active and holds text, as the path of GameObject names from its root and its text.
    public List<string> Labels() => Roots().SelectMany(Walk).Select(transform => transform.GetComponent<TMP_Text>()).Where(label => label && label.gameObject.activeInHierarchy && label.text != "").Select(label => $"{Path(label.transform)}: {label.text}").ToList();

    private bool Click(string text)
    {
        // A button matches by its GameObject name or by the text of any label in its subtree. When
        // several match, the first that FindObjectsOfType returns wins.
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(button => button.gameObject.activeInHierarchy && button.interactable && (button.name == text || Walk(button.transform).Any(child => child.GetComponent<TMP_Text>()?.text == text)));
        // Listeners run at once, before the frame that Run adds.
        button?.onClick.Invoke(); return button != null;
    }

    private bool Toggle() { if (InventoryGui.IsVisible()) Gui.Hide(); else Gui.Show(); return true; }

    // Adds count of the item to the player's inventory, or takes them away when count is negative.
    private bool Give(ItemDrop item, int count)
    {
        // The stack is matched by reference to the item's SharedData. An unknown item name arrives
        // here as null and returns false.
        if (!item) return false; var stacks = Player.GetInventory().GetAllItems(); var stack = stacks.Find(data => data.m_shared == item.m_itemData.m_shared);
        // A new stack starts at 0 so the count below is applied to it just as to an existing
        // stack.
        if (stack == null) stacks.Add(stack = new ItemDrop.ItemData { m_shared = item.m_itemData.m_shared, m_stack = 0 });
        // A stack that falls to zero or below is removed, so taking 9 wood from 5 leaves no wood
        // at all rather than -4.
        stack.m_stack += count; if (stack.m_stack <= 0) stacks.Remove(stack); return true;
    }

    private void AddRecipe(string item, int amount, CraftingStation station, int level, string ingredients, bool oneOf = false, bool enabled = true, bool known = true)
    {
        // "wood 3, stone 2" becomes two requirements, wood × 3 and stone × 2. Items named here are
        // created on first use.
        var resources = ingredients.Split(", ").Select(part => part.Split(' ')).Select(part => new Piece.Requirement { m_resItem = Item(part[0]), m_amount = int.Parse(part[1]) }).ToArray();
        ObjectDB.instance.m_recipes.Add(new Recipe { name = $"Recipe_{item}", m_item = Item(item), m_amount = amount, m_craftingStation = station, m_minStationLevel = level, m_requireOnlyOneIngredient = oneOf, m_enabled = enabled, m_resources = resources });
        // Known recipes are recorded by the item's shared name, such as "$item_hammer".
        if (known) Player.m_knownRecipes.Add(Item(item).m_itemData.m_shared.m_name);
    }

    private ItemDrop Item(string token)
    {
        if (items.TryGetValue(token, out var item)) return item;
        item = items[token] = new GameObject(token, typeof(ItemDrop)).GetComponent<ItemDrop>(); var shared = item.m_itemData.m_shared;
        // "wood" becomes "$item_wood", which Localize turns into "Wood". Description keys with no
        // word, such as "$item_wood_description", stay raw. The single blank icon lets variant 0
        // resolve in GetIcon.
        shared.m_name = $"$item_{token}"; shared.m_description = $"$item_{token}_description"; shared.m_icons = [Blank()]; return item;
    }

    private static CraftingStation Station(string token) { var station = new GameObject(token, typeof(CraftingStation)).GetComponent<CraftingStation>(); station.m_name = $"$piece_{token}"; station.m_icon = Blank(); return station; }
    private static Sprite Blank() => Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    /// <summary>
    /// The name in the scene's language; select and give match typed names against it.
    /// </summary>
    private static string Shown(ItemDrop item) => Localization.instance.Localize(item.m_itemData.m_shared.m_name);
    /// <summary>
    /// RectTransform is always the first component, which makes the cast valid. SetParent with
    /// false keeps the child's local values.
    /// </summary>
    private static RectTransform Child(string name, Transform parent, params Type[] components) { var child = new GameObject(name, [typeof(RectTransform), .. components]).transform; child.SetParent(parent, false); return (RectTransform)child; }
    private static IEnumerable<Transform> Roots() => Object.FindObjectsOfType<Transform>().Where(transform => transform.parent is null);
    /// <summary>
    /// Depth-first, each transform before its children, with children in sibling order.
    /// </summary>
    private static IEnumerable<Transform> Walk(Transform transform) => new[] { transform }.Concat(transform.Cast<Transform>().SelectMany(Walk));
    /// <summary>
    /// Names from the root down, joined by "/", for example "Inventory
    /// canvas/InventoryGui/Info/Skills".
    /// </summary>
    private static string Path(Transform transform) => transform.parent is null ? transform.name : $"{Path(transform.parent)}/{transform.name}";
}
