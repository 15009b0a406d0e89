// Stand-in for the C runtime and the module start-up support that a mixed-mode module gets from its
// compiler: native new/delete, the C locale's character classes, the start-up and unload flags, and
// the start-up steps that the load step calls, and the per-appdomain exit list that tears its globals
// down. No loader calls in here, so nothing sets __native_dllmain_reason.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace g
{
    internal struct LanguageSupport
    {
        // The message slot: a GCHandle to the text that a failed load step reports.
        internal OpaqueRecord8G message;
    }

    internal class Progress
    {
        internal enum State { Uninitialized }
    }

    internal class ModuleLoadException : Exception
    {
        internal ModuleLoadException(string message) : base(message) { }

        internal ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal readonly Exception NestedException;

        internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }
    }

    internal class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        internal void AddHandler(EventHandler handler)
        {
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }
}

internal enum __enative_startup_state { __uninitialized, __initialized }

internal partial class Module1
{
    internal static bool initializedNative, initializedPerProcess, nativeStartedByDefaultDomain, nativeTerminated;
    internal static bool unloadFlag, mainModuleReady;
    internal static int unloadPending, unloadCount, registrationCount;
    internal static g.Progress.State primaryProgress, secondaryProgress, tertiaryProgress, quaternaryProgress;
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;

    // Native blocks handed out by @new and not yet deleted.
    internal static int blocksInUse;

    internal static unsafe void* @new(ulong size)
    {
        blocksInUse++;
        return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
    }

    internal static unsafe void delete(void* block)
    {
        if (block != null)
        {
            blocksInUse--;
            Marshal.FreeHGlobal((IntPtr)block);
        }
    }

    /// <summary>
    /// Deletes the block that the pointer at block holds and zeroes that pointer.
    /// </summary>
    internal static unsafe void FreeBlock(void** block)
    {
        delete(*block);
        *block = null;
    }

    /// <summary>
    /// A copy of the null-terminated text in a block from @new; null stays null.
    /// </summary>
    internal static unsafe sbyte* _strdup(sbyte* text)
    {
        if (text == null)
            return null;
        int length = 0;
        while (text[length] != 0)
            length++;
        sbyte* copy = (sbyte*)@new((ulong)length + 1);
        Buffer.MemoryCopy(text, copy, length + 1, length + 1);
        return copy;
    }

    internal static int isspace(int c)
    {
        return (c == ' ' || (c >= '\t' && c <= '\r')) ? 1 : 0;
    }

    internal static int ispunct(int c)
    {
        return (c > ' ' && c < 127 && !char.IsLetterOrDigit((char)c)) ? 1 : 0;
    }

    internal static bool HasNative()
    {
        return true;
    }

    internal static bool HasPerProcess()
    {
        return true;
    }

    /// <summary>
    /// Makes the record's message slot, a handle with no text yet.
    /// </summary>
    internal static unsafe void InitializeMessage(OpaqueRecord8G* slot)
    {
        *(long*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
    }

    internal static unsafe void SetMessage(OpaqueRecord8G* slot, string message)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Target = message;
    }

    /// <summary>
    /// The default domain's start-up: native and per-process start-up are done.
    /// </summary>
    internal static void InitializeDefaultDomain()
    {
        initializedNative = true;
        initializedPerProcess = true;
        nativeStartedByDefaultDomain = true;
        __native_startup_state = __enative_startup_state.__initialized;
    }

    /// <summary>
    /// The default domain's final step.
    /// </summary>
    internal static unsafe void UninitializeDefaultDomain()
    {
        ExitCleanupCallback(null);
    }

    internal static void _cexit()
    {
        nativeTerminated = true;
    }

    // The per-appdomain exit list: the teardowns of the module's globals, which the load step registers.
    private static readonly Stack<Action> appDomainExitList = new Stack<Action>();

    internal static void _atexit_m_appdomain(Action function)
    {
        appDomainExitList.Push(function);
    }

    // The module registers no process-wide exit work, so this callback has nothing to run.
    internal static void _exit_callback()
    {
    }

    /// <summary>
    /// Runs the per-appdomain exit list once, last registered first.
    /// </summary>
    internal static void _app_exit_callback()
    {
        while (appDomainExitList.Count > 0)
            appDomainExitList.Pop()();
    }
}
