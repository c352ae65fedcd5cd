// Plain stand-in for Unity's Resources: assets read from Resources/<path>.json beside the program, else blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Load reads &lt;program folder&gt;/Resources/&lt;path&gt;.json into the asked type (serialized fields
    /// by name). Without a file: a placeholder prefab for a GameObject, a blank asset for an
    /// asset, null for a ScriptableObject (the data asset is not there). Loads are cached.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && !Object.IsDead(cached)) return cached;
            Object result = Read(path, systemTypeInstance);
            if (!Object.IsDead(result)) _cache[key] = result;
            return result;
        }

        internal static void Clear() { _cache.Clear(); }

        static Object Read(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar) + ".json");
            string name = Path.GetFileName(path);
            if (File.Exists(file) && type != typeof(GameObject) && !type.IsAbstract)
            {
                Object asset = (Object)JsonConvert.DeserializeObject(File.ReadAllText(file), type, Settings);
                asset.name = name;
                if (asset is ScriptableObject)
                {
                    Placeholders.FillAssets(asset);
                    World.AwakenAsset(asset);
                }
                return asset;
            }
            if (type == typeof(GameObject) || type == typeof(Object)) return Placeholders.NewPrefab(name);
            if (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
            return Placeholders.BlankAsset(type, name);
        }

        /// <summary>Reads and writes an object's serialized fields (public or [SerializeField]) by field name.</summary>
        sealed class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(Serialized.FieldsOf(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                // Engine structs keep Unity's m_ field names; their JSON uses the plain names (x, y, width...).
                if (member.DeclaringType.Assembly == typeof(Object).Assembly && member.Name.StartsWith("m_"))
                {
                    p.PropertyName = char.ToLowerInvariant(member.Name[2]) + member.Name.Substring(3);
                }
                return p;
            }
        }
    }
}
