/*
 * Checks the static Messenger classes for one, two and three argument types. A broadcast reaches
 * each listener added under that message name, in the order they were added. A listener that was
 * removed gets no call, and broadcasting with no listener throws only in REQUIRE_LISTENER mode.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class MessengerTests
{
    [Fact]
    public void BroadcastReachesEveryListenerWithOneTwoAndThreeArguments()
    {
        // Each listener appends a line here, so a single list records both which listeners ran and
        // in what order.
        var heard = new List<string>();
        Action<int> first = a => heard.Add("first " + a);
        Action<int> second = a => heard.Add("second " + a);
        Action<int, string> pair = (a, b) => heard.Add("pair " + a + b);
        Action<int, string, bool> triple = (a, b, c) => heard.Add("triple " + a + b + c);
        Messenger<int>.AddListener("messengerTest1", first);
        Messenger<int>.AddListener("messengerTest1", second);
        Messenger<int, string>.AddListener("messengerTest2", pair);
        Messenger<int, string, bool>.AddListener("messengerTest3", triple);

        Messenger<int>.Broadcast("messengerTest1", 1);
        Messenger<int, string>.Broadcast("messengerTest2", 2, "b");
        Messenger<int, string, bool>.Broadcast("messengerTest3", 3, "c", true);

        // Both one-argument listeners run, in the order they were added, before the later
        // broadcasts reach the two- and three-argument listeners.
        Assert.Equal(new[] { "first 1", "second 1", "pair 2b", "triple 3cTrue" }, heard);

        // The listener tables are static, so every listener is removed here; otherwise it would
        // still be registered under these names in later tests.
        Messenger<int>.RemoveListener("messengerTest1", first);
        Messenger<int>.RemoveListener("messengerTest1", second);
        Messenger<int, string>.RemoveListener("messengerTest2", pair);
        Messenger<int, string, bool>.RemoveListener("messengerTest3", triple);
    }

    [Fact]
    public void RemovedListenerHearsNothingAndOnlyRequireListenerModeComplains()
    {
        int calls = 0;
        Action<bool> listener = b => calls++;
        Messenger<bool>.AddListener("messengerTestRemoved", listener);
        Messenger<bool>.RemoveListener("messengerTestRemoved", listener);

        Messenger<bool>.Broadcast("messengerTestRemoved", true);

        Assert.Equal(0, calls);
        // ThrowsAny accepts any exception type, because the test fixes only that an exception is
        // thrown, not which one.
        Assert.ThrowsAny<Exception>(() =>
            Messenger<bool>.Broadcast("messengerTestRemoved", true, MessengerMode.REQUIRE_LISTENER));
    }
}
