namespace Core.App.Helpers;

public static class Registry
{
    const string KeyPath = @"SOFTWARE\iiko-school";

    public static string ReadRegistryValue(string name, string defaultValue)
    {
        using var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyPath);
        // A missing key or value gives defaultValue; a stored value comes back through ToString.
        return key?.GetValue(name, defaultValue)?.ToString() ?? defaultValue;
    }

    public static void WriteRegistryValue(string name, string value)
    {
        // Creates the key when absent; this needs write access to HKLM.
        using var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(KeyPath);
        key.SetValue(name, value);
    }
}
