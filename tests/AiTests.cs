using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Issue 11: spawning and a boss (J35), in the level St_HillsDungeonBossRoom: the player's start, a room spawn
// point (RoomSingleSpawnPoint) set to spawn a boss of the "boss" category, which is the giant mole (GiantMole1),
// and a baked navmesh. The mole's graph (Defaults/GiantMole.logic) checks its health (TargetingBehaviour.checkHealthValue):
// above half it walks up and strikes, below it burrows (MoleBehaviour.burrow: out of reach of direct damage),
// surfaces (unburrow), spits a bullet and rests. The run asks for the room at character select as CombatTests asks for the cave.
public class AiTests {
    static readonly string[] IntoTheBossRoom = { "call Game.Tests AiTests.AskForTheBossRoom", "Confirm", "wait 300" };

    static string RunInTheBossRoom(params string[] lines) =>
        PlayerRun.Run(PlayerRun.NewPersistentFolder(), CombatTests.ToCharacterSelect.Concat(IntoTheBossRoom).Concat(lines).ToArray());

    public static void AskForTheBossRoom() {
        State_Game.openLevel = "St_HillsDungeonBossRoom";
    }

    static NPCController Boss() =>
        UnityEngine.Object.FindObjectsOfType<NPCController>().FirstOrDefault(n => n.GetComponent<MoleBehaviour>() != null);

    // The boss, the state its graph is in, whether it is burrowed out of reach; the player's health.
    public static void PrintBoss() {
        NPCController boss = Boss();
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        Console.WriteLine((boss == null ? "no boss" : "boss " + boss.connector.gameUnit.gameUnitName + " at " + boss.myTransform.position
            + (boss.bossEncounterBehaviour != null ? ", encounter" : "") + ", health " + boss.healthPoints
            + ", state " + string.Join("+", boss.connector.logicGraph.activeElements.Values.Select(e => e.name))
            + (boss.characterPrefab.avoidDirectDamage ? ", burrowed" : "")) + ", player health " + player.healthPoints);
    }

    // A hit of 30 by the player, as a logic block deals it.
    public static void HitTheBoss() {
        NPCController boss = Boss();
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        DamageOutcome outcome = DamageDealer.dealGenericDamage(boss.damageReceiver, 30, 0, string.Empty, 1, player, player.connector.gameUnit,
            DamageDealerTypes.Logic, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CannotBeCritical);
        Console.WriteLine("hit: " + outcome + ", health " + boss.healthPoints);
    }

    [Fact]
    public void TheSpawnPointSpawnsTheBossWhichComesToThePlayerAndStrikes() {
        string output = RunInTheBossRoom(CombatTests.Repeat(12, "call Game.Tests AiTests.PrintBoss", "wait 30"));
        string[] boss = PlayerRun.Printed(output, "boss ");
        // Spawned at the spawn point (x 1), as a boss encounter, from the level's start.
        Assert.StartsWith("boss GiantMole1 at (1.0, 0.0, 0.0), encounter, health 100", boss[0]);
        // It walks to the player (x 4.5) and strikes: the player has less than 110.
        Assert.Contains(boss, l => Regex.IsMatch(l, @"at \(4\.\d"));
        Assert.DoesNotMatch("player health 110$", boss.Last());
    }

    [Fact]
    public void TheBossWindsUpBeforeItStrikesAndTheDamageNumberStaysOnScreen() {
        string output = RunInTheBossRoom(CombatTests.Repeat(75, "wait 4", "call Game.Tests CombatTests.PrintWindUps"));
        string[] lines = output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("winding up") || l.StartsWith("number ") || l.StartsWith("player health")).ToArray();
        int hit = Array.FindIndex(lines, l => l.StartsWith("player health") && !l.StartsWith("player health 110"));
        Assert.True(hit > 0);
        // The strike's wind-up (its warning time, scaled by GameOptions.warningTimeScaleMultiplier) comes before the hit.
        Assert.Contains(lines.Take(hit), l => l.StartsWith("winding up"));
        // The hit's number stays on the screen for more than half a second (a sample every 4 frames).
        int[] samples = lines.Select((l, i) => (l, i)).Where(p => p.l.StartsWith("player health")).Select(p => p.i).ToArray();
        bool Shown(int sample) => lines.Skip(samples[sample - 1] + 1).Take(samples[sample] - samples[sample - 1] - 1).Any(l => l.StartsWith("number "));
        int first = Array.FindIndex(samples, i => i >= hit);
        Assert.All(Enumerable.Range(first, 8), sample => Assert.True(Shown(sample)));
    }

    [Fact]
    public void BelowHalfHealthTheBossBurrowsOutOfReachSurfacesAndSpitsThenDies() {
        // Phase two from 40 of 100: the graph burrows (out of reach after 1.1 s), waits, surfaces (2 s), spits and rests;
        // each action ends with its pause (GameOptions.postActionWaitScaleMultiplier).
        string output = RunInTheBossRoom(new[] { "wait 200", "call Game.Tests AiTests.HitTheBoss", "call Game.Tests AiTests.HitTheBoss" }
            .Concat(CombatTests.Repeat(14, "wait 15", "call Game.Tests AiTests.PrintBoss"))
            .Concat(new[] { "call Game.Tests AiTests.HitTheBoss" })
            .Concat(CombatTests.Repeat(20, "wait 15", "call Game.Tests AiTests.PrintBoss"))
            .Concat(new[] { "call Game.Tests AiTests.HitTheBoss", "call Game.Tests AiTests.HitTheBoss", "wait 60", "call Game.Tests AiTests.PrintBoss" }).ToArray());
        string[] boss = PlayerRun.Printed(output, "boss ");
        Assert.Equal(new[] { "hit: Hit, health 70", "hit: Hit, health 40", "hit: ExternalDeny, health 40", "hit: Hit, health 10", "hit: Killed, health 0" },
            PlayerRun.Printed(output, "hit: "));
        Assert.Contains(boss, l => l.Contains("state Burrow, burrowed"));
        Assert.Contains(boss, l => l.Contains("state Underground, burrowed"));
        // Its spit after it surfaced took 10 of the player's health.
        int PlayerHealth(string line) => int.Parse(Regex.Match(line, @"player health (\d+)").Groups[1].Value);
        Assert.Equal(PlayerHealth(boss.First(l => l.Contains("burrowed"))) - 10, PlayerHealth(boss.Last()));
        Assert.StartsWith("no boss", PlayerRun.Printed(output, "no boss").Single());
    }
}
