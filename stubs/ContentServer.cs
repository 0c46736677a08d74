// Stand-in for the app's content server (its back end): the data API, the two visit-statistics
// endpoints and the files, served from a folder over HTTP on 127.0.0.1. It prints a line for each
// request and keeps the requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ContentServer : IDisposable
{
    public class Request
    {
        public string method;
        public string path;
        public Dictionary<string, string> form = new Dictionary<string, string>();
    }

    readonly HttpListener listener = new HttpListener();
    readonly string folder;

    /// <summary>Every request received, in order.</summary>
    public readonly List<Request> requests = new List<Request>();

    /// <summary>A body to answer instead for a path (for tests of bad answers).</summary>
    public readonly Dictionary<string, string> answers = new Dictionary<string, string>();

    public string url { get; private set; }

    public ContentServer(string folder)
    {
        this.folder = Path.GetFullPath(folder);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(url + "/");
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
            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Player.Print("server: error " + e.Message);
            }
            context.Response.Close();
        }
    }

    void Answer(HttpListenerContext context)
    {
        var request = new Request { method = context.Request.HttpMethod, path = context.Request.Url.AbsolutePath };
        if (request.method == "POST")
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            foreach (string pair in body.Split('&').Where(p => p.Length > 0))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                request.form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
            }
        }
        lock (requests) requests.Add(request);
        Player.Print("server: " + request.method + " " + request.path
            + string.Concat(request.form.Select(f => " " + f.Key + "=" + (f.Key == "password" ? "****" : f.Value))));

        string answer;
        lock (answers) answers.TryGetValue(request.path, out answer);
        if (answer != null)
        {
            Send(context, 200, Encoding.UTF8.GetBytes(answer));
        }
        else if (request.method == "POST" && request.path == "/api/v0/data")
        {
            Send(context, 200, Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(folder, "data.json")).Replace("{server}", url)));
        }
        else if (request.method == "POST" && request.path == "/api/v0/dataHotspots")
        {
            Send(context, 200, Result(request.form.ContainsKey("id_hotspot") ? null : "id_hotspot missing"));
        }
        else if (request.method == "POST" && request.path == "/api/v0/dataHotspotsOffline")
        {
            string error = null;
            try
            {
                JToken.Parse(request.form["data"]);
            }
            catch (Exception e)
            {
                error = "data missing or not JSON: " + e.Message;
            }
            Send(context, 200, Result(error));
        }
        else
        {
            string file = Path.GetFullPath(Path.Combine(folder, request.path.TrimStart('/')));
            bool found = request.method == "GET" && file.StartsWith(folder) && File.Exists(file);
            Send(context, found ? 200 : 404, found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("Not Found"));
        }
    }

    static byte[] Result(string error)
    {
        var result = new JObject
        {
            ["ack"] = error == null ? 1 : 0,
            ["status_code"] = error == null ? 200 : 400,
            ["error_message"] = error ?? string.Empty,
        };
        return Encoding.UTF8.GetBytes(new JObject { ["result"] = result }.ToString());
    }

    static void Send(HttpListenerContext context, int status, byte[] body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
    }

    public void Dispose()
    {
        listener.Close();
    }
}
