// Stand-in for the Microsoft.Azure.Mobile (Mobile Center) analytics and crash packages, which no
// registry serves here: Start only records that it was called and with which services; nothing is
// sent anywhere.
using System;

namespace Microsoft.Azure.Mobile
{
    public static class MobileCenter
    {
        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
        }
    }
}

namespace Microsoft.Azure.Mobile.Analytics
{
    public static class Analytics
    {
    }
}

namespace Microsoft.Azure.Mobile.Crashes
{
    public static class Crashes
    {
    }
}
