using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuSceneTests : GameTest
{
    [Fact]
    public void J1_FirstStartCopiesStartSaveReadsShopShowsMenuAndMakesCmsOnce()
    {
        Assert.True(File.Exists(Path.Combine(Data, "Save/XML/SavedItems.xml")));
        Assert.True(Directory.Exists(Path.Combine(Data, "Save/Textures")));
        Assert.Equal(new[] { 0, 1 }, Parser.listSaveItem.Select(s => s.indexName));
        foreach (string category in new[] { "LAKOVI", "CIRKONI", "STICKERS", "PATERNS", "JEWELS" })
            Assert.True(Parser.GetCategoryShop(category).Count >= 5, category);
        Assert.True(Find("MainMenu").GetComponent<Menu>().IsOpen);
        Assert.NotNull(Find("ZenvirixCMS").GetComponent<Input>());

        // a second start reads the list from persistentDataPath, and makes no second CMS object
        File.WriteAllText(Path.Combine(Data, "Save/XML/SavedItems.xml"),
            "<saves><saveItem indexName=\"0\" userName=\"save_0\" date=\"-\" /><saveItem indexName=\"7\" userName=\"save_7\" date=\"-\" /></saves>");
        Run("call MenuManager.LoadMainMenuScene", "wait 1.2");
        Assert.Single(Player.AllObjects(), g => g.name == "ZenvirixCMS");
        Restart();
        Assert.Equal(new[] { 0, 7 }, Parser.listSaveItem.Select(s => s.indexName));
        Assert.Empty(Player.Errors);
    }
}
