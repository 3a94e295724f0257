namespace Core.App.Helpers;

using System.Net;

public static class OldTlsHelper
{
    public static void SetOldTls()
    {
        // Replaces the process-wide default, allowing TLS 1.0 and 1.1 alongside 1.2.
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
    }
}
