/*
 * Builds a recipe-book interface on top of the game's inventory screen and keeps it in step with
 * the player's inventory. Create checks that the needed inventory and skills-dialog objects exist
 * and borrows their frame, button and text styles. The constructor shifts five toolbar buttons
 * aside for a book button, then builds an overlay canvas holding a three-column modal (stations,
 * recipes, details), a pinned-recipes side panel, and a pin button inside the crafting panel. Open
 * fills the columns and selects the first station and recipe. Pin state arrives through SetPins,
 * clicks leave through togglePin, and UpdatePins, called repeatedly, shows the pins and throttles
 * count refreshes; Dispose undoes the layout changes.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CraftingBook;

/// <summary>
/// Owns every Unity object it creates, so Dispose must run before the inventory screen is torn down
/// or these objects stay behind.
/// </summary>
internal sealed class BookView : IDisposable
{
    /// <summary>
    /// The modal's active flag is the single source of open/closed state; Open and Close only
    /// toggle it.
    /// </summary>
    public bool IsOpen => modal.gameObject.activeSelf;

    /// <summary>
    /// Returns null rather than throwing when any borrowed part is absent, so the caller must check
    /// the result before use.
    /// </summary>
    public static BookView Create(InventoryGui gui, Action toggleBook, Action<BookRecipe> togglePin)
    {
        var bar = gui.m_info;
        // Each lookup is guarded with Unity's object truthiness, so one missing child makes the
        // whole view unavailable.
        var inventoryCanvas = bar ? bar.GetComponentInParent<Canvas>(true) : null; var skills = gui.m_skillsDialog ? gui.m_skillsDialog.transform.Find("SkillsFrame") : null; var frame = skills ? skills.Find("bkg")?.GetComponent<Image>() : null; var button = skills ? skills.Find("Closebutton")?.GetComponent<Image>() : null; var title = skills ? skills.Find("topic")?.GetComponent<TMP_Text>() : null; if (!inventoryCanvas || !gui.m_crafting || !frame || !button || !title || !gui.m_recipeDecription) return null;
        // The toolbar array keeps the order of names, so index 1 is the Skills button whose
        // tooltip is reused later.
        var toolbar = new RectTransform[5]; string[] names = { "Texts", "Skills", "Trophies", "Achievements", "PVP" }; for (var index = 0; index < names.Length; ++index) { toolbar[index] = bar.Find(names[index]) as RectTransform; if (!toolbar[index]) return null; }
        // A missing UIGroupHandler on the skills dialog falls back to priority 2 for the modal.
        var group = gui.m_skillsDialog.GetComponent<UIGroupHandler>(); return new BookView(bar, toolbar, frame, button, title, gui.m_recipeDecription, inventoryCanvas, gui, group ? group.m_groupPriority : 2, toggleBook, togglePin);
    }

    private readonly Image frameStyle, buttonStyle;
    private readonly TMP_Text titleStyle, bodyStyle;
    /// <summary>
    /// Copied from the crafting list so the book's columns scroll at the same speed.
    /// </summary>
    private readonly float scrollSensitivity;
    private readonly Action<BookRecipe> togglePin;
    private readonly RectTransform[] toolbar;
    /// <summary>
    /// Saved before the toolbar is moved so Dispose can put each button back exactly.
    /// </summary>
    private readonly Vector2[] originalPositions;
    private readonly RectTransform bookButton;
    private readonly Texture2D bookTexture;
    private readonly Sprite bookSprite;
    private readonly Canvas canvas;
    private readonly GraphicRaycaster raycaster;
    private readonly RectTransform modal;
    private readonly BookScroll stations, recipes, details, pins;
    /// <summary>
    /// Each list pairs an ingredient name and requirement with its label, so RefreshCounts can
    /// rewrite the labels without rebuilding rows.
    /// </summary>
    private readonly List<MaterialCount> detailCounts = new(), pinCounts = new();
    /// <summary>
    /// Rebuilt in full on every SetPins call and read only to word the pin buttons.
    /// </summary>
    private readonly HashSet<string> pinnedIds = new();
    private readonly RectTransform pinButton;
    private readonly TMP_Text pinLabel;
    private readonly RectTransform craftingPinButton;
    private readonly TMP_Text craftingPinLabel;
    private BookRecipe selectedRecipe;
    /// <summary>
    /// Remembers the last crafting recipe so repeated calls with the same one skip rebuilding
    /// craftingRecipe.
    /// </summary>
    private Recipe craftingSelection;
    private BookRecipe craftingRecipe;
    private Image selectedStationRow, selectedRecipeRow;
    /// <summary>
    /// Unscaled time before which counts are not refreshed; setting it to 0 forces a refresh on the
    /// next UpdatePins.
    /// </summary>
    private float nextCountUpdate;

    private BookView(RectTransform bar, RectTransform[] toolbar, Image frame, Image button, TMP_Text title, TMP_Text body, Canvas inventoryCanvas, InventoryGui gui, int groupPriority, Action toggleBook, Action<BookRecipe> togglePin)
    {
        this.toolbar = toolbar; this.togglePin = togglePin; frameStyle = frame; buttonStyle = button; titleStyle = title; bodyStyle = body;
        // Falls back to 3000 when the recipe list has no parent ScrollRect.
        var catalogScroll = gui.m_recipeListRoot ? gui.m_recipeListRoot.GetComponentInParent<ScrollRect>(true) : null; scrollSensitivity = catalogScroll ? catalogScroll.scrollSensitivity : 3000f;
        originalPositions = new Vector2[toolbar.Length]; var toolbarY = toolbar[0].anchoredPosition.y;
        // Spaces the five buttons 84 apart: x = -210, -126, -42, 42, 126, leaving x = 210 free for
        // the book button.
        for (var index = 0; index < toolbar.Length; ++index) { originalPositions[index] = toolbar[index].anchoredPosition; toolbar[index].anchoredPosition = new Vector2(-210 + index * 84, toolbarY); }
        bookButton = BookUi.Rect("CraftingBook", bar); bookButton.anchorMin = bookButton.anchorMax = new Vector2(0.5f, 0.5f); bookButton.pivot = new Vector2(0.5f, 0.5f); bookButton.anchoredPosition = new Vector2(210, toolbarY); bookButton.sizeDelta = new Vector2(64, 64);
        bookTexture = BookUi.LoadBookTexture(); bookSprite = Sprite.Create(bookTexture, new Rect(0, 0, bookTexture.width, bookTexture.height), new Vector2(0.5f, 0.5f));
        var icon = BookUi.Image(bookButton, Color.white); icon.sprite = bookSprite; icon.preserveAspect = true; BookUi.Button(bookButton, icon, toggleBook);
        // The tooltip is added only when the Skills button has a tooltip prefab to copy; otherwise
        // the book button has none.
        var tooltip = toolbar[1].GetComponent<UITooltip>(); if (tooltip && tooltip.m_tooltipPrefab) { var mine = bookButton.gameObject.AddComponent<UITooltip>(); mine.m_tooltipPrefab = tooltip.m_tooltipPrefab; mine.m_text = Text.Label("Crafting book", "Livre de recettes"); }
        var canvasObject = new GameObject("CraftingBook Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster)); canvas = canvasObject.GetComponent<Canvas>();
        // One sorting step above the inventory canvas so the book and pins draw over it.
        canvas.renderMode = RenderMode.ScreenSpaceOverlay; canvas.sortingLayerID = inventoryCanvas.sortingLayerID; canvas.sortingOrder = inventoryCanvas.sortingOrder + 1; canvas.targetDisplay = inventoryCanvas.targetDisplay;
        // Scales against 1920x1080 so the fixed pixel layout below keeps its proportions at other
        // resolutions.
        raycaster = canvasObject.GetComponent<GraphicRaycaster>(); var scaler = canvasObject.GetComponent<CanvasScaler>(); scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize; scaler.referenceResolution = new Vector2(1920, 1080); scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        modal = BookUi.Rect("Recipe book", canvas.transform); BookUi.Fill(modal, 0, 0, 0, 0); modal.gameObject.AddComponent<CanvasGroup>(); modal.gameObject.AddComponent<UIGroupHandler>().m_groupPriority = groupPriority;
        // The full-screen backdrop sits under the panel, so clicking anywhere outside the book
        // closes it.
        var backdrop = BookUi.Rect("Backdrop", modal); BookUi.Fill(backdrop, 0, 0, 0, 0); BookUi.Button(backdrop, BookUi.Image(backdrop, new Color(0.035f, 0.022f, 0.012f, 0.74f)), Close);
        var panel = BookUi.Rect("Book frame", modal); panel.anchorMin = panel.anchorMax = new Vector2(0.5f, 0.5f); panel.pivot = new Vector2(0.5f, 0.5f); panel.sizeDelta = new Vector2(1120, 704); BookUi.Image(panel, frameStyle.color, frameStyle, true);
        BookUi.Label(BookUi.Place("Title", panel, 218, 13, 684, 49), titleStyle, Text.Label("Crafting book", "Livre de recettes"), 32, TextAlignmentOptions.Center).color = Gold;
        var close = BookUi.Place("Close", panel, 957, 16, 140, 40); BookUi.Button(close, BookUi.Image(close, buttonStyle.color, buttonStyle), Close); BookUi.Label(ChildLabel(close, "Close label"), bodyStyle, Text.Label("Close", "Fermer"), 20, TextAlignmentOptions.Center);
        stations = Column(panel, Text.Label("Stations", "Stations"), 22, 206, 581); recipes = Column(panel, Text.Label("Recipes", "Recettes"), 240, 305, 581); details = Column(panel, Text.Label("Details", "Détails"), 557, 541, 531);
        // The lambda reads selectedRecipe when clicked, not when built, so it always pins the
        // recipe shown in details.
        pinButton = BookUi.Place("Pin recipe", panel, 854, 630, 244, 41); BookUi.Button(pinButton, BookUi.Image(pinButton, buttonStyle.color, buttonStyle), () => togglePin(selectedRecipe)); pinLabel = BookUi.Label(ChildLabel(pinButton, "Pin label"), bodyStyle, "", 20, TextAlignmentOptions.Center);
        // Anchored to the crafting panel's top-right corner and hidden until SetCraftingRecipe
        // supplies a recipe.
        craftingPinButton = BookUi.Rect("CraftingBook Pin Recipe", gui.m_crafting); craftingPinButton.anchorMin = craftingPinButton.anchorMax = new Vector2(1, 1); craftingPinButton.pivot = new Vector2(1, 0.5f); craftingPinButton.anchoredPosition = new Vector2(-12, -84); craftingPinButton.sizeDelta = new Vector2(210, 30); BookUi.Button(craftingPinButton, BookUi.Image(craftingPinButton, buttonStyle.color, buttonStyle), () => togglePin(craftingRecipe)); craftingPinLabel = BookUi.Label(ChildLabel(craftingPinButton, "Pin label"), bodyStyle, "", 18, TextAlignmentOptions.Center); craftingPinButton.gameObject.SetActive(false);
        // Zero height here; SetPins sizes the panel to its cards, up to 648.
        var pinPanel = BookUi.Rect("Pinned recipes", canvas.transform); pinPanel.anchorMin = pinPanel.anchorMax = new Vector2(1, 0.5f); pinPanel.pivot = new Vector2(1, 0.5f); pinPanel.anchoredPosition = new Vector2(-25, 0); pinPanel.sizeDelta = new Vector2(304, 0); pins = new BookScroll(pinPanel, 304, true, scrollSensitivity); pinPanel.gameObject.SetActive(false);
        // The modal starts active, so this Close hides it and the view starts closed.
        Close();
    }

    public void Open(StationRecipes[] catalog, Inventory inventory)
    {
        // Clearing the event system's selection stops a previously focused control from keeping
        // input while the book is open.
        if (EventSystem.current) EventSystem.current.SetSelectedGameObject(null); modal.gameObject.SetActive(true); BookUi.Clear(stations.Content); selectedStationRow = null;
        for (var index = 0; index < catalog.Length; ++index)
        {
            var station = catalog[index];
            // The lambda captures the variable row, which AddRow assigns before any click, so each
            // click highlights its own row; station is declared per iteration, so each closure
            // keeps its own station.
            Image row = null; row = AddRow(stations, index, station.Name, station.Icon, () => SelectStation(station, row)); if (index == 0) SelectStation(station, row);
        }
        // Rows are 44 high on a 47 stride, so four stations give content 188 high.
        stations.SetHeight(catalog.Length * 47, true);
        // With no stations the column instead holds a message, and its height becomes the
        // paragraph's returned y.
        if (catalog.Length == 0) { ClearSelection(); stations.SetHeight(AddParagraph(stations, 4, Text.Label("No learned recipes yet.", "Aucune recette apprise."), 18), true); }
        // Counts are refreshed at once so the first view shows numbers instead of placeholders.
        RefreshCounts(inventory);
    }

    public void Close() { if (IsOpen) modal.gameObject.SetActive(false); }
    /// <summary>
    /// A null recipe, or one without an item, clears craftingRecipe and so hides the crafting pin
    /// button.
    /// </summary>
    public void SetCraftingRecipe(Recipe recipe) { if (ReferenceEquals(craftingSelection, recipe)) return; craftingSelection = recipe; craftingRecipe = recipe && recipe.m_item ? BookRecipe.FromCraftingRecipe(recipe) : null; UpdatePinButton(craftingPinButton, craftingPinLabel, craftingRecipe); }

    public void SetPins(List<BookRecipe> entries)
    {
        // Cards are rebuilt from scratch, and y stacks them top to bottom.
        pinnedIds.Clear(); pinCounts.Clear(); BookUi.Clear(pins.Content); var y = 0f;
        foreach (var recipe in entries)
        {
            // Height is 39 (or 59 with the choose-one line) plus 29 per ingredient plus 10, at
            // least 54: two ingredients give 107, none gives 49, raised to 54.
            pinnedIds.Add(recipe.Id); var height = (recipe.OneIngredient ? 59f : 39f) + recipe.Ingredients.Length * 29 + 10; height = Mathf.Max(54, height); var card = BookUi.Place("Pinned recipe", pins.Content, 0, y, pins.Width, height); BookUi.Image(card, PinCardColor);
            BookUi.Icon(BookUi.Place("Item icon", card, 9, 7, 25, 25), recipe.Item.GetIcon()); BookUi.Label(BookUi.Place("Recipe name", card, 41, 5, pins.Width - 50, 32), bodyStyle, recipe.Name, 17, TextAlignmentOptions.Left, true).color = Gold;
            if (recipe.OneIngredient) BookUi.Label(BookUi.Place("Alternatives", card, 11, 36, pins.Width - 22, 21), bodyStyle, Text.Label("Any one of these", "Un ingrédient au choix"), 14, TextAlignmentOptions.Left);
            if (recipe.Ingredients.Length == 0) BookUi.Label(BookUi.Place("No ingredients", card, 11, 32, pins.Width - 22, 19), bodyStyle, Text.Label("No ingredients", "Aucun ingrédient"), 14, TextAlignmentOptions.Left);
            // Ingredient rows start below the name, or below the alternatives line, at 37 or 57.
            for (var index = 0; index < recipe.Ingredients.Length; ++index) AddMaterial(card, (recipe.OneIngredient ? 57f : 37f) + index * 29, pins.Width, 28, recipe.Ingredients[index], pinCounts);
            y += height + 8;
        }
        // Subtracting the last 8 gap avoids trailing space; both pin buttons are reworded now that
        // pinnedIds is rebuilt.
        var contentHeight = entries.Count > 0 ? y - 8 : 0; pins.Root.sizeDelta = new Vector2(304, Mathf.Min(648, contentHeight + 12)); pins.SetHeight(contentHeight, true); nextCountUpdate = 0; UpdatePinButton(pinButton, pinLabel, selectedRecipe); UpdatePinButton(craftingPinButton, craftingPinLabel, craftingRecipe);
    }

    public void UpdatePins(bool show, Inventory inventory)
    {
        // The raycaster and pin-list input follow IsOpen, so this canvas takes no pointer input
        // while the book is closed.
        pins.Root.gameObject.SetActive(show && pinnedIds.Count > 0); raycaster.enabled = IsOpen; pins.EnableInput(IsOpen);
        // Counts refresh only while something showing them is visible and at most once per 0.25
        // seconds.
        if (inventory != null && (IsOpen || pins.Root.gameObject.activeSelf) && Time.unscaledTime >= nextCountUpdate) RefreshCounts(inventory);
    }

    public void Dispose()
    {
        // Only toolbar buttons that still exist are restored.
        for (var index = 0; index < toolbar.Length; ++index) if (toolbar[index]) toolbar[index].anchoredPosition = originalPositions[index];
        // Destroying the canvas also removes the modal and pin panel beneath it; the sprite and
        // texture are not scene objects and are destroyed separately.
        if (bookButton) UnityEngine.Object.Destroy(bookButton.gameObject); if (craftingPinButton) UnityEngine.Object.Destroy(craftingPinButton.gameObject); if (canvas) UnityEngine.Object.Destroy(canvas.gameObject); UnityEngine.Object.Destroy(bookSprite); UnityEngine.Object.Destroy(bookTexture);
    }

    private BookScroll Column(RectTransform panel, string name, float x, float width, float height)
    {
        BookUi.Label(BookUi.Place(name, panel, x + 6, 62, width - 12, 27), bodyStyle, name, 21, TextAlignmentOptions.Left).color = Gold;
        // The column body begins at y 90, beneath its gold heading at y 62.
        var root = BookUi.Place(name + " column", panel, x, 90, width, height); BookUi.Image(root, ColumnColor); return new BookScroll(root, width, true, scrollSensitivity);
    }

    private Image AddRow(BookScroll column, int index, string name, Sprite icon, Action click)
    {
        // Without an icon the name starts at x 10 instead of 43.
        var row = BookUi.Place("Entry", column.Content, 0, index * 47, column.Width, 44); var image = BookUi.Image(row, RowColor); BookUi.Button(row, image, click); var textLeft = icon ? 43 : 10;
        if (icon) BookUi.Icon(BookUi.Place("Icon", row, 6, 5, 33, 33), icon); BookUi.Label(BookUi.Place("Name", row, textLeft, 2, column.Width - textLeft - 8, 40), bodyStyle, name, 19, TextAlignmentOptions.Left, true);
        return image;
    }

    private void SelectStation(StationRecipes station, Image row)
    {
        // Only one recipe row can stay highlighted, so the old one is forgotten with the list it
        // belonged to.
        SelectRow(ref selectedStationRow, row); BookUi.Clear(recipes.Content); selectedRecipeRow = null;
        for (var index = 0; index < station.Recipes.Count; ++index)
        {
            var recipe = station.Recipes[index];
            Image entry = null; entry = AddRow(recipes, index, recipe.Name, recipe.Item.GetIcon(), () => SelectRecipe(recipe, entry)); if (index == 0) SelectRecipe(recipe, entry);
        }
        // Uses the same 47 stride as AddRow, so the scroll height matches the rows.
        recipes.SetHeight(station.Recipes.Count * 47, true);
    }

    private void SelectRecipe(BookRecipe recipe, Image row)
    {
        // Details start at y 76, just below the 56-pixel item icon placed at y 9.
        SelectRow(ref selectedRecipeRow, row); selectedRecipe = recipe; detailCounts.Clear(); BookUi.Clear(details.Content); var y = 76f;
        BookUi.Icon(BookUi.Place("Item icon", details.Content, 9, 9, 56, 56), recipe.Item.GetIcon());
        var title = recipe.Amount > 1 ? $"{recipe.Name} x{recipe.Amount}" : recipe.Name; BookUi.Label(BookUi.Place("Item name", details.Content, 76, 5, details.Width - 89, 62), bodyStyle, title, 26, TextAlignmentOptions.Left, true).color = Gold;
        if (recipe.StationLevel > 0) y = AddParagraph(details, y, Text.Label($"Station level {recipe.StationLevel}", $"Station de niveau {recipe.StationLevel}"), 19);
        // The game's tooltip text becomes the description paragraph, followed by a 15 gap before
        // the ingredients.
        var tooltip = ItemDrop.ItemData.GetTooltip(recipe.Item, 1, true, Game.m_worldLevel, recipe.Amount, false); y = AddParagraph(details, y, Text.Localize(tooltip), 19) + 15;
        var heading = recipe.OneIngredient ? Text.Label("Ingredients · choose one", "Ingrédients · un au choix") : Text.Label("Ingredients", "Ingrédients"); BookUi.Label(BookUi.Place("Ingredients", details.Content, 10, y, details.Width - 20, 28), bodyStyle, heading, 21, TextAlignmentOptions.Left, false).color = Gold; y += 32;
        foreach (var ingredient in recipe.Ingredients) { AddMaterial(details.Content, y, details.Width, 38, ingredient, detailCounts); y += 39; }
        // Resetting nextCountUpdate fills the new ingredient counts on the next UpdatePins.
        if (recipe.Ingredients.Length == 0) y = AddParagraph(details, y, Text.Label("No ingredients", "Aucun ingrédient"), 18); details.SetHeight(y + 6, true); nextCountUpdate = 0; UpdatePinButton(pinButton, pinLabel, selectedRecipe);
    }

    private void ClearSelection()
    {
        // Used when the catalog is empty; the stations column is left alone because Open rebuilt
        // it.
        selectedRecipe = null; detailCounts.Clear(); BookUi.Clear(recipes.Content); BookUi.Clear(details.Content); recipes.SetHeight(0, true); details.SetHeight(0, true); UpdatePinButton(pinButton, pinLabel, selectedRecipe);
    }

    private void UpdatePinButton(RectTransform button, TMP_Text label, BookRecipe recipe)
    {
        // A null recipe hides the button, so its label is set only when there is something to pin.
        button.gameObject.SetActive(recipe != null);
        if (recipe != null) label.text = pinnedIds.Contains(recipe.Id) ? Text.Label("Unpin recipe", "Désépingler la recette") : Text.Label("Pin recipe", "Épingler la recette");
    }

    private float AddParagraph(BookScroll column, float y, string text, float size)
    {
        // Placed with zero height and overflow allowed so the text can be measured at its full
        // length.
        var width = column.Width - 20; var rect = BookUi.Place("Text", column.Content, 10, y, width, 0); var label = BookUi.Label(rect, bodyStyle, text, size, TextAlignmentOptions.TopLeft, true); label.overflowMode = TextOverflowModes.Overflow;
        // A preferred height of 45.3 becomes 46, so a paragraph at y 76 returns 128 including the
        // 6 gap.
        var height = Mathf.Ceil(label.GetPreferredValues(text, width, 0).y); rect.sizeDelta = new Vector2(width, height); return y + height + 6;
    }

    private void AddMaterial(RectTransform parent, float y, float width, float height, Ingredient ingredient, List<MaterialCount> counts)
    {
        // The icon is 5 smaller than the row: 38 gives a 33 icon and text at x 49, while 28 gives
        // 23 and x 39.
        var icon = height - 5; BookUi.Icon(BookUi.Place("Ingredient icon", parent, 10, y + 2, icon, icon), ingredient.Item.GetIcon()); var x = 16 + icon;
        // The unlocalized name is also the key later passed to CountItems.
        var name = ingredient.Item.m_shared.m_name; var fontSize = height > 30 ? 19f : 15f; BookUi.Label(BookUi.Place("Ingredient name", parent, x, y, width - x - 83, height), bodyStyle, Text.Localize(name), fontSize, TextAlignmentOptions.Left, true);
        // Shows a placeholder until RefreshCounts replaces it with owned/required.
        var count = BookUi.Label(BookUi.Place("Owned and required", parent, width - 81, y, 71, height), bodyStyle, $"…/{ingredient.Amount}", fontSize, TextAlignmentOptions.Right); counts.Add(new(name, ingredient.Amount, count));
    }

    private void RefreshCounts(Inventory inventory)
    {
        if (IsOpen) RefreshCounts(inventory, detailCounts);
        // Detail counts refresh only while the book is open; pinned counts refresh whenever this
        // runs.
        RefreshCounts(inventory, pinCounts); nextCountUpdate = Time.unscaledTime + 0.25f;
    }

    private static void RefreshCounts(Inventory inventory, List<MaterialCount> counts)
    {
        foreach (var entry in counts)
        {
            var owned = inventory.CountItems(entry.ItemName, -1, true);
            // Unchanged totals are skipped to avoid rewriting text; Owned starts at -1, so the
            // first real count replaces the placeholder.
            if (owned == entry.Owned) continue;
            // Meeting the requirement exactly counts as enough: 5/5 shows in EnoughColor.
            entry.Owned = owned; entry.Label.text = $"{owned}/{entry.Required}"; entry.Label.color = owned >= entry.Required ? EnoughColor : MissingColor;
        }
    }

    private static void SelectRow(ref Image selected, Image row)
    {
        // The previous row, if still alive, goes back to the normal color; row itself must not be
        // null.
        if (selected) selected.color = RowColor; selected = row; row.color = SelectedColor;
    }

    /// <summary>
    /// Fills the parent button with small side margins so the label text does not touch its edges.
    /// </summary>
    private static RectTransform ChildLabel(RectTransform parent, string name) { var rect = BookUi.Rect(name, parent); BookUi.Fill(rect, 7, 0, 7, 0); return rect; }

    private static readonly Color Gold = new(1, 0.75f, 0.38f);
    private static readonly Color PinCardColor = new(0.035f, 0.03f, 0.025f, 0.52f);
    private static readonly Color ColumnColor = new(0.15f, 0.09f, 0.055f, 0.81f);
    private static readonly Color RowColor = new(0.36f, 0.25f, 0.16f, 0.88f);
    private static readonly Color SelectedColor = new(0.67f, 0.40f, 0.16f);
    private static readonly Color EnoughColor = new(0.78f, 0.94f, 0.61f);
    private static readonly Color MissingColor = new(1, 0.62f, 0.43f);

    /// <summary>
    /// Owned is mutable and starts at -1, separate from the fixed name, requirement and label.
    /// </summary>
    private sealed class MaterialCount(string itemName, int required, TMP_Text label) { public readonly string ItemName = itemName; public readonly int Required = required; public readonly TMP_Text Label = label; public int Owned = -1; }
}
