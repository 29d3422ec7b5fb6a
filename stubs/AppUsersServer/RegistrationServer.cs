// Stand-in for the registration backend that AppUsers posts to: a small HTTP server on 127.0.0.1
// that answers user.register. It keeps each user and answers {"status":"ok"}, or
// {"status":"error",...} when the e-mail is not an address.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace AppUsersServer
{
    public sealed class RegistrationServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>The registered users, by e-mail, with the form they were sent with.</summary>
        public readonly ConcurrentDictionary<string, Dictionary<string, string>> users = new ConcurrentDictionary<string, Dictionary<string, string>>();

        /// <summary>The address to post to, with the method in its query, as AppUsers does.</summary>
        public string Url { get; private set; }

        public RegistrationServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Url = "http://127.0.0.1:" + port + "/appusers/?method=user.register";
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string answer = Answer(context.Request.QueryString["method"], Parse(body));
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static Dictionary<string, string> Parse(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            return form;
        }

        private string Answer(string method, Dictionary<string, string> form)
        {
            if (method != "user.register") return Status("error", "unknown method");
            string email;
            MailAddress address;
            if (!form.TryGetValue("email", out email) || !MailAddress.TryCreate(email, out address) || address.Address != email)
                return Status("error", "email is not an address");
            users[email] = form;
            return Status("ok", null);
        }

        private static string Status(string status, string message)
        {
            var answer = new Dictionary<string, string> { { "status", status } };
            if (message != null) answer["message"] = message;
            return JsonSerializer.Serialize(answer);
        }

        public void Dispose() { listener.Close(); }
    }
}
