// Stand-in for the game's own server at the URL in CloudRequest.cs (http://games.example/cloudrequest.aspx), listening on 127.0.0.1 only: its stored data and the commands CloudManager and CloudTest send.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace CloudServerStandIn
{
    internal sealed class CloudData
    {
        public List<Player> Players = new List<Player>();
        public List<Installation> Installations = new List<Installation>();
        public List<Run> Runs = new List<Run>();
        public List<Score> Scores = new List<Score>();
        public List<Snapshot> Snapshots = new List<Snapshot>();
        public List<Leaderboard> Leaderboards;
    }

    internal sealed class Player
    {
        public int PlayerId;
        public string Email, DisplayName, RealName, TeamName, PasswordHash, DateCreated, BalanceData, MiscData;
        public bool GotNLBonus;
    }

    internal sealed class Installation { public long PlayerInstallationId; public int PlayerId; public string InstallationId; }
    internal sealed class Run { public long RunId; public int PlayerId; public Dictionary<string, string> Fields; }
    internal sealed class Score { public long ScoreId; public int LeaderboardId, PlayerId; public long RunId; public double Value; }
    internal sealed class Snapshot { public int PlayerId; public string PlayerInstallationId, GameId, Cash, Gold; }
    internal sealed class Leaderboard { public int LeaderboardId, ListOrder; public string Name, Ordering, ScoreField, ScoreFormat; }

    internal sealed class Refused : Exception { public Refused(string message) : base(message) { } }

    internal sealed class CloudStore
    {
        // Commands that need PlayerId and PasswordHash of a stored player.
        static readonly string[] PlayerCommands = { "SubmitInstallationId", "GotNLBonus", "SubmitScore", "SubmitRun", "GetPlayerBalanceData",
            "GetPlayerMiscData", "SetPlayerBalanceData", "SetPlayerMiscData", "SubmitBalanceSnapshot", "UpdatePlayerInfo", "UpdatePassword" };
        // Fields of the request itself, not of a run.
        static readonly string[] RequestFields = { "Command", "RequestHash", "PlayerId", "PasswordHash" };

        readonly string file;
        readonly CloudData data;
        readonly object gate = new object();
        List<KeyValuePair<string, string>> form;

        public CloudStore(string file)
        {
            this.file = file;
            data = File.Exists(file) ? JsonConvert.DeserializeObject<CloudData>(File.ReadAllText(file)) : new CloudData();
            if (data.Leaderboards == null)
            {
                data.Leaderboards = DefaultBoards();
                Save();
            }
        }

        // The boards DisplayResults.SetAchievements submits to; their scores come only from submissions.
        static List<Leaderboard> DefaultBoards()
        {
            var boards = new List<Leaderboard>();
            string[] names = { "Quarter Mile ET", "Quarter Mile MPH", "Street Tires ET", "Naturally Aspirated ET", "10.5 Tires ET", "ET Streets ET",
                "Full Slicks ET", "Blower ET", "Turbo ET", "Nitrous ET", "Small Block ET", "Most Races", "Drag Radials ET" };
            for (int id = 1; id <= names.Length; id++)
            {
                bool et = id != 2 && id != 12;
                boards.Add(new Leaderboard
                {
                    LeaderboardId = id, ListOrder = id, Name = names[id - 1], Ordering = et ? "ASC" : "DESC",
                    ScoreField = et ? "FinishTime" : id == 2 ? "Trap1320MPH" : "RaceCount", ScoreFormat = et ? "0.000" : id == 2 ? "0.00" : "0"
                });
            }
            return boards;
        }

        /// <summary>Answers one posted form with the JSON array the game parses; errors as [{"ERROR": "..."}].</summary>
        public string Handle(List<KeyValuePair<string, string>> fields)
        {
            lock (gate)
            {
                form = fields;
                try
                {
                    return JsonConvert.SerializeObject(Command(F("Command")));
                }
                catch (Refused e)
                {
                    return JsonConvert.SerializeObject(new[] { new Dictionary<string, object> { ["ERROR"] = e.Message } });
                }
            }
        }

        List<Dictionary<string, object>> Command(string command)
        {
            if (!HashMatches()) throw new Refused("Invalid request hash.");
            switch (command)
            {
                case "CreatePlayer": return CreatePlayer();
                case "CheckLogin":
                    {
                        string email = F("Email"), name = F("DisplayName");
                        Player p = data.Players.FirstOrDefault(x => string.IsNullOrEmpty(email) ? Same(x.DisplayName, name) : Same(x.Email, email))
                            ?? throw new Refused("Player not found.");
                        if (p.PasswordHash != F("PasswordHash")) throw new Refused("Invalid password.");
                        var row = Public(p);
                        row[0]["Email"] = p.Email ?? "";
                        return row;
                    }
                case "EmailExists": return Row("Exists", data.Players.Any(p => Same(p.Email, F("Email"))) ? 1 : 0);
                case "DisplayNameExists": return Row("Exists", data.Players.Any(p => Same(p.DisplayName, F("DisplayName"))) ? 1 : 0);
                case "GetPlayer": return Public(data.Players.FirstOrDefault(p => p.PlayerId == Int("PlayerId")) ?? throw new Refused("Player not found."));
                case "GetLeaderboards":
                    return data.Leaderboards.OrderBy(b => b.ListOrder).Select(b => new Dictionary<string, object>
                    {
                        ["LeaderboardId"] = b.LeaderboardId, ["Name"] = b.Name, ["Ordering"] = b.Ordering,
                        ["ScoreField"] = b.ScoreField, ["ScoreFormat"] = b.ScoreFormat, ["ListOrder"] = b.ListOrder
                    }).ToList();
                case "GetLeaderboardScoresASC": return Scores(true, 100);
                case "GetLeaderboardScoresDESC": return Scores(false, 100);
                case "GetLeaderboardLeaderASC": return Scores(true, 1);
                case "GetLeaderboardLeaderDESC": return Scores(false, 1);
            }
            if (!PlayerCommands.Contains(command)) throw new Refused("Unknown command: " + command);

            if (!int.TryParse(F("PlayerId"), out int playerId)) throw new Refused("Not logged in.");
            Player me = data.Players.FirstOrDefault(p => p.PlayerId == playerId) ?? throw new Refused("Player not found.");
            if (me.PasswordHash != F("PasswordHash")) throw new Refused("Invalid password.");
            var ok = Row("Result", "OK");
            switch (command)
            {
                case "SubmitInstallationId":
                    {
                        string iid = Required("InstallationId");
                        Installation i = data.Installations.FirstOrDefault(x => x.PlayerId == me.PlayerId && x.InstallationId == iid);
                        if (i == null)
                        {
                            data.Installations.Add(i = new Installation { PlayerInstallationId = data.Installations.Count + 1, PlayerId = me.PlayerId, InstallationId = iid });
                            Save();
                        }
                        return Row("PlayerInstallationId", i.PlayerInstallationId);
                    }
                case "GotNLBonus":
                    if (me.GotNLBonus) throw new Refused("Bonus already given.");
                    me.GotNLBonus = true;
                    break;
                case "SubmitRun":
                    {
                        var run = new Run { RunId = data.Runs.Count + 1, PlayerId = me.PlayerId, Fields = new Dictionary<string, string>() };
                        foreach (var f in form.Where(f => !RequestFields.Contains(f.Key))) run.Fields[f.Key] = f.Value;
                        data.Runs.Add(run);
                        Save();
                        return Row("RunId", run.RunId);
                    }
                case "SubmitScore":
                    {
                        int boardId = Int("LeaderboardId");
                        if (!data.Leaderboards.Any(b => b.LeaderboardId == boardId)) throw new Refused("Leaderboard not found.");
                        long runId = long.TryParse(F("RunId"), out long r) ? r : 0;
                        if (!data.Runs.Any(x => x.RunId == runId && x.PlayerId == me.PlayerId)) throw new Refused("Run not found.");
                        if (!double.TryParse(F("Score"), NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
                            && !double.TryParse(F("Score"), NumberStyles.Float, CultureInfo.CurrentCulture, out value)) throw new Refused("Invalid score.");
                        var score = new Score { ScoreId = data.Scores.Count + 1, LeaderboardId = boardId, PlayerId = me.PlayerId, RunId = runId, Value = value };
                        data.Scores.Add(score);
                        Save();
                        return Row("ScoreId", score.ScoreId);
                    }
                case "GetPlayerBalanceData": return Row("BalanceData", me.BalanceData ?? throw new Refused("No balance data stored."));
                case "GetPlayerMiscData": return Row("MiscData", me.MiscData ?? throw new Refused("No misc data stored."));
                case "SetPlayerBalanceData": me.BalanceData = Required("BalanceData"); break;
                case "SetPlayerMiscData": me.MiscData = Required("MiscData"); break;
                case "SubmitBalanceSnapshot":
                    data.Snapshots.Add(new Snapshot { PlayerId = me.PlayerId, PlayerInstallationId = F("PlayerInstallationId"), GameId = F("GameId"), Cash = F("Cash"), Gold = F("Gold") });
                    break;
                case "UpdatePlayerInfo":
                    {
                        string name = Required("DisplayName");
                        if (data.Players.Any(p => p != me && Same(p.DisplayName, name))) throw new Refused("Display name already exists.");
                        me.DisplayName = name;
                        me.TeamName = F("TeamName") ?? "";
                        Save();
                        return Public(me);
                    }
                case "UpdatePassword": me.PasswordHash = Required("NewPasswordHash"); break;
            }
            Save();
            return ok;
        }

        List<Dictionary<string, object>> CreatePlayer()
        {
            string email = F("Email") ?? "", name = F("DisplayName") ?? F("RacerName"), hash = F("PasswordHash");
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(hash)) throw new Refused("Display name and password are required.");
            if (email != "" && data.Players.Any(p => Same(p.Email, email))) throw new Refused("Email already exists.");
            if (data.Players.Any(p => Same(p.DisplayName, name))) throw new Refused("Display name already exists.");
            var player = new Player
            {
                PlayerId = data.Players.Count + 1, Email = email, DisplayName = name, RealName = F("RealName") ?? "",
                TeamName = F("TeamName") ?? "", PasswordHash = hash, DateCreated = F("DateCreated")
            };
            data.Players.Add(player);
            Save();
            return Public(player);
        }

        // Best score per player on the board, in the asked order (earlier submission first on a tie).
        List<Dictionary<string, object>> Scores(bool ascending, int max)
        {
            int boardId = Int("LeaderboardId");
            if (!data.Leaderboards.Any(b => b.LeaderboardId == boardId)) throw new Refused("Leaderboard not found.");
            Func<Score, double> key = s => ascending ? s.Value : -s.Value;
            return data.Scores.Where(s => s.LeaderboardId == boardId)
                .GroupBy(s => s.PlayerId)
                .Select(g => g.OrderBy(key).ThenBy(s => s.ScoreId).First())
                .OrderBy(key).ThenBy(s => s.ScoreId).Take(max)
                .Select(s =>
                {
                    Player p = data.Players.First(x => x.PlayerId == s.PlayerId);
                    return new Dictionary<string, object>
                    {
                        ["PlayerId"] = p.PlayerId, ["DisplayName"] = p.DisplayName, ["TeamName"] = p.TeamName ?? "", ["Score"] = s.Value, ["RunId"] = s.RunId
                    };
                }).ToList();
        }

        // CloudRequest.RequestHash: MD5(MD5(every other field value in order + their count)), lowercase hex.
        bool HashMatches()
        {
            var others = form.Where(f => f.Key != "RequestHash").ToList();
            string text = string.Concat(others.Select(f => f.Value)) + others.Count;
            return F("RequestHash") == Md5(Md5(text));
        }

        static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));

        static List<Dictionary<string, object>> Public(Player p) => new List<Dictionary<string, object>>
        {
            new Dictionary<string, object> { ["PlayerId"] = p.PlayerId, ["DisplayName"] = p.DisplayName, ["TeamName"] = p.TeamName ?? "" }
        };

        static List<Dictionary<string, object>> Row(string key, object value) => new List<Dictionary<string, object>> { new Dictionary<string, object> { [key] = value } };

        static bool Same(string a, string b) => !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        // First occurrence: CloudRequest.Send appends the stored PlayerId/PasswordHash after a command's own.
        string F(string key) => form.FirstOrDefault(f => f.Key == key).Value;

        string Required(string key) => string.IsNullOrEmpty(F(key)) ? throw new Refused(key + " is required.") : F(key);

        int Int(string key) => int.TryParse(F(key), out int v) ? v : throw new Refused("Invalid " + key + ".");

        void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            string tmp = file + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(data, Formatting.Indented));
            File.Move(tmp, file, true);
        }
    }
}
