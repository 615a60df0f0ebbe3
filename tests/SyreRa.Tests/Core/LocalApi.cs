using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Constants;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 that answers every request as <see cref="Answer"/> says
    /// and records what it received.
    /// </summary>
    public sealed class LocalApi : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();

        public LocalApi()
        {
            var portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            var port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();

            BaseUrl = $"http://127.0.0.1:{port}/api/";
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            _ = Task.Run(ServeAsync);
        }

        /// <summary>
        /// The API url the app's HttpHelper is given.
        /// </summary>
        public string BaseUrl { get; }

        /// <summary>
        /// Answers a request by its path under /api/: status, body and an optional new token
        /// header.
        /// </summary>
        public Func<string, (int Status, string Body, string Token)> Answer { get; set; } = path => (200, "{}", null);

        /// <summary>
        /// Requests received: path under /api/, the token header sent, and the body.
        /// </summary>
        public List<(string Path, string Token, string Body)> Requests { get; } = new List<(string Path, string Token, string Body)>();

        async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    body = await reader.ReadToEndAsync();
                }

                var path = context.Request.Url.AbsolutePath.Substring("/api/".Length);
                lock (Requests)
                {
                    Requests.Add((path, context.Request.Headers[ClientConstants.AuthTokenHeaderKey], body));
                }

                var (status, responseBody, token) = Answer(path);
                context.Response.StatusCode = status;
                if (token != null) context.Response.Headers[ClientConstants.AuthTokenHeaderKey] = token;
                var bytes = Encoding.UTF8.GetBytes(responseBody ?? string.Empty);
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
