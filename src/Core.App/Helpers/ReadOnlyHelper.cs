namespace Core.App.Helpers;

using System.IO;

public static class ReadOnlyHelper
{
    public static void ClearReadOnlyDeep(DirectoryInfo directory)
    {
        // Clears the root as well; only ReadOnly is removed, other attributes stay.
        directory.Attributes &= ~FileAttributes.ReadOnly;
        foreach (var info in directory.EnumerateFileSystemInfos("*", SearchOption.AllDirectories))
        {
            info.Attributes &= ~FileAttributes.ReadOnly;
        }
    }
}
