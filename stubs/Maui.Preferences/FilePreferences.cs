// Stand-in for the device storage behind MAUI's Preferences (not rebuilt: off a device MAUI's own
// Preferences throws NotImplementedInReferenceAssemblyException). Keeps every value as text in one
// JSON file, grouped by shared name; Register makes Preferences.Default use it.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.Storage;

namespace Stubs.Maui;

public sealed class FilePreferences : IPreferences
{
    private readonly string _path;
    private readonly Dictionary<string, Dictionary<string, string>> _stores;

    public FilePreferences(string path)
    {
        _path = path;
        _stores = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)) ?? new()
            : new();
    }

    /// <summary>
    /// Makes MAUI's Preferences read and write through this store (the device host's part;
    /// Preferences.SetDefault is internal to MAUI).
    /// </summary>
    public static FilePreferences Register(string path)
    {
        var prefs = new FilePreferences(path);
        typeof(Preferences).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, new object[] { prefs });
        return prefs;
    }

    public bool ContainsKey(string key, string? sharedName = null)
    {
        lock (_stores) return Store(sharedName, false)?.ContainsKey(key) == true;
    }

    public void Remove(string key, string? sharedName = null)
    {
        lock (_stores) { if (Store(sharedName, false)?.Remove(key) == true) Write(); }
    }

    public void Clear(string? sharedName = null)
    {
        lock (_stores) { if (_stores.Remove(sharedName ?? "")) Write(); }
    }

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        lock (_stores)
        {
            if (value is null) Store(sharedName, false)?.Remove(key);
            else Store(sharedName, true)![key] = Convert.ToString(value, CultureInfo.InvariantCulture)!;
            Write();
        }
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        lock (_stores)
        {
            if (Store(sharedName, false)?.TryGetValue(key, out var text) != true) return defaultValue;
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)!;
        }
    }

    private Dictionary<string, string>? Store(string? sharedName, bool create)
    {
        if (_stores.TryGetValue(sharedName ?? "", out var store) || !create) return store;
        return _stores[sharedName ?? ""] = new();
    }

    private void Write()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path))!);
        File.WriteAllText(_path, JsonSerializer.Serialize(_stores));
    }
}
