using System.IO;
using Ext.Unity3D;
using Quaretra;
using Quaretra.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // The start: the first scene's objects on the engine stand-in, against the server stand-in with its shipped data.
    public class StartTests : GameTest
    {
        [Fact]
        public void StartupOpensTheSystemsReachesOnlineAndRequestsTheSplashScene()
        {
            string shipped = Path.Combine(RepoRoot(), "stubs", "GameServer", "data");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(ServerData, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            StartServer(File.ReadAllText(Path.Combine(shipped, "api.json")));

            // The coroutine task manager is created before Startup, which needs it as soon as it
            // starts.
            new GameObject("CoroutineTaskManager").AddComponent<CoroutineTaskManager>();
            new GameObject("Application").AddComponent<Startup>();

            Assert.True(RunUntil(() => NetworkControl.IsDone));
            Assert.True(SystemControl.IsOpened);
            Assert.Equal(NetworkControl.ServerState.Online, NetworkControl.State);
            Assert.Equal("https://api.game.example/", Client.endpoint);
            Assert.Equal(SceneControl.SCENE_TYPE.Splash, SceneControl.SceneId);
            Assert.Equal("SplashScene", SceneManager.GetActiveScene().name);
        }

        static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            // CallerFilePath fills source with this file's path at compile time. Going up two
            // directories, past tests, gives the repository root.
            return Path.GetDirectoryName(Path.GetDirectoryName(source));
        }
    }
}
