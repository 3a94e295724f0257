namespace Core.App.Helpers;

using System.Net;

public static class OldTlcHelper
{
    public static void SetOldTlc()
    {
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
    }
}
