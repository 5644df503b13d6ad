using System;
using System.Collections.Generic;
using Cognex.Checker.SDK.Utilities;
using Xunit;

public class SimplePriorityEventTests
{
    // 001 hangs the checker's own clean-up (500) before the discovery service's (1000) on
    // ConnectionLostEvent and takes them off again by priority.
    [Fact]
    public void HandlersRunInPriorityOrderAndRemovedOnesAreSkipped()
    {
        var lost = new SimplePriorityEvent<EventArgs>();
        var calls = new List<int>();
        Assert.True(lost.AddHandler(1000, (s, e) => calls.Add(1000)));
        Assert.True(lost.AddHandler(500, (s, e) => calls.Add(500)));
        Assert.False(lost.AddHandler(500, (s, e) => calls.Add(-1)));

        lost.RaiseEvent(this, EventArgs.Empty);
        Assert.Equal(new[] { 500, 1000 }, calls);

        Assert.True(lost.RemoveHandler(500));
        calls.Clear();
        lost.RaiseEvent(this, EventArgs.Empty);
        Assert.Equal(new[] { 1000 }, calls);
    }
}
