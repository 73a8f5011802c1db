/*
 * Checks EventCenter's contract on a table cleared before every test. It covers typed broadcasts
 * with zero to three arguments, removal and broadcast when no listener is there, self-removal
 * during a broadcast, and errors when one event mixes delegate types.
 */
using System;
using Xunit;

// EventCenter's rules, which every job rests on.
public class EventCenterTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this constructor clears the static table
    /// before every test.
    /// </summary>
    public EventCenterTests() => EventCenter.ClearTable();

    [Fact]
    public void BroadcastReachesListenersWithZeroToThreeArguments()
    {
        var got = "";
        EventCenter.AddListener(EventType.Open, () => got += "0;");
        EventCenter.AddListener<int>(EventType.Unlock, a => got += a + ";");
        EventCenter.AddListener<string, int>(EventType.ChangeSkin, (a, b) => got += a + b + ";");
        EventCenter.AddListener<int, int, float>(EventType.NPCBattleInfoChanged, (a, b, c) => got += a + b + c + ";");
        EventCenter.Broadcast(EventType.Open);
        EventCenter.Broadcast(EventType.Unlock, 7);
        EventCenter.Broadcast(EventType.ChangeSkin, "Cup", 90);
        EventCenter.Broadcast(EventType.NPCBattleInfoChanged, 1, 2, 0.5f);
        // The last listener adds left to right: 1 + 2 is the int 3, plus 0.5f gives 3.5, then the
        // string join gives "3.5;". Likewise "Cup" + 90 gives "Cup90".
        Assert.Equal("0;7;Cup90;3.5;", got);
    }

    [Fact]
    public void RemovedListenerIsNotCalledAndAbsentOnesAreSilent()
    {
        var calls = 0;
        CallBack a = () => calls++, b = () => calls += 10;
        EventCenter.Broadcast(EventType.Open);
        EventCenter.RemoveListener(EventType.Open, a);
        EventCenter.AddListener(EventType.Open, a);
        EventCenter.AddListener(EventType.Open, b);
        EventCenter.RemoveListener(EventType.Open, b);
        EventCenter.Broadcast(EventType.Open);
        // Removing and broadcasting before any listener exists must not throw. Only a remains
        // after b is removed, so calls is 1, and after ClearTable a broadcast reaches nobody.
        Assert.Equal(1, calls);
        EventCenter.ClearTable();
        EventCenter.Broadcast(EventType.Open);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void HandlerMayRemoveItselfDuringBroadcast()
    {
        var calls = 0;
        CallBack self = null;
        self = () => { calls++; EventCenter.RemoveListener(EventType.Complete, self); };
        EventCenter.AddListener(EventType.Complete, self);
        EventCenter.AddListener(EventType.Complete, () => calls += 10);
        EventCenter.Broadcast(EventType.Complete);
        EventCenter.Broadcast(EventType.Complete);
        // The first broadcast runs both handlers (1 + 10) although self removes itself mid-call,
        // and the second runs only the other one: 11 + 10 = 21.
        Assert.Equal(21, calls);
    }

    [Fact]
    public void AnotherDelegateTypeIsAnError()
    {
        EventCenter.AddListener<int>(EventType.Unlock, a => { });
        // Unlock holds an int listener, so both a broadcast without arguments and adding a string
        // listener must throw.
        Assert.ThrowsAny<Exception>(() => EventCenter.Broadcast(EventType.Unlock));
        Assert.ThrowsAny<Exception>(() => EventCenter.AddListener<string>(EventType.Unlock, s => { }));
    }
}
