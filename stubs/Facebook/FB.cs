// Stand-in for the Facebook SDK (sign-in is not rebuilt): no one is ever signed in, and every
// Graph API call answers that sign-in is needed.
using System;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }

        public static void LogOut()
        {
            IsLoggedIn = false;
            Console.WriteLine("[facebook] signed out");
        }

        public static void API(string query, Action<string> errorCallback)
        {
            errorCallback("not signed in: " + query + " needs a Facebook session");
        }
    }
}
