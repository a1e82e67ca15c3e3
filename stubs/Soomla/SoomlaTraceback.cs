// Stand-in for the Soomla Traceback ad-tracking SDK: Initialize only prints its app key.
using System;

namespace Soomla.Traceback
{
    public static class SoomlaTraceback
    {
        public static void Initialize(string appKey) => Console.WriteLine($"SoomlaTraceback initialized, appKey: {appKey}");
    }
}
