// Stand-in for the Heyzap ads SDK (not to be had): starting, fetching and showing an ad only log
// that they happened.
using System;

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;

    public static void start(string aPublisherId, int aFlags)
    {
        Console.WriteLine("[Heyzap] start (publisher " + aPublisherId + ", flags " + aFlags + ")");
    }
}

public static class HZVideoAd
{
    public static void fetch(string aTag)
    {
        Console.WriteLine("[Heyzap] video ad fetched (" + aTag + ")");
    }

    public static void show(string aTag)
    {
        Console.WriteLine("[Heyzap] video ad shown (" + aTag + ")");
    }
}
