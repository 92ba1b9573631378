// Stand-in for the game's update/download server (read by UpdateManager): serves the files of a folder
// (client/android/<channel>/version(<ver>).txt, <res_dir>/android/file_list<res_ver>.txt and the resource
// files), from the asked byte on for a "Range: bytes=N-" request, and 404 for what isn't there. A version
// file's "{url}" is the server's own URL (as the request reached it), where the game then downloads from.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Servers
{
    public class UpdateServer(string url, string folder) : HttpStandIn(url)
    {
        readonly string root = Path.GetFullPath(folder) + Path.DirectorySeparatorChar;

        protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/')));
            if (!path.StartsWith(root) || !File.Exists(path))
            {
                response.StatusCode = 404;
                return;
            }
            byte[] bytes = Path.GetFileName(path).StartsWith("version(")
                ? Encoding.UTF8.GetBytes(File.ReadAllText(path).Replace("{url}", request.Url.GetLeftPart(UriPartial.Authority) + "/"))
                : File.ReadAllBytes(path);
            Match range = Regex.Match(request.Headers["Range"] ?? "", @"^bytes=(\d+)-");
            int start = range.Success ? (int)Math.Min(long.Parse(range.Groups[1].Value), bytes.Length) : 0;
            if (range.Success)
            {
                response.StatusCode = 206;
                response.AddHeader("Content-Range", $"bytes {start}-{bytes.Length - 1}/{bytes.Length}");
            }
            response.OutputStream.Write(bytes, start, bytes.Length - start);
        }
    }
}
