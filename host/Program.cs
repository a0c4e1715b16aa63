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
        Host lHost = new Host(lMode);
        string lLine;
        while (!lHost.Done && (lLine = Console.ReadLine()) != null)
        {
            Console.Write(lHost.Execute(lLine));
        }
        return 0;
    }
}
