// Stands in for Unity's UnityEngine.PlayerPrefs: ints and strings kept in the file PlayerPrefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		static string loadedFrom;
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		// One line a key: key, type (i or s) and value, tab-separated; \t, \n and \\ escaped.
		static Dictionary<string, object> Values() {
			string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (loadedFrom == file)
				return values;
			loadedFrom = file;
			values.Clear();
			if (!File.Exists(file))
				return values;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8)) {
				string[] p = line.Split('\t');
				if (p.Length != 3)
					continue;
				string key = Unescape(p[0]), v = Unescape(p[2]);
				// Only WaitForSeconds sets a delay, and only an unfinished Coroutine is waited on;
				// any other yielded value resumes on the next frame. Unity instead honours its own
				// yield types, so WaitForEndOfFrame resumes later in the same frame and an
				// AsyncOperation is waited on until it completes.
				values[key] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
			return values;
		}

		/// <summary>
		/// Each set writes the whole file at once, and so does DeleteAll. Unity keeps PlayerPrefs
		/// changes in memory until Save or a normal quit.
		/// </summary>
		static void Set(string key, object value) {
			Values()[key] = value;
			Save();
		}

		public static void Save() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values()) {
				string type = kv.Value is int ? "i" : "s";
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value))).Append('\n');
			}
			File.WriteAllText(loadedFrom, sb.ToString(), Encoding.UTF8);
		}

		static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		}

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					i++;
					sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]);
				} else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) {
			return Values().ContainsKey(key);
		}

		public static void DeleteAll() {
			Values().Clear();
			Save();
		}

		public static int GetInt(string key) {
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue) {
			object v;
			return Values().TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Set(key, value);
		}

		public static string GetString(string key) {
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue) {
			object v;
			return Values().TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetString(string key, string value) {
			Set(key, value);
		}
	}
}
