using System.IO;
using UnityEngine;
using Xunit;

// Pieces of the boot (job 1) that build now: the stat sheets, and the game's timers driven by frames.
public class BootTests {
    [Fact]
    public void StatSheetsLoadWithTheirGroupsAndStats() {
        StatSheetManager.initStatSheets();
        StatSheet deep = StatSheetManager.getStatSheet("PlayerDeep3");
        Assert.Equal(3, deep.groups.Count);
        Assert.Contains(deep.groups[2].mappers, m => m.statName == "fireArmor" && m.stat == 3501 && m.label == "[fireDamage]");
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => StatSheetManager.getStatSheet("NoSuchSheet"));
    }

    [Fact]
    public void GameplayTimerAdvancesWithFramesAndStopsAtScaleZero() {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-timer");
        EngineHost.Init(dir, Path.Combine(dir, "persistent"));
        new GameObject("EvilTimer").AddComponent<EvilTimer>();
        float start = EvilTimer.gameplayTimer.time;
        EngineHost.RunFrames(60);
        Assert.InRange(EvilTimer.gameplayTimer.time - start, 0.99f, 1.01f);
        EvilTimer.gameplayTimer.setScale(0f);
        float paused = EvilTimer.gameplayTimer.time;
        EngineHost.RunFrames(30);
        Assert.Equal(paused, EvilTimer.gameplayTimer.time);
        Assert.True(EvilTimer.interfaceTimer.time - start >= 1.49f);
        EvilTimer.gameplayTimer.setScale(1f);
    }
}
