using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Issue 11: combat (J34, J26), the slime's AI (J35) and pathfinding on the navmesh (J36), in the level
// St_HillsCave: ground, a wall between the player's start and the slime, a spike trap, a baked navmesh.
// Story levels after the first are reached from the world map, which is not built yet: at character select
// the run asks for the cave as a level's exit asks for the next level (State_Game.openLevel, which
// BelsalorGameplay.gotoLevel sets), and the campaign's own countdown then loads it.
public class CombatTests {
    // Main menu, Play, a new save slot with its difficulty, Campaign, the keyboard player joins.
    internal static readonly string[] ToCharacterSelect = {
        "wait 60", "Confirm", "wait 600", "Confirm", "wait 5", "Confirm", "wait 3", "Confirm", "wait 3",
        "key DownArrow", "wait 2", "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5",
        "Confirm", "wait 30", "Confirm", "wait 10" };
    static readonly string[] IntoTheCave = { "call Game.Tests CombatTests.AskForTheCave", "Confirm", "wait 500" };
    // The cheat code typed, the console opened.
    static readonly string[] OpenConsole = { "key C", "key H", "key E", "key A", "key T", "key BackQuote", "wait 30" };

    static string RunInTheCave(params string[] lines) =>
        PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, PlayerRun.NewPersistentFolder(),
            ToCharacterSelect.Concat(IntoTheCave).Concat(lines).ToArray());

    internal static string[] Repeat(int times, params string[] lines) => Enumerable.Repeat(lines, times).SelectMany(l => l).ToArray();

    static Vector3[] SlimePositions(string output) =>
        Regex.Matches(output, @"slime at \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)").Select(m => new Vector3(
            float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0,
            float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture))).ToArray();

    public static void AskForTheCave() {
        State_Game.openLevel = "St_HillsCave";
    }

    static NPCController Slime() =>
        UnityEngine.Object.FindObjectsOfType<NPCController>().FirstOrDefault(n => n.connector.gameUnit.gameUnitName == "GreenSlime1");

    public static void PrintSlime() {
        NPCController slime = Slime();
        Console.WriteLine(slime == null ? "no slime" : "slime at " + slime.myTransform.position + ", health " + slime.healthPoints);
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
            .Concat(new[] { "wait 60", "show" }).Concat(OpenConsole)
            .Concat(new[] { "type killfield on", "key Return", "wait 120", "call Game.Tests CombatTests.PrintSlime" }).ToArray());
        Assert.DoesNotContain("Missing Navmesh", output);
        // The player walks to the wall; the slime behind it, in aggro range now, takes the path round the
        // wall's open end (the wall spans x -0.5..0.5 from z -2 up) to the player's side.
        Vector3[] slime = SlimePositions(output);
        Assert.Equal(new Vector3(-5, 0, 0), slime[0]);
        Assert.Contains(slime, p => Mathf.Abs(p.x) < 0.6f && p.z < -2.2f);
        Assert.True(slime.Last().x > 0.8f);
        // Its hits show on the HUD's health (110 at the start).
        Assert.Contains(Regex.Matches(output, @"\| (\d+)/110"), m => int.Parse(m.Groups[1].Value) < 110);
        // The console's killing field (a perk whose script ticks a kill sphere) kills it.
        Assert.EndsWith("no slime", output.TrimEnd().Split('\n').Last(l => l.Contains("slime")));
    }

    [Fact]
    public void TheSpikeTrapHurtsOnItsTimerStepAndItsPoisonTicksAndEnds() {
        // Onto the trap (south of the start), off it once it has struck.
        string output = RunInTheCave(new[] { "hold Move Vertical 36", "wait 90", "call Game.Tests CombatTests.PrintPlayer", "hold Move Horizontal 20" }
            .Concat(Repeat(6, "wait 30", "call Game.Tests CombatTests.PrintPlayer")).ToArray());
        string[] player = PlayerRun.Printed(output, "player health");
        // 5 of damage (the trap's power at tier 1), and the poisoned perk it applies.
        Assert.Equal("player health 105, poisoned", player[0]);
        // The poison's script takes 1% of the maximum health a second while the perk lasts (3 s), then the
        // perk expires and nothing more is taken.
        int[] healths = player.Select(l => int.Parse(Regex.Match(l, @"\d+").Value)).ToArray();
        int end = Array.FindIndex(player, l => l.EndsWith("not poisoned"));
        Assert.True(end > 0);
        Assert.InRange(healths[end], 102, 104);
        Assert.All(healths.Skip(end), h => Assert.Equal(healths[end], h));
    }

    // A hit of 20 by the player, physical (element 1) and true (element 19), as a logic block deals it.
    public static void HitTheSlime() {
        foreach (int element in new[] { 1, 19 }) {
            Hit(20, element);
        }
    }

    static void Hit(int power, int element) {
        NPCController slime = Slime();
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        DamageOutcome outcome = DamageDealer.dealGenericDamage(slime.damageReceiver, power, 0, string.Empty, element, player,
            player.connector.gameUnit, DamageDealerTypes.Logic, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CannotBeCritical);
        Console.WriteLine("hit " + power + " element " + element + ": " + outcome + ", health " + slime.healthPoints);
    }

    // A perk of 100 armour (the rainbow armour, every damage type) and 50% physical absorption, on the slime.
    public static void ArmourTheSlime() {
        Perk armour = PerkFactory.addPerk("combatTestsArmour");
        TorletraStatsContainer.setStat_Add(armour.perkStats, RpgStatsMap.StatsTier0, RpgStatsMap.rainbowArmor, 100);
        TorletraStatsContainer.setStat_Add(armour.perkStats, RpgStatsMap.StatsTier0, RpgStatsMap.physicalAbsorption, 50);
        armour.setupPerk(new PerkInformation());
        Slime().connector.gameUnit.addPerk("combatTestsArmour", null);
    }

    // A true hit that leaves 1 health, then one of 1, then one more on the dead slime.
    public static void HitTheSlimeToDeath() {
        Hit(Slime().healthPoints - 1, 19);
        Hit(1, 19);
        Hit(1, 19);
    }

    [Fact]
    public void ArmourAndAbsorptionCutAHitTrueDamageGoesThroughAndZeroHealthKills() {
        string output = RunInTheCave("call Game.Tests CombatTests.HitTheSlime", "call Game.Tests CombatTests.ArmourTheSlime",
            "call Game.Tests CombatTests.HitTheSlime", "call Game.Tests CombatTests.HitTheSlimeToDeath");
        string[] hits = PlayerRun.Printed(output, "hit ");
        Assert.Equal(new[] {
            "hit 20 element 1: Hit, health 80", "hit 20 element 19: Hit, health 60",
            // Half absorbed (10), then 100 armour: 10 * 100 / (100 + 100) = 5. True damage skips both.
            "hit 20 element 1: Hit, health 55", "hit 20 element 19: Hit, health 35",
            "hit 34 element 19: Hit, health 1", "hit 1 element 19: Killed, health 0", "hit 1 element 19: ExternalDeny, health 0" }, hits);
    }

    public static void PoisonThePlayer() {
        UnityEngine.Object.FindObjectOfType<PlayerController>().applyPerks("poisoned", (GameUnit)null);
    }

    [Fact]
    public void PoisonAppliedAgainLastsItsFullTimeFromTheSecondTime() {
        // Poisoned (3 s) at 0 s and again at 2 s: still poisoned at 4.5 s, over by 5.5 s.
        string output = RunInTheCave("call Game.Tests CombatTests.PoisonThePlayer", "wait 120", "call Game.Tests CombatTests.PoisonThePlayer",
            "wait 148", "call Game.Tests CombatTests.PrintPlayer", "wait 60", "call Game.Tests CombatTests.PrintPlayer");
        string[] player = PlayerRun.Printed(output, "player health");
        Assert.EndsWith(", poisoned", player[0]);
        Assert.EndsWith(", not poisoned", player[1]);
    }

    // The player's shots at the slime, from chest height, as an owner's bullets are made: a bullet, and a bomb
    // whose arc ends at the slime.
    public static void ShootAtTheSlime() {
        Shoot("SlimeBullet", 15);
    }

    public static void LobABombAtTheSlime() {
        Shoot("SlimeBomb", 30).overridableRange = (Slime().myTransform.position - UnityEngine.Object.FindObjectOfType<PlayerController>().myTransform.position).magnitude;
    }

    static ForwardBulletBehaviour Shoot(string bullet, int power) {
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        return ForwardBulletBehaviour.create(bullet, player, player.myTransform.position + Vector3.up * 0.6f,
            Slime().myTransform.position - player.myTransform.position, power, 0, string.Empty);
    }

    public static void PrintBullets() {
        foreach (ForwardBulletBehaviour bullet in UnityEngine.Object.FindObjectsOfType<ForwardBulletBehaviour>()) {
            Console.WriteLine("bullet " + bullet.bulletName + " at " + bullet.transform.position);
        }
        PrintSlime();
    }

    [Fact]
    public void ABulletFliesToTheSlimeAndHitsItAndABombExplodesOnIt() {
        string output = RunInTheCave(new[] { "call Game.Tests CombatTests.ShootAtTheSlime" }
            .Concat(Repeat(8, "wait 10", "call Game.Tests CombatTests.PrintBullets"))
            .Concat(new[] { "call Game.Tests CombatTests.LobABombAtTheSlime" })
            .Concat(Repeat(6, "wait 10", "call Game.Tests CombatTests.PrintBullets")).ToArray());
        string[] lines = output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("bullet ") || l.StartsWith("slime at")).ToArray();
        int bomb = Array.FindIndex(lines, l => l.StartsWith("bullet SlimeBomb"));
        // The bullet flies straight at chest height through the wall's gap in the air, one hit and it is gone.
        float[] flight = lines.Take(bomb).Where(l => l.StartsWith("bullet SlimeBullet")).Select(l => float.Parse(
            Regex.Match(l, @"\((-?[\d.]+), 0\.6,").Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
        Assert.True(flight.Length >= 3);
        Assert.Equal(flight.OrderByDescending(x => x), flight);
        Assert.EndsWith("health 85", lines[bomb - 1]);
        Assert.DoesNotContain(lines.Skip(Array.FindLastIndex(lines, l => l.StartsWith("bullet SlimeBullet")) + 1), l => l.StartsWith("bullet SlimeBullet"));
        // The bomb arcs up and explodes where it comes down: the explosion's damage, 30.
        Assert.Contains(lines.Skip(bomb), l => Regex.IsMatch(l, @"bullet SlimeBomb at \(-?[\d.]+, 2\."));
        Assert.EndsWith("health 55", lines.Last());
    }

    [Fact]
    public void InGodModeTheSlimesHitsAreRefusedAndKilledTheyDropMoneyAndGiveExperience() {
        string[] commands = { "godmode", "setVar canObtainExperience true", "spawn GreenSlime1 2" };
        string output = RunInTheCave(OpenConsole.Concat(commands.SelectMany(c => new[] { "type " + c, "key Return", "wait 2" }))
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
    public void TheConsoleSpawnsSlimesAtThePlayerAndTheyAttack() {
        string output = RunInTheCave(OpenConsole.Concat(new[] { "type spawn GreenSlime1 2", "key Return", "wait 2", "show", "key BackQuote",
            "wait 240", "show" }).ToArray());
        Assert.Contains("Spawned gameUnit \"GreenSlime1\" x2", output);
        // Two slimes hitting for 10 each: the HUD's health falls from 110 below 100 within four seconds.
        Assert.Contains(Regex.Matches(output, @"\| (\d+)/110"), m => int.Parse(m.Groups[1].Value) < 100);
    }

    // An apple (plant food, 4% of the maximum health; thrown, an impact of 10) on the ground beside the player's start,
    // as the level places its units.
    public static void PlaceAnApple() {
        SceneManager.Self.addGameUnit("apple1", new Vector3(4, 0, 0), Quaternion.identity);
    }

    [Fact]
    public void ThePlayerPicksUpAnAppleAndThrowsItAtTheSlime() {
        // Pickup, carry it to the wall; the slime comes round its end to the player. The mouse on
        // it (on the screen), Throw held and let go.
        string output = RunInTheCave("call Game.Tests CombatTests.PlaceAnApple", "wait 30", "Pickup", "wait 30", "hold Move Horizontal 40",
            "wait 420", "call Game.Tests CombatTests.PrintSlime", "mouse 903 440", "hold Throw 3", "wait 30",
            "call Game.Tests CombatTests.PrintSlime");
        string[] slime = PlayerRun.Printed(output, "slime at");
        Assert.EndsWith("health 100", slime[0]);
        // Its impact of 10 hits for 11, as the starting sword's 10 does.
        Assert.EndsWith("health 89", slime[1]);
    }

    [Fact]
    public void ThePlayerEatsAnAppleHeldLongEnoughAndHealthComesBack() {
        // The apple picked up, the player hurt on the spike trap and off it; Eat let go too soon, then held.
        string output = RunInTheCave("call Game.Tests CombatTests.PlaceAnApple", "wait 30", "Pickup", "wait 30", "hold Move Vertical 36", "wait 90",
            "hold Move Horizontal 20", "wait 240", "call Game.Tests CombatTests.PrintPlayer", "hold Eat 20", "wait 10",
            "call Game.Tests CombatTests.PrintPlayer", "hold Eat 50", "wait 10", "call Game.Tests CombatTests.PrintPlayer");
        int[] health = output.Split('\n').Where(l => l.StartsWith("player health")).Select(l => int.Parse(Regex.Match(l, @"\d+").Value)).ToArray();
        Assert.True(health[0] < 110);
        Assert.Equal(health[0], health[1]);
        Assert.Equal(health[0] + 4, health[2]);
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
        Assert.EndsWith("health 58", slime[2]);
    }

    // A hit of 20 on the player by the slime, physical, as a logic block deals it.
    public static void HitThePlayer() {
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        DamageOutcome outcome = DamageDealer.dealGenericDamage(player.damageReceiver, 20, 0, string.Empty, 1, Slime(), Slime().connector.gameUnit,
            DamageDealerTypes.Logic, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CannotBeCritical);
        Console.WriteLine("hit on the player: " + outcome + ", health " + player.healthPoints + (player.GetComponent<AbsorbingShieldScript>() != null ? ", shielded" : ""));
    }

    [Fact]
    public void TheAbsorbingShieldTakesAHitWholeAndEndsAfterItsTime() {
        // A pad joins (the belief screen's marker is the pad's; the keyboard's is the mouse). A level point from experience
        // is spent on the shield belief (the second tree's first leaf) and applied as RpgTests does; Coso's super brings the shield.
        string output = PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, PlayerRun.NewPersistentFolder(), ToCharacterSelect.SkipLast(2)
            .Concat(new[] { "joystick connect", "joystick 1 Confirm", "wait 10", "call Game.Tests CombatTests.AskForTheCave", "joystick 1 Confirm",
                "wait 500" }).Concat(OpenConsole).Concat(new[] { "unlockTree 0", "unlockTree 1", "setVar canObtainExperience true", "addExp 100" }
                .SelectMany(c => new[] { "type " + c, "key Return", "wait 2" })).Concat(new[] { "key BackQuote", "wait 30",
                "Open Interface", "wait 5", "Menu Interfaces Right", "wait 5", "Menu Interfaces Right", "wait 5", "Menu Pages Right", "wait 5",
                "Confirm", "wait 5", "Menu Vertical -", "wait 12", "Menu Horizontal", "wait 12", "Confirm", "wait 5", "Open Interface", "wait 10",
                "Special Ability", "wait 60", "call Game.Tests CombatTests.HitThePlayer", "wait 150", "call Game.Tests CombatTests.HitThePlayer" }).ToArray());
        string[] hits = PlayerRun.Printed(output, "hit on the player");
        // The shield (3 s) absorbs the whole hit; once it has ended, its script gone, the same hit hurts.
        Assert.Equal(new[] { "hit on the player: Absorbed, health 110, shielded", "hit on the player: Hit, health 90" }, hits);
    }
}
