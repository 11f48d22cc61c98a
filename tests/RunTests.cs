/*
 * Drives whole runs through HostSession by sending scripted commands such as waits, holds, taps
 * and tilts, then asserts on the text blocks that show returns: state, image, button, sound, props
 * and traffic lines. Each test starts a session from key=value settings and steps it with
 * HostSession.toRun or a tailored script. It then either disposes the session or lets run gather
 * all output at once. The tutorial test also builds a second session from the first, so the
 * skipped tutorial depends on what the first session kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>A run with its tutorial and Ready-Go, the shield; the props' and sounds' rules.</summary>
public class RunTests
{
    [Fact]
    public void theFirstGameTeachesTiltAndTouchThenCountsInAndDrives()
    {
        var first = new HostSession();
        first.send(HostSession.toRun);
        // Ten untouched seconds must leave the game on the tutorial's steering image, with no
        // pause button yet and the normal-speed engine sound playing.
        first.send("wait 10");
        string untouched = first.show();
        // A touch does not pass the steering step, nor counts for the tap step after it.
        first.send("hold", "release", "wait 10");
        string touched = first.show();
        // A tilt of 0.5 held for 0.2 s and then levelled is the steering the first step asks for;
        // even after 15 more seconds the state is still Tutorial.
        first.send("tilt 0.5", "wait 0.2", "tilt 0", "wait 15");
        string steered = first.show();
        // This touch, after the steering, is what ends the tutorial and starts the count-in.
        first.send("hold", "release");
        var states = new List<string>();
        // Samples every 0.25 s for at most 60 steps (15 s of game time) and stops once Play is
        // seen. A state is recorded only when it differs from the last one, so the list is the
        // sequence of distinct phases.
        for (int i = 0; i < 60 && !states.Contains("Play"); i++)
        {
            first.send("wait 0.25");
            string b = first.show();
            // The UIReadyGo text is appended while it is shown, which splits Prepare into 'Prepare
            // Ready' and 'Prepare Go'.
            string state = Regex.Match(b, @"state: (\w+)").Groups[1].Value + (b.Contains("text: UIReadyGo ") ? " " + HostSession.value(b, "text: UIReadyGo") : "");
            if (states.LastOrDefault() != state)
                states.Add(state);
        }
        string driving = first.show();
        first.Dispose();
        Assert.Contains("state: Tutorial", untouched);
        Assert.Contains("image: tutorial_1_steer", untouched);
        Assert.DoesNotContain("button: btPause", untouched);
        Assert.Contains("sound: Car_SpeedNormal", untouched);
        Assert.Contains("state: Tutorial", touched);
        Assert.Contains("state: Tutorial", steered);
        Assert.Equal(new[] { "Tutorial", "Prepare Ready", "Prepare Go", "Play" }, states);
        Assert.Contains("button: btPause", driving);
        Assert.DoesNotContain("tutorial_", driving);
        // The tutorial is for the first game only.
        string next = HostSession.shows(new HostSession(first).run(HostSession.toRun.Take(4).Concat(new[] { "wait 0.5", "show" }).ToArray()))[0];
        Assert.Contains("state: Prepare", next);
    }

    [Fact]
    public void theShieldLetsTrafficThroughForTenSecondsAndCannotBeUsedWhenNoneIsLeft()
    {
        // The settings skip the tutorial and set item_1 to 1; by the end, shieldCount reads 0.
        var s = new HostSession("first_in_game=0", "item_1=1");
        s.send("seed 1");
        s.send(HostSession.toRun);
        s.send("tap btShield", "hold");
        var blocks = new List<string>();
        // Ninety-four steps of 0.1 s cover 9.4 s, inside the ten seconds. The second tap at step
        // 40 (4 s in) meets a disabled button, so the count stays at 0.
        for (int i = 0; i < 94; i++)
        {
            if (i == 40)
                s.send("tap btShield", "hold");
            s.send("wait 0.1");
            blocks.Add(s.show());
        }
        // One more second passes the ten-second mark, so the Hide prop must be gone.
        s.send("wait 1");
        string after = s.show();
        s.Dispose();
        Assert.All(blocks, b => Assert.Contains("state: Play", b));
        Assert.All(blocks, b => Assert.Contains("props: Hide", b));
        Assert.All(blocks, b => Assert.Contains("button: btShield (disabled)", b));
        Assert.Equal("0", HostSession.value(after, "text: shieldCount"));
        Assert.DoesNotContain("props: Hide", after);
        // Seed 1: a car in the car's lane 1 runs through it.
        Assert.Contains(blocks, b => Regex.Matches(b, @"traffic: \w+ lane 1 z (-?\d+)").Any(m => int.Parse(m.Groups[1].Value) is >= -7 and <= 1));
    }

    [Fact]
    public void withSoundOffNothingIsHeardThroughARunToItsEnd()
    {
        // With game_sound=0 the script passes through Prepare, Play after the hold, Crash after
        // tilting 0.5 with seed 1, and then Over. No 'sound: ' line may appear anywhere in the
        // whole output.
        string output = new HostSession("first_in_game=0", "game_sound=0").run(new[] { "seed 1" }.Concat(HostSession.toRun.Take(4)).Concat(new[] {
            "wait 0.5", "show", "wait 2.5", "hold", "tilt 0.5", "wait 0.2", "show", "wait 1", "show", "wait 3", "show" }).ToArray());
        string[] shows = HostSession.shows(output);
        Assert.Contains("state: Prepare", shows[0]);
        Assert.Contains("state: Play", shows[1]);
        Assert.Contains("state: Crash", shows[2]);
        Assert.Contains("state: Over", shows[3]);
        Assert.DoesNotContain("sound: ", output);
    }
}
