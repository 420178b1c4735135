// Stand-in for Xam.Plugins.Settings, kept in settings.json.
using System.Globalization;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        static string FilePath => Path.Combine(PCLStorage.FileSystem.Current.LocalStorage.Path, "settings.json");

        static Dictionary<string, string> Read() => JsonConvert.DeserializeObject<Dictionary<string, string>>(File.Exists(FilePath) ? File.ReadAllText(FilePath) : "{}");

        public T GetValueOrDefault<T>(string key, T defaultValue) => !Read().TryGetValue(key, out var text) ? defaultValue
            : (T)(typeof(T) == typeof(DateTime) ? DateTime.Parse(text, null, DateTimeStyles.RoundtripKind) : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            var values = Read();
            values[key] = value is DateTime time ? time.ToString("o") : Convert.ToString(value, CultureInfo.InvariantCulture);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            return true;
        }
    }
}
