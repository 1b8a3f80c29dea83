// Test helpers: a fresh game through the host in this process, and a local time server.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Starts the game at the menu with a new save folder and runs its first frames.</summary>
    public static string Fresh(bool amazon = false, int seed = 1)
    {
        string dir = Path.Combine(Path.GetTempPath(), "tapgame-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Restart(dir, amazon, seed);
        return dir;
    }

    /// <summary>Starts the game again on an existing save folder.</summary>
    public static void Restart(string dir, bool amazon = false, int seed = 1)
    {
        Host.Start(dir, amazon);
        UnityEngine.Random.InitState(seed);
        Host.Command("wait 1");
    }

    /// <summary>Runs commands, one a line; returns what they and the game printed.</summary>
    public static string Do(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter sb = new StringWriter();
        Console.SetOut(sb);
        try
        {
            foreach (string c in commands) { sb.WriteLine(Host.Command(c)); }
        }
        finally
        {
            Console.SetOut(console);
        }
        return sb.ToString();
    }

    /// <summary>The save file in dir whose name before the dot is name; null while there is none.</summary>
    public static string SaveFile(string dir, string name)
    {
        return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f).Split('.')[0] == name);
    }

    public static T Get<T>(string path) where T : Component
    {
        GameObject go = Host.Find(path);
        Assert.True(go != null, path + " not found");
        return go.GetComponent<T>();
    }
}

/// <summary>
/// A time server on this machine: answers every request, proxied or not, with the given Date
/// header. While it runs, http_proxy points the game's time fetch at it.
/// </summary>
public sealed class TimeServer : IDisposable
{
    readonly TcpListener listener;
    readonly Thread thread;
    readonly string date;

    public TimeServer(DateTime utc)
    {
        date = utc.ToString("ddd, dd MMM yyyy HH:mm:ss 'GMT'", System.Globalization.CultureInfo.InvariantCulture);
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        thread = new Thread(Serve) { IsBackground = true };
        thread.Start();
    }

    void Serve()
    {
        try
        {
            while (true)
            {
                using TcpClient client = listener.AcceptTcpClient();
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[4096];
                stream.Read(buffer, 0, buffer.Length);
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: " + date + "\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                stream.Write(reply, 0, reply.Length);
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        catch (InvalidOperationException) { }
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        listener.Stop();
    }
}
