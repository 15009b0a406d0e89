using System;
using Xunit;

public class LifecycleTests
{
    [Fact]
    public void LoadThenUnloadOnce()
    {
        Assert.True(Module1.IsMainModuleReady());
        Assert.False(Module1.IsStartupInProgress());
        Assert.False(Module1.IsNativeTerminated());
        Module1.OnUnloadEvent(null, EventArgs.Empty);
        Assert.Equal(__enative_startup_state.__uninitialized, Module1.__native_startup_state);
        Assert.True(Module1.IsNativeTerminated());
        Assert.Equal(0, Module1.nav);
        Module1.OnUnloadEvent(null, EventArgs.Empty);
        Assert.Equal(0, Module1.nav);
        Module1.ResetUnloadCount();
        Module1.OnUnloadEvent(null, EventArgs.Empty);
        Assert.Equal(-1, Module1.nav);
        Module1.ResetUnloadCount();
        Module1.ResetPendingUnload();
        Module1.OnUnloadEvent(null, EventArgs.Empty);
        Assert.Equal(-1, Module1.nav);
    }

    [Fact]
    public void DllReasonWithNoLoaderCall()
    {
        Assert.False(Module1.IsDllReasonUnset());
        Assert.False(Module1.IsDllProcessAttach());
        Assert.False(Module1.IsDllProcessDetach());
        Assert.True(Module1.IsDllReasonOther());
    }
}
