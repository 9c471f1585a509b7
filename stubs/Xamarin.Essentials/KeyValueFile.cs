// Stand-in for Xamarin.Essentials' settings storage: string values kept in a file of the app's data
// folder, one "key<TAB>value" line each, written on every change so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Xamarin.Essentials
{
    internal sealed class KeyValueFile
    {
        private readonly string fileName;
        private readonly object gate = new object();
        private string loadedPath;
        private Dictionary<string, string> values;

        public KeyValueFile(string fileName)
        {
            this.fileName = fileName;
        }

        public string Get(string key)
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out var value) ? value : null;
            }
        }

        public void Set(string key, string value)
        {
            lock (gate)
            {
                if (value == null)
                    Load().Remove(key);
                else
                    Load()[key] = value;
                Save();
            }
        }

        public void Remove(string key)
        {
            lock (gate)
            {
                if (Load().Remove(key))
                    Save();
            }
        }

        public void Clear()
        {
            lock (gate)
            {
                Load().Clear();
                Save();
            }
        }

        private Dictionary<string, string> Load()
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, fileName);
            if (path == loadedPath)
                return values;
            values = new Dictionary<string, string>();
            loadedPath = path;
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    var tab = line.IndexOf('\t');
                    if (tab > 0)
                        values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                }
            }
            return values;
        }

        private void Save()
        {
            var text = new StringBuilder();
            foreach (var pair in values)
                text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            var temp = loadedPath + ".tmp";
            File.WriteAllText(temp, text.ToString(), Encoding.UTF8);
            if (File.Exists(loadedPath))
                File.Delete(loadedPath);
            File.Move(temp, loadedPath);
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            var result = new StringBuilder(s.Length);
            for (var i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length)
                {
                    result.Append(s[i]);
                    continue;
                }
                var c = s[++i];
                result.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
            }
            return result.ToString();
        }
    }
}
