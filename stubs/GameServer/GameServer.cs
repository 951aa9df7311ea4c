// Stand-in for the game's server (its API and data folder): answers the game's requests from data/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public static class GameServer
{
    static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try { Serve(listener.GetContext()); }
                catch (Exception) { }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Serve(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = Regex.Replace(request.Url.AbsolutePath, "/+", "/");
        string line = request.HttpMethod + " " + path + request.Url.Query;
        string file = null;
        byte[] body = null;

        if (request.HttpMethod == "POST" && path == "/api/0.0.2/")
        {
            string r = request.QueryString["r"];
            if (r == "gamead/apprequest")
                file = "ads.json";
            else if (r == "gameskin/apprequest")
                file = "skins.json";
            else if (r == "gamead/appaction" || r == "gameskin/appaction")
            {
                string form = new StreamReader(request.InputStream).ReadToEnd();
                line += " " + string.Join(" ", Regex.Matches(form, "name=\"?([^\";\r\n]+)\"?.*?\r\n\r\n(.*?)\r\n--", RegexOptions.Singleline)
                    .Select(m => m.Groups[1] + "=" + m.Groups[2]));
                body = Encoding.UTF8.GetBytes("{\"status\":\"ok\"}");
            }
        }
        else if (request.HttpMethod == "GET" && path.StartsWith("/data/"))
            file = path.Substring(6);

        file = file == null ? null : Path.Combine(Data, file);
        if (file != null && File.Exists(file))
            body = File.ReadAllBytes(file);

        Console.WriteLine(line);
        context.Response.StatusCode = body == null ? 404 : 200;
        if (body != null)
            context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}
