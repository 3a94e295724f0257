namespace Core.App.Helpers;

using System.IO;

public static class AccessHelper
{
    public static void SetReadExecuteAccessDeep(DirectoryInfo directory)
    {
        // Grants Everyone (S-1-1-0) inherited read/execute; /T recurses, /C continues past errors,
        // /Q hides successes.
        CmdHelper.ExecuteCommand($"icacls \"{directory.FullName}\" /grant \"*S-1-1-0:(OI)(CI)RX\" /T /C /Q");
    }
}
