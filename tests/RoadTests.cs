using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Driving, and the road's rules: coins, magnet, road blocks, a zone's lane limit.</summary>
public class RoadTests
{
    [Fact]
    public void holdSpeedsUpToTopLiftSlowsToBaseAndTiltChangesLane()
    {
        var s = new HostSession("first_in_game=0");
        s.send("seed 6");
        s.send(HostSession.toRun);
        string start = s.show();
        s.send("hold", "wait 2.5");
        string held = s.show();
        s.send("release", "wait 2.5");
        string lifted = s.show();
        steerTo(s, -4.2f);
        string steered = s.show();
        s.Dispose();
        Assert.Contains("state: Play", start);
        Assert.Contains("text: coinsText 0", start);
        Assert.Equal(45, speed(start));
        Assert.Equal(70, speed(held));
        Assert.Equal("70", HostSession.value(held, "text: speedText"));
        Assert.True(HostSession.score(held) > 0);
        Assert.Contains("traffic: ", held);
        Assert.Equal(45, speed(lifted));
        Assert.Contains("state: Play", steered);
        Assert.Equal(0, lane(steered));
    }

    [Fact]
    public void coinsInTheCarsLaneGoToTheHudAndTheSavedGold()
    {
        // Every achievement already earned: no bonus coins mix with the collected ones.
        string[] saved = new[] { "first_in_game=0", "gold_amounts=1000", "item_1=1" }
            .Concat(Enumerable.Range(0, 40).Select(i => "achivments_" + i + "=1")).ToArray();
        var first = new HostSession(saved);
        string[] shows = HostSession.shows(first.run(new[] { "seed 1" }.Concat(HostSession.toRun).Concat(new[] {
            "tap btShield", "hold", "wait 5.5", "show", "wait 2", "show", "tilt 0.6", "wait 4", "show" }).ToArray()));
        // Seed 1: a row crosses the car's lane 1; the shielded car drives through it, then into the road side.
        Assert.Contains(1, coinLanes(shows[0]));
        int coins = int.Parse(HostSession.value(shows[1], "text: coinsText"));
        Assert.True(coins > 0);
        Assert.Contains("state: Over", shows[2]);
        Assert.Equal(coins.ToString(), HostSession.value(shows[2], "text: numCoins"));
        string store = HostSession.shows(new HostSession(first).run("wait 6", "tap btStore", "wait 2", "show"))[0];
        Assert.Equal((1000 + coins).ToString(), HostSession.value(store, "text: coinsNum"));
    }

    [Fact]
    public void withTheMagnetInUseTheCoinsOfAnotherLaneAreCollected()
    {
        var s = new HostSession("first_in_game=0", "item_1=1");
        s.send("seed 4");
        s.send(HostSession.toRun);
        s.send("tap btShield", "hold");
        string before = null, during = null;
        for (int i = 0; i < 60 && during == null; i++)
        {
            s.send("wait 0.2");
            string b = s.show();
            if (b.Contains("props: Hide Magnet"))
                during = b;
            else
                before = b;
        }
        s.send("wait 2");
        string after = s.show();
        s.Dispose();
        // Seed 4: the magnet comes in the car's lane 1, a row of coins in lane 0.
        Assert.NotNull(during);
        Assert.Equal(1, lane(before));
        Assert.Contains("magnet: lane 1", before);
        int otherLane = coinLanes(before).Count(l => l != 1);
        Assert.True(otherLane > 0);
        Assert.Equal(1, lane(after));
        Assert.Equal(otherLane, int.Parse(HostSession.value(after, "text: coinsText")));
    }

    [Fact]
    public void aRoadBlockClosesAnOuterLaneAndCrashesTheCarEvenUnderTheShield()
    {
        var s = new HostSession("first_in_game=0", "item_1=9");
        s.send("seed 30");
        s.send(HostSession.toRun);
        string b = "", shielded = "";
        for (int i = 0; i < 400 && !Regex.IsMatch(b, @"roadex: RoadBlock lane \d z \d\d? "); i++)
        {
            if (i % 30 == 0)
                s.send("tap btShield", "hold");
            s.send("wait 0.2");
            b = s.show();
        }
        int blocked = int.Parse(Regex.Match(b, @"roadex: RoadBlock lane (\d)").Groups[1].Value);
        steerTo(s, blocked == 0 ? -4.2f : 4.2f);
        for (int i = 0; i < 30 && b.Contains("state: Play"); i++)
        {
            shielded = b;
            s.send("wait 0.1");
            b = s.show();
        }
        s.Dispose();
        Assert.Contains("props: Hide", shielded);
        Assert.Contains("state: Crash", b);
        Assert.Equal(blocked, lane(b));
    }

    [Fact]
    public void aSpeedZoneOutWhenARunEndsKeepsNoLaneFreeOfTrafficInTheNext()
    {
        var cmds = new List<string> { "seed 3" };
        cmds.AddRange(HostSession.toRun);
        // Seed 3: a zone comes out at 9 s; the car leaves the road into the side, the game is over.
        cmds.AddRange(new[] { "tap btShield", "hold", "wait 9", "show", "tilt 0.6", "wait 4", "tilt 0", "show",
            "tap btMainMenu", "wait 3", "tap btPlay", "wait 2", "tap btPlay_Select_Buy", "wait 3", "tap btShield", "hold" });
        for (int i = 0; i < 30; i++)
            cmds.AddRange(new[] { "wait 0.3", "show" });
        string[] shows = HostSession.shows(new HostSession("first_in_game=0", "item_1=2").run(cmds.ToArray()));
        Match zone = Regex.Match(shows[0], @"roadex: (Accelerate|Decelerate) lane (\d)");
        Assert.True(zone.Success);
        Assert.Contains("state: Over", shows[1]);
        Assert.Contains("roadex: ", shows[1]);
        var next = shows.Skip(2).Where(b => !b.Contains("roadex: ")).ToList();
        Assert.Contains(next, b => Regex.IsMatch(b, @"traffic: \w+ lane " + zone.Groups[2].Value));
    }

    // ---- helpers ----

    internal static int speed(string block)
    {
        return int.Parse(Regex.Match(block, @"car: lane \d speed (\d+)").Groups[1].Value);
    }

    internal static int level(string block)
    {
        Match m = Regex.Match(block, @"road: level (\d+)");
        return m.Success ? int.Parse(m.Groups[1].Value) : 0;
    }

    internal static int lane(string block)
    {
        return int.Parse(Regex.Match(block, @"car: lane (\d)").Groups[1].Value);
    }

    /// <summary>Tilts the phone until the car is near x, then holds it level.</summary>
    internal static float steerTo(HostSession s, float x)
    {
        int i = 0;
        for (; i < 40; i++)
        {
            float dx = x - float.Parse(Regex.Match(s.show(), @"car: .* x (-?[\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
            if (Math.Abs(dx) < 0.6f)
                break;
            s.send(dx < 0 ? "tilt 0.3" : "tilt -0.3", "wait 0.1");
        }
        s.send("tilt 0");
        return i * 0.1f;
    }

    static IEnumerable<int> coinLanes(string block)
    {
        return Regex.Matches(block, @"coin: z -?\d+ lane (\d)").Select(m => int.Parse(m.Groups[1].Value));
    }
}

/// <summary>Driving and the fog lamp along one long run (seed 30) from level 1 to 5, a finger
/// held, the car shielded from traffic: it drives into each speed zone's lane and uses its one fog
/// lamp once the fog is thick.</summary>
public class LongRunTests : IClassFixture<LongRunTests.Run>
{
    public class Run
    {
        public readonly List<string> blocks = new List<string>();
        public readonly List<float> times = new List<float>();
        public readonly int fogLampAt = -1;

        public Run()
        {
            var s = new HostSession("first_in_game=0", "item_1=20", "item_0=1");
            s.send("seed 30");
            s.send(HostSession.toRun);
            float t = 0, shieldEnds = 0;
            string b = "";
            while (t < 150 && RoadTests.level(b) < 5)
            {
                if (t >= shieldEnds)
                {
                    s.send("tap btShield", "hold");
                    // 9 of its 10 s: the taps' own frames are not counted in t.
                    shieldEnds = t + 9;
                }
                Match zone = Regex.Match(b, @"roadex: (Accelerate|Decelerate) lane (\d) z (\d+)");
                if (zone.Success && int.Parse(zone.Groups[3].Value) > 150)
                    t += RoadTests.steerTo(s, int.Parse(zone.Groups[2].Value) * 4.2f - 4.2f);
                float step = zone.Success ? 0.1f : 0.3f;
                s.send("wait " + step.ToString(CultureInfo.InvariantCulture));
                t += step;
                blocks.Add(b = s.show());
                times.Add(t);
                if (fogLampAt < 0 && b.Contains("fog: alpha 0.50"))
                {
                    s.send("tap btFogLamp", "hold");
                    fogLampAt = blocks.Count - 1;
                }
            }
            s.Dispose();
        }
    }

    readonly Run run;

    public LongRunTests(Run run)
    {
        this.run = run;
    }

    IEnumerable<string> atLevel(int l)
    {
        return run.blocks.Where(b => RoadTests.level(b) == l);
    }

    static IEnumerable<(string name, int lane, int z)> traffic(string block)
    {
        return Regex.Matches(block, @"traffic: (\w+) lane (\d) z (-?\d+)").Select(m => (m.Groups[1].Value, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)));
    }

    [Fact]
    public void eachLevelEndsInATunnelAndTheNextShiftsUpAGear()
    {
        Assert.All(run.blocks, b => Assert.Contains("state: Play", b));
        Assert.Equal(5, RoadTests.level(run.blocks.Last()));
        for (int l = 1; l <= 4; l++)
        {
            Assert.Contains(atLevel(l), b => b.Contains(" tunnel\n"));
            // Top speeds 70, 75, 80, 85: the most common speed with the finger held.
            Assert.Equal(65 + 5 * l, atLevel(l).GroupBy(RoadTests.speed).OrderByDescending(g => g.Count()).First().Key);
        }
    }

    [Fact]
    public void anAccelerateZoneDrivesTheCarAboveTopSpeedAndADecelerateZoneDownToBaseSpeed()
    {
        var up = run.blocks.Where(b => b.Contains("roadex: Accelerate")).ToList();
        var down = run.blocks.Where(b => b.Contains("roadex: Decelerate")).ToList();
        Assert.NotEmpty(up);
        Assert.NotEmpty(down);
        Assert.True(up.Max(RoadTests.speed) > 65 + 5 * RoadTests.level(up[0]));
        Assert.Equal(40 + 5 * RoadTests.level(down[0]), down.Min(RoadTests.speed));
    }

    [Fact]
    public void newTrafficKeepsOutOfASpeedZonesLane()
    {
        int checkedBlocks = 0;
        foreach (string b in run.blocks)
        {
            Match zone = Regex.Match(b, @"roadex: (Accelerate|Decelerate) lane (\d) z (\d+)");
            // Once the zone is out for a while, a car this near the birth line (z 50) is a new one.
            if (!zone.Success || int.Parse(zone.Groups[3].Value) > 180)
                continue;
            checkedBlocks++;
            Assert.DoesNotContain(traffic(b), c => c.lane == int.Parse(zone.Groups[2].Value) && c.z >= 46);
        }
        Assert.True(checkedBlocks > 20);
    }

    [Fact]
    public void trafficBrakesBehindASlowerCarAndChangesLanes()
    {
        // Traffic cars pass through one another (no collisions between them): only braking keeps
        // two in one lane apart (the smallest are 4 long).
        foreach (string b in run.blocks)
        {
            var cars = traffic(b).ToList();
            Assert.DoesNotContain(cars.SelectMany((c, i) => cars.Skip(i + 1), (c, o) => (c, o)), p => p.c.lane == p.o.lane && Math.Abs(p.c.z - p.o.z) < 4);
        }
        // A car, the only one of its name then and a moment later, is seen in another lane.
        Assert.Contains(run.blocks.Zip(run.blocks.Skip(1)), p => traffic(p.First).Any(c =>
        {
            var again = traffic(p.Second).Where(n => n.name == c.name).ToList();
            return traffic(p.First).Count(o => o.name == c.name) == 1 && again.Count == 1
                && again[0].lane != c.lane && again[0].z <= c.z && again[0].z > c.z - 30;
        }));
    }

    [Fact]
    public void fogComesFromLevelThreeAndTheFogLampClearsIt()
    {
        Assert.DoesNotContain(run.blocks, b => RoadTests.level(b) < 3 && b.Contains("fog: "));
        Assert.True(run.fogLampAt > 0);
        Assert.Equal("1", HostSession.value(run.blocks[run.fogLampAt], "text: fogLampCount"));
        // The lamp can be used only while there is fog to clear.
        Assert.Contains("button: btFogLamp (disabled)\n", run.blocks[0]);
        Assert.Contains("button: btFogLamp\n", run.blocks[run.fogLampAt]);
        Assert.Equal("0", HostSession.value(run.blocks[run.fogLampAt + 1], "text: fogLampCount"));
        // Left alone the fog stays 15 s; the lamp fades it out in 2.
        int later = run.times.FindIndex(t => t > run.times[run.fogLampAt] + 3);
        Assert.DoesNotContain("fog: ", run.blocks[later]);
    }
}
