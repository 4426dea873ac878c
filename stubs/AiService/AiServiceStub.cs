// Stand-in of the AI text service that 003_LLMTasksHelper calls (a language model behind an HTTP API,
// which can't be had here). It listens on 127.0.0.1 and answers the paths, methods and JSON fields that
// LLMTasks uses, with the bearer token accepted as it comes. It does no language work:
//   POST {base}translate {input, targetLanguageCode} -> {"status":200,"message":"OK","data":"[<code>] <input>"}
//   POST {base}<streamed task> {user_input, ...}      -> text/event-stream, one line
//        data: {"status":200,"message":"<word>"} per word of user_input, then data: {}
// Start: AiServiceStub.exe <port>   (base URL http://127.0.0.1:<port>/api/ai/)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AiServiceStub
{
    public class AiServiceStub : IDisposable
    {
        private static readonly string[] StreamedTasks =
        {
            "test", "proofread-article", "rewrite-article", "summarize-article", "create-email", "publish-article", "ask-question"
        };

        private readonly HttpListener m_listener = new HttpListener();
        private int m_nRequestCount;

        public string BaseUrl { get; }

        /// <summary>Requests received so far.</summary>
        public int RequestCount => m_nRequestCount;

        public AiServiceStub(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/api/ai/";
            m_listener.Prefixes.Add(BaseUrl);
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Interlocked.Increment(ref m_nRequestCount);
                try
                {
                    Answer(ctx.Request, ctx.Response);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                }
                finally
                {
                    ctx.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string task = request.Url.AbsolutePath.Substring(new Uri(BaseUrl).AbsolutePath.Length);
            JObject body = null;
            if (request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = JObject.Parse(reader.ReadToEnd());
                }
            }

            if (body != null && task == "translate")
            {
                string data = "[" + (int)body["targetLanguageCode"] + "] " + (string)body["input"];
                response.ContentType = "application/json; charset=utf-8";
                WriteLine(response, JsonConvert.SerializeObject(new { status = 200, message = "OK", data = data }));
            }
            else if (body != null && Array.IndexOf(StreamedTasks, task) >= 0)
            {
                response.ContentType = "text/event-stream; charset=utf-8";
                response.SendChunked = true;
                foreach (Match word in Regex.Matches((string)body["user_input"] ?? "", @"\S+\s*"))
                {
                    WriteLine(response, "data: " + JsonConvert.SerializeObject(new { status = 200, message = word.Value }));
                }
                WriteLine(response, "data: {}");
            }
            else
            {
                response.StatusCode = 404;
                response.ContentType = "application/json; charset=utf-8";
                WriteLine(response, JsonConvert.SerializeObject(new { status = 404, message = "No such task: " + task }));
            }
        }

        private static void WriteLine(HttpListenerResponse response, string line)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Flush();
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: AiServiceStub.exe <port>");
                return 2;
            }
            new AiServiceStub(port);
            Console.WriteLine("AI service stand-in on http://127.0.0.1:" + port + "/api/ai/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
