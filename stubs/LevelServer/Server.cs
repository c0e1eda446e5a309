// Stand-in for the game's server: an HTTP server on 127.0.0.1 that answers the game's Database requests
// (form posts to /<RequestName>, JSON answers with string values) and keeps levels, likes, saves,
// reports and best moves in memory, seeded from a levels file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace LevelServer
{
    /// <summary>
    /// One level the server holds. The field names are those of levels.json.
    /// </summary>
    internal class StoredLevel
    {
        public int ID;
        public string LevelString;
        public int CrateType;
        /// <summary>The best known move count; 0 or less means none is known.</summary>
        public int BestMoves;
        public int Likes;
        public int Saves;
        public int Reports;
        /// <summary>"a" active, "c" banned.</summary>
        public string Status = "a";
        public string LevelVersion;
    }

    /// <summary>
    /// The level server. Start listens on http://127.0.0.1:port/ and answers each request on a thread of its own;
    /// all level data is guarded by one lock.
    /// </summary>
    public class Server
    {
        /// <summary>Reports from which a level is banned (status "c").</summary>
        private const int ReportsToBan = 3;

        private readonly HttpListener listener = new HttpListener();
        private readonly Version minVersion;
        private readonly string minVersionText;
        private readonly Dictionary<string, Func<Dictionary<string, string>, object>> handlers;
        private readonly Dictionary<int, StoredLevel> levels = new Dictionary<int, StoredLevel>();
        private readonly Random random = new Random();
        private readonly object gate = new object();
        private Thread listenThread;

        /// <summary>
        /// Prepares a server for the port; requests from a game version below minVersion are told they are
        /// outdated. The levels file (a JSON array of levels) is read now.
        /// </summary>
        public Server(int port, string minVersion, string levelsPath)
        {
            this.minVersion = new Version(minVersion);
            minVersionText = minVersion;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            foreach (StoredLevel level in JsonConvert.DeserializeObject<List<StoredLevel>>(File.ReadAllText(levelsPath)))
            {
                levels[level.ID] = level;
            }

            handlers = new Dictionary<string, Func<Dictionary<string, string>, object>>
            {
                { "GetLevel", GetLevel },
                { "GetRandomLevel", GetRandomLevel },
                { "UploadLevel", UploadLevel },
                { "SaveLevel", SaveLevel },
                { "LikeLevel", LikeLevel },
                { "Report", Report },
                { "CompleteLevel", CompleteLevel },
                { "GetBestMoves", GetBestMoves },
                { "GetLikesAndSaves", GetLikesAndSaves },
            };
        }

        /// <summary>Starts listening; returns at once.</summary>
        public void Start()
        {
            listener.Start();
            listenThread = new Thread(Listen) { IsBackground = true };
            listenThread.Start();
        }

        /// <summary>Stops listening and waits for the listening thread to end.</summary>
        public void Stop()
        {
            listener.Close();
            listenThread.Join();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                new Thread(() => Handle(context)) { IsBackground = true }.Start();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                object answer = Answer(context.Request, out int statusCode);
                byte[] body = new UTF8Encoding(false).GetBytes(JsonConvert.SerializeObject(answer));
                context.Response.StatusCode = statusCode;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
                // The client went away or the server is stopping: nobody is left to answer.
            }
        }

        /// <summary>The answer to one request and its HTTP status code.</summary>
        private object Answer(HttpListenerRequest request, out int statusCode)
        {
            statusCode = 200;
            if (request.HttpMethod != "POST")
            {
                statusCode = 405;
                return Error("PostOnly");
            }
            if (!handlers.TryGetValue(request.Url.AbsolutePath.Trim('/'), out Func<Dictionary<string, string>, object> handler))
            {
                statusCode = 404;
                return Error("UnknownRequest");
            }

            Dictionary<string, string> form = ReadForm(request);
            if (!IsCurrent(form))
            {
                return new Dictionary<string, string> { { "Outdated", "true" }, { "MinVersion", minVersionText } };
            }
            try
            {
                lock (gate)
                {
                    return handler(form);
                }
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                statusCode = 400;
                return Error("BadRequest");
            }
        }

        /// <summary>Reads an application/x-www-form-urlencoded body.</summary>
        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
                form[key] = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
            }
            return form;
        }

        /// <summary>A request without a readable "version" counts as outdated.</summary>
        private bool IsCurrent(Dictionary<string, string> form)
        {
            return form.TryGetValue("version", out string text) && Version.TryParse(text, out Version version) && version >= minVersion;
        }

        private object GetLevel(Dictionary<string, string> form)
        {
            return levels.TryGetValue(IntField(form, "level_id"), out StoredLevel level) ? Describe(level) : NotFound();
        }

        /// <summary>A random level of the crate type that is not banned.</summary>
        private object GetRandomLevel(Dictionary<string, string> form)
        {
            int crate = IntField(form, "crate");
            List<StoredLevel> candidates = levels.Values.Where(level => level.CrateType == crate && level.Status != "c").ToList();
            return candidates.Count == 0 ? NotFound() : Describe(candidates[random.Next(candidates.Count)]);
        }

        private object UploadLevel(Dictionary<string, string> form)
        {
            string levelString = Field(form, "level_string_in");
            int crate = IntField(form, "crate");
            if (levelString.Length == 0 || crate < 1 || crate > 3)
            {
                throw new FormatException("A level needs a level string and a crate type of 1 to 3.");
            }

            int id;
            do
            {
                id = random.Next(1000000, 10000000);
            }
            while (levels.ContainsKey(id));

            form.TryGetValue("levelversion", out string levelVersion);
            levels[id] = new StoredLevel
            {
                ID = id,
                LevelString = levelString,
                CrateType = crate,
                BestMoves = IntField(form, "moves"),
                LevelVersion = levelVersion,
            };
            return new Dictionary<string, string> { { "level_id", Text(id) } };
        }

        private object SaveLevel(Dictionary<string, string> form)
        {
            if (!levels.TryGetValue(IntField(form, "save_id"), out StoredLevel level))
            {
                return NotFound();
            }
            level.Saves = Count(level.Saves, BoolField(form, "save"));
            return new Dictionary<string, string> { { "Saves", Text(level.Saves) } };
        }

        private object LikeLevel(Dictionary<string, string> form)
        {
            if (!levels.TryGetValue(IntField(form, "like_id"), out StoredLevel level))
            {
                return NotFound();
            }
            level.Likes = Count(level.Likes, BoolField(form, "like"));
            return new Dictionary<string, string> { { "Likes", Text(level.Likes) } };
        }

        /// <summary>A level reaching ReportsToBan reports is banned; the ban stays when reports are withdrawn.</summary>
        private object Report(Dictionary<string, string> form)
        {
            if (!levels.TryGetValue(IntField(form, "report_id"), out StoredLevel level))
            {
                return NotFound();
            }
            level.Reports = Count(level.Reports, BoolField(form, "reported"));
            if (level.Reports >= ReportsToBan)
            {
                level.Status = "c";
            }
            return new Dictionary<string, string> { { "Status", level.Status } };
        }

        /// <summary>Keeps the smaller of the known best and the given positive move count.</summary>
        private object CompleteLevel(Dictionary<string, string> form)
        {
            if (!levels.TryGetValue(IntField(form, "level_id"), out StoredLevel level))
            {
                return NotFound();
            }
            int moves = IntField(form, "Moves");
            if (moves > 0 && (level.BestMoves <= 0 || moves < level.BestMoves))
            {
                level.BestMoves = moves;
            }
            return new Dictionary<string, string> { { "BestMoves", Text(level.BestMoves) } };
        }

        private object GetBestMoves(Dictionary<string, string> form)
        {
            if (!levels.TryGetValue(IntField(form, "level_id"), out StoredLevel level))
            {
                return NotFound();
            }
            if (level.BestMoves <= 0)
            {
                return new Dictionary<string, string> { { "Moves", "false" } };
            }
            return new Dictionary<string, object> { { "Moves", new Dictionary<string, string> { { "Moves", Text(level.BestMoves) } } } };
        }

        private object GetLikesAndSaves(Dictionary<string, string> form)
        {
            if (!levels.TryGetValue(IntField(form, "level_id"), out StoredLevel level))
            {
                return NotFound();
            }
            return new Dictionary<string, string> { { "Likes", Text(level.Likes) }, { "Saves", Text(level.Saves) } };
        }

        private static Dictionary<string, string> Describe(StoredLevel level)
        {
            return new Dictionary<string, string>
            {
                { "ID", Text(level.ID) },
                { "LevelString", level.LevelString },
                { "CrateType", Text(level.CrateType) },
                { "BestMoves", Text(level.BestMoves) },
                { "Likes", Text(level.Likes) },
                { "Saves", Text(level.Saves) },
                { "Status", level.Status },
            };
        }

        /// <summary>One more for true, one less for false, never below 0.</summary>
        private static int Count(int count, bool add)
        {
            return add ? count + 1 : Math.Max(0, count - 1);
        }

        private static Dictionary<string, string> NotFound()
        {
            return Error("NotFound");
        }

        private static Dictionary<string, string> Error(string error)
        {
            return new Dictionary<string, string> { { "Error", error } };
        }

        private static string Text(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The field's value; a missing field is a malformed request.</summary>
        private static string Field(Dictionary<string, string> form, string key)
        {
            if (!form.TryGetValue(key, out string value))
            {
                throw new FormatException("Missing field " + key + ".");
            }
            return value;
        }

        private static int IntField(Dictionary<string, string> form, string key)
        {
            return int.Parse(Field(form, key), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>"True"/"False" in any case, as bool.ToString writes them.</summary>
        private static bool BoolField(Dictionary<string, string> form, string key)
        {
            return bool.Parse(Field(form, key));
        }
    }
}
