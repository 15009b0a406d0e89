/*
 * Checks the module's load and unload. After load, the main module is ready. The unload event
 * tears down the globals and the native blocks, and the unload count holds back repeated unloads.
 * A load whose unload-event registration fails cleans up after itself. The DLL reason helpers are
 * checked with no loader call made.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public unsafe class LifecycleTests
{
    // The unload tears the module's globals down, so the load and the unload both happen in an
    // AppDomain of their own; the other tests keep the globals of theirs.
    [Fact]
    public void LoadThenUnloadOnce()
    {
        // The new domain's base is the test assembly's folder, so the domain can load this
        // assembly and run the callback in it.
        AppDomain domain = AppDomain.CreateDomain("lifecycle", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(new Uri(typeof(LifecycleTests).Assembly.CodeBase).LocalPath) });
        try
        {
            // xunit's assertion exceptions cannot cross AppDomains; their text can.
            domain.DoCallBack(() =>
            {
                try { LoadThenUnloadOnceInItsOwnDomain(); }
                catch (Exception e) { throw new Exception(e.ToString()); }
            });
        }
        finally
        {
            // Unloading in finally drops the domain and its module globals whether the callback
            // passed or threw.
            AppDomain.Unload(domain);
        }
    }

    static void LoadThenUnloadOnceInItsOwnDomain()
    {
        Assert.True(Module1.IsMainModuleReady());
        // After load, two native blocks are in use, and the unload must bring the count to zero.
        Assert.Equal(2, Module1.blocksInUse);
        Assert.False(Module1.IsStartupInProgress());
        Assert.False(Module1.IsNativeTerminated());
        Module1.OnUnloadEvent(null, EventArgs.Empty);
        Assert.Equal(__enative_startup_state.__uninitialized, Module1.__native_startup_state);
        Assert.True(Module1.IsNativeTerminated());
        Assert.Equal(0, Module1.registrationCount);
        Assert.True(Module1.adapterTableSlot == null && Module1.userEventSlot == null);
        Assert.Equal(0, Module1.blocksInUse);
        // A second unload with the count untouched changes nothing, and registrationCount stays at
        // 0.
        Module1.OnUnloadEvent(null, EventArgs.Empty);
        Assert.Equal(0, Module1.registrationCount);
        Module1.ResetUnloadCount();
        // After ResetUnloadCount the unload runs again and takes registrationCount from 0 to -1.
        // When ResetPendingUnload is also called, the next unload leaves it at -1.
        Module1.OnUnloadEvent(null, EventArgs.Empty);
        Assert.Equal(-1, Module1.registrationCount);
        Module1.ResetUnloadCount();
        Module1.ResetPendingUnload();
        Module1.OnUnloadEvent(null, EventArgs.Empty);
        Assert.Equal(-1, Module1.registrationCount);

        // A load whose unload-event registration fails unloads again and reports that step.
        Module1.registrationCount = 0;
        Module1.nativeTerminated = false;
        // Clearing this static field makes the registration step fail with NullReferenceException
        // when the type initializer is run again.
        typeof(g.ModuleUninitializer).GetField("_ModuleUninitializer", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // Invoking the static constructor through reflection runs the load again, and its
        // ModuleLoadException arrives wrapped in TargetInvocationException.
        Exception failure = Assert.Throws<TargetInvocationException>(() => typeof(Module1).TypeInitializer.Invoke(null, null)).InnerException;
        Assert.IsType<g.ModuleLoadException>(failure);
        Assert.Equal("The C++ module failed to load during registration for the unload events.\n", failure.Message);
        Assert.IsType<NullReferenceException>(failure.InnerException);
        // The failed load undoes itself: nothing stays registered, neither init flag is set, the
        // native side is terminated and no blocks remain.
        Assert.Equal(0, Module1.registrationCount);
        Assert.False(Module1.initializedNative || Module1.initializedPerProcess);
        Assert.True(Module1.nativeTerminated);
        Assert.Equal(0, Module1.blocksInUse);
    }

    [Fact]
    public void DllReasonWithNoLoaderCall()
    {
        Assert.True(Module1.IsDllReasonUnset());
        Assert.False(Module1.IsDllProcessAttach());
        Assert.False(Module1.IsDllProcessDetach());
        // With no loader call, the reason is unset, which counts as other and as neither attach
        // nor detach.
        Assert.True(Module1.IsDllReasonOther());
    }
}
