// Stands in for Unity's UnityEngine.Resources: assets read from the Resources folder beside the build (<AppContext.BaseDirectory>/Resources), prefabs from EngineHost.RegisterPrefab.
//
// Files for a path "a/b" are looked up as Resources/a/b.<extension>:
// - .png, .jpg: images (Texture2D, or Sprite when a Sprite is asked for). An image path with no file gives a blank 64x64 placeholder named after the file,
//   an AudioClip path with no file a silent clip named after the file.
// - .asset: ScriptableObject data, read when that ScriptableObject type is asked for. One field a line, "field: value", like Unity's .asset files:
//   strings as they are (\n is a line break, \\ a backslash), enums by name, numbers in invariant form, true/false,
//   Sprite, Texture and AudioClip fields as resource paths (empty: none). Fields not listed keep the serializer's defaults ("" for strings).
// - any other extension (.txt, .json, .bytes...): TextAsset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly string[] images = { ".png", ".jpg", ".jpeg" };

		static string Root {
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object {
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type) {
			GameObject prefab;
			if (EngineHost.prefabs.TryGetValue(path, out prefab) && !prefab.destroyed && type.IsAssignableFrom(typeof(GameObject)))
				return prefab;
			string key = path + "|" + type.FullName;
			Object cached;
			if (loaded.TryGetValue(key, out cached) && cached)
				return cached;
			string file = FindFile(path);
			Object asset = file != null ? Read(file, type) : Placeholder(path, type);
			if (asset != null)
				loaded[key] = asset;
			return asset;
		}

		public static Object[] LoadAll(string path, Type type) {
			List<Object> found = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir))
				return found.ToArray();
			List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files) {
				string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
				Object asset = Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), type);
				if (asset != null)
					found.Add(asset);
			}
			return found.ToArray();
		}

		public static void UnloadUnusedAssets() {
		}

		internal static void Clear() {
			loaded.Clear();
		}

		static string FindFile(string path) {
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
					return file;
			return null;
		}

		static bool IsImage(string file) {
			return Array.IndexOf(images, Path.GetExtension(file).ToLowerInvariant()) >= 0;
		}

		static Object Read(string file, Type type) {
			string name = Path.GetFileNameWithoutExtension(file);
			if (IsImage(file)) {
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(file));
				tex.name = name;
				return AsImage(tex, type);
			}
			if (Path.GetExtension(file) == ".asset")
				return typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract ? ReadAsset(file, type) : null;
			if (!type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			TextAsset text = new TextAsset(File.ReadAllBytes(file));
			text.name = name;
			return text;
		}

		// Missing art: a blank image (or a silent clip) named after the file.
		static Object Placeholder(string path, Type type) {
			if (type == typeof(AudioClip))
				return new AudioClip { name = Path.GetFileName(path) };
			if (type == typeof(Object))
				type = typeof(Texture2D);
			if (type != typeof(Texture2D) && type != typeof(Texture) && type != typeof(Sprite))
				return null;
			Texture2D tex = new Texture2D(64, 64);
			tex.name = Path.GetFileName(path);
			return AsImage(tex, type);
		}

		static Object AsImage(Texture2D tex, Type type) {
			if (type == typeof(Sprite)) {
				Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				sprite.name = tex.name;
				return sprite;
			}
			return type.IsAssignableFrom(typeof(Texture2D)) ? tex : null;
		}

		static Object ReadAsset(string file, Type type) {
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			MonoBehaviour.FillSerialized(so);
			so.name = Path.GetFileNameWithoutExtension(file);
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8)) {
				int colon = line.IndexOf(':');
				if (colon <= 0)
					continue;
				string field = line.Substring(0, colon).Trim();
				string value = line.Substring(colon + 1).TrimStart(' ');
				FieldInfo f = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f == null) {
					Debug.LogWarning(file + ": no field " + field);
					continue;
				}
				f.SetValue(so, Parse(value, f.FieldType));
			}
			return so;
		}

		static object Parse(string value, Type type) {
			if (type == typeof(string))
				return value.Replace("\\\\", "\u0001").Replace("\\n", "\n").Replace("\u0001", "\\");
			if (type.IsEnum)
				return Enum.Parse(type, value);
			if (typeof(Object).IsAssignableFrom(type))
				return value.Length == 0 ? null : Load(value, type);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	public class ScriptableObject : Object {
	}

	public class TextAsset : Object {
		readonly byte[] data;

		internal TextAsset(byte[] data) {
			this.data = data;
		}

		public string text {
			get { return Encoding.UTF8.GetString(data); }
		}
	}
}
