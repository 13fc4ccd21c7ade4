// Stand-in for the game's master server: a plain replacement that CubedSnakeMasterServer talks to
// over HTTP on 127.0.0.1. It keeps users, sessions, names, avatars, friends, friend and match
// requests, matchmaking, matches, multiplayer stats and highscores in memory and answers each key
// from what it was sent. Requests are the form key=<KEY>&args=<JSON>; answers are ResponseData.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MasterServer;

public class Server
{
    class User
    {
        public string UserUUID, GlobalUUID, Name = "";
        public byte[] Avatar;
        public long LastSeen;
        public JsonArray Highscore = new();
        public HashSet<User> Friends = new();
        public List<Match> StartMatches = new();
        public uint Matches, Wins;
    }

    record FriendRequest(string UUID, User From, User To);
    record MatchRequest(string UUID, User From, User To, int Difficulty);

    class Match
    {
        public string UUID;
        public User[] Users;
        public int Gamemode = 0; // EGamemode.Classic: the lobby chooses no gamemode
        public int Difficulty;
        public string State = "created";
    }

    readonly HttpListener listener = new();
    readonly string gameHost, gameSecret;
    readonly ushort gamePort;
    readonly Dictionary<string, User> users = new(), sessions = new();
    readonly List<FriendRequest> friendRequests = new();
    readonly List<MatchRequest> matchRequests = new();
    readonly Dictionary<User, int> searching = new();
    readonly Dictionary<string, Match> matches = new();
    readonly Dictionary<string, Func<JsonObject, JsonObject>> handlers;

    public string Url { get; }

    public Server(int port, string gameHost, ushort gamePort, string gameSecret)
    {
        this.gameHost = gameHost;
        this.gamePort = gamePort;
        this.gameSecret = gameSecret;
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        handlers = new()
        {
            ["<CREATE_SESSION_KEY>"] = CreateSession,
            ["<GET_ONLINE_HIGHSCORE_KEY>"] = GetOnlineHighscore,
            ["<SYNC_ONLINE_HIGHSCORE_KEY>"] = SyncOnlineHighscore,
            ["<GET_MULTIPLAYER_STATS_KEY>"] = GetMultiplayerStats,
            ["<CHANGE_NAME_KEY>"] = ChangeName,
            ["<GET_NOTIFICATIONS_ACTIONS_KEY>"] = GetNotificationsActions,
            ["<FIND_USERS_KEY>"] = FindUsers,
            ["<SEND_FRIEND_REQUEST_KEY>"] = SendFriendRequest,
            ["<ACCEPT_FRIEND_REQUEST_KEY>"] = a => AnswerFriendRequest(a, true),
            ["<DECLINE_FRIEND_REQUEST_KEY>"] = a => AnswerFriendRequest(a, false),
            ["<UNFRIEND_KEY>"] = Unfriend,
            ["<FIND_CREATE_MATCH_KEY>"] = FindCreateMatch,
            ["<CANCEL_FIND_MATCH_REQUESTS_KEY>"] = CancelFindMatchRequests,
            ["<CREATE_MATCH_REQUEST_KEY>"] = CreateMatchRequest,
            ["<ACCEPT_MATCH_REQUEST_KEY>"] = a => AnswerMatchRequest(a, true),
            ["<DECLINE_MATCH_REQUEST_KEY>"] = a => AnswerMatchRequest(a, false),
            ["<REPORT_MATCH_KEY>"] = ReportMatch,
            ["<SERVER_CLIENT_INIT_EVENT_KEY>"] = ServerClientInitEvent,
            ["<USER_JOINED_MATCH_EVENT_KEY>"] = UserJoinedMatchEvent,
            ["<CANCELED_MATCH_EVENT_KEY>"] = CanceledMatchEvent,
            ["<FINISHED_MATCH_EVENT_KEY>"] = FinishedMatchEvent,
            ["<CONNECTION_ERROR_EVENT_KEY>"] = ConnectionErrorEvent,
        };
    }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop() => listener.Close();

    // One request at a time, so the state needs no locks.
    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
            using HttpListenerResponse response = context.Response;
            // Each answer closes its connection: a reused one may be closed under the next request.
            response.KeepAlive = false;
            string[] path = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (context.Request.HttpMethod == "GET" && path.Length >= 2 && path[^2] == "avatars" && path[^1].EndsWith(".png"))
            {
                User user = users.Values.FirstOrDefault(u => u.GlobalUUID + ".png" == path[^1]);
                if (user?.Avatar == null) { response.StatusCode = 404; continue; }
                response.ContentType = "image/png";
                response.OutputStream.Write(user.Avatar);
            }
            else if (context.Request.HttpMethod == "POST")
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Dictionary<string, string> form = body.Split('&').Select(p => p.Split('=', 2)).Where(p => p.Length == 2)
                    .GroupBy(p => WebUtility.UrlDecode(p[0])).ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.First()[1]));
                JsonObject content = null;
                try
                {
                    if (form.TryGetValue("key", out string key) && handlers.TryGetValue(key, out var handler) && form.TryGetValue("args", out string args))
                    {
                        content = handler(JsonNode.Parse(args).AsObject());
                    }
                }
                catch (Exception)
                {
                    // Bad input is refused.
                    content = null;
                }
                JsonObject answer = new() { ["success"] = content != null, ["content"] = content?.ToJsonString(Json) ?? "" };
                response.ContentType = "application/json";
                response.OutputStream.Write(Encoding.UTF8.GetBytes(answer.ToJsonString(Json)));
            }
            else
            {
                response.StatusCode = 404;
            }
        }
    }

    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static string Str(JsonObject a, string field) => a[field] is JsonValue v && v.TryGetValue(out string s) ? s : "";
    static int Int(JsonObject a, string field) => a[field]?.GetValue<int>() ?? 0;
    static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    static string NewUUID() => Guid.NewGuid().ToString();

    // The user whose userUUID and sessionUUID match a session given out by CreateSession, or null.
    User Auth(JsonObject a)
    {
        if (sessions.TryGetValue(Str(a, "sessionUUID"), out User user) && user.UserUUID == Str(a, "userUUID"))
        {
            user.LastSeen = Now();
            return user;
        }
        return null;
    }

    User ByGlobal(string globalUUID) => users.Values.FirstOrDefault(u => u.GlobalUUID == globalUUID);

    JsonObject CreateSession(JsonObject a)
    {
        byte[] avatar = Str(a, "avatar") != "" ? Convert.FromBase64String(Str(a, "avatar")) : null;
        string userUUID = Str(a, "userUUID");
        if (userUUID == "")
        {
            userUUID = NewUUID();
        }
        if (!users.TryGetValue(userUUID, out User user))
        {
            // An unknown user UUID (e.g. saved before this server started) is taken as a new user.
            user = users[userUUID] = new User { UserUUID = userUUID, GlobalUUID = NewUUID() };
        }
        if (Str(a, "name") != "")
        {
            user.Name = Str(a, "name");
        }
        user.Avatar = avatar ?? user.Avatar;
        string sessionUUID = NewUUID();
        sessions[sessionUUID] = user;
        user.LastSeen = Now();
        return new() { ["userUUID"] = user.UserUUID, ["sessionUUID"] = sessionUUID };
    }

    JsonObject ChangeName(JsonObject a)
    {
        User user = Auth(a);
        if (user == null || Str(a, "name") == "") return null;
        user.Name = Str(a, "name");
        return new();
    }

    JsonObject SyncOnlineHighscore(JsonObject a)
    {
        User user = Auth(a);
        if (user == null || a["highscore"] is not JsonArray highscore) return null;
        user.Highscore = new JsonArray(highscore.Select(e => (JsonNode)new JsonObject
        {
            ["name"] = Str(e.AsObject(), "name"), ["size"] = e["size"].GetValue<uint>(), ["score"] = e["score"].GetValue<long>(),
            ["gamemode"] = e["gamemode"].GetValue<int>(), ["difficulty"] = e["difficulty"].GetValue<int>(),
        }).ToArray());
        return new();
    }

    // The best entries of the gamemode among all users, or among the user and their friends.
    JsonObject GetOnlineHighscore(JsonObject a)
    {
        IEnumerable<User> among = users.Values;
        if (a["showFriends"]?.GetValue<bool>() == true)
        {
            User user = Auth(a);
            if (user == null) return null;
            among = user.Friends.Append(user);
        }
        int gamemode = Int(a, "gamemode");
        JsonNode[] entries = among.SelectMany(u => u.Highscore).Where(e => Int(e.AsObject(), "gamemode") == gamemode)
            .OrderByDescending(e => e["score"].GetValue<long>()).Take(100).Select(e => e.DeepClone()).ToArray();
        return new() { ["highscore"] = new JsonArray(entries) };
    }

    JsonObject GetMultiplayerStats(JsonObject a)
    {
        User user = Auth(a);
        if (user == null) return null;
        return new() { ["matches"] = user.Matches, ["wins"] = user.Wins };
    }

    JsonObject GetNotificationsActions(JsonObject a)
    {
        User user = Auth(a);
        if (user == null) return null;
        JsonArray result = new();
        void Add(string type, JsonObject content) => result.Add(new JsonObject { ["type"] = type, ["content"] = content.ToJsonString(Json) });

        // A startMatch is handed out once.
        foreach (Match match in user.StartMatches)
        {
            Add("startMatch", new() { ["serverIP"] = gameHost, ["serverPort"] = gamePort, ["serverSecret"] = gameSecret, ["globalUUID"] = match.UUID });
        }
        user.StartMatches.Clear();

        JsonNode[] requests = friendRequests.Where(r => r.To == user)
            .Select(r => (JsonNode)new JsonObject { ["uuid"] = r.UUID, ["globalUUID"] = r.From.GlobalUUID, ["name"] = r.From.Name }).ToArray();
        if (requests.Length > 0) Add("friendRequests", new() { ["friendRequests"] = new JsonArray(requests) });

        JsonNode[] friends = user.Friends
            .Select(f => (JsonNode)new JsonObject { ["globalUUID"] = f.GlobalUUID, ["name"] = f.Name, ["timestamp"] = f.LastSeen }).ToArray();
        if (friends.Length > 0) Add("friendsStatus", new() { ["friendsStatus"] = new JsonArray(friends) });

        JsonNode[] matchRequestsToUser = matchRequests.Where(r => r.To == user)
            .Select(r => (JsonNode)new JsonObject { ["uuid"] = r.UUID, ["globalUUID"] = r.From.GlobalUUID, ["name"] = r.From.Name, ["difficulty"] = r.Difficulty }).ToArray();
        if (matchRequestsToUser.Length > 0) Add("matchRequests", new() { ["matchRequests"] = new JsonArray(matchRequestsToUser) });

        if (searching.TryGetValue(user, out int difficulty))
        {
            Add("searchingMatch", new() { ["difficulty"] = difficulty });
        }
        else if (matchRequests.FirstOrDefault(r => r.From == user) is MatchRequest requested)
        {
            Add("requestedMatch", new() { ["difficulty"] = requested.Difficulty });
        }
        return new() { ["result"] = result };
    }

    JsonObject FindUsers(JsonObject a)
    {
        User user = Auth(a);
        if (user == null) return null;
        string filter = Str(a, "nameFilter");
        JsonNode[] found = users.Values.Where(u => u != user && u.Name.Contains(filter, StringComparison.OrdinalIgnoreCase))
            .Select(u => (JsonNode)new JsonObject { ["globalUUID"] = u.GlobalUUID, ["name"] = u.Name }).ToArray();
        return new() { ["foundUsers"] = new JsonArray(found) };
    }

    JsonObject SendFriendRequest(JsonObject a)
    {
        User user = Auth(a);
        User friend = ByGlobal(Str(a, "globalUUID"));
        if (user == null || friend == null || friend == user || user.Friends.Contains(friend)) return null;
        if (!friendRequests.Any(r => r.From == user && r.To == friend))
        {
            friendRequests.Add(new(NewUUID(), user, friend));
        }
        return new();
    }

    JsonObject AnswerFriendRequest(JsonObject a, bool accept)
    {
        User user = Auth(a);
        FriendRequest request = friendRequests.FirstOrDefault(r => r.UUID == Str(a, "friendRequestUUID") && r.To == user);
        if (user == null || request == null) return null;
        friendRequests.Remove(request);
        if (accept)
        {
            user.Friends.Add(request.From);
            request.From.Friends.Add(user);
            friendRequests.RemoveAll(r => r.From == user && r.To == request.From);
        }
        return new();
    }

    JsonObject Unfriend(JsonObject a)
    {
        User user = Auth(a);
        User friend = ByGlobal(Str(a, "globalUUID"));
        if (user == null || friend == null || !user.Friends.Remove(friend)) return null;
        friend.Friends.Remove(user);
        return new();
    }

    // A new match at the difficulty: it prints the arguments that start its game server; both users get their
    // startMatch once that server's init event says it serves.
    void StartMatch(User first, User second, int difficulty)
    {
        searching.Remove(first);
        searching.Remove(second);
        matchRequests.RemoveAll(r => r.From == first || r.From == second);
        Match match = new() { UUID = NewUUID(), Users = new[] { first, second }, Difficulty = difficulty };
        matches[match.UUID] = match;
        Console.WriteLine("Match " + match.UUID + ": start its game server with -batchmode -matchUUID " + match.UUID + " -serverSecret " + gameSecret + " -port " + gamePort);
    }

    JsonObject FindCreateMatch(JsonObject a)
    {
        User user = Auth(a);
        if (user == null) return null;
        int difficulty = Int(a, "difficulty");
        User other = searching.FirstOrDefault(s => s.Key != user && s.Value == difficulty).Key;
        if (other != null)
        {
            StartMatch(other, user, difficulty);
        }
        else
        {
            searching[user] = difficulty;
        }
        return new();
    }

    JsonObject CancelFindMatchRequests(JsonObject a)
    {
        User user = Auth(a);
        if (user == null) return null;
        searching.Remove(user);
        matchRequests.RemoveAll(r => r.From == user);
        return new();
    }

    JsonObject CreateMatchRequest(JsonObject a)
    {
        User user = Auth(a);
        User friend = ByGlobal(Str(a, "globalUUID"));
        if (user == null || friend == null || friend == user) return null;
        matchRequests.RemoveAll(r => r.From == user && r.To == friend);
        matchRequests.Add(new(NewUUID(), user, friend, Int(a, "difficulty")));
        return new();
    }

    JsonObject AnswerMatchRequest(JsonObject a, bool accept)
    {
        User user = Auth(a);
        MatchRequest request = matchRequests.FirstOrDefault(r => r.UUID == Str(a, "matchRequestUUID") && r.To == user);
        if (user == null || request == null) return null;
        matchRequests.Remove(request);
        if (accept)
        {
            StartMatch(request.From, user, request.Difficulty);
        }
        return new();
    }

    JsonObject ReportMatch(JsonObject a)
    {
        User user = Auth(a);
        if (user == null || !matches.TryGetValue(Str(a, "matchGlobalUUID"), out Match match) || !match.Users.Contains(user)) return null;
        Console.WriteLine("Match " + match.UUID + " reported by " + user.GlobalUUID + ": " + Str(a, "reason"));
        return new();
    }

    JsonObject ServerClientInitEvent(JsonObject a)
    {
        if (!matches.TryGetValue(Str(a, "matchUUID"), out Match match) || Str(a, "serverSecret") != gameSecret) return null;
        if (match.State == "created")
        {
            Console.WriteLine("Match " + match.UUID + ": its game server serves on port " + Int(a, "serverPort") + "; both users get startMatch");
            foreach (User user in match.Users) user.StartMatches.Add(match);
        }
        match.State = "serving on port " + Int(a, "serverPort");
        return new() { ["gamemode"] = match.Gamemode, ["difficulty"] = match.Difficulty };
    }

    JsonObject UserJoinedMatchEvent(JsonObject a)
    {
        if (!matches.TryGetValue(Str(a, "matchUUID"), out Match match) || !sessions.TryGetValue(Str(a, "sessionUUID"), out User user) || !match.Users.Contains(user)) return null;
        return new() { ["globalUUID"] = user.GlobalUUID, ["name"] = user.Name };
    }

    JsonObject CanceledMatchEvent(JsonObject a)
    {
        if (!matches.TryGetValue(Str(a, "matchUUID"), out Match match) || match.State == "finished") return null;
        match.State = "canceled";
        return new();
    }

    JsonObject FinishedMatchEvent(JsonObject a)
    {
        if (!matches.TryGetValue(Str(a, "matchUUID"), out Match match) || match.State is "finished" or "canceled") return null;
        JsonObject[] entries = { a["firstUserHighscoreEntry"].AsObject(), a["secondUserHighscoreEntry"].AsObject() };
        User[] players = entries.Select(e => match.Users.First(u => u.GlobalUUID == Str(e, "globalUUID"))).ToArray();
        bool[] wins = entries.Select(e => e["win"].GetValue<bool>()).ToArray();
        for (int i = 0; i < 2; i++)
        {
            players[i].Matches++;
            players[i].Wins += wins[i] ? 1u : 0u;
        }
        match.State = "finished";
        return new();
    }

    JsonObject ConnectionErrorEvent(JsonObject a)
    {
        User user = Auth(a);
        if (user == null || !matches.TryGetValue(Str(a, "globalUUID"), out Match match) || !match.Users.Contains(user)) return null;
        Console.WriteLine("Match " + match.UUID + ": " + user.GlobalUUID + " could not connect to " + Str(a, "serverIP") + ":" + Int(a, "serverPort") + ": " + Str(a, "error"));
        match.State = "canceled";
        return new();
    }
}
