using System.Linq;
using Xunit;

// Boot to the main menu, in this test process, as the player does.
public class BootTests {
    [Fact]
    public void BootsThroughIntroAndSavingInfoToTheMainMenuWithItsDataLoaded() {
        Player.Boot(Player.FindDataPath(), PlayerRun.NewPersistentFolder());
        Player.Run("wait 60");
        Assert.Equal("Intro", StateManager.currentStateName);
        Player.Run("Confirm");
        Player.Run("wait 600");
        Assert.Equal("MainMenu", StateManager.currentStateName);
        Assert.True(DaldaDexManager.Self.hasLoadedAllStartingAssetsAndPools());
        Assert.Equal(new[] { "Play", "Options", "Credits", "Quit" }, UILabel.VisibleTexts().Take(4));
        // The units and perks of the list assets, the level groups and the stat sheets.
        Assert.True(GameUnitsManager.allGameUnitsDefinitionsNew.Count >= 2);
        Assert.True(PerkFactory.perksRepository.Count >= 2);
        Assert.Equal(60, GameLevelsManager.levelGroups.Count);
        Assert.Equal(3, StatSheetManager.getStatSheet("PlayerDeep3").groups.Count);
    }
}
