using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The two legacy programs (`server`, `client`): the host's commands, but frames also go on in real
/// time (one each Engine.cStep) so the other program's messages are answered while nobody types; `wait SECONDS` waits that long in real time; `screen` ends with a `network` line (the
/// peer type, this program's address and its connections).
/// </summary>
public static class LegacyScenes
{
    public static int Run(string aMode)
    {
        Host lHost = new Host(aMode);
        BlockingCollection<string> lLines = new BlockingCollection<string>();
        Thread lReader = new Thread(() =>
        {
            string lLine;
            while ((lLine = Console.ReadLine()) != null)
            {
                lLines.Add(lLine);
            }
            lLines.CompleteAdding();
        });
        lReader.IsBackground = true;
        lReader.Start();
        Stopwatch lClock = Stopwatch.StartNew();
        double lNextFrame = 0;
        while (!lHost.Done && !lLines.IsCompleted)
        {
            int lWait = (int)Math.Max(0, (lNextFrame - lClock.Elapsed.TotalSeconds) * 1000);
            if (lLines.TryTake(out string lCommand, lWait))
            {
                Console.Write(Execute(lHost, lCommand));
            }
            if (lClock.Elapsed.TotalSeconds >= lNextFrame)
            {
                Engine.Frame();
                lNextFrame = lClock.Elapsed.TotalSeconds + Engine.cStep;
            }
        }
        Engine.Reset();
        return 0;
    }

    /// <summary>Carries out one command as the legacy programs do (see the class).</summary>
    public static string Execute(Host aHost, string aCommand)
    {
        string[] lWords = (aCommand ?? string.Empty).Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (lWords.Length == 2 && lWords[0] == "wait" && float.TryParse(lWords[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float lSeconds))
        {
            Stopwatch lWatch = Stopwatch.StartNew();
            while (lWatch.Elapsed.TotalSeconds < lSeconds)
            {
                Engine.Frame();
                Thread.Sleep((int)(Engine.cStep * 1000));
            }
            return string.Empty;
        }
        string lOut = aHost.Execute(aCommand);
        return lWords.Length > 0 && lWords[0] == "screen" ? lOut + State() + "\n" : lOut;
    }

    /// <summary>"network Server as 127.0.0.1:25001 (player 0), connections: 127.0.0.2:40112".</summary>
    public static string State()
    {
        if (Network.peerType != NetworkPeerType.Server && Network.peerType != NetworkPeerType.Client)
        {
            return "network " + Network.peerType;
        }
        string[] lConnections = Array.ConvertAll(Network.connections, p => p.ipAddress + ":" + p.port);
        return "network " + Network.peerType + " as " + Network.player.ipAddress + ":" + Network.player.port
            + " (player " + Network.player + "), connections: " + (lConnections.Length == 0 ? "none" : string.Join(", ", lConnections));
    }
}
