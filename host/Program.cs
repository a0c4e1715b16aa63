using System;

/// <summary>
/// The start: `game` (the default), `server` or `client` builds that scene, then reads one
/// command a line from standard input until EOF or `quit` (see Host.Help).
/// </summary>
public static class Program
{
    public static int Main(string[] aArgs)
    {
        string lMode = aArgs.Length > 0 ? aArgs[0] : "game";
        if (lMode != "game" && lMode != "server" && lMode != "client")
        {
            Console.WriteLine("usage: host game|server|client\n" + Host.Help);
            return 2;
        }
        if (lMode != "game")
        {
            return LegacyScenes.Run(lMode);
        }
        // BACKEND_SEED=n fixes the backend's random draws (a battle's random string, boosters), so a session replays alike.
        if (int.TryParse(Environment.GetEnvironmentVariable("BACKEND_SEED"), out int lSeed))
        {
            Gamedonia.GamedoniaBackend.Reset(lSeed);
        }
        Host lHost = new Host(lMode);
        string lLine;
        while (!lHost.Done && (lLine = Console.ReadLine()) != null)
        {
            Console.Write(lHost.Execute(lLine));
        }
        return 0;
    }
}
