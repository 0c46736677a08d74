// Stand-in for the Unity engine's network and data helpers: WWW over HttpClient, WWWForm, Caching,
// Ping over .NET's Ping, and JsonUtility over Newtonsoft.Json (public and [SerializeField] fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }

    /// <summary>A GET, a form POST, or a file:// read, done in the background.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] body = new byte[0];
        AssetBundle bundle;

        readonly string url;
        public string error { get; private set; }
        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Task.Run(() => Fetch(postData));
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so every call downloads afresh, unlike
        /// Unity, which serves the stored bundle when that version is already cached.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        async Task Fetch(byte[] postData)
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    body = File.ReadAllBytes(url.Substring("file://".Length));
                }
                else if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    error = "Cannot resolve destination host";
                }
                else
                {
                    HttpResponseMessage response = postData == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new ByteArrayContent(postData) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } });
                    body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
            done = true;
        }

        public string text { get { return Encoding.UTF8.GetString(body); } }
        public Texture2D texture { get { return new Texture2D(body); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && error == null) bundle = AssetBundle.FromZip(body);
                return bundle;
            }
        }

        public void Dispose() { }
    }

    public static class Caching
    {
        /// <summary>
        /// Deletes nothing and always reports success, unlike Unity, which clears the cached asset
        /// bundles.
        /// </summary>
        public static bool CleanCache() { return true; }
    }

    /// <summary>isDone only once a reply arrives; with no network no reply ever does.</summary>
    public sealed class Ping
    {
        volatile bool done;

        public bool isDone { get { return done; } }

        public Ping(string address)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) return;
            Task.Run(() =>
            {
                try
                {
                    var reply = new System.Net.NetworkInformation.Ping().Send(address, 5000);
                    if (reply.Status != System.Net.NetworkInformation.IPStatus.Success) return;
                    done = true;
                }
                catch (Exception)
                {
                }
            });
        }
    }

    public static class JsonUtility
    {
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Object).IsAssignableFrom(f.FieldType)));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (objectType.GetConstructor(Type.EmptyTypes) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            NullValueHandling = NullValueHandling.Include,
        };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            try
            {
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
    }
}
