// The start: does the Unity player's part and no more. It points the settings at this machine, creates the first
// scene's objects ("Application" with Startup, and the CoroutineTaskManager) and runs frames at about 60 per second;
// the engine stand-in prints the log to standard output.
// Usage: Start <server-url> [frames] [data-folder]   (GAME_CIPHER_KEY must be set in the environment)
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ext.Unity3D;
using Quaretra;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_CIPHER_KEY")))
            {
                Console.Error.WriteLine("GAME_CIPHER_KEY is not set: set it in the environment to the 32-character cipher key.");
                return 1;
            }
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Start <server-url> [frames] [data-folder]");
                return 2;
            }

            // 600 frames (10 s) cover the Splash step: its intro times out after 7 s.
            int frames = args.Length > 1 ? int.Parse(args[1]) : 600;
            string dataFolder = args.Length > 2 ? args[2] : "game-data";
            Environment.SetEnvironmentVariable("GAME_HOST_REDIRECT", args[0]);
            Environment.SetEnvironmentVariable("GAME_DATA_ROOT", Path.GetFullPath(dataFolder));

            new GameObject("CoroutineTaskManager").AddComponent<CoroutineTaskManager>();
            new GameObject("Application").AddComponent<Startup>();

            var clock = Stopwatch.StartNew();
            for (int frame = 1; frame <= frames && !EngineLoop.QuitRequested; frame++)
            {
                EngineLoop.RunFrame();
                long wait = frame * 1000L / 60 - clock.ElapsedMilliseconds;
                if (wait > 0)
                    Thread.Sleep((int)wait);
            }
            return 0;
        }
    }
}
