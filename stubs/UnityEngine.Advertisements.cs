// Stand-in for Unity's Ads service: no ad network is reached; an ad that shows is a printed line.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>Stand-in only: whether an ad is loaded, yes unless a test says no.</summary>
        public static bool ready = true;

        /// <summary>Stand-in only: how many ads have shown.</summary>
        public static int shown;

        public static bool IsReady() => ready;

        public static void Show()
        {
            shown++;
            Console.WriteLine("An ad shows.");
        }
    }
}
