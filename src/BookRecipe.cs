using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CraftingBook;

/// <summary>
/// A recipe as the book and the pinned panel show it, taken from the game's Recipe.
/// </summary>
internal sealed class BookRecipe
{
    public string Id { get; private set; }
    public string Name { get; private set; }
    public ItemDrop.ItemData Item { get; private set; }
    public int Amount { get; private set; }
    public int StationLevel { get; private set; }
    public bool OneIngredient { get; private set; }
    public Ingredient[] Ingredients { get; private set; }

    public static BookRecipe FromCraftingRecipe(Recipe recipe)
    {
        // The Id is the recipe's own name: the book and the crafting panel each make a BookRecipe of the
        // same recipe, and the pin set matches them on it. Requirements with no item or no amount are
        // left out, as they ask for nothing.
        var item = recipe.m_item.m_itemData; var ingredients = recipe.m_resources.Where(resource => resource.m_resItem && resource.m_amount > 0).Select(resource => new Ingredient(resource.m_resItem.m_itemData, resource.m_amount)).ToArray();
        return new BookRecipe { Id = recipe.name, Name = Text.Localize(item.m_shared.m_name), Item = item, Amount = recipe.m_amount, StationLevel = recipe.m_minStationLevel, OneIngredient = recipe.m_requireOnlyOneIngredient, Ingredients = ingredients };
    }
}

internal sealed class Ingredient(ItemDrop.ItemData item, int amount) { public ItemDrop.ItemData Item { get; } = item; public int Amount { get; } = amount; }

/// <summary>
/// A station's learned recipes. Icon is null for the recipes made by hand.
/// </summary>
internal sealed class StationRecipes(string name, Sprite icon, List<BookRecipe> recipes) { public string Name { get; } = name; public Sprite Icon { get; } = icon; public List<BookRecipe> Recipes { get; } = recipes; }
