using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using StandInServer;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, as in the Unity player: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Base of the tests that run the game's code on the engine stand-in: a fresh data folder, the test's own
    /// cipher key, and on demand the game server stand-in on loopback serving the test's files and answers.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        // The test's own key: tables and bodies in the tests are encrypted with it.
        public const string CipherKey = "test-key-0123456789abcdefghijklm";

        protected readonly string Root;
        protected readonly string ServerData;
        protected Server server;

        protected GameTest()
        {
            Root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            ServerData = Path.Combine(Root, "server");
            Directory.CreateDirectory(ServerData);
            Environment.SetEnvironmentVariable("GAME_DATA_ROOT", Path.Combine(Root, "device"));
            Environment.SetEnvironmentVariable("GAME_CIPHER_KEY", CipherKey);
            Environment.SetEnvironmentVariable("GAME_HOST_REDIRECT", null);
            EngineLoop.Reset();
        }

        /// <summary>Writes a file the server serves at https://{host}/{path}.</summary>
        protected string ServeFile(string host, string path, string text)
        {
            string file = Path.Combine(ServerData, host, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return "https://" + host + "/" + path;
        }

        protected string ServeFile(string host, string path, byte[] bytes)
        {
            string file = Path.Combine(ServerData, host, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
            return "https://" + host + "/" + path;
        }

        /// <summary>Starts the server stand-in answering API calls from apiJson ("Class.method" -> {code, result, invoke}).</summary>
        protected Server StartServer(string apiJson = "{}")
        {
            string apiFile = Path.Combine(Root, "api.json");
            File.WriteAllText(apiFile, apiJson);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = Server.Start(port, ServerData, apiFile);
            Environment.SetEnvironmentVariable("GAME_HOST_REDIRECT", server.Url);
            return server;
        }

        /// <summary>Runs frames until the condition holds; false when it still doesn't after maxFrames.</summary>
        protected static bool RunUntil(Func<bool> condition, int maxFrames = 1200)
        {
            for (int i = 0; i < maxFrames; ++i)
            {
                if (condition())
                {
                    return true;
                }
                EngineLoop.RunFrame();
                Thread.Sleep(1);
            }
            return condition();
        }

        /// <summary>Sets a serialized field, as a prefab or scene would fill it.</summary>
        protected static void Set(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>A child object with one component, as a prefab's part.</summary>
        protected static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        protected static void RunFrames(int count)
        {
            for (int i = 0; i < count; ++i)
            {
                EngineLoop.RunFrame();
            }
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            if (server != null)
            {
                server.Stop();
            }
            Environment.SetEnvironmentVariable("GAME_HOST_REDIRECT", null);
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
