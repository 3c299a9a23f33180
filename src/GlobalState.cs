/*
 * Holds app-wide settings as static fields copied from inspector values in Awake. It builds
 * per-user file paths for the selfie, model, texture, audio, blend shape, video and news files,
 * and saves captured or downloaded data to those paths through coroutines. Awake must run before
 * any path helper or Save call, because the names and saveDirectory stay null until then, and the
 * Save methods start their coroutines on instance. Every path goes through consistentUserPath,
 * which creates the user folder when it is missing. Each save coroutine replaces an unsupported
 * encoding with a default, waits around the write, and reports the outcome only through prints.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using ObEN;

/// <summary>
/// Script: GlobalState
/// Date Created: 09/11/2018
/// </summary>

public class GlobalState : MonoBehaviour {



    #region Controls

    /// <summary>
    /// Inspector value for the root save folder; Awake replaces an empty value, or "auto" in any of
    /// three casings, with Application.persistentDataPath before copying it to the static
    /// saveDirectory.
    /// </summary>
    [Header("Static File Paths")]
    public string _saveDirectory;
    /// <summary>
    /// The static fields below are mirrors filled in Awake from the matching underscore fields, so
    /// they stay null until a GlobalState has awoken, and every path helper reads them.
    /// </summary>
    public static string saveDirectory;
    public static string selfieName;
    public static string modelName;
    public static string modelTextureName;

    public static string audioRecordingName;
    public static string audioMorphName;

    public static string blendShapeAnimationName;
    public static string videoFileName;
    public static string newsFileName;

    [Header("Static Classes")]
    public static GlobalState instance;
    public AppController _appController;
    public static AppController appController;

    public FontController _fontController;
    public static FontController fontController;

    public WorldStreamer _worldStreamer;
    public static WorldStreamer worldStreamer;

    /// <summary>
    /// Added as a new component on this GameObject in every Awake, whatever the scene;
    /// MenuController sets its clip and plays it in Start.
    /// </summary>
    public static AudioSource audioSource;

    [Header("Debug")]
    public bool _debugMode;
    /// <summary>
    /// Gates most debug prints and Debugger; Awake assigns it from _debugMode after forcing
    /// _debugMode on in debug builds.
    /// </summary>
    public static bool debugMode;
    public string _version;
    public static string version;



    private bool hasAvatar;

    [Header("Controls")]
    public bool dontDestroyOnLoad = true;
    /// <summary>
    /// Base names without extension; the helpers append one from fileExtension, so the default
    /// "model_selfie" with PNG becomes model_selfie.png inside the user folder.
    /// </summary>
    public string _selfieName                   = "model_selfie";               // .png or .jpg
    public string _modelName                    = "model";                      // .bin or .fbx or .obj
    public string _modelTextureName             = "model_diff";                 // .png or .jpg
    public string _audioRecordingName           = "audio_record";               // .wav or .mp3   
    public string _audioMorphName               = "audio_morph";                // .wav or .mp3 
    public string _blendShapeAnimationName      = "blendShapes";                // .txt
    /// <summary>
    /// Prefix for generated video names; GenerateVideoFileName adds another underscore and a
    /// timestamp, so the default "recording_" produces names starting "recording__".
    /// </summary>
    public string _videoFileName                = "recording_";                 // .mp4 or .wmv or .avi      significant date added.
    public string _newsHtmlFileName             = "news";                       // .html or .txt

    #endregion

    #region MonoBehavior Region

    /// <summary>
    /// The order matters: _debugMode must be forced on before it is copied to the static debugMode
    /// at the end, and the AudioSource is added before the scene check, so it exists in every
    /// scene.
    /// </summary>
    void Awake () {
        if (_saveDirectory == string.Empty || _saveDirectory == "auto" || _saveDirectory == "Auto" || _saveDirectory == "AUTO") {
            _saveDirectory = Application.persistentDataPath;
            if (debugMode == true) {
                print("Save Directory: " + Application.persistentDataPath);
            }
        }

        if (Debug.isDebugBuild == true) {
            _debugMode = true;
        }
        audioSource = gameObject.AddComponent<AudioSource>();
        // In build index 0 or 1 the object is neither kept across loads nor published as instance
        // or as the holder of the controller references, yet its file names and save directory
        // still become the static values below.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex > 1) {
            if (dontDestroyOnLoad == true) {
                // Keeps this object, its AudioSource and the references published below alive
                // across later scene loads.
                DontDestroyOnLoad(gameObject);
            }

            // Returns the first GlobalState on this GameObject, which is normally this component.
            instance = GetComponent<GlobalState>();
            appController = _appController;
            fontController = _fontController;
            worldStreamer = _worldStreamer;

        }
        // These copies run in every scene, so each GlobalState that awakes overwrites the shared
        // names with its own inspector values.
        saveDirectory = _saveDirectory;
        selfieName = _selfieName;
        modelName = _modelName;
        modelTextureName = _modelTextureName;
        audioRecordingName = _audioRecordingName;
        audioMorphName = _audioMorphName;
        blendShapeAnimationName = _blendShapeAnimationName;
        videoFileName = _videoFileName;
        newsFileName = _newsHtmlFileName;
        debugMode = _debugMode;
        version = _version;
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}

    #endregion





    /// <summary>
    /// Joins the drive root of persistentDataPath with a fixed external-storage folder and creates
    /// a named subfolder under it when missing, but returns the folder without that subfolder.
    /// </summary>
    public static string rootDirectoryPath() {
        string temp = Directory.GetDirectoryRoot(Application.persistentDataPath) + "storage/emulated/0/";

        if (!Directory.Exists(temp + "ObEN/")) {
            Directory.CreateDirectory(temp + "ObEN/");
        }
        if (debugMode == true) {
            print("This is the root Directory Path: " + temp);
        }
        return temp;
    }

    /// <summary>
    /// Returns saveDirectory plus "/" plus userID, or saveDirectory alone when userID is null, and
    /// creates the folder so callers can write into it at once. With the initial empty userID the
    /// result ends in "/", and a helper then adds another, e.g. dir//model_selfie.png.
    /// </summary>
    public static string consistentUserPath() {
        string temp = string.Empty;
            if (userID != null) {
                temp = saveDirectory + "/" + userID;
            }
            else {
                temp = saveDirectory;
            }
        

        if (debugMode == true) {
            print("This is the consistent User Path: " + temp);
        }


        if (!Directory.Exists(temp)) {
            Directory.CreateDirectory(temp);
        }
        return temp;
    }

    /// <summary>
    /// Maps each listed FileType to its dotted lowercase extension; any other value reaches default
    /// and returns an empty string, leaving the name without an extension.
    /// </summary>
    public static string fileExtension(FileType type) {
        string toReturn = string.Empty;

        switch (type) {
            case FileType.BIN:
                toReturn = ".bin";
                break;
            case FileType.FBX:
                toReturn = ".fbx";
                break;
            case FileType.JPG:
                toReturn = ".jpg";
                break;
            case FileType.MP3:
                toReturn = ".mp3";
                break;
            case FileType.OBJ:
                toReturn =  ".obj";
                break;
            case FileType.PNG:
                toReturn = ".png";
                break;
            case FileType.WAV:
                toReturn = ".wav";
                break;
            case FileType.TXT:
                toReturn = ".txt";
                break;
            case FileType.AVI:
                toReturn = ".avi";
                break;
            case FileType.MP4:
                toReturn = ".mp4";
                break;
            case FileType.WMV:
                toReturn = ".wmv";
                break;
            case FileType.HTML:
                toReturn = ".html";
                break;
            default:
                break;
        }
        return toReturn;
    }

    /// <summary>
    /// Joins the user folder with a freshly generated name, so each call stamps the current time; a
    /// caller needing the same path twice must keep the returned string.
    /// </summary>
    public static string videoFilePath(FileType encoding) {
        string extension = string.Empty;
        if (encoding == FileType.MP4) {
            extension = fileExtension(FileType.MP4);
        }
        else if (encoding == FileType.WMV) {
            extension = fileExtension(FileType.WMV);
        }
        else if (encoding == FileType.AVI) {
            extension = fileExtension(FileType.AVI);
        }
        else {
            extension = fileExtension(FileType.MP4);
        }


        string temp = consistentUserPath() + "/" + GenerateVideoFileName(encoding);
        if (debugMode == true) {
            print("This is the video path" + temp);
        }
        return temp;
    }

    /// <summary>
    /// Chooses MP4, WMV or AVI and falls back to MP4 for any other type. The name is videoFileName,
    /// "_", then day, month, year, hour, minute and second without zero padding, so 9:05:07 ends in
    /// "_9_5_7"; two calls in the same second produce the same name.
    /// </summary>
    public static string GenerateVideoFileName(FileType encoding) {
        string extension = string.Empty;
        if (encoding == FileType.MP4) {
            extension = fileExtension(FileType.MP4);
        }
        else if (encoding == FileType.WMV) {
            extension = fileExtension(FileType.WMV);
        }
        else if (encoding == FileType.AVI) {
            extension = fileExtension(FileType.AVI);
        }
        else {
            extension = fileExtension(FileType.MP4);
        }

        //recording_DAY_MONTH_YEAR_HOUR_MINUTE_SECOND

        string randomFileName = videoFileName + "_" + DateTime.Today.Day.ToString() + "_" + DateTime.Today.Month.ToString() + "_" + DateTime.Today.Year.ToString() + "_" + DateTime.Now.TimeOfDay.Hours.ToString() + "_" + DateTime.Now.TimeOfDay.Minutes.ToString() + "_" + DateTime.Now.TimeOfDay.Seconds.ToString() + extension;

        return randomFileName;
    }


    /// <summary>
    /// PNG or JPG; any other encoding falls back to PNG. The helpers below follow the same
    /// default-extension pattern.
    /// </summary>
    public static string selfiePath(FileType encoding) {
        string extension = string.Empty;
        if (encoding == FileType.PNG) {
            extension = fileExtension(FileType.PNG);
        }
        else if (encoding == FileType.JPG) {
            extension = fileExtension(FileType.JPG);
        }
        else {
            extension = fileExtension(FileType.PNG);
        }

        string temp = consistentUserPath() + "/" + selfieName + extension;
        if (debugMode == true) {
            print("This is the selfie path: " + temp);
        }
        return temp;
    }

    /// <summary>
    /// WAV or MP3, falling back to WAV; unlike selfiePath it prints nothing.
    /// </summary>
    public static string audioRecordingPath(FileType encoding) {
        string extension = string.Empty;
        if (encoding == FileType.WAV) {
            extension = fileExtension(FileType.WAV);
        }
        else if (encoding == FileType.MP3) {
            extension = fileExtension(FileType.MP3);
        }
        else {
            extension = fileExtension(FileType.WAV);
        }

        string temp = consistentUserPath() + "/" + audioRecordingName + extension;
        return temp;
    }

    public static string audioMorphPath(FileType encoding) {
        string extension = string.Empty;
        if (encoding == FileType.WAV) {
            extension = fileExtension(FileType.WAV);
        }
        else if (encoding == FileType.MP3) {
            extension = fileExtension(FileType.MP3);
        }
        else {
            extension = fileExtension(FileType.WAV);
        }


        string temp = consistentUserPath() + "/" + audioMorphName + extension;
        return temp;
    }

    /// <summary>
    /// Unlike the other helpers, the file name also embeds userID: with modelName "model", userID
    /// "42" and BIN this gives saveDirectory/42/model_42.bin, and with an empty userID the name
    /// becomes model_.bin.
    /// </summary>
    public static string modelPath(FileType encoding) {
        string extension = string.Empty;
        if (encoding == FileType.BIN) {
            extension = fileExtension(FileType.BIN);
        }
        else if (encoding == FileType.OBJ) {
            extension = fileExtension(FileType.OBJ);
        }
        else if (encoding == FileType.FBX) {
            extension = fileExtension(FileType.FBX);
        }
        else {
            extension = fileExtension(FileType.BIN);
        }

        string temp = consistentUserPath() + "/" + modelName + "_" + userID + extension;
        return temp;
    }

    public static string modelTexturePath(FileType encoding) {
        string extension = string.Empty;
        if (encoding == FileType.PNG) {
            extension = fileExtension(FileType.PNG);
        }
        else if (encoding == FileType.JPG) {
            extension = fileExtension(FileType.JPG);
        }
        else {
            extension = fileExtension(FileType.PNG);
        }

        string temp = consistentUserPath() + "/" + modelTextureName + extension;
        return temp;
    }

    /// <summary>
    /// HTML or TXT, falling back to HTML.
    /// </summary>
    public static string newsHTMLFilePath(FileType encoding) {
        string extension = string.Empty;
        if (encoding == FileType.HTML) {
            extension = fileExtension(FileType.HTML);
        }
        else if (encoding == FileType.TXT) {
            extension = fileExtension(FileType.TXT);
        }
        else {
            extension = fileExtension(FileType.HTML);
        }

        string temp = consistentUserPath() + "/" + newsFileName + extension;
        return temp;
    }

    /// <summary>
    /// Always uses the TXT extension and takes no encoding.
    /// </summary>
    public static string BlendShapeFilePath() {
        string temp = consistentUserPath() + "/" + blendShapeAnimationName + fileExtension(FileType.TXT);
        return temp;
    }
   
    /// <summary>
    /// Starts the coroutine and returns at once, so the file may not exist yet when this returns.
    /// </summary>
    public static void SelfieCapture(FileType encoding) {
        instance.StartCoroutine(RunSelfieCapture(encoding));
    }

    /// <summary>
    /// The result is reported only through debug prints, and both branches wait 0.1 seconds before
    /// the coroutine ends.
    /// </summary>
    static IEnumerator RunSelfieCapture(FileType encoding) {
        if (debugMode == true) {
            print("Initiate Capture Selfie");
        }
        // Any encoding other than JPG or PNG is saved as JPG here, although selfiePath on its own
        // defaults to PNG.
        if (encoding != FileType.JPG && encoding != FileType.PNG) {
            encoding = FileType.JPG;
        }


        Application.CaptureScreenshot(selfiePath(encoding));
        if (File.Exists(selfiePath(encoding))) {
            if (debugMode == true) {
                print("Selfie Captured and Saved Successfully");
            }
            yield return new WaitForSeconds(0.1f);
        }
        else {
            if (debugMode == true) {
                print("Selfie Capture and Save Failure: No File Exists");
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public static void SaveBlendShapes(TextAsset txt) {
        instance.StartCoroutine(RunSaveBlendShapes(txt));
    }

    /// <summary>
    /// Deletes any existing blend shape file, waits one second, writes the TextAsset's raw bytes,
    /// waits another second, then checks existence for the log; the caller gets no completion
    /// signal.
    /// </summary>
    static IEnumerator RunSaveBlendShapes(TextAsset txt) {
        if (debugMode == true) {
            print("Saving Blend Shape Text File");
        }

        Byte[] toWrite = txt.bytes;

        if (File.Exists(BlendShapeFilePath())) {
            File.Delete(BlendShapeFilePath());
        }

        yield return new WaitForSeconds(1.0f);

        FileStream file = File.Create(BlendShapeFilePath());
        file.Write(toWrite, 0, toWrite.Length);
        file.Close();

        yield return new WaitForSeconds(1.0f);


        if (File.Exists(BlendShapeFilePath())) {
            if (debugMode == true) {
                print("Save Blend Shapes Complete");
            }
        }
        else {
            if (debugMode == true) {
                print("Error Saving Blend Shapes");
            }
        }
    }

    public static void SaveModelAssetBundle(WWW downloadFile, FileType encoding) {
        instance.StartCoroutine(RunSaveAssetBundle(downloadFile, encoding));
    }

    /// <summary>
    /// The download's bytes are read after the first wait without checking isDone, so the WWW
    /// should already have finished.
    /// </summary>
    static IEnumerator RunSaveAssetBundle(WWW downloadFile, FileType encoding) {
        if (debugMode == true) {
            print("Saving Model");
        }

        // Any encoding other than BIN, FBX or OBJ is saved as BIN.
        if (encoding != FileType.BIN && encoding != FileType.FBX && encoding != FileType.OBJ) {
            encoding = FileType.BIN;
        }

        if (!File.Exists(modelPath(encoding))) {
            File.Delete(modelPath(encoding));
        }

        yield return new WaitForSeconds(1.0f);

        // File.Create overwrites an existing file at this path, so a previous model with the same
        // encoding is replaced.
        FileStream file = File.Create(modelPath(encoding));
        Byte[] toWrite = downloadFile.bytes;
        file.Write(toWrite, 0, toWrite.Length);
        file.Close();

        yield return new WaitForSeconds(1.0f);

        if (File.Exists(modelPath(encoding))) {
            if (debugMode == true) {
                print("Save Model Complete");
            }
        }
        else {
            if (debugMode == true) {
                print("Error Saving Models");
            }
        }
    }

    public static void SaveModelSelfie(WWW downloadFile, FileType encoding) {
        instance.StartCoroutine(RunSaveModelSelfie(downloadFile, encoding));
    }

    /// <summary>
    /// Prints even when debug mode is off; non-image encodings fall back to JPG.
    /// </summary>
    static IEnumerator RunSaveModelSelfie(WWW downloadFile, FileType encoding) {
        print("Saving Selfie");

        if (encoding != FileType.JPG && encoding != FileType.PNG) {
            encoding = FileType.JPG;
        }

        if (!File.Exists(selfiePath(encoding))) {
            File.Delete(selfiePath(encoding));
        }

        yield return new WaitForSeconds(1.0f);

        FileStream file = File.Create(selfiePath(encoding));
        Byte[] toWrite = downloadFile.bytes;
        file.Write(toWrite, 0, toWrite.Length);
        file.Close();

        yield return new WaitForSeconds(1.0f);

        if (File.Exists(selfiePath(encoding))) {
            print("Save Selfie Complete");
        }
        else {
            print("Error Saving Selfie");
        }
    }

    /// <summary>
    /// Always requests JPG, matching the JPG encoding done in the overload it starts.
    /// </summary>
    public static void SaveModelSelfie(Texture2D tex) {
        instance.StartCoroutine(RunSaveModelSelfie(tex,FileType.JPG));
    }

    static IEnumerator RunSaveModelSelfie(Texture2D tex, FileType encoding) {
        print("Saving Selfie");

        if (encoding != FileType.JPG && encoding != FileType.PNG) {
            encoding = FileType.JPG;
        }

        if (!File.Exists(selfiePath(encoding))) {
            File.Delete(selfiePath(encoding));
        }

        yield return new WaitForSeconds(1.0f);

        FileStream file = File.Create(selfiePath(encoding));
        // Encodes the texture as JPG, so the bytes are JPG data whatever encoding reached this
        // coroutine.
        Byte[] tempOut = tex.EncodeToJPG();
        file.Write(tempOut, 0, tempOut.Length);
        file.Close();

        yield return new WaitForSeconds(1.0f);

        if (File.Exists(selfiePath(encoding))) {
            print("Save Selfie Complete");
        }
        else {
            print("Error Saving Selfie");
        }
    }

    public static void SaveModelTexture(WWW downloadFile, FileType encoding) {
        instance.StartCoroutine(RunSaveModelTexture(downloadFile,encoding));
    }

    static IEnumerator RunSaveModelTexture(WWW downloadFile, FileType encoding) {
        if (debugMode == true) {
            print("Saving Texture");
        }

        // Non-image encodings fall back to PNG here, unlike the selfie savers, which use JPG.
        if (encoding != FileType.JPG && encoding != FileType.PNG) {
            encoding = FileType.PNG;
        }

        if (!File.Exists(modelTexturePath(encoding))) {
            File.Delete(modelTexturePath(encoding));
        }

        yield return new WaitForSeconds(1.0f);

        FileStream file = File.Create(modelTexturePath(encoding));
        Byte[] toWrite = downloadFile.bytes;
        file.Write(toWrite, 0, toWrite.Length);
        file.Close();

        yield return new WaitForSeconds(1.0f);

        if (File.Exists(modelTexturePath(encoding))) {
            if (debugMode == true) {
                print("Save Texture Complete");
            }
        }
        else {
            if (debugMode == true) {
                print("Error Saving Texture");
            }
        }
    }

    public static void SaveHTML (WWW downloadFile, FileType encoding) {
        instance.StartCoroutine(RunSaveHTML(downloadFile, encoding));
    }

    /// <summary>
    /// Any encoding other than TXT is turned into HTML, so TXT is the only way to get text output.
    /// </summary>
    static IEnumerator RunSaveHTML(WWW downloadFile, FileType encoding) {
        if (debugMode == true) {
            print("Saving HTML");
        }
        print(encoding.ToString());

        if (encoding != FileType.TXT) {

            if (debugMode == true) {
                print("Inproper Encoding: " + encoding.ToString() + " Auto Set Applied.");
            }
            encoding = FileType.HTML;
        }
        print(encoding.ToString());

        if (!File.Exists(newsHTMLFilePath(encoding))) {
            File.Delete(newsHTMLFilePath(encoding));
        }

        yield return new WaitForSeconds(1.0f);

        if (encoding == FileType.TXT) {
            if (debugMode == true) {
                print("Saving as TXT");
            }
            // StreamWriter built from a path writes UTF-8, so the TXT branch decodes the download
            // as text and re-encodes it, while the HTML branch copies the raw bytes.
            StreamWriter file = new StreamWriter(newsHTMLFilePath(encoding));
            char[] toWrite = downloadFile.text.ToCharArray();
            file.Write(toWrite, 0, toWrite.Length);
            file.Close();
        }
        else {
            if (debugMode == true) {
                print("Saving as HTML");
            }
            FileStream file = File.Create(newsHTMLFilePath(encoding));
            Byte[] toWrite = downloadFile.bytes;
            file.Write(toWrite, 0, toWrite.Length);
            file.Close();
        }

        

        yield return new WaitForSeconds(1.0f);

        if (File.Exists(newsHTMLFilePath(encoding))) {
            if (debugMode == true) {
                print("Save HTML Website Complete");
            }
        }
        else {
            if (debugMode == true) {
                print("Error HTML Website Texture");
            }
        }
    }


    public static void SaveAudioMorph(WWW downloadFile, FileType encoding) {
        instance.StartCoroutine(RunSaveAudioMorph(downloadFile, encoding));
    }

    /// <summary>
    /// Decodes the download into an AudioClip and hands it to SavWav.Save with the WAV path; for
    /// MP3 it then copies that WAV file's bytes unchanged into the .mp3 path and deletes the WAV.
    /// </summary>
    static IEnumerator RunSaveAudioMorph(WWW downloadFile, FileType encoding) {
        if (debugMode == true) {
            print("Saving Audio Morph");
        }

        if (encoding != FileType.WAV && encoding != FileType.MP3) {
            encoding = FileType.WAV;
        }

        if (!File.Exists(audioMorphPath(encoding))) {
            File.Delete(audioMorphPath(encoding));
        }


        AudioClip toWrite = downloadFile.GetAudioClip();
        yield return new WaitForSeconds(1.0f);

        // Always written to the WAV path first, whatever encoding was requested.
        SavWav.Save(audioMorphPath(FileType.WAV), toWrite);

        yield return new WaitForSeconds(1.0f);

        if (encoding == FileType.MP3) {
            FileStream file = File.Create(audioMorphPath(encoding));
            Byte[] toWrite2 = File.ReadAllBytes(audioMorphPath(FileType.WAV));
            file.Write(toWrite2, 0, toWrite2.Length);
            file.Close();

            if (File.Exists(audioMorphPath(FileType.WAV))) {
                File.Delete(audioMorphPath(FileType.WAV));
            }
        }

        if (File.Exists(audioMorphPath(encoding))) {
            if (debugMode == true) {
                print("Save Audio Morph Complete");
            }
        }
        else {
            if (debugMode == true) {
                print("Error Saving AudioMorph");
            }
        }
    }

    /// <summary>
    /// Forwards to Debug.Log, LogWarning or LogError only in debug mode; other LogType values such
    /// as Assert and Exception are ignored.
    /// </summary>
    public static void Debugger(LogType logType, string Message) {
        if (debugMode == true) {
            if (logType == LogType.Log) {
                Debug.Log(Message);
            }
            if (logType == LogType.Warning) {
                Debug.LogWarning(Message);
            }
            if (logType == LogType.Error) {
                Debug.LogError(Message);
            }
        }
    }

    /// <summary>
    /// Starts empty, so consistentUserPath returns saveDirectory plus "/" until it is set; assign
    /// it before building paths so each user's files land in a separate folder.
    /// </summary>
    public static string userID = string.Empty;
}
