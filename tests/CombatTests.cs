using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Combat, the slime's AI and pathfinding on the navmesh, in the level
// St_HillsCave: ground, a wall between the player's start and the slime, a spike trap, an apple beside the start,
// a baked navmesh. The runs reach the cave as a player with the console does: on the play menu the console sets
// the jail's travel flag, so the campaign opens on the world map, where the console's openLevel opens the cave.
public class CombatTests {
    // The scene's cheat code typed key by key, then the console's toggle key (once the code is typed, the key alone).
    static readonly string[] OpenConsole = { "key C", "key H", "key E", "key A", "key T", "key BackQuote", "wait 30" };
    static readonly string[] ConsoleKey = { "key BackQuote", "wait 30" };
    // A console command typed and run, then the console closed.
    internal static string[] Command(string command) => new[] { "type " + command, "key Return", "wait 2", "key BackQuote", "wait 30" };
    // The keyboard player joins and confirms Coso at character select.
    internal static readonly string[] KeyboardJoins = { "Confirm", "wait 5", "Confirm" };

    // From a new save slot's play menu to the level, the players joining with the given lines; then the level's
    // loading runs for the given frames.
    internal static string[] IntoLevel(string level, int loading, string[] join) =>
        WorldTests.ToPlayMenu.Concat(OpenConsole).Concat(Command("setVar jailTravel true")).Concat(new[] { "Confirm", "wait 5" })
            .Concat(join).Concat(new[] { "wait 400", "key BackQuote", "wait 30" }).Concat(Command("openLevel " + level))
            .Concat(new[] { "wait " + loading }).ToArray();

    static string RunInTheCave(params string[] lines) => RunInTheCave(KeyboardJoins, lines);

    static string RunInTheCave(string[] join, params string[] lines) =>
        PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, PlayerRun.NewPersistentFolder(), IntoLevel("St_HillsCave", 470, join).Concat(lines).ToArray());

    internal static string[] Repeat(int times, params string[] lines) => Enumerable.Repeat(lines, times).SelectMany(l => l).ToArray();

    static Vector3[] SlimePositions(string output) =>
        Regex.Matches(output, @"slime at \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)").Select(m => new Vector3(
            float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0,
            float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture))).ToArray();

    static NPCController Slime() =>
        UnityEngine.Object.FindObjectsOfType<NPCController>().FirstOrDefault(n => n.connector.gameUnit.gameUnitName == "GreenSlime1");

    // The slime, its health, and whether it is stunned, recovering, slowed by Cosa's super or enraged by its recovery.
    public static void PrintSlime() {
        NPCController slime = Slime();
        Console.WriteLine(slime == null ? "no slime" : "slime at " + slime.myTransform.position + ", health " + slime.healthPoints
            + (slime.isStunned() ? ", stunned" : "") + (slime.recovering ? ", recovering" : "")
            + (slime.connector.gameUnit.getPerk("afterPushSlow") != null ? ", slowed" : "") + (slime.connector.gameUnit.getPerk("enraged") != null ? ", enraged" : ""));
    }

    // Each apple, where it is and how fast it moves.
    public static void PrintApples() {
        foreach (ObjectController apple in UnityEngine.Object.FindObjectsOfType<ObjectController>().Where(o => o.GetComponent<EatableBehaviour>() != null)) {
            Rigidbody body = apple.GetComponent<Rigidbody>();
            Console.WriteLine("apple at " + apple.transform.position + ", speed " + body.velocity.magnitude.ToString("0.00", CultureInfo.InvariantCulture) + (body.IsSleeping() ? ", asleep" : ""));
        }
    }

    public static void PrintPlayer() {
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        Console.WriteLine("player health " + player.healthPoints + (player.connector.gameUnit.getPerk("poisoned") != null ? ", poisoned" : ", not poisoned"));
    }

    // What a kill left: the money on the ground and the salami picked up, the profile's experience.
    public static void PrintRewards() {
        Console.WriteLine("rewards: " + UnityEngine.Object.FindObjectsOfType<MoneyBehaviour>().Length + " coins on the ground, salami "
            + PlayerController.globalSalami + ", experience " + TorletraProfileSavegame.getExperiencePoints());
    }

    [Fact]
    public void TheSlimeNoticesThePlayerGoesRoundTheWallOnTheNavmeshHitsAndDiesInTheKillingField() {
        string output = RunInTheCave(new[] { "call Game.Tests CombatTests.PrintSlime", "hold Move Horizontal 40" }
            .Concat(Repeat(14, "wait 30", "call Game.Tests CombatTests.PrintSlime"))
            .Concat(new[] { "wait 150", "show" }).Concat(ConsoleKey)
            .Concat(new[] { "type killfield on", "key Return", "wait 120", "call Game.Tests CombatTests.PrintSlime" }).ToArray());
        Assert.DoesNotContain("Missing Navmesh", output);
        // The player walks to the wall; the slime behind it, in aggro range now, takes the path round the
        // wall's open end (the wall spans x -0.5..0.5 from z -2 up) to the player's side.
        Vector3[] slime = SlimePositions(output);
        Assert.Equal(new Vector3(-5, 0, 0), slime[0]);
        Assert.Contains(slime, p => Mathf.Abs(p.x) < 0.6f && p.z < -2.2f);
        Assert.True(slime.Last().x > 0.8f);
        // Its hits show on the HUD's health (110 at the start), read 2.5 s after the last look at the slime: a path cut short
        // near the player ends in its graph's one-second pause before it attacks.
        Assert.Contains(Regex.Matches(output, @"\| (\d+)/110"), m => int.Parse(m.Groups[1].Value) < 110);
        // The console's killing field (a perk whose script ticks a kill sphere of true damage) kills it.
        Assert.EndsWith("no slime", output.TrimEnd().Split('\n').Last(l => l.Contains("slime")));
    }

    [Fact]
    public void TheSpikeTrapHurtsOnItsTimerStepAndItsPoisonTicksAndEnds() {
        // Onto the trap (south of the start) for less than its timer's cycle (two steps of 2 s), so it strikes at most once;
        // then off it.
        string output = RunInTheCave(new[] { "hold Move Vertical 36" }.Concat(Repeat(18, "wait 10", "call Game.Tests CombatTests.PrintPlayer"))
            .Concat(new[] { "hold Move Horizontal 20" }).Concat(Repeat(6, "wait 30", "call Game.Tests CombatTests.PrintPlayer")).ToArray());
        string[] player = PlayerRun.Printed(output, "player health");
        // 5 of damage (the trap's power at tier 1), and the poisoned perk it applies.
        int struck = Array.FindIndex(player, l => l.EndsWith(", poisoned"));
        Assert.InRange(struck, 0, 17);
        Assert.All(player.Take(struck), l => Assert.Equal("player health 110, not poisoned", l));
        Assert.Equal("player health 105, poisoned", player[struck]);
        // The poison's script takes 1% of the maximum health a second while the perk lasts (3 s), then the
        // perk expires and nothing more is taken.
        int[] healths = player.Select(l => int.Parse(Regex.Match(l, @"\d+").Value)).ToArray();
        int end = Array.FindIndex(player, struck, l => l.EndsWith("not poisoned"));
        Assert.True(end > struck);
        Assert.InRange(healths[end], 102, 104);
        Assert.All(healths.Skip(end), h => Assert.Equal(healths[end], h));
    }

    [Fact]
    public void CosasSuperAgainKeepsTheSlimeSlowedItsFullTimeFromTheSecondBlast() {
        // Cosa joins and the slime comes round the wall to her; her super blasts it twice, a second apart. Its slow (a unique
        // timed perk of 2 s) applied again restarts: still slowed 1.5 s after the second blast, over by 2.5 s.
        string output = RunInTheCave(new[] { "Confirm", "wait 5", "key RightArrow", "wait 10", "Confirm" },
            "hold Move Horizontal 40", "wait 420", "Special Ability", "wait 60", "Special Ability",
            "wait 89", "call Game.Tests CombatTests.PrintSlime", "wait 59", "call Game.Tests CombatTests.PrintSlime");
        string[] slime = PlayerRun.Printed(output, "slime at");
        Assert.Contains(", slowed", slime[0]);
        Assert.DoesNotContain(", slowed", slime[1]);
    }

    [Fact]
    public void InGodModeTheSlimesHitsAreRefusedAndKilledTheyDropMoneyAndGiveExperience() {
        string[] commands = { "godmode", "setVar canObtainExperience true", "spawn GreenSlime1 2" };
        string output = RunInTheCave(ConsoleKey.Concat(commands.SelectMany(c => new[] { "type " + c, "key Return", "wait 2" }))
            .Concat(new[] { "key BackQuote", "wait 240", "call Game.Tests CombatTests.PrintPlayer", "key BackQuote", "wait 30",
                "type killfield on", "key Return", "wait 2", "key BackQuote", "wait 120", "call Game.Tests CombatTests.PrintRewards" }).ToArray());
        // Four seconds beside two slimes, and not one hit taken.
        Assert.Contains("player health 110,", output);
        // Each killed slime dropped its genericPawn loot (a coin, on the ground or picked up) and gave its 20 experience.
        Match rewards = Regex.Match(output, @"rewards: (\d+) coins on the ground, salami (\d+), experience (\d+)");
        Assert.True(int.Parse(rewards.Groups[1].Value) + int.Parse(rewards.Groups[2].Value) >= 2, rewards.Value);
        Assert.Equal("40", rewards.Groups[3].Value);
    }

    // Each enemy winding up (its warned action's warning time still running, with the time left), the damage numbers on the screen and
    // the player's health.
    public static void PrintWindUps() {
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        var current = typeof(NPCController).GetField("currentNpcAction", flags);
        var left = typeof(CharacterActionWarned).GetField("currentWarningTime", flags);
        foreach (NPCController npc in UnityEngine.Object.FindObjectsOfType<NPCController>()) {
            if (current.GetValue(npc) is CharacterActionWarned action && (float)left.GetValue(action) > 0) {
                Console.WriteLine("winding up, " + left.GetValue(action) + " s");
            }
        }
        foreach (FlyingNumbersGui number in UnityEngine.Object.FindObjectsOfType<FlyingNumbersGui>()) {
            Console.WriteLine("number " + number.GetComponent<UILabel>().text);
        }
        PrintPlayer();
    }

    [Fact]
    public void TheConsoleSpawnsSlimesAtThePlayerAndTheyAttackAtTheirPace() {
        // The player's health read every frame for four seconds.
        string output = RunInTheCave(ConsoleKey.Concat(new[] { "type spawn GreenSlime1 2", "key Return", "wait 2", "show", "key BackQuote" })
            .Concat(Repeat(240, "call Game.Tests CombatTests.PrintPlayer")).ToArray());
        Assert.Contains("Spawned gameUnit \"GreenSlime1\" x2", output);
        int[] health = PlayerRun.Printed(output, "player health").Select(l => int.Parse(Regex.Match(l, @"\d+").Value)).ToArray();
        // Each slime hits for 10, once a cycle of its graph: the hit's 0.3 s wind-up, the strike, the 0.5 s pause after it.
        // So the two slimes take at most 20 in any 0.8 s (48 frames), and they keep hitting.
        int[] hits = Enumerable.Range(1, health.Length - 1).SelectMany(f => Enumerable.Repeat(f, (health[f - 1] - health[f]) / 10)).ToArray();
        Assert.All(Enumerable.Range(1, health.Length - 1), f => Assert.Equal(0, (health[f - 1] - health[f]) % 10));
        Assert.True(hits.Length >= 4);
        Assert.All(hits, f => Assert.True(hits.Count(g => g >= f && g < f + 48) <= 2));
    }

    [Fact]
    public void ThePlayerPicksUpTheCavesAppleAndThrowsItAtTheSlimeAndItComesToRest() {
        // Pickup, carry it to the wall; the slime comes round its end to the player. The mouse on
        // it (on the screen), Throw held and let go.
        string output = RunInTheCave("call Game.Tests CombatTests.PrintApples", "Pickup", "wait 30", "hold Move Horizontal 40",
            "wait 420", "call Game.Tests CombatTests.PrintSlime", "mouse 903 440", "hold Throw 3", "wait 30",
            "call Game.Tests CombatTests.PrintSlime", "wait 60", "call Game.Tests CombatTests.PrintApples", "wait 30", "call Game.Tests CombatTests.PrintApples");
        string[] slime = PlayerRun.Printed(output, "slime at");
        Assert.Matches(@"^apple at \(4\.0, -?0\.0, 0\.0\), speed 0\.00, asleep$", PlayerRun.Printed(output, "apple at")[0]);
        Assert.EndsWith("health 100", slime[0]);
        // Its impact of 10 hits for 11, as the starting sword's 10 does.
        Assert.EndsWith("health 89", slime[1]);
        // It falls, and friction brings it to rest on the ground, asleep.
        string[] apple = PlayerRun.Printed(output, "apple at").Skip(1).ToArray();
        Assert.Equal(apple[0], apple[1]);
        Assert.EndsWith(", asleep", apple[1]);
    }

    [Fact]
    public void ThePlayerEatsTheCavesAppleHeldLongEnoughAndHealthComesBack() {
        // The apple picked up, the player hurt on the spike trap (standing on it for most of its cycle) and off it once its
        // poison is over; Eat let go too soon, then held.
        string output = RunInTheCave("Pickup", "wait 30", "hold Move Vertical 36", "wait 190",
            "hold Move Horizontal 20", "wait 240", "call Game.Tests CombatTests.PrintPlayer", "hold Eat 20", "wait 10",
            "call Game.Tests CombatTests.PrintPlayer", "hold Eat 50", "wait 10", "call Game.Tests CombatTests.PrintPlayer");
        int[] health = output.Split('\n').Where(l => l.StartsWith("player health")).Select(l => int.Parse(Regex.Match(l, @"\d+").Value)).ToArray();
        Assert.True(health[0] < 110);
        Assert.Equal(health[0], health[1]);
        // Plant food: 4% of the maximum health.
        Assert.Equal(health[0] + 4, health[2]);
    }

    [Fact]
    public void AnAppleSpawnedAtThePlayerPopsOutAndComesToRestOnTheGround() {
        string output = RunInTheCave(ConsoleKey.Concat(new[] { "type spawn apple1 1", "key Return", "wait 2", "key BackQuote" })
            .Concat(Repeat(12, "wait 10", "call Game.Tests CombatTests.PrintApples")).ToArray());
        // The cave's apple lies still; the spawned one flies out with the pop-out velocity (LootSystem), lands, slides
        // and stops (friction), then sleeps where it is, on any face of its box (0.4 high, its pivot at the bottom).
        string[] apples = PlayerRun.Printed(output, "apple at").Where(l => !Regex.IsMatch(l, @"^apple at \(4\.0, -?0\.0, 0\.0\)")).ToArray();
        Assert.Equal(12, apples.Length);
        Assert.Matches(@"\(-?[\d.]+, (0\.[5-9]|[1-9])", apples[0]);
        Assert.DoesNotContain(", speed 0.00", apples[0]);
        Assert.EndsWith(", asleep", apples.Last());
        Assert.Matches(@"\(-?[\d.]+, -?0\.[0-4], ", apples.Last());
        int still = Array.FindIndex(apples, l => l.Contains(", speed 0.00"));
        Assert.InRange(still, 1, 8);
        Assert.All(apples.Skip(still), l => Assert.StartsWith(apples.Last().Substring(0, apples.Last().IndexOf(", speed")), l));
    }

    [Fact]
    public void CosoSuperBlastsTheSlimeBesideHimAndItsBaconZoneKeepsBurning() {
        // The slime comes round the wall to the player; Special Ability.
        string output = RunInTheCave("hold Move Horizontal 40", "wait 420", "call Game.Tests CombatTests.PrintSlime", "Special Ability", "wait 30",
            "call Game.Tests CombatTests.PrintSlime", "show", "wait 80", "call Game.Tests CombatTests.PrintSlime");
        string[] slime = PlayerRun.Printed(output, "slime at");
        Assert.EndsWith("health 100", slime[0]);
        // The fire blast (five ticks), then one tick of the bacon zone a second later; the super's 35 mana spent.
        Assert.EndsWith("health 65", slime[1]);
        Assert.Contains("| 75/110", output);
        Assert.Contains("| Fire blast!", output);
        Assert.EndsWith("health 58", slime[2]);
    }

    [Fact]
    public void CosaSuperStunsTheSlimeWhichRecoversEnragedAndFightsOn() {
        // Cosa (the second character) joins; the slime comes round the wall to her; Special Ability, then the slime
        // and her health every half second.
        string output = RunInTheCave(new[] { "Confirm", "wait 5", "key RightArrow", "wait 10", "Confirm" },
            new[] { "hold Move Horizontal 40", "wait 420", "call Game.Tests CombatTests.PrintSlime", "Special Ability", "wait 30", "show" }
            .Concat(Repeat(16, "wait 28", "call Game.Tests CombatTests.PrintSlime", "call Game.Tests CombatTests.PrintPlayer")).ToArray());
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("Perk not found", output);
        Assert.Contains("| Air blast!", output);
        string[] slime = PlayerRun.Printed(output, "slime at");
        int[] health = PlayerRun.Printed(output, "player health").Select(l => int.Parse(Regex.Match(l, @"\d+").Value)).ToArray();
        // The air blast hurts (26) and stuns it, and slows it (afterPushSlow).
        Assert.EndsWith("health 100", slime[0]);
        Assert.EndsWith("health 74, stunned, slowed", slime[1]);
        // Its stun runs out: it recovers (the recover animation, whose event ends the recovery) enraged, and its
        // graph goes on from UnstunState: it hits her again.
        int recovered = Array.FindIndex(slime, l => l.EndsWith(", enraged"));
        Assert.True(recovered > 1);
        Assert.All(slime.Skip(1).Take(recovered - 1), l => Assert.Contains(", stunned", l));
        Assert.True(health.Last() < health[recovered - 1]);
    }

    public static void PrintPlayers() {
        foreach (PlayerController player in UnityEngine.Object.FindObjectsOfType<PlayerController>().OrderBy(p => p.connector.gameUnit.gameUnitName)) {
            Console.WriteLine("player " + player.connector.gameUnit.gameUnitName + ", health " + player.healthPoints + (player.isStunned() ? ", stunned" : ""));
        }
    }

    [Fact]
    public void InTheArenaCosasSuperStunsCosoWhoShakesItOffByPressingButtons() {
        // The first arena, joined as WorldTests does: Coso (the keyboard) walks from his start to stand a step and a half in
        // front of Cosa (the pad), who uses her super; then he presses Strike three times.
        string output = PlayerRun.Run(PlayerRun.NewPersistentFolder(), WorldTests.ToPlayMenu.Concat(WorldTests.ToLevelSelect)
            .Concat(new[] { "Confirm", "wait 5", "Confirm", "wait 5", "joystick connect", "wait 2", "joystick 1 Confirm", "wait 5",
                "Confirm", "wait 5", "joystick 1 Confirm", "wait 400", "Confirm", "wait 60", "hold Move Vertical 55", "hold Move Horizontal 54",
                "wait 10", "joystick 1 Special Ability", "wait 20", "call Game.Tests CombatTests.PrintPlayers" })
            .Concat(Repeat(3, "Strike", "wait 2", "call Game.Tests CombatTests.PrintPlayers")).ToArray());
        Assert.DoesNotContain("Exception", output);
        // The air blast hurts him (26) and stuns him for a second; each press takes his recovery (100) off the stun's 300
        // and bounces him: the third frees him.
        string[] coso = PlayerRun.Printed(output, "player Coso");
        Assert.Equal(new[] { "player Coso, health 84, stunned", "player Coso, health 84, stunned", "player Coso, health 84, stunned",
            "player Coso, health 84" }, coso);
    }

    public static void PrintShield() {
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        Console.WriteLine("player health " + player.healthPoints + (player.GetComponent<AbsorbingShieldScript>() != null ? ", shielded" : ""));
    }

    [Fact]
    public void TheAbsorbingShieldTakesTheSlimesHitsWholeAndEndsAfterItsTime() {
        // A pad joins (the belief screen's marker is the pad's; the keyboard's is the mouse). A level point from experience
        // is spent on the shield belief (the second tree's first leaf) and applied as RpgTests does; the slime comes to the
        // player, and Coso's super brings the shield.
        string output = RunInTheCave(new[] { "joystick connect", "joystick 1 Confirm", "wait 10", "joystick 1 Confirm" },
            ConsoleKey.Concat(new[] { "unlockTree 0", "unlockTree 1", "setVar canObtainExperience true", "addExp 100" }
                .SelectMany(c => new[] { "type " + c, "key Return", "wait 2" })).Concat(new[] { "key BackQuote", "wait 30",
                "Open Interface", "wait 5", "Menu Interfaces Right", "wait 5", "Menu Interfaces Right", "wait 5", "Menu Pages Right", "wait 5",
                "Confirm", "wait 5", "Menu Vertical -", "wait 12", "Menu Horizontal", "wait 12", "Confirm", "wait 5", "Open Interface", "wait 10",
                "hold Move Horizontal 40", "wait 560", "call Game.Tests CombatTests.PrintShield", "Special Ability" })
                .Concat(Repeat(30, "wait 9", "call Game.Tests CombatTests.PrintShield")).ToArray());
        string[] player = PlayerRun.Printed(output, "player health");
        int[] health = player.Select(l => int.Parse(Regex.Match(l, @"\d+").Value)).ToArray();
        // The slime has hit the player before the super (a hit may still land while the super starts). The shield lasts
        // 3 s, two cycles of the slime's attack: they are absorbed whole; once it has ended, its script gone, the next hit hurts.
        Assert.True(health[0] < 110);
        int shieldEnd = Array.FindIndex(player, 1, l => !l.EndsWith(", shielded"));
        Assert.InRange(shieldEnd, 17, 20);
        Assert.All(health.Skip(1).Take(shieldEnd - 1), h => Assert.Equal(health[1], h));
        Assert.True(health.Skip(shieldEnd).Take(10).Min() < health[1]);
    }
}
