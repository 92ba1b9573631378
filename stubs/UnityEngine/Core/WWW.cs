// Stand-in for the Unity engine (UnityEngine): WWW. file:// URLs read the file (done on the next frame);
// http:// URLs are fetched with HttpClient (done when the answer is in).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        // Folders of the game's data tree that hold data, not art: a missing file there is an error.
        static readonly string[] dataFolders = { "d", "bt", "st", "sk", "client" };
        readonly int frame = Time.frameCount;
        readonly Task fetch;
        byte[] data;
        string failure;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            if (!url.StartsWith("file://")) fetch = Fetch(url);
            else if (File.Exists(url.Substring(7))) data = File.ReadAllBytes(url.Substring(7));
            else if (!IsArt(url.Substring(7))) failure = "not found";
        }

        async Task Fetch(string address)
        {
            try
            {
                using HttpResponseMessage answer = await client.GetAsync(address);
                data = await answer.Content.ReadAsByteArrayAsync();
                if (!answer.IsSuccessStatusCode) failure = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e) { failure = e.Message; }
        }

        // A missing file of the game's data tree outside its data folders is art, answered by a placeholder.
        static bool IsArt(string path)
        {
            string full = Path.GetFullPath(path), root = Path.GetFullPath(Application.persistentDataPath);
            return full.StartsWith(root) && !Path.GetDirectoryName(full).Substring(root.Length).Split('/', '\\').Any(dataFolders.Contains);
        }

        public string url { get; }
        public bool isDone => fetch?.IsCompleted ?? Time.frameCount > frame;
        public string error => failure;
        public byte[] bytes => data;
        public string text => data == null ? "" : Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public AssetBundle assetBundle => failure == null ? bundle ??= AssetBundle.Open(url, data) : null;
        public void Dispose() { }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
    }
}
