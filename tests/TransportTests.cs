/*
 * Tests the data transport through Module1, both in process and over a loopback TCP remoting
 * channel, plus round trips of class conversion and array shape. Each value goes to a host array
 * through ToHost, through a Module1 call, and back through FromHost. Native calls take a char
 * buffer and its length for an error message. Failure shows as a zero address from the getters and
 * -1 from SetDataAtUrl.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Xunit;

public unsafe class TransportTests
{
    static mxArray_tag* ToHost(object obj)
    {
        return dotnetcli.NETMxArrayUtilities.convertNetObjectToMxArray(obj);
    }

    /// <summary>
    /// Takes a long because GetDataFromTransport and GetDataFromUrl return the host array's address
    /// as a long, with 0 on failure.
    /// </summary>
    static object FromHost(long array)
    {
        return dotnetcli.NETMxArrayUtilities.convertMxArrayToNetObject((mxArray_tag*)array);
    }

    [Fact]
    public void TransportInProcess()
    {
        // The length passed with each call is this buffer's size in chars.
        char* error = stackalloc char[64];
        double[,] matrix = { { 1, 2, 3 }, { 4, 5, 6 } };
        // Each set is read back before the next set, because the second set replaces the stored
        // value.
        Assert.Equal(0, Module1.SetTransportData(ToHost(matrix), error, 64));
        Assert.Equal(matrix, FromHost(Module1.GetDataFromTransport(error, 64)));
        Assert.Equal(0, Module1.SetTransportData(ToHost("text"), error, 64));
        Assert.Equal("text", FromHost(Module1.GetDataFromTransport(error, 64)));
    }

    [Fact]
    public void TransportAtLoopbackUrl()
    {
        TcpChannel channel = new TcpChannel(new Hashtable { { "name", "loopback" }, { "port", 0 }, { "bindTo", "127.0.0.1" }, { "machineName", "127.0.0.1" } }, null, null);
        ChannelServices.RegisterChannel(channel, false);
        try
        {
            // Publishes a DataTransport under the object URI "transport", and the URL built next
            // must end with that URI.
            RemotingServices.Marshal(new dotnetcli.DataTransport(), "transport");
            // The URL is copied to unmanaged ANSI memory because Module1 takes it as a raw
            // pointer.
            IntPtr url = Marshal.StringToHGlobalAnsi(((ChannelDataStore)channel.ChannelData).ChannelUris[0] + "/transport");
            char* error = stackalloc char[256];
            double[,] matrix = { { 1, 2 }, { 3, 4 } };
            Assert.Equal(0, Module1.SetDataAtUrl(ToHost(matrix), (void*)url, error, 256));
            Assert.Equal(matrix, FromHost(Module1.GetDataFromUrl((void*)url, error, 256)));
        }
        finally
        {
            // Unregistering lets a later test register a channel named loopback again; a second
            // registration under the same name would throw.
            ChannelServices.UnregisterChannel(channel);
        }
    }

    [Fact]
    public void UnreachableUrlAndUnconvertibleDataReportTheirError()
    {
        // Port 1 on loopback is expected to have no listener, so both remote calls fail.
        IntPtr url = Marshal.StringToHGlobalAnsi("tcp://127.0.0.1:1/transport");
        char* error = stackalloc char[256];
        // A failed get returns a zero address and writes a non-empty message.
        Assert.Equal(0L, Module1.GetDataFromUrl((void*)url, error, 256));
        Assert.NotEqual("", new string(error));
        // Clearing the first char makes the next check prove that the set call wrote its own
        // message.
        error[0] = '\0';
        Assert.Equal(-1, Module1.SetDataAtUrl(ToHost(1.0), (void*)url, error, 256));
        Assert.NotEqual("", new string(error));
        // Setting the shared static data directly skips SetTransportData and leaves a value with
        // no host array form.
        dotnetcli.DataTransport.Data = new object();
        Assert.Equal(0L, Module1.GetDataFromTransport(error, 256));
        Assert.Equal("Cannot convert System.Object to a host array.", new string(error));
        // The length counts the terminator: with 7 chars the message is cut to "Cannot", which is
        // 6 chars plus the null.
        Assert.Equal(0L, Module1.GetDataFromTransport(error, 7));
        Assert.Equal("Cannot", new string(error));
    }

    [Fact]
    public void ArraysComeBackInTheirShape()
    {
        Assert.Equal(new[] { 1, 2, 3 }, FromHost((long)ToHost(new[] { 1, 2, 3 })));
        // A 2 by 1 int16 column comes back as a one-dimensional short array, not a 2-D one.
        mxArray_tag* column = mxArray_tag.Create(mxClassID.mxINT16_CLASS, 2, 1);
        Assert.IsType<short[]>(FromHost((long)column));
        int[][] jagged = { new[] { 1 }, new[] { 2, 3 } };
        mxArray_tag* cell = ToHost(jagged);
        Assert.Equal(jagged, FromHost((long)cell));
        // A jagged array becomes a host array that IsJaggedArray recognizes, while a flat double
        // array does not.
        Assert.True(Module1.IsJaggedArray(cell));
        Assert.False(Module1.IsJaggedArray(ToHost(new[] { 1.0, 2.0 })));
        ((mxArray_tag**)cell->data)[1] = ToHost(new[] { 1.0 });
        // Slot 1 now holds a double array, so the elements no longer fit one int[][] and
        // conversion throws.
        Assert.Throws<InvalidCastException>(() => FromHost((long)cell));
    }

    [Fact]
    public void ClassConversion()
    {
        // Each conversion returns a host array whose classId is the target class.
        mxArray_tag* doubles = Module1.ToDouble(ToHost(new[] { 1, -2, 3 }));
        Assert.Equal(mxClassID.mxDOUBLE_CLASS, doubles->classId);
        Assert.Equal(new[] { 1.0, -2.0, 3.0 }, FromHost((long)doubles));
        mxArray_tag* logicals = Module1.ToLogical(ToHost(new[,] { { 0.0, 2, 0 }, { 1, 0, 5 } }));
        Assert.Equal(mxClassID.mxLOGICAL_CLASS, logicals->classId);
        // Any nonzero value becomes true, and negative values count as nonzero.
        Assert.Equal(new[,] { { false, true, false }, { true, false, true } }, FromHost((long)logicals));
        Assert.Equal(true, FromHost((long)Module1.ToLogical(ToHost(-1.0))));
        // Chars convert to their code values, so 'A' becomes 65.
        Assert.Equal(new[] { 65.0, 66.0 }, FromHost((long)Module1.ToDouble(ToHost(new[] { 'A', 'B' }))));
        // Doubles round half away from zero (2.5 to 3, -2.5 to -3), NaN becomes 0, and 3e9 clamps
        // to int.MaxValue.
        Assert.Equal(new[] { 3, -3, 0, int.MaxValue }, FromHost((long)Module1.ToInt32(ToHost(new[] { 2.5, -2.5, double.NaN, 3e9 }))));
        // Out-of-range values saturate: 200 becomes 127 and -200 becomes -128, and for uint8 -3
        // becomes 0 and 300 becomes 255.
        Assert.Equal(new sbyte[] { 127, -128 }, FromHost((long)Module1.ToInt8(ToHost(new[] { 200.0, -200 }))));
        Assert.Equal(new byte[] { 0, 255 }, FromHost((long)Module1.ToUInt8(ToHost(new short[] { -3, 300 }))));
        Assert.Equal(new[,] { { 3, -1, 3 }, { 0, 7, 100 } }, FromHost((long)Module1.ToInt32(ToHost(new[,] { { 3, -1.25, 2.75 }, { 0, 7, 100 } }))));
        Assert.Equal(1000000000000L, FromHost((long)Module1.ToInt64(ToHost(1e12))));
        // 9007199254740993 is 2^53+1, which a double cannot hold, so the exact result shows the
        // 64-bit path does not go through double.
        Assert.Equal(9007199254740993L, FromHost((long)Module1.ToInt64(ToHost(9007199254740993L))));
        Assert.Equal(9007199254740993UL, FromHost((long)Module1.ToUInt64(ToHost(9007199254740993L))));
        // Jagged input has no numeric class and is rejected.
        Assert.Throws<ArgumentException>(() => Module1.ToDouble(ToHost(new[] { new[] { 1 } })));
    }
}
