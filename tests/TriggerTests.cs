/*
 * Triggers and actions (J1-J8): chains run by plates, switches and levers as the player reaches them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TriggerTests : PlayTest
{
    readonly List<string> log = new();

    // Logs what it runs; Done false holds the chain back.
    class Probe : BaseAction
    {
        public List<string> Log;
        public bool Done { set => IsDone = value; }
        public override void ExecuteOn() => Log.Add(gameObject.name + " on");
        public override void ExecuteOff() => Log.Add(gameObject.name + " off");
    }

    BaseAction[] Probes(params string[] names) => System.Array.ConvertAll(names, name =>
    {
        var probe = Make(name, new Vector3(0f, 10f, 0f)).AddComponent<Probe>();
        probe.Log = log;
        return (BaseAction)probe;
    });

    static LeverTrigger Lever(out Transform stick)
    {
        var lever = Volume<LeverTrigger>(Vector3.zero);
        stick = Make("Stick", Vector3.zero, lever.transform).transform;
        return lever;
    }

    [Fact]
    public void Chain_RunsOneActionAFrameInOrder_WaitsForIsDone_AndIsNotRestartedWhileRunning()
    {
        var plate = Volume<PhysicsTrigger>(Vector3.zero);
        plate.OnActions = Probes("a", "b", "c");
        ((Probe)plate.OnActions[1]).Done = false;
        Player(Vector3.zero);
        Frames(2);
        Assert.Equal(new[] { "a on" }, log);
        Frames(1);
        Assert.Equal(new[] { "a on", "b on" }, log);
        plate.TriggerOn();
        Frames(3);
        Assert.Equal(2, log.Count);
        ((Probe)plate.OnActions[1]).Done = true;
        Frames(3);
        Assert.Equal(new[] { "a on", "b on", "c on" }, log);
    }

    [Fact]
    public void Plate_FirstInRunsOn_LastOutOrDestroyedRunsOff()
    {
        var plate = Volume<PhysicsTrigger>(Vector3.zero);
        plate.OnActions = plate.OffActions = Probes("door");
        var player = Player(Vector3.zero).transform;
        var crate = Crate(Vector3.zero);
        Frames(3);
        player.position = Aside;
        Frames(3);
        Assert.Equal(new[] { "door on" }, log);
        Object.Destroy(crate);
        Frames(2);
        player.position = Vector3.zero;
        Frames(2);
        player.position = Aside;
        Frames(2);
        Assert.Equal(new[] { "door on", "door off", "door on", "door off" }, log);
    }

    [Fact]
    public void Switch_InteractWhileThePlayerTouches_TogglesOnAndOff_OtherTagsIgnored()
    {
        var button = Volume<InteractionTrigger>(Vector3.zero, isTrigger: false);
        button.IsToggle = true;
        button.OnActions = button.OffActions = Probes("platform");
        Crate(Vector3.zero);
        Frames(1);
        Press("Interact");
        Assert.Empty(log);
        Player(new Vector3(0f, 0f, 0.5f));
        Frames(1);
        Press("Interact");
        Press("Interact");
        Assert.Equal(new[] { "platform on", "platform off" }, log);
    }

    [Fact]
    public void Lever_TiltsTheStick_AndAutoOffCountsOnlyWhileThePlayerIsAway()
    {
        var lever = Lever(out var stick);
        lever.AutoOffTime = 1f;
        lever.OnActions = lever.OffActions = Probes("door");
        var player = Player(Vector3.zero).transform;
        Frames(1);
        Assert.Equal(28f, Tilt(stick), 2);
        Press("Interact");
        Assert.Equal(-28f, Tilt(stick), 2);
        Frames(120);
        Assert.Single(log);
        player.position = Aside;
        Frames(31);
        Assert.InRange(Tilt(stick), -3f, 3f);
        Frames(40);
        Assert.Equal(new[] { "door on", "door off" }, log);
        Assert.Equal(28f, Tilt(stick), 2);
    }

    [Fact]
    public void Lever_InitiallyOn_StartsTiltedOn_AndItsFirstPressRunsOff()
    {
        var lever = Lever(out var stick);
        lever.IsInitiallyOn = lever.IsToggle = true;
        lever.OnActions = lever.OffActions = Probes("door");
        Player(Vector3.zero);
        Frames(2);
        Assert.Equal(-28f, Tilt(stick), 2);
        Press("Interact");
        Press("Interact");
        Assert.Equal(new[] { "door off", "door on" }, log);
    }

    [Fact]
    public void SlidingDoor_MovesByDeltaPosAtSpeed_AndBackOnOff()
    {
        var lever = Lever(out _);
        lever.IsToggle = true;
        var door = Make("Door", new Vector3(0f, 0f, 2f)).AddComponent<SlideAction>();
        (door.Speed, door.DeltaPos) = (2f, new Vector3(0f, 3f, 0f));
        lever.OnActions = lever.OffActions = new BaseAction[] { door };
        Player(Vector3.zero);
        Frames(1);
        Press("Interact");
        Frames(13);
        Assert.InRange(door.transform.position.y, 1.2f, 1.8f);
        Frames(60);
        Assert.InRange(door.transform.position.y, 2.8f, 3.01f);
        Press("Interact");
        Frames(60);
        Assert.InRange(door.transform.position.y, -0.01f, 0.2f);
    }

    [Fact]
    public void SlidingDoor_TriggerOnceIgnoresLaterCalls_AndAutoReturnTimeBringsItBack()
    {
        var once = Make("Once", Vector3.zero).AddComponent<SlideAction>();
        var back = Make("Back", new Vector3(0f, 0f, 5f)).AddComponent<SlideAction>();
        (once.Speed, once.DeltaPos, once.TriggerOnce) = (1f, Vector3.right, true);
        (back.Speed, back.DeltaPos, back.AutoReturnTime) = (1f, Vector3.right, 1f);
        Frames(1);
        once.ExecuteOn();
        back.ExecuteOn();
        Frames(70);
        Assert.InRange(once.transform.position.x, 0.95f, 1.01f);
        Assert.Equal(1f, back.transform.position.x, 3);
        Frames(60);
        Assert.InRange(back.transform.position.x, 0.7f, 0.95f);
        Frames(60);
        Assert.InRange(back.transform.position.x, -0.01f, 0.05f);
        once.ExecuteOff();
        Frames(70);
        Assert.InRange(once.transform.position.x, 0.95f, 1.01f);
    }

    [Fact]
    public void TrapDoor_LeavesTurnOppositeWays_AndStopAt90Degrees()
    {
        var plate = Volume<PhysicsTrigger>(Vector3.zero);
        var trap = Make("Trap", new Vector3(0f, -2f, 0f)).AddComponent<TrapDoorAction>();
        var left = Make("Left", new Vector3(-0.5f, -2f, 0f), trap.transform).transform;
        var right = Make("Right", new Vector3(0.5f, -2f, 0f), trap.transform).transform;
        trap.Speed = 10f;
        plate.OnActions = new BaseAction[] { trap };
        Player(Vector3.zero);
        Frames(20);
        Assert.Equal("(1.00, 0.00, 0.00) (-1.00, 0.00, 0.00)", left.up + " " + right.up);
    }

    [Fact]
    public void Sound_PlaysOnOn_AndPausesOnOff()
    {
        var button = Volume<InteractionTrigger>(Vector3.zero);
        button.IsToggle = true;
        var source = Make("Music", Vector3.zero).AddComponent<AudioSource>();
        (source.playOnAwake, source.clip) = (false, new AudioClip(10f));
        button.OnActions = button.OffActions = new BaseAction[] { source.gameObject.AddComponent<AudioAction>() };
        Player(Vector3.zero);
        Frames(1);
        Press("Interact");
        Frames(30);
        Assert.True(source.isPlaying);
        Press("Interact");
        Frames(30);
        Assert.False(source.isPlaying);
        Assert.InRange(source.time, 0.5f, 0.6f);
    }

    [Fact]
    public void Enabler_EnablesItsTargetOnOn_AndDisablesItOnOff()
    {
        var plate = Volume<PhysicsTrigger>(Vector3.zero);
        var target = Volume<InteractionTrigger>(new Vector3(0f, 5f, 0f));
        target.enabled = false;
        var enabler = Make("Enabler", Vector3.zero).AddComponent<EnablerAction>();
        enabler.Target = target;
        plate.OnActions = plate.OffActions = new BaseAction[] { enabler };
        var player = Player(Vector3.zero).transform;
        Frames(2);
        Assert.True(target.enabled);
        player.position = Aside;
        Frames(2);
        Assert.False(target.enabled);
    }
}
