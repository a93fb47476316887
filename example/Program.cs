using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Starts the game at Splash (or at the scene named on the command line, as the editor can)
    /// and runs the frame loop for a number of frames (EXAMPLE_FRAMES, 600 by default) or until
    /// the game quits. Exits with 1 when an error was logged.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var scene = args.Length > 0 ? args[0] : Scenes.Names[0];
            int frames;
            if (!int.TryParse(Environment.GetEnvironmentVariable("EXAMPLE_FRAMES"), out frames))
            {
                frames = 600;
            }

            Scenes.Register();
            SceneManager.LoadScene(scene);
            for (var i = 0; i < frames && !StandIn.QuitRequested; i++)
            {
                StandIn.Step();
            }

            Console.WriteLine("Ran {0} frames in scene {1}; {2} errors logged.", Time.frameCount,
                SceneManager.GetActiveScene().name, StandIn.ErrorsLogged);
            return StandIn.ErrorsLogged == 0 ? 0 : 1;
        }
    }
}
