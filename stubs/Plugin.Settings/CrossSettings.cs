// Stand-in for the Xam.Plugins.Settings package, which no registry serves here: the phone's
// preferences, kept as JSON in a file under the user's local application-data folder, so that a
// second start sees what the first stored.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly ISettings _current = new FileSettings(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Plugin.Settings", "settings.json"));

        public static ISettings Current { get { return _current; } }
    }

    class FileSettings : ISettings
    {
        readonly string _path;
        readonly object _lock = new object();

        public FileSettings(string path)
        {
            _path = path;
        }

        Dictionary<string, string> Read()
        {
            return File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path))
                : new Dictionary<string, string>();
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (_lock)
            {
                string value;
                return Read().TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        public bool AddOrUpdateValue(string key, string value)
        {
            lock (_lock)
            {
                var values = Read();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonConvert.SerializeObject(values, Formatting.Indented));
                return true;
            }
        }
    }
}
