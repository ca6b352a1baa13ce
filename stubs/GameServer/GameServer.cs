// Stand-in for the game's server: an HttpListener on 127.0.0.1 that serves the four paths the scripts call
// and prints each path it serves. Users are kept in memory, starting from users.json; chickens.json is the
// list of chickens in play.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
    class User
    {
        public string id, name, email, password, unlocks;
    }

    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
    readonly HttpListener listener = new HttpListener();
    readonly List<User> users;
    readonly string chickens;
    readonly int chickenCount;

    public string Url { get; }

    public GameServer()
    {
        users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")), options);
        chickens = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "chickens.json"));
        chickenCount = JsonDocument.Parse(chickens).RootElement.GetProperty("chickens").GetArrayLength();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            var path = context.Request.Url.AbsolutePath;
            Console.WriteLine("server " + path);
            var answer = Answer(Path.GetFileName(path), context.Request.QueryString);
            context.Response.StatusCode = answer == null ? 404 : 200;
            var body = Encoding.UTF8.GetBytes(answer ?? "not found");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    string Answer(string page, NameValueCollection query)
    {
        string name = query["name"], email = query["email"], password = query["password"];
        switch (page)
        {
            case "process-new-user.php":
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                    return "error";
                var known = users.FirstOrDefault(u => u.name == name || u.email == email);
                if (known != null)
                    return known.password;
                var user = new User { id = (users.Count + 1).ToString(), name = name, email = email, password = password,
                    unlocks = string.Join(",", Enumerable.Repeat("0", chickenCount)) };
                users.Add(user);
                return user.id;
            case "process-existing-user.php":
                return users.FirstOrDefault(u => u.name == name && u.email == email && u.password == password)?.id ?? "error";
            case "update-user.php":
                return users.FirstOrDefault(u => u.name == name && u.password == password)?.unlocks ?? "error";
            case "return-chicken-info.php":
                return chickens;
            default:
                return null;
        }
    }

    public void Dispose() => listener.Close();
}
