// Replacement for PreviewLabs.PlayerPrefs: values are staged in memory and reach the file
// Application.persistentDataPath/PlayerPrefs.txt (key=value lines) only on Flush; loaded from it on first use.
using System.Collections.Generic;
using System.IO;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;

		static string file { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> load()
		{
			if (values != null) return values;
			values = new Dictionary<string, int>();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
				{
					int i = line.LastIndexOf('='), v;
					if (i > 0 && int.TryParse(line.Substring(i + 1), out v)) values[line.Substring(0, i)] = v;
				}
			return values;
		}

		public static int GetInt(string key, int defaultValue) { int v; return load().TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { load()[key] = value; }

		public static void Flush()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in load()) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(file, lines);
		}

		public static void DeleteAll()
		{
			values = new Dictionary<string, int>();
			if (File.Exists(file)) File.Delete(file);
		}
	}
}
