/*
 * Checks Module1.CreateDelegate, which wraps a host function handle in a .NET delegate of the
 * requested type. Calling the delegate passes its arguments to the handle's callback as host
 * arrays and converts the callback's answer to the delegate's return type.
 */
using System;
using Xunit;

public unsafe class DelegateTests
{
    [Fact]
    public void DelegateOverFunctionHandle()
    {
        mxArray_tag* add = mxArray_tag.CreateFunctionHandle(args => dotnetcli.NETMxArrayUtilities.convertNetObjectToMxArray(
            (double)dotnetcli.NETMxArrayUtilities.convertMxArrayToNetObject(args[0]) + (double)dotnetcli.NETMxArrayUtilities.convertMxArrayToNetObject(args[1])));
        Func<double, double, double> sum = (Func<double, double, double>)Module1.CreateDelegate(typeof(Func<double, double, double>), add);
        Assert.Equal(5.0, sum(2, 3));
        // The callback answers 4.0 as a double, and the int-returning delegate gives 4.
        Assert.Equal(4, ((Func<double, double, int>)Module1.CreateDelegate(typeof(Func<double, double, int>), add))(1.5, 2.5));
    }

    [Fact]
    public void VoidDelegateRunsTheHandleAndNonDelegateThrows()
    {
        string seen = null;
        mxArray_tag* handle = mxArray_tag.CreateFunctionHandle(args =>
        {
            seen = (string)dotnetcli.NETMxArrayUtilities.convertMxArrayToNetObject(args[0]);
            return null;
        });
        ((Action<string>)Module1.CreateDelegate(typeof(Action<string>), handle))("ran");
        Assert.Equal("ran", seen);
        // Asking for a type that is not a delegate throws ArgumentException.
        Assert.Throws<ArgumentException>(() => Module1.CreateDelegate(typeof(string), handle));
    }
}
