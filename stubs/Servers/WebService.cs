// Stand-in for the game's web service (called by NetManager): POST "kwargs={json}" to use_sncode/ (redeem
// a code from the codes file, once per player), get_award/ and verify_award/ (the daily login award, kept
// per player and day) and send_log/ (each log record is kept in Logs and printed on standard error). The used
// codes, the awards and the log records are kept in a record file, one a line, and read again on start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Servers
{
    public class WebService(string url, string codesFile, string recordFile) : HttpStandIn(url)
    {
        // code -> rewards "key,count|key,count" (key: item id, -1 gold, -2 exp, -3 stamina, -10 pet, -11 store row)
        readonly Dictionary<string, string> codes = File.ReadLines(codesFile).Where(l => l.Length > 0 && l[0] != '#')
            .Select(l => l.Split('\t')).ToDictionary(f => f[0], f => f[1]);
        // The record file's lines: "used<TAB>player<TAB>code", "award<TAB>player<TAB>days<TAB>yyyy-MM-dd" (a player's
        // last one counts) and "log<TAB>json".
        readonly HashSet<string> used = new HashSet<string>(Kept(recordFile, "used"));
        readonly Dictionary<string, (int days, DateTime last)> awards = Kept(recordFile, "award").Select(l => l.Split('\t')).GroupBy(f => f[0])
            .ToDictionary(g => g.Key, g => (int.Parse(g.Last()[1]), DateTime.Parse(g.Last()[2], CultureInfo.InvariantCulture)));
        public readonly List<JsonObject> Logs = Kept(recordFile, "log").Select(l => JsonNode.Parse(l).AsObject()).ToList();
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static IEnumerable<string> Kept(string file, string kind) => (File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            .Where(l => l.StartsWith(kind + "\t")).Select(l => l.Substring(kind.Length + 1));

        void Keep(string kind, string record) => File.AppendAllText(recordFile, kind + "\t" + record + "\n");

        protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string body = new StreamReader(request.InputStream).ReadToEnd();
            JsonObject kwargs = null;
            try { kwargs = JsonNode.Parse(Uri.UnescapeDataString(body.StartsWith("kwargs=") ? body.Substring(7) : "")) as JsonObject; }
            catch (JsonException) { }
            string player = (string)kwargs?["playerid"];
            JsonObject answer;
            lock (used)
                switch (request.Url.AbsolutePath)
                {
                    case "/use_sncode/": answer = Redeem(kwargs, player); break;
                    case "/get_award/": answer = Award(player, true); break;
                    case "/verify_award/": answer = Award(player, false); break;
                    case "/send_log/":
                        if (kwargs != null) { Logs.Add(kwargs); string record = kwargs.ToJsonString(plain); Keep("log", record); Console.Error.WriteLine("log " + record); }
                        answer = Result(kwargs == null ? -1 : 0);
                        break;
                    default: response.StatusCode = 404; return;
                }
            response.ContentType = "application/json";
            response.OutputStream.Write(Encoding.UTF8.GetBytes(answer.ToJsonString()));
        }

        static JsonObject Result(int result) => new JsonObject { ["result"] = result };

        JsonObject Redeem(JsonObject kwargs, string player)
        {
            string code = (string)kwargs?["sncode"];
            if (player == null || code == null || !int.TryParse((string)kwargs["empty_bags"], out int emptyBags)) return Result(-1);
            if (!codes.TryGetValue(code, out string rewards)) return Result(-6);
            if (used.Contains(player + "\t" + code)) return Result(-3);
            JsonObject list = new JsonObject();
            foreach (string[] reward in rewards.Split('|').Select(r => r.Split(',')))
                list[reward[0]] = int.Parse(reward[1]);
            if (list.Count(p => int.Parse(p.Key) > 0) > emptyBags) return Result(-7);
            used.Add(player + "\t" + code);
            Keep("used", player + "\t" + code);
            return new JsonObject { ["result"] = 0, ["jiang_lis"] = list };
        }

        // The n-th day in a row the player takes the award; get_award answers -3 when today's is taken.
        JsonObject Award(string player, bool take)
        {
            if (player == null) return Result(-1);
            awards.TryGetValue(player, out var award);
            bool got = award.last == DateTime.Today;
            int days = got ? award.days : award.last == DateTime.Today.AddDays(-1) ? award.days + 1 : 1;
            if (take && got) return new JsonObject { ["result"] = -3, ["lingqu_times"] = days };
            if (take) { awards[player] = (days, DateTime.Today); Keep("award", player + "\t" + days + "\t" + DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)); }
            return new JsonObject { ["result"] = 0, ["lingqu_times"] = days, ["has_get"] = take || got ? 1 : 0 };
        }
    }
}
