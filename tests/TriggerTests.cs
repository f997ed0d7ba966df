/*
 * Triggers and actions, reached by the player as in play.
 */
using System;
using UnityEngine;
using Xunit;

public class TriggerTests : PlayTest
{
    /// <summary>
    /// Shared by every Probe and cleared by the constructor; the assembly turns off parallel tests,
    /// so only one test writes it at a time.
    /// </summary>
    static string log;

    // Logs what it runs; Done false holds the chain back.
    class Probe : BaseAction
    {
        /// <summary>
        /// Writes the inherited IsDone, which the chain waits on before it moves to the next
        /// action.
        /// </summary>
        public bool Done { set => IsDone = value; }
        public override void ExecuteOn() => log += gameObject.name + " on, ";
        public override void ExecuteOff() => log += gameObject.name + " off, ";
    }

    public TriggerTests() => log = "";

    /// <summary>
    /// One Probe per name, each on its own object 9 units up, clear of the volumes at the origin.
    /// </summary>
    static BaseAction[] Probes(params string[] names) => Array.ConvertAll(names, name => (BaseAction)Make(name, Vector3.up * 9f).AddComponent<Probe>());

    // A plate that runs the actions on and off, and the player standing on it.
    static Transform Plate(params BaseAction[] actions)
    {
        // The plate is a one-unit trigger at the origin, the player is made inside it, and the
        // same array serves both On and Off.
        var plate = Volume<PhysicsTrigger>();
        plate.OnActions = plate.OffActions = actions;
        return Player().transform;
    }

    static LeverTrigger Lever(Vector3 position, string name, out Transform stick)
    {
        // A lever volume with a Stick child, whose tilt Tilt reads, and one Probe for both On and
        // Off.
        var lever = Volume<LeverTrigger>(position);
        stick = Make("Stick", position, lever.transform).transform;
        lever.OnActions = lever.OffActions = Probes(name);
        return lever;
    }

    // The stick's tilt about z in degrees: -28 is on, +28 is off.
    static float Tilt(Transform stick) => MathF.Round(-MathF.Asin(stick.up.x) * Mathf.Rad2Deg);

    [Fact]
    public void Chain_RunsOneActionAFrameInOrder_WaitsForIsDone_AndIsNotRestartedWhileRunning()
    {
        var actions = Probes("a", "b", "c");
        ((Probe)actions[1]).Done = false;
        Plate(actions);
        // Two frames in, only the first action has run, and b then stays unfinished.
        Frames(2);
        Assert.Equal("a on, ", log);
        Frames(1);
        // Calling TriggerOn while the chain runs does not start it again: no second "a on"
        // follows, and c waits on b.
        UnityEngine.Object.FindObjectOfType<PhysicsTrigger>().TriggerOn();
        Frames(3);
        Assert.Equal("a on, b on, ", log);
        ((Probe)actions[1]).Done = true;
        // Once b reports done, c runs within three frames.
        Frames(3);
        Assert.Equal("a on, b on, c on, ", log);
    }

    [Fact]
    public void Plate_FirstInRunsOn_LastOutOrDestroyedRunsOff()
    {
        var player = Plate(Probes("door"));
        var crate = Crate();
        // Player and crate both stand on the plate, so the player leaving is not the last out and
        // no Off runs.
        Frames(3);
        player.position = Aside;
        Frames(3);
        Assert.Equal("door on, ", log);
        // Destroying the crate, the last body on the plate, runs Off; the player's return and
        // departure then run On and Off again.
        UnityEngine.Object.Destroy(crate);
        Frames(2);
        player.position = Vector3.zero;
        Frames(2);
        player.position = Aside;
        Frames(2);
        Assert.Equal("door on, door off, door on, door off, ", log);
    }

    [Fact]
    public void Switch_InteractWhileThePlayerTouches_TogglesOnAndOff_OtherTagsIgnored()
    {
        var button = Volume<InteractionTrigger>(isTrigger: false);
        button.IsToggle = true;
        button.OnActions = button.OffActions = Probes("platform");
        // The crate touches the solid button, but a press with only the crate there runs nothing.
        Crate();
        Frames(1);
        Press("Interact");
        Player(Vector3.forward * 0.5f);
        Frames(1);
        // With the player touching, each press toggles: first On, then Off.
        Press("Interact");
        Press("Interact");
        Assert.Equal("platform on, platform off, ", log);
    }

    [Fact]
    public void Lever_TiltsTheStick_AndAutoOffCountsOnlyWhileThePlayerIsAway()
    {
        Lever(Vector3.zero, "a", out var stick).AutoOffTime = 1f;
        var initiallyOn = Lever(Aside, "b", out var otherStick);
        (initiallyOn.IsInitiallyOn, initiallyOn.IsToggle) = (true, true);
        var player = Player().transform;
        Frames(1);
        // Lever a starts off at +28; b, set to start on, starts at -28.
        Assert.Equal((28f, -28f), (Tilt(stick), Tilt(otherStick)));
        Press("Interact");
        Assert.Equal(-28f, Tilt(stick));
        // The player stays at lever a for 120 frames without an auto-off; only 31 frames after
        // leaving is the stick swinging back near upright, and 40 frames later it is off at +28.
        Frames(120);
        player.position = Aside;
        Frames(31);
        Assert.InRange(Tilt(stick), -3f, 3f);
        Frames(40);
        Assert.Equal(28f, Tilt(stick));
        // The lever that starts on runs Off at its first press.
        Press("Interact");
        // Only lever a ran On, and its Off came from the timer, not from a press.
        Assert.Equal("a on, a off, b off, ", log);
    }

    [Fact]
    public void SlidingDoor_MovesByDeltaPosAtSpeed_AndBackOnOff()
    {
        var door = Make("Door", Vector3.up * 2f).AddComponent<SlideAction>();
        (door.Speed, door.DeltaPos) = (2f, Vector3.up * 3f);
        var player = Plate(door);
        // The door starts at y = 2 and slides up by 3 at speed 2, to 5; 17 frames in it is part
        // way, and 60 more bring it to 5 without passing 5.01.
        Frames(17);
        Assert.InRange(door.transform.position.y, 3.2f, 3.8f);
        Frames(60);
        Assert.InRange(door.transform.position.y, 4.8f, 5.01f);
        // Leaving the plate runs Off, which slides the door back to its start at 2.
        player.position = Aside;
        Frames(60);
        Assert.InRange(door.transform.position.y, 1.99f, 2.2f);
    }

    [Fact]
    public void SlidingDoor_TriggerOnceIgnoresLaterCalls_AndAutoReturnTimeBringsItBack()
    {
        var once = Make("Once").AddComponent<SlideAction>();
        var back = Make("Back", Vector3.forward).AddComponent<SlideAction>();
        (once.Speed, once.DeltaPos, once.TriggerOnce) = (1f, Vector3.right, true);
        (back.Speed, back.DeltaPos, back.AutoReturnTime) = (1f, Vector3.right, 1f);
        Frames(1);
        once.ExecuteOn();
        back.ExecuteOn();
        // Both doors slide 1 unit right at speed 1; after 130 frames back is already on its way
        // home, between 0.7 and 0.95.
        Frames(130);
        Assert.InRange(back.transform.position.x, 0.7f, 0.95f);
        Frames(60);
        // TriggerOnce makes once ignore this Off, so it stays near 1 while back returns to 0.
        once.ExecuteOff();
        Frames(70);
        Assert.InRange(back.transform.position.x, -0.01f, 0.05f);
        Assert.InRange(once.transform.position.x, 0.95f, 1.01f);
    }

    [Fact]
    public void TrapDoor_LeavesTurnOppositeWays_AndStopAt90Degrees()
    {
        // The trap sits below the plate, and its two children are the leaves.
        var trap = Make("Trap", Vector3.down * 2f).AddComponent<TrapDoorAction>();
        var left = Make("Left", Vector3.zero, trap.transform).transform;
        var right = Make("Right", Vector3.zero, trap.transform).transform;
        trap.Speed = 10f;
        Plate(trap);
        Frames(20);
        // Twenty frames at speed 10 turn the leaves 90 degrees in opposite ways, left's up to +x
        // and right's to -x.
        Assert.Equal("(1.00, 0.00, 0.00) (-1.00, 0.00, 0.00)", left.up + " " + right.up);
    }

    [Fact]
    public void Sound_PlaysOnOn_AndPausesOnOff()
    {
        var source = Make("Music", Vector3.up * 2f).AddComponent<AudioSource>();
        (source.playOnAwake, source.clip) = (false, new AudioClip(10f));
        var player = Plate(source.gameObject.AddComponent<AudioAction>());
        Frames(32);
        Assert.True(source.isPlaying);
        // Leaving the plate runs Off, after which the source is no longer playing.
        player.position = Aside;
        Frames(30);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void Enabler_EnablesItsTargetOnOn_AndDisablesItOnOff()
    {
        // A disabled InteractionTrigger 5 units up, away from the plate, is the target.
        var target = Volume<InteractionTrigger>(Vector3.up * 5f);
        target.enabled = false;
        var enabler = Make("Enabler").AddComponent<EnablerAction>();
        enabler.Target = target;
        var player = Plate(enabler);
        // On enables the target, and leaving the plate disables it again.
        Frames(2);
        Assert.True(target.enabled);
        player.position = Aside;
        Frames(2);
        Assert.False(target.enabled);
    }
}
