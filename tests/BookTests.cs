/*
 * Each test drives the example scene through the same typed commands as the host, then checks the
 * visible labels picked out by a fragment of their path, or checks button positions and colours.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's stand-in and the game's singletons are shared by every scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CraftingBook.Tests;

// Each test plays the example's scene, with the plug-in loaded as the loader loads it.
public class BookTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets a fresh scene, and building
    /// it destroys the previous test's objects.
    /// </summary>
    private readonly Scene scene = new();

    /// <summary>
    /// Start runs one frame, so the book button already exists when a test begins.
    /// </summary>
    public BookTests() => scene.Start();

    // The texts of the shown labels whose path holds the given part, in the scene's order.
    private static List<string> Texts(Scene scene, string under) => scene.Labels().Where(label => label.Contains(under)).Select(label => label[(label.IndexOf(": ") + 2)..]).ToList();
    private List<string> Texts(string under) => Texts(scene, under);
    private static float X(Scene scene, string button) => ((RectTransform)scene.Gui.m_info.Find(button)).anchoredPosition.x;

    [Fact]
    public void BookButtonTakesTheLastToolbarPlaceUntilThePlugInGoes()
    {
        string[] toolbar = ["Texts", "Skills", "Trophies", "Achievements", "PVP", "CraftingBook"];
        // With six buttons the row stays centred on 84 steps: -210 + 5 × 84 = 210.
        Assert.Equal(new[] { -210f, -126, -42, 42, 126, 210 }, toolbar.Select(button => X(scene, button)));
        Object.Destroy(scene.Plugin.gameObject);
        // Removing the plug-in puts the five original buttons back at -168 through 168.
        Assert.Equal(new[] { -168f, -84, 0, 84, 168 }, toolbar[..5].Select(button => X(scene, button)));
        Assert.Null(scene.Gui.m_info.Find("CraftingBook"));
    }

    [Fact]
    public void BrowsesStationsAndTheirKnownRecipes()
    {
        scene.Run("click CraftingBook");
        // Counts read as owned/needed. The raft is disabled and the sword unknown, so neither
        // shows up.
        Assert.Equal(["By hand", "Workbench", "Forge"], Texts("Stations column/"));
        Assert.Equal(["Hammer", "Torch"], Texts("Recipes column/"));
        Assert.Equal(["Hammer", "Builds and repairs.", "Ingredients", "Wood", "5/3", "Stone", "1/2"], Texts("Details column/"));
        scene.Run("click Workbench");
        Assert.Equal(["Flint arrow", "Leather tunic"], Texts("Recipes column/"));
        // Amounts above one appear as "x20", and the first workbench recipe is shown on choosing
        // the station.
        Assert.Equal(["Flint arrow x20", "Station level 1"], Texts("Details column/")[..2]);
        scene.Run("click Leather tunic");
        Assert.Equal(["Leather tunic", "Station level 2", "Keeps you warm.", "Ingredients", "Deer hide", "0/6"], Texts("Details column/"));
        scene.Run("click Forge");
        Assert.Equal(["Bronze", "Nails"], Texts("Recipes column/"));
    }

    [Fact]
    public void CloseButtonBackdropBookButtonAndHiddenInventoryCloseTheBook()
    {
        // Each way of closing is tried on a freshly opened book.
        foreach (var close in new[] { "click Close", "click Backdrop", "click CraftingBook", "inventory" })
        {
            scene.Run("click CraftingBook");
            Assert.Equal(["Crafting book"], Texts("/Title"));
            scene.Run(close);
            Assert.Empty(Texts("Recipe book/"));
        }
    }

    [Fact]
    public void PinsAndUnpinsTheShownRecipe()
    {
        scene.Run("click CraftingBook"); scene.Run("click Pin recipe");
        Assert.Equal(["Unpin recipe"], Texts("Book frame/Pin recipe/"));
        Assert.Equal(["Hammer", "Wood", "5/3", "Stone", "1/2"], Texts("Pinned recipes/"));
        scene.Run("click Unpin recipe");
        Assert.Equal(["Pin recipe"], Texts("Book frame/Pin recipe/"));
        Assert.Empty(Texts("Pinned recipes/"));
    }

    [Fact]
    public void PinsTheCraftingPanelsRecipeAsTheBookKnowsIt()
    {
        Assert.Empty(Texts("CraftingBook Pin Recipe/"));
        scene.Run("select Hammer");
        Assert.Equal(["Pin recipe"], Texts("CraftingBook Pin Recipe/"));
        scene.Run("click Pin recipe");
        Assert.Equal(["Unpin recipe"], Texts("CraftingBook Pin Recipe/"));
        Assert.Equal("Hammer", Texts("Pinned recipes/")[0]);
        scene.Run("click CraftingBook");
        Assert.Equal(["Unpin recipe"], Texts("Book frame/Pin recipe/"));
    }

    [Fact]
    public void PinnedCountsFollowTheInventory()
    {
        // Pins the flint arrow, the first workbench recipe, which needs 8 wood while the player
        // has 5.
        scene.Run("click CraftingBook"); scene.Run("click Workbench"); scene.Run("click Pin recipe"); scene.Run("click Close");
        // The pinned card's label, made after the book's own.
        var wood = Object.FindObjectsOfType<TMP_Text>().Last(label => label.text == "5/8"); var missing = wood.color;
        scene.Run("give Wood 3");
        Assert.Equal(["Flint arrow", "Wood", "8/8", "Flint", "2/2"], Texts("Pinned recipes/"));
        // The colour changes once the count meets the need.
        Assert.NotEqual(missing, wood.color);
    }

    [Fact]
    public void FrenchGameGetsFrenchLabels()
    {
        var french = new Scene("French"); french.Start(); french.Run("click CraftingBook");
        Assert.Equal(["Livre de recettes", "Fermer", "Stations", "À la main", "Établi", "Forge", "Recettes", "Marteau", "Torche", "Détails"], Texts(french, "Book frame/")[..10]);
        Assert.Equal(["Ingrédients", "Bois", "5/3", "Pierre", "1/2", "Épingler la recette"], Texts(french, "Book frame/")[^6..]);
    }

    [Fact]
    public void NoBookWhileAToolbarButtonIsMissing()
    {
        // With PVP gone, the plug-in adds no button and leaves the others where they were.
        var partial = new Scene(); Object.Destroy(partial.Gui.m_info.Find("PVP").gameObject); partial.Start(); partial.Frame();
        Assert.Null(partial.Gui.m_info.Find("CraftingBook"));
        Assert.Equal(-168f, X(partial, "Texts"));
    }

    [Fact]
    public void BookAndPinsGoWithTheirInventoryScreen()
    {
        scene.Run("select Hammer"); scene.Run("click Pin recipe");
        // Destroying the inventory screen and running a frame takes the book and the pinned card
        // with it.
        Object.Destroy(scene.Gui.gameObject); scene.Frame();
        Assert.Empty(scene.Labels());
    }

    [Fact]
    public void PlayerWithNoLearnedRecipeIsToldSo()
    {
        scene.Player.m_knownRecipes.Clear(); scene.Run("click CraftingBook");
        Assert.Equal(["No learned recipes yet."], Texts("Stations column/"));
        Assert.Empty(Texts("Recipes column/"));
        Assert.Empty(Texts("Book frame/Pin recipe/"));
    }

    [Fact]
    public void OneOfRecipeAsksForAnyOneIngredient()
    {
        scene.Run("click CraftingBook"); scene.Run("click Forge"); scene.Run("click Nails");
        // A one-of recipe is marked in the details, and in the pinned card as "Any one of these".
        Assert.Contains("Ingredients · choose one", Texts("Details column/"));
        scene.Run("click Pin recipe");
        Assert.Equal(["Nails", "Any one of these", "Bronze", "0/1", "Copper", "3/2"], Texts("Pinned recipes/"));
    }
}
