// Stand-in for the game server (not in the tree; not the real server, no game logic): listens on
// 127.0.0.1 only, serves GET requests from a data folder (path = /host/path, as the engine
// stand-in's GAME_HOST_REDIRECT rewrite sends them; query ignored) and answers each API POST
// {"class","method","params"} (any path) from a JSON file mapping "Class.method" to
// {code, result, invoke}; any other call gets {"code":1000,"result":null,"invoke":[]}.
//
// Wire shared with the client (Quaretra.Network.Client): the request body is the JSON envelope;
// X-User-Id, X-Access-Token, X-Api-Version, X-Asset-Version and X-Ignore-Asset travel as headers
// (this stand-in reads none of them). A request carrying X-Cipher-IV has a Base64 AES-256-CBC
// (PKCS7) body encrypted with that IV and the key GAME_CIPHER_KEY (its UTF-8 bytes); the answer
// is then encrypted the same way with a fresh IV sent back in an X-Cipher-IV response header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    public class Server
    {
        public const string HeaderCipherIV = "X-Cipher-IV";

        readonly HttpListener listener = new HttpListener();
        readonly string dataFolder;
        readonly Dictionary<string, JObject> answers = new Dictionary<string, JObject>();
        Thread thread;

        /// <summary>Base address, e.g. http://127.0.0.1:5123 (no trailing slash).</summary>
        public string Url { get; private set; }

        Server(int port, string dataFolder, string apiFile)
        {
            this.dataFolder = Path.GetFullPath(dataFolder);
            if (!string.IsNullOrEmpty(apiFile) && File.Exists(apiFile))
            {
                var map = Parse(File.ReadAllText(apiFile));
                foreach (var property in map.Properties())
                    answers[property.Name] = (JObject)property.Value;
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
        }

        /// <summary>
        /// Starts listening on 127.0.0.1:port; apiFile maps "Class.method" to {code, result, invoke}.
        /// </summary>
        public static Server Start(int port, string dataFolder, string apiFile)
        {
            var server = new Server(port, dataFolder, apiFile);
            server.listener.Start();
            server.thread = new Thread(server.Loop) { IsBackground = true, Name = "StandInServer" };
            server.thread.Start();
            return server;
        }

        public void Stop()
        {
            listener.Close();
            if (thread != null)
                thread.Join();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Stop() closed the listener.
                    return;
                }
                Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                if (context.Request.HttpMethod == "POST")
                    Api(context);
                else
                    GetFile(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("{0} {1} failed: {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, e.Message);
                try
                {
                    Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message), null);
                }
                catch (Exception)
                {
                }
            }
        }

        void GetFile(HttpListenerContext context)
        {
            string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string path = Path.Combine(dataFolder, relative);
            bool found = File.Exists(path);
            Console.WriteLine("GET /{0} {1}", relative, found ? 200 : 404);
            if (found)
                Reply(context, 200, "application/octet-stream", File.ReadAllBytes(path), null);
            else
                Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"), null);
        }

        void Api(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            string iv = context.Request.Headers[HeaderCipherIV];
            if (!string.IsNullOrEmpty(iv))
                body = Decrypt(Convert.FromBase64String(iv), body);

            var request = Parse(body);
            string name = (string)request["class"] + "." + (string)request["method"];

            JObject answer;
            answers.TryGetValue(name, out answer);
            var response = new JObject
            {
                ["code"] = answer != null && answer["code"] != null ? answer["code"] : 1000,
                ["result"] = answer != null && answer["result"] != null ? answer["result"] : JValue.CreateNull(),
                ["invoke"] = answer != null && answer["invoke"] != null ? answer["invoke"] : new JArray(),
            };
            Console.WriteLine("POST {0} -> {1}", name, response["code"]);

            string text = response.ToString(Formatting.None);
            if (string.IsNullOrEmpty(iv))
            {
                Reply(context, 200, "application/json", Encoding.UTF8.GetBytes(text), null);
            }
            else
            {
                var ivBytes = new byte[16];
                RandomNumberGenerator.Fill(ivBytes);
                Reply(context, 200, "text/plain", Encoding.UTF8.GetBytes(Encrypt(ivBytes, text)), Convert.ToBase64String(ivBytes));
            }
        }

        // Strings stay as written (no date conversion).
        static JObject Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JObject.Load(reader);
        }

        static void Reply(HttpListenerContext context, int status, string contentType, byte[] bytes, string iv)
        {
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            if (iv != null)
                response.Headers[HeaderCipherIV] = iv;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        static Aes CreateCipher(byte[] iv)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(Environment.GetEnvironmentVariable("GAME_CIPHER_KEY") ?? string.Empty);
            aes.IV = iv;
            return aes;
        }

        static string Encrypt(byte[] iv, string text)
        {
            using (var aes = CreateCipher(iv))
            using (var encryptor = aes.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        static string Decrypt(byte[] iv, string base64)
        {
            using (var aes = CreateCipher(iv))
            using (var decryptor = aes.CreateDecryptor())
            {
                var bytes = Convert.FromBase64String(base64);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
