/*
 * Checks what GlobalState publishes, the paths it builds and how it saves downloads, captures and
 * log output. Download writes bytes to a temporary folder and wraps them in a WWW, whose stub
 * reads the file at once. Each save gets Host.Step(150) frames before its file is read. Tests that
 * set the static userID put it back to an empty string at the end.
 */
using System;
using System.IO;
using System.Linq;
using NAudio.Wave;
using UnityEngine;
using Xunit;
using static Scenes;

public class GlobalStateTests : EngineTest {
    /// <summary>
    /// Made once per run. Directory.CreateDirectory returns the folder if it already exists, and
    /// later tests overwrite the files in it.
    /// </summary>
    static readonly string downloads = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "test-downloads")).FullName;

    static WWW Download(string name, byte[] bytes) {
        File.WriteAllBytes(Path.Combine(downloads, name), bytes);
        return new WWW("file://" + Path.Combine(downloads, name));
    }

    [Fact]
    public void AwakePublishesTheSettingsAndPersistsFromScene2() {
        // Cleared so the assertions see what scene 1 alone does: its GlobalState publishes the
        // settings yet leaves instance null.
        GlobalState.instance = null;
        Load(1);
        Assert.Equal(Application.persistentDataPath, GlobalState.saveDirectory);
        Assert.Equal(("model_selfie", "model", "recording_", "news"), (GlobalState.selfieName, GlobalState.modelName, GlobalState.videoFileName, GlobalState.newsFileName));
        Assert.Null(GlobalState.instance);
        GlobalState menuState = Find<GlobalState>().Single();

        // Scene 2's GlobalState replaces the menu's, becomes instance, saves to Scenes.SaveFolder
        // and publishes the WorldStreamer. It survives the reload of scene 1 below.
        Load(2);
        Assert.DoesNotContain(menuState, Find<GlobalState>());
        Assert.Equal(Scenes.SaveFolder, GlobalState.saveDirectory);
        GlobalState gameState = GlobalState.instance;
        Assert.Same(Find<WorldStreamer>().Single(), GlobalState.worldStreamer);
        Load(1);
        Assert.Contains(gameState, Find<GlobalState>());

        // Each woken GlobalState sets the static saveDirectory. "auto" in any letter case gives
        // persistentDataPath, and any other value is used as it stands, as the downloads folder
        // shows.
        foreach (string directory in new[] { "auto", "Auto", "AUTO", downloads }) {
            GameObject other = Scenes.Root("OtherState");
            other.AddComponent<GlobalState>()._saveDirectory = directory;
            Scenes.Wake(other);
            Assert.Equal(directory == downloads ? downloads : Application.persistentDataPath, GlobalState.saveDirectory);
        }
    }

    [Fact]
    public void PathsLieInTheUserFolder() {
        Load(2);
        // User paths lie in SaveFolder/42, the test expects that folder to exist once a path is
        // built, and the model name gains the user ID.
        GlobalState.userID = "42";
        string user = Scenes.SaveFolder + "/42";
        Assert.Equal(user + "/model_selfie.jpg", GlobalState.selfiePath(FileType.JPG));
        Assert.True(Directory.Exists(user));
        Assert.Equal(user + "/model_42.fbx", GlobalState.modelPath(FileType.FBX));
        Assert.Matches(@"^recording__\d+_\d+_\d{4}_\d+_\d+_\d+\.wmv$", GlobalState.GenerateVideoFileName(FileType.WMV));
        Assert.Matches("^" + user + @"/recording__[\d_]+\.avi$", GlobalState.videoFilePath(FileType.AVI));
        // The test expects this fixed path, and a folder under it, to exist on the machine running
        // it.
        Assert.Equal("/storage/emulated/0/", GlobalState.rootDirectoryPath());
        Assert.True(Directory.Exists("/storage/emulated/0/ObEN/"));
        // With no user ID the save folder itself is the user path.
        GlobalState.userID = null;
        Assert.Equal(Scenes.SaveFolder, GlobalState.consistentUserPath());
        GlobalState.userID = string.Empty;
    }

    [Fact]
    public void EachPathBuilderFallsBackToItsOwnExtension() {
        // Each builder keeps the types it accepts and otherwise uses its default: selfie png,
        // recording wav or mp3, morph wav, model bin or obj, texture png or jpg, news html or txt,
        // video mp4.
        Load(2);
        GlobalState.userID = "42";
        Assert.EndsWith("/model_selfie.png", GlobalState.selfiePath(FileType.MP3));
        Assert.EndsWith("/audio_record.wav", GlobalState.audioRecordingPath(FileType.PNG));
        Assert.EndsWith("/audio_record.mp3", GlobalState.audioRecordingPath(FileType.MP3));
        Assert.EndsWith("/audio_morph.wav", GlobalState.audioMorphPath(FileType.JPG));
        Assert.EndsWith("/model_42.bin", GlobalState.modelPath(FileType.WAV));
        Assert.EndsWith("/model_42.obj", GlobalState.modelPath(FileType.OBJ));
        Assert.EndsWith("/model_diff.png", GlobalState.modelTexturePath(FileType.MP3));
        Assert.EndsWith("/model_diff.jpg", GlobalState.modelTexturePath(FileType.JPG));
        Assert.EndsWith("/news.html", GlobalState.newsHTMLFilePath(FileType.WAV));
        Assert.EndsWith("/news.txt", GlobalState.newsHTMLFilePath(FileType.TXT));
        Assert.EndsWith(".mp4", GlobalState.GenerateVideoFileName(FileType.PNG));
        Assert.EndsWith("/blendShapes.txt", GlobalState.BlendShapeFilePath());
        GlobalState.userID = string.Empty;
    }

    [Fact]
    public void SavesDownloadsAndCaptures() {
        Load(2);
        GlobalState.userID = "7";
        byte[] bytes = { 1, 2, 3 };
        WWW download = Download("model.bin", bytes);
        // The ten bytes already at this path must be replaced by the three downloaded ones. The
        // WAV and MP3 requests below fall back to the bin and png paths.
        File.WriteAllBytes(GlobalState.modelPath(FileType.BIN), new byte[10]);
        GlobalState.SaveBlendShapes(new TextAsset("blend 1 2"));
        GlobalState.SaveModelAssetBundle(download, FileType.WAV);
        GlobalState.SaveModelSelfie(download, FileType.PNG);
        GlobalState.SaveModelTexture(download, FileType.MP3);
        GlobalState.SaveModelSelfie(new Texture2D(4, 3));
        Host.Step(150);
        Assert.Equal("blend 1 2", File.ReadAllText(GlobalState.BlendShapeFilePath()));
        Assert.Equal(bytes, File.ReadAllBytes(GlobalState.modelPath(FileType.BIN)));
        Assert.Equal(bytes, File.ReadAllBytes(GlobalState.selfiePath(FileType.PNG)));
        Assert.Equal(bytes, File.ReadAllBytes(GlobalState.modelTexturePath(FileType.PNG)));
        var jpeg = SixLabors.ImageSharp.Image.Identify(GlobalState.selfiePath(FileType.JPG));
        Assert.Equal((4, 3, "JPEG"), (jpeg.Width, jpeg.Height, SixLabors.ImageSharp.Image.DetectFormat(GlobalState.selfiePath(FileType.JPG)).Name));

        // The capture also lands at the JPG selfie path, so a width of 64 shows it replaced the 4
        // by 3 selfie with the screen's size.
        Host.SetScreen(64, 32);
        GlobalState.SelfieCapture(FileType.MP3);
        Host.Step(10);
        Assert.Equal(64, SixLabors.ImageSharp.Image.Identify(GlobalState.selfiePath(FileType.JPG)).Width);
    }

    [Fact]
    public void SaveHtmlKeepsTxtAndMakesAnythingElseHtml() {
        Load(2);
        WWW download = Download("news.html", System.Text.Encoding.UTF8.GetBytes("<p>news</p>"));
        GlobalState.SaveHTML(download, FileType.TXT);
        // PNG falls back to html, and no file with a .png extension is made.
        GlobalState.SaveHTML(download, FileType.PNG);
        Host.Step(150);
        Assert.Equal("<p>news</p>", File.ReadAllText(GlobalState.newsHTMLFilePath(FileType.TXT)));
        Assert.Equal(download.bytes, File.ReadAllBytes(GlobalState.newsHTMLFilePath(FileType.HTML)));
        Assert.False(File.Exists(Path.ChangeExtension(GlobalState.newsHTMLFilePath(FileType.HTML), ".png")));
    }

    [Fact]
    public void SaveAudioMorphWritesWavAndLeavesOnlyTheMp3ForMp3() {
        Load(2);
        // A 100-sample ramp, mono at 8000 Hz, is saved as 16-bit PCM and read back through WWW by
        // plain path.
        float[] ramp = Enumerable.Range(0, 100).Select(i => i / 100f).ToArray();
        AudioClip clip = AudioClip.Create("voice", 100, 1, 8000, false);
        clip.SetData(ramp, 0);
        SavWav.Save(Path.Combine(downloads, "voice.wav"), clip);
        WWW download = new WWW(Path.Combine(downloads, "voice.wav"));

        GlobalState.SaveAudioMorph(download, FileType.JPG);
        Host.Step(150);
        byte[] wav = File.ReadAllBytes(GlobalState.audioMorphPath(FileType.WAV));
        using (WaveFileReader reader = new WaveFileReader(new MemoryStream(wav))) {
            float[] samples = new float[100];
            Assert.Equal(100, reader.ToSampleProvider().Read(samples));
            Assert.Equal((8000, 16), (reader.WaveFormat.SampleRate, reader.WaveFormat.BitsPerSample));
            Assert.All(samples.Zip(ramp), pair => Assert.Equal(pair.Second, pair.First, 3));
        }

        // For MP3 the WAV file is removed and the .mp3 holds the very same bytes, so nothing is
        // re-encoded.
        GlobalState.SaveAudioMorph(download, FileType.MP3);
        Host.Step(150);
        Assert.False(File.Exists(GlobalState.audioMorphPath(FileType.WAV)));
        Assert.Equal(wav, File.ReadAllBytes(GlobalState.audioMorphPath(FileType.MP3)));
    }

    [Fact]
    public void DebuggerWritesLogWarningAndErrorOnlyInDebugMode() {
        // Captures the console. In debug mode Log prints plain text, Warning and Error get
        // prefixes, and Exception prints nothing. With debugMode off even Log is silent.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        GlobalState.debugMode = true;
        GlobalState.Debugger(LogType.Log, "a");
        GlobalState.Debugger(LogType.Warning, "b");
        GlobalState.Debugger(LogType.Error, "c");
        GlobalState.Debugger(LogType.Exception, "d");
        GlobalState.debugMode = false;
        GlobalState.Debugger(LogType.Log, "e");
        Console.SetOut(console);
        Assert.Equal("a\nWarning: b\nError: c\n", output.ToString());
    }
}
