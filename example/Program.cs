/*
 * Drives the module from the host side in one pass. It prints two Module1 queries and sends a 2x3
 * double matrix through the in-process transport. It then publishes a DataTransport on a loopback
 * TCP channel and sends an int row through its URL, and finally registers and fires a user event.
 * Host arrays go out through convertNetObjectToMxArray and come back through Show.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

// Plays the host: its first call loads the module, then it hands the module host arrays and prints
// what comes back.
internal unsafe class Program
{
    public event Action<object, string> Notified;

    private static string Show(long hostArray)
    {
        // The long is the host array's address. The cast to Array means only results that come
        // back as arrays can print. The matrix comes back as double[2,3], which enumerates row by
        // row and prints "System.Double[,] {1, 2, 3, 4, 5, 6}".
        object data = dotnetcli.NETMxArrayUtilities.convertMxArrayToNetObject((mxArray_tag*)hostArray);
        return data.GetType() + " {" + string.Join(", ", ((Array)data).Cast<object>()) + "}";
    }

    private static void Main()
    {
        Console.WriteLine("module ready: " + Module1.IsMainModuleReady());
        Console.WriteLine("host type name: " + Module1.ToMatlabTypeName(typeof(System.Collections.Generic.List<int>).ToString()));

        // One 256-char error buffer is reused and passed with its length to every call below.
        char* error = stackalloc char[256];
        double[,] matrix = { { 1, 2, 3 }, { 4, 5, 6 } };
        Module1.SetTransportData(dotnetcli.NETMxArrayUtilities.convertNetObjectToMxArray(matrix), error, 256);
        Console.WriteLine("in process: " + Show(Module1.GetDataFromTransport(error, 256)));

        TcpChannel channel = new TcpChannel(new Hashtable { { "name", "loopback" }, { "port", 0 }, { "bindTo", "127.0.0.1" }, { "machineName", "127.0.0.1" } }, null, null);
        ChannelServices.RegisterChannel(channel, false);
        RemotingServices.Marshal(new dotnetcli.DataTransport(), "transport");
        IntPtr url = Marshal.StringToHGlobalAnsi(((ChannelDataStore)channel.ChannelData).ChannelUris[0] + "/transport");
        Module1.SetDataAtUrl(dotnetcli.NETMxArrayUtilities.convertNetObjectToMxArray(new[] { 7, 8, 9 }), (void*)url, error, 256);
        Console.WriteLine("at " + Marshal.PtrToStringAnsi(url) + ": " + Show(Module1.GetDataFromUrl((void*)url, error, 256)));

        Program source = new Program();
        source.Notified += (sender, text) => Console.WriteLine("user event: " + text + " from " + sender);
        // The id 1 pairs this data with FireUserEvent(1), and "Notified" must name the event that
        // was subscribed above.
        Module1.AddUserEventData(1, new dotnetcli.NETUserEventData(source, "Notified", "hello"));
        Module1.FireUserEvent(1);
    }
}
