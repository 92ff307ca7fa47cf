// Stand-in for Unity's UnityEngine.Resources, TextAsset and Texture (engine not available here).
// Load(path) looks in every folder named Resources under Application.dataPath: a file of that name (any
// extension) is a TextAsset, or a Texture for an image; a name with no file is a placeholder prefab (an empty
// GameObject template that is never awake; see Placeholder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] mBytes;

		public TextAsset(byte[] bytes) { mBytes = bytes; }

		public byte[] bytes { get { return mBytes; } }
		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public static class Resources
	{
		static readonly string[] sImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp" };
		static Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
		static List<string> sFolders;

		static List<string> Folders
		{
			get
			{
				if (sFolders != null) return sFolders;
				sFolders = new List<string>();
				if (Directory.Exists(Application.dataPath))
					foreach (string dir in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
						sFolders.Add(dir);
				return sFolders;
			}
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object asset;
			if (!sLoaded.TryGetValue(path, out asset) || asset == null)
			{
				asset = LoadFile(path) ?? Placeholder.CreatePrefab(Path.GetFileName(path));
				sLoaded[path] = asset;
			}
			if (asset is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)asset).GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		static Object LoadFile(string path)
		{
			foreach (string folder in Folders)
			{
				string full = Path.Combine(folder, path);
				string dir = Path.GetDirectoryName(full);
				if (!Directory.Exists(dir)) continue;
				foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				{
					string ext = Path.GetExtension(file).ToLowerInvariant();
					if (ext == ".meta" || ext == ".cs" || Path.GetFileNameWithoutExtension(file) != Path.GetFileName(full)) continue;
					Object asset;
					if (Array.IndexOf(sImageExtensions, ext) >= 0) asset = ReadTexture(file);
					else asset = new TextAsset(File.ReadAllBytes(file));
					asset.name = Path.GetFileName(full);
					return asset;
				}
			}
			return null;
		}

		// width and height from a PNG header; other images keep 0 x 0
		static Texture ReadTexture(string file)
		{
			Texture t = new Texture();
			byte[] head = new byte[24];
			using (FileStream s = File.OpenRead(file)) s.ReadAtLeast(head, head.Length, false);
			if (head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
			{
				t.width = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
				t.height = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
			}
			return t;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(sLoaded))
				if ((object)pair.Value == (object)assetToUnload) sLoaded.Remove(pair.Key);
		}
	}
}
