using System.Collections.Generic;
using System.Linq;
using BepInEx;

namespace CraftingBook;

/// <summary>
/// The plug-in's start. BookView is polled each frame rather than hooked into the game: it ignores a
/// repeated crafting recipe, throttles its own count refresh and copes with a destroyed inventory screen.
/// </summary>
[BepInPlugin("craftingbook", "Crafting Book", "1.0.0")]
public sealed class Plugin : BaseUnityPlugin
{
    // Pins last while the plug-in runs; nothing is written to disk.
    private readonly List<BookRecipe> pinned = new();
    private BookView view;
    private InventoryGui viewGui;

    private void Update()
    {
        // The inventory screen goes when the player leaves the world; its view goes with it.
        if (view != null && !viewGui) { view.Dispose(); view = null; }
        var gui = InventoryGui.instance; if (!gui) return;
        // Create gives null while a part of the game's UI is missing, and is tried again next frame.
        if (view == null) { view = BookView.Create(gui, ToggleBook, TogglePin); if (view == null) return; viewGui = gui; view.SetPins(pinned); }
        if (!InventoryGui.IsVisible()) view.Close(); view.SetCraftingRecipe(gui.m_selectedRecipe.Recipe); var player = Player.m_localPlayer; view.UpdatePins(player, player ? player.GetInventory() : null);
    }

    private void OnDestroy() { view?.Dispose(); view = null; }

    private void ToggleBook()
    {
        if (view.IsOpen) { view.Close(); return; }
        // Learned recipes grouped by station in order of first appearance; those with no station are made by hand.
        var player = Player.m_localPlayer; var known = ObjectDB.instance.m_recipes.Where(recipe => recipe.m_enabled && recipe.m_item && player.IsRecipeKnown(recipe.m_item.m_itemData.m_shared.m_name));
        var catalog = known.GroupBy(recipe => recipe.m_craftingStation).Select(group => new StationRecipes(group.Key ? Text.Localize(group.Key.m_name) : Text.Label("By hand", "À la main"), group.Key ? group.Key.m_icon : null, group.Select(BookRecipe.FromCraftingRecipe).ToList())).ToArray();
        view.Open(catalog, player.GetInventory());
    }

    private void TogglePin(BookRecipe recipe) { if (pinned.RemoveAll(pin => pin.Id == recipe.Id) == 0) pinned.Add(recipe); view.SetPins(pinned); }
}
