// Stand-in for the Unity engine's platform services (UnityEngine, UnityEngine.SceneManagement): the
// application, the screen, the debug log, key input and scene loading. The host sets the platform and
// the screen size; the renderer is not rebuilt, so a screenshot is a blank image of the screen's size.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine {
    public enum RuntimePlatform {
        WindowsPlayer, Android, IPhonePlayer
    }

    public enum LogType {
        Error, Assert, Warning, Log, Exception
    }

    public enum KeyCode {
        Escape
    }

    public static class Application {
        /// <summary>A folder on this machine outside the repository.</summary>
        public static string persistentDataPath {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "GamePersistentData")).FullName; }
        }

        public static RuntimePlatform platform {
            get { return Host.platform; }
        }

        /// <summary>Records the request; the host's loop ends.</summary>
        public static void Quit() {
            Host.QuitRequested = true;
        }

        public static void CaptureScreenshot(string filename) {
            using (Image<Rgba32> image = new Image<Rgba32>(Screen.width, Screen.height)) {
                image.SaveAsPng(filename);
            }
        }
    }

    public static class Screen {
        public static int width {
            get { return Host.width; }
        }

        public static int height {
            get { return Host.height; }
        }
    }

    public static class Debug {
        public static bool isDebugBuild {
            get { return false; }
        }

        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message) {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Input {
        /// <summary>True in the frame in which the host released the key.</summary>
        public static bool GetKeyUp(KeyCode key) {
            return Host.keysUp.Contains(key);
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager {
        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex) {
            Host.pendingScene = sceneBuildIndex;
        }

        public static Scene GetActiveScene() {
            return new Scene { buildIndex = Host.sceneIndex };
        }
    }
}
