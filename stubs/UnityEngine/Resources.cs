// Stand-in for the Unity engine (UnityEngine): Resources. It serves the text files under Application.dataPath/Resources
// as TextAssets, and the assets (prefabs, ScriptableObjects) that the host registered under a Resources path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_text;
		public TextAsset(string text) { m_text = text ?? ""; }
		public string text { get { return m_text; } }
		public override string ToString() { return m_text; }
	}

	public static class Resources
	{
		/// <summary>
		/// Only files with these extensions are served as TextAssets; Unity also imports .fnt files
		/// as TextAssets, which this stub skips.
		/// </summary>
		static readonly string[] s_textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
		internal static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, KeyValuePair<DateTime, TextAsset>> s_textCache = new Dictionary<string, KeyValuePair<DateTime, TextAsset>>();

		/// <summary>
		/// Only the one Resources folder directly under Application.dataPath is read, whereas Unity
		/// merges every folder named Resources anywhere under the project's Assets.
		/// </summary>
		static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }
		static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

		static TextAsset LoadText(string file)
		{
			DateTime stamp = File.GetLastWriteTimeUtc(file);
			if (s_textCache.TryGetValue(file, out var cached) && cached.Key == stamp) return cached.Value;
			var asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
			s_textCache[file] = new KeyValuePair<DateTime, TextAsset>(stamp, asset);
			return asset;
		}

		// Every asset under a Resources path: the path's own asset, or everything in that folder and below.
		static IEnumerable<KeyValuePair<string, Object>> Assets(string path, bool folder)
		{
			path = Normalize(path);
			var found = new SortedDictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
			string prefix = path.Length == 0 ? "" : path + "/";
			foreach (KeyValuePair<string, Object> p in s_registered)
				if (folder ? p.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) : string.Equals(p.Key, path, StringComparison.OrdinalIgnoreCase))
					found[p.Key] = p.Value;
			if (Directory.Exists(Root))
			{
				IEnumerable<string> files = folder
					? (Directory.Exists(Path.Combine(Root, path)) ? Directory.GetFiles(Path.Combine(Root, path), "*", SearchOption.AllDirectories) : new string[0])
					: Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
						? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*") : new string[0];
				foreach (string file in files.Where(f => s_textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())))
				{
					string key = Path.GetRelativePath(Root, file).Replace('\\', '/');
					key = key.Substring(0, key.Length - Path.GetExtension(key).Length);
					if (!found.ContainsKey(key)) found[key] = LoadText(file);
				}
			}
			return found;
		}

		static Object As(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			return Assets(path, false).Select(p => As(p.Value, systemTypeInstance)).FirstOrDefault(o => o != null);
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			return Assets(path, true).Select(p => As(p.Value, systemTypeInstance)).Where(o => o != null).ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
	}
}
