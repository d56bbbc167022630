// Stand-in for the Unity engine: plain text asset bundles, the manifest, TextAsset and ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A bundle is one text file holding one asset, named after the file without ".bundle" and
    /// without its extension (home_panel.prefab.bundle holds "home_panel"). LoadAsset&lt;T&gt; reads
    /// the text as T asks: GameObject = a prefab (PrefabLoader format), TextAsset = the text,
    /// AssetBundleManifest = one bundle name per line; AudioClip, Shader, Sprite, Texture,
    /// Texture2D, VideoClip, Material = a blank placeholder of the asset's name. An asset
    /// is made once per bundle and type. Loading an already loaded file gives the same bundle.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private static readonly Dictionary<string, AssetBundle> Loaded = new Dictionary<string, AssetBundle>();
        private readonly Dictionary<Type, Object> _assets = new Dictionary<Type, Object>();
        private string _path;
        private string _text;
        private string _assetName;
        private string _extension;

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            AssetBundle bundle;
            // A file that is already loaded gives back the bundle from its first load in this
            // stub. Unity instead logs that another AssetBundle with the same files is already
            // loaded and returns null.
            if (Loaded.TryGetValue(full, out bundle))
            {
                return bundle;
            }
            if (!File.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            string file = Path.GetFileName(full);
            if (file.EndsWith(".bundle", StringComparison.OrdinalIgnoreCase))
            {
                file = file.Substring(0, file.Length - ".bundle".Length);
            }
            bundle = new AssetBundle
            {
                _path = full,
                _text = File.ReadAllText(full, Encoding.UTF8),
                _assetName = Path.GetFileNameWithoutExtension(file),
                _extension = Path.GetExtension(file).ToLowerInvariant(),
            };
            bundle.name = BundleName(full);
            Loaded[full] = bundle;
            return bundle;
        }

        /// <summary>
        /// The path below StreamingAssets/bundle_resources when it is there, else the file name.
        /// </summary>
        private static string BundleName(string full)
        {
            string root = Path.GetFullPath(Path.Combine(Application.streamingAssetsPath, "bundle_resources")) + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.Ordinal) ? full.Substring(root.Length).Replace('\\', '/') : Path.GetFileName(full);
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in new List<AssetBundle>(Loaded.Values))
            {
                bundle.Unload(unloadAllObjects);
            }
        }

        private bool NameMatches(string requested)
        {
            if (string.IsNullOrEmpty(requested))
            {
                return false;
            }
            string file = Path.GetFileName(requested.Replace('\\', '/'));
            return string.Equals(file, _assetName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(file, _assetName + _extension, StringComparison.OrdinalIgnoreCase);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (destroyed)
            {
                Debug.LogError("The AssetBundle has been unloaded.");
                return null;
            }
            bool isManifest = typeof(AssetBundleManifest).IsAssignableFrom(type);
            if (!isManifest && !NameMatches(name))
            {
                return null;
            }
            if (type == typeof(Object))
            {
                type = DefaultType();
            }
            Object asset;
            if (_assets.TryGetValue(type, out asset))
            {
                return asset;
            }
            asset = MakeAsset(type);
            if (asset != null)
            {
                _assets[type] = asset;
            }
            return asset;
        }

        private Type DefaultType()
        {
            switch (_extension)
            {
                case ".prefab":
                    return typeof(GameObject);
                case ".mp3":
                case ".wav":
                case ".ogg":
                    return typeof(AudioClip);
                case ".shader":
                    return typeof(Shader);
                case ".png":
                case ".jpg":
                case ".tga":
                    return typeof(Texture2D);
                case ".mp4":
                    return typeof(Video.VideoClip);
                case ".mat":
                    return typeof(Material);
                case "":
                    return typeof(AssetBundleManifest);
                default:
                    return typeof(TextAsset);
            }
        }

        private Object MakeAsset(Type type)
        {
            if (type == typeof(GameObject))
            {
                return PrefabLoader.Load(_text, _path);
            }
            if (type == typeof(TextAsset))
            {
                return new TextAsset(_text) { name = _assetName };
            }
            if (typeof(AssetBundleManifest).IsAssignableFrom(type))
            {
                return new AssetBundleManifest(_text) { name = "AssetBundleManifest" };
            }
            if (type == typeof(Material))
            {
                return new Material((Shader)null) { name = _assetName };
            }
            if (type == typeof(Texture))
            {
                type = typeof(Texture2D);
            }
            if (type == typeof(Texture2D))
            {
                return new Texture2D(0, 0) { name = _assetName };
            }
            if (type == typeof(AudioClip) || type == typeof(Shader) || type == typeof(Sprite)
                || type == typeof(Video.VideoClip) || type == typeof(AnimationClip))
            {
                Object placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = _assetName;
                return placeholder;
            }
            Debug.LogError("AssetBundle stand-in: cannot make a " + type.Name + " from " + _path);
            return null;
        }

        /// <summary>
        /// Frees the bundle; with unloadAllObjects its loaded assets are destroyed too.
        /// </summary>
        public void Unload(bool unloadAllObjects)
        {
            if (unloadAllObjects)
            {
                foreach (Object asset in _assets.Values)
                {
                    MarkAssetDestroyed(asset);
                }
            }
            _assets.Clear();
            Loaded.Remove(_path);
            destroyed = true;
        }

        private static void MarkAssetDestroyed(Object asset)
        {
            asset.destroyed = true;
            if (asset is GameObject go)
            {
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                {
                    c.destroyed = true;
                    c.go.destroyed = true;
                }
            }
        }
    }

    public sealed class AssetBundleManifest : Object
    {
        private readonly string[] _bundles;

        internal AssetBundleManifest(string text)
        {
            List<string> list = new List<string>();
            foreach (string line in text.Split('\n'))
            {
                string trimmed = line.Trim();
                if (trimmed.Length > 0 && !trimmed.StartsWith("#"))
                {
                    list.Add(trimmed);
                }
            }
            _bundles = list.ToArray();
        }

        public string[] GetAllAssetBundles()
        {
            return (string[])_bundles.Clone();
        }
    }

    public class TextAsset : Object
    {
        private readonly string _text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _text = text ?? "";
        }

        public string text
        {
            get { return _text; }
        }

        public override string ToString()
        {
            return _text;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            // Only the object is made and named here. Unity's CreateInstance also calls the new
            // object's Awake and OnEnable, which this stub never sends.
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }
}
