// Stand-in for the game's own classes, which no registry serves: the inventory screen, recipes, items,
// the inventory, the player, the object database and localization, under the game's names, with only the
// behaviour that the book, the example host and the tests need.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class InventoryGui : MonoBehaviour
{
    public static InventoryGui instance;
    public RectTransform m_info, m_crafting, m_recipeListRoot;
    public SkillsDialog m_skillsDialog;
    public TMP_Text m_recipeDecription;
    public RecipeSelection m_selectedRecipe;
    private bool visible;

    public struct RecipeSelection { public Recipe Recipe; }

    private void Awake() => instance = this;
    public static bool IsVisible() => instance && instance.visible;
    // Showing and hiding the screen shows and hides its toolbar and crafting panel.
    public void Show() => SetVisible(true);
    public void Hide() => SetVisible(false);
    private void SetVisible(bool value) { visible = value; m_info.gameObject.SetActive(value); m_crafting.gameObject.SetActive(value); }
}

public class SkillsDialog : MonoBehaviour { }
public class UITooltip : MonoBehaviour { public GameObject m_tooltipPrefab; public string m_text = ""; }
public class UIGroupHandler : MonoBehaviour { public int m_groupPriority; }
public class CraftingStation : MonoBehaviour { public string m_name = ""; public Sprite m_icon; }
public class Piece : MonoBehaviour { public class Requirement { public ItemDrop m_resItem; public int m_amount = 1; } }

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public int m_amount = 1;
    public bool m_enabled = true;
    public CraftingStation m_craftingStation;
    public int m_minStationLevel = 1;
    public bool m_requireOnlyOneIngredient;
    public Piece.Requirement[] m_resources = new Piece.Requirement[0];
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new();

    public class ItemData
    {
        public SharedData m_shared = new();
        public int m_stack = 1, m_variant;
        public Sprite GetIcon() => m_shared.m_icons[m_variant];
        /// <summary>
        /// Every argument but item is ignored and the raw description comes back, whereas the game
        /// builds its tooltip from the item's stats and these arguments.
        /// </summary>
        public static string GetTooltip(ItemData item, int qualityLevel, bool crafting, int worldLevel, int stackOverride, bool preview) => item.m_shared.m_description;

        public class SharedData { public string m_name = "", m_description = ""; public Sprite[] m_icons = new Sprite[0]; }
    }
}

public class Inventory
{
    private readonly List<ItemDrop.ItemData> items = new();
    public List<ItemDrop.ItemData> GetAllItems() => items;
    /// <summary>
    /// Quality and matchWorldLevel are ignored here, so every stack with the name is summed, unlike
    /// the game, which filters on them.
    /// </summary>
    public int CountItems(string name, int quality = -1, bool matchWorldLevel = true) => items.Where(item => item.m_shared.m_name == name).Sum(item => item.m_stack);
}

public static class Game { public static int m_worldLevel; }

public class Player : MonoBehaviour
{
    public static Player m_localPlayer;
    public readonly HashSet<string> m_knownRecipes = new();
    private readonly Inventory inventory = new();
    public Inventory GetInventory() => inventory;
    public bool IsRecipeKnown(string name) => m_knownRecipes.Contains(name);
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;
    public List<Recipe> m_recipes = new();
    private void Awake() => instance = this;
}

public class Localization
{
    public static Localization instance { get; } = new();
    private readonly Dictionary<string, string> words = new();
    private string language = "English";
    public void SetLanguage(string language) => this.language = language;
    public string GetSelectedLanguage() => language;
    public void AddWord(string key, string word) => words[key] = word;
    // Each $token with a word is replaced; the others stay as they are.
    public string Localize(string text) => Regex.Replace(text, @"\$(\w+)", token => words.TryGetValue(token.Groups[1].Value, out var word) ? word : token.Value);
}
