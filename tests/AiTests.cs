using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Spawning and a boss, in the level St_HillsDungeonBossRoom: the player's start, a room spawn
// point (RoomSingleSpawnPoint) set to spawn a boss of the "boss" category, which is the giant mole (GiantMole1),
// and a baked navmesh. The mole's graph (Defaults/GiantMole.logic) checks its health (TargetingBehaviour.checkHealthValue):
// above half it walks up and strikes, below it burrows (MoleBehaviour.burrow: out of reach of direct damage),
// surfaces (unburrow), spits a bullet, lobs a bomb and rests. The runs reach the room through the world map and the
// console's openLevel, as CombatTests reach the cave.
public class AiTests {
    static string RunInTheBossRoom(params string[] lines) =>
        PlayerRun.RunWith(Scenes.AllowCheatCodesArgument, PlayerRun.NewPersistentFolder(),
            CombatTests.IntoLevel("St_HillsDungeonBossRoom", 80, CombatTests.KeyboardJoins).Concat(lines).ToArray());

    static NPCController Boss() =>
        UnityEngine.Object.FindObjectsOfType<NPCController>().FirstOrDefault(n => n.GetComponent<MoleBehaviour>() != null);

    // The boss, the state its graph is in, whether it is burrowed out of reach; the player's health.
    public static void PrintBoss() {
        NPCController boss = Boss();
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        Console.WriteLine((boss == null ? "no boss" : "boss " + boss.connector.gameUnit.gameUnitName + " at " + boss.myTransform.position
            + (boss.bossEncounterBehaviour != null ? ", encounter" : "") + ", health " + boss.healthPoints
            + ", state " + string.Join("+", boss.connector.logicGraph.activeElements.Values.Select(e => e.name))
            + (boss.characterPrefab.avoidDirectDamage ? ", burrowed" : "")) + ", player health " + player.healthPoints + " at " + player.myTransform.position);
    }

    // The bullets in flight.
    public static void PrintBullets() {
        foreach (ForwardBulletBehaviour bullet in UnityEngine.Object.FindObjectsOfType<ForwardBulletBehaviour>()) {
            Console.WriteLine("bullet " + bullet.bulletName + " at " + bullet.transform.position);
        }
    }

    [Fact]
    public void TheSpawnPointSpawnsTheBossWhichComesToThePlayerAndStrikes() {
        string output = RunInTheBossRoom(CombatTests.Repeat(12, "call Game.Tests AiTests.PrintBoss", "wait 30"));
        string[] boss = PlayerRun.Printed(output, "boss ");
        // Spawned at the spawn point (x 1), as a boss encounter, from the level's start.
        Assert.StartsWith("boss GiantMole1 at (1.0, 0.0, 0.0), encounter, health 100", boss[0]);
        // It walks to the player (x 4.5) and strikes: the player has less than 110.
        Assert.Contains(boss, l => Regex.IsMatch(l, @"^boss GiantMole1 at \(4\.\d"));
        Assert.DoesNotContain("player health 110 ", boss.Last());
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
    public void BelowHalfHealthTheBossBurrowsOutOfReachSurfacesSpitsAndLobsABombThenDies() {
        // The mole comes to the player and strikes; Coso's super blasts it (35) and its bacon zone burns it below half, so it burrows
        // at its next check (within a cycle of its strikes, whose phase the level's loading shifts). The player steps well away (to x
        // 0.5: a sword strike's bullet starts two steps ahead of him) and strikes twice while it is underground. It surfaces, spits and
        // lobs, whose hits push him about; then he strikes at the sword's pace (its swing, then the global cooldown) until it dies,
        // before it burrows again or once it is up again. The camera follows him, so the one mouse point is one direction from him,
        // toward the mole in both phases.
        string output = RunInTheBossRoom(new[] { "wait 240", "Special Ability" }.Concat(CombatTests.Repeat(32, "wait 9", "call Game.Tests AiTests.PrintBoss"))
            .Concat(new[] { "hold Move Horizontal 48" }).Concat(CombatTests.Repeat(2, "wait 9", "call Game.Tests AiTests.PrintBoss"))
            .Concat(CombatTests.Repeat(2, "mouse 661 450", "wait 25", "call Game.Tests AiTests.PrintBullets", "call Game.Tests AiTests.PrintBoss"))
            .Concat(CombatTests.Repeat(53, "wait 4", "call Game.Tests AiTests.PrintBoss", "call Game.Tests AiTests.PrintBullets"))
            .Concat(CombatTests.Repeat(12, new[] { "mouse 661 450" }.Concat(CombatTests.Repeat(4, "wait 5", "call Game.Tests AiTests.PrintBullets"))
                .Concat(new[] { "wait 1", "call Game.Tests AiTests.PrintBoss" }).ToArray()))
            .Concat(new[] { "wait 60", "call Game.Tests AiTests.PrintBoss" }).ToArray());
        string[] lines = output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("boss ") || l.StartsWith("no boss") || l.StartsWith("bullet ")).ToArray();
        int Health(string line) => int.Parse(Regex.Match(line, @"health (\d+)").Groups[1].Value);
        int PlayerHealth(string line) => int.Parse(Regex.Match(line, @"player health (\d+)").Groups[1].Value);
        float X(string line) => float.Parse(Regex.Match(line, @"at \((-?[\d.]+),").Groups[1].Value, CultureInfo.InvariantCulture);
        // Below half it burrows; burrowed, the player's strikes fly through it (their bullets pass beyond it) and its health stays.
        int burrowed = Array.FindIndex(lines, l => l.Contains("state Burrow, burrowed"));
        int surfaced = Array.FindIndex(lines, burrowed, l => l.StartsWith("boss ") && !l.Contains("burrowed"));
        Assert.True(burrowed > 0 && surfaced > burrowed);
        Assert.True(Health(lines[burrowed]) < 50);
        Assert.Contains(lines.Take(surfaced).Skip(burrowed), l => l.Contains("state Underground, burrowed"));
        Assert.All(lines.Take(surfaced).Skip(burrowed).Where(l => l.StartsWith("boss ")), l => Assert.Equal(Health(lines[burrowed]), Health(l)));
        Assert.Contains(lines.Take(surfaced).Skip(burrowed), l => l.StartsWith("bullet SlimeBullet") && X(l) > 5);
        // Surfaced, it spits a bullet that flies at chest height to the player, who loses 10; then it lobs the bomb, which
        // rises over 2 and explodes on the player: 10 more.
        string[] after = lines.Skip(surfaced).ToArray();
        int spit = Array.FindIndex(after, l => Regex.IsMatch(l, @"^bullet SlimeBullet at \([\d.]+, 0\.6,"));
        int bomb = Array.FindIndex(after, l => Regex.IsMatch(l, @"^bullet SlimeBomb at \(-?[\d.]+, [2-9]\."));
        Assert.True(spit > 0 && bomb > spit);
        int before = PlayerHealth(after[spit - 1]);
        Assert.Equal(before - 10, PlayerHealth(after.Skip(spit).First(l => l.StartsWith("boss ") && PlayerHealth(l) != before)));
        Assert.Equal(before - 20, PlayerHealth(after.Skip(bomb).First(l => l.StartsWith("boss ") && PlayerHealth(l) != before - 10)));
        // Within reach again, the strikes kill it.
        Assert.StartsWith("no boss", lines.Last());
    }
}
