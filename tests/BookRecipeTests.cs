/*
 * Checks that converting a crafting recipe keeps its name, amount, station level and one-of flag.
 * Of its three requirements, the one with no item and the one asking for zero are dropped, which
 * leaves only bronze.
 */
using UnityEngine;
using Xunit;

namespace CraftingBook.Tests;

public class BookRecipeTests
{
    private static ItemDrop Item(string name) { var item = new GameObject(name, typeof(ItemDrop)).GetComponent<ItemDrop>(); item.m_itemData.m_shared.m_name = name; return item; }

    [Fact]
    public void CraftingRecipeKeepsItsRulesAndOnlyRequirementsThatAskForSomething()
    {
        var recipe = new Recipe { name = "Recipe_Nails", m_item = Item("$item_nails"), m_amount = 10, m_minStationLevel = 2, m_requireOnlyOneIngredient = true, m_resources = [new() { m_resItem = Item("$item_bronze"), m_amount = 1 }, new() { m_amount = 3 }, new() { m_resItem = Item("$item_copper"), m_amount = 0 }] };
        var book = BookRecipe.FromCraftingRecipe(recipe);
        Assert.Equal(("Recipe_Nails", 10, 2, true), (book.Id, book.Amount, book.StationLevel, book.OneIngredient));
        Assert.Equal("$item_bronze", Assert.Single(book.Ingredients).Item.m_shared.m_name);
    }
}
