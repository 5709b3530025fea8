/*
 * Plays named cutscenes through a PlayableDirector, with frame-timed subtitles and a hold-to-skip
 * meter. playVideo parses the subtitle table, stops and remembers the current music, picks a
 * timeline and mixer volume by name, binds its audio tracks to cutsceneAudioSource and shows the
 * video objects. Update then advances subtitles and the skip meter until the graph stops being
 * valid or the player skips. endVideo restores cameras and music, hides the objects and runs the
 * end callback last. A console command toggles a static debug flag that makes playVideo run the
 * callback at once without playing anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Playables;

public class TorletraVideoPlayer : MonoBehaviour {
    public delegate void OnVideoEnd();

    public string materialPath;

    public Camera fakeVideoCam;
    public Canvas fakeVideoCanvas;
    public UILabel subtitlesPanel;
    public UITexture videoTexture;
    public UITexture skipTexture;
    public Transform[] childrenToEnable;  //[The canvas]
    /// <summary>
    /// playVideo reads indices 0 to 5 of this array and of playables, one per cutscene name.
    /// </summary>
    public float[] cutsceneVolumes;  
    public PlayableAsset[] playables;
    public AudioClip[] audioclips;

    public AudioMixer masterMixer;
    public AudioSource cutsceneAudioSource;

    public float skipFillSpeed = 1f;
    public float skipColorSpeed = .5f;

    private PlayableDirector playableDirector;
    private Queue<Subtitle> subtitles = new Queue<Subtitle>();
    private string stoppedMusic;
    private bool videoPlaying;
    private OnVideoEnd onCurrentVideoEnd;

    private int savedVsyncCount;

    /// <summary>
    /// A button release skips only after skipCharge exceeds this value; each playVideo call
    /// replaces it with its own argument, 1.2 by default.
    /// </summary>
    private float maximumSkipCharge = 1f;
    private float skipCharge;
    private float skipColorTimer;
    private Color baseSkipColor = new Color(1f, 1f, 1f, 1f);
    private Color readySkipColor = new Color(1f, 0.671f, 0.242f, 1f);

	protected static TorletraVideoPlayer _self;

    /// <summary>
    /// Static, so the console toggle applies to every instance and outlasts this one.
    /// </summary>
    private static bool skipVideoForDebug;

    public static TorletraVideoPlayer Self {
        get {
            return _self;
        }
    }

    void Awake() {
        _self = this;
    }

    void OnDestroy() {

    }

    // Use this for initialization
    void Start()
    {
        playableDirector = gameObject.GetComponent<PlayableDirector>();

        // Blanks the fake video camera's target so no stale frame shows before the first cutscene.
        clearRenderTexture();

        EvilConsole.registerCommand("skipVideos",
    (string command, string param, string[] parArray) =>
    {
        skipVideoForDebug = !skipVideoForDebug;
        EvilConsole.log("[00ff00]Video skip: " + skipVideoForDebug + "[-]");
    }, "Toggles video skipping (for debug purposes)");
    }

    void endVideo() {
        if (CameraController.singletonExists) {
            CameraController.Self.toggleAllCameras(true);
        }

        playableDirector.Stop();
        subtitles.Clear();
        subtitlesPanel.text = string.Empty;
        if (!string.IsNullOrEmpty(stoppedMusic))
        {
            EvilAudioManager.Self.PlayMusic(stoppedMusic);
        }
        // The callback is copied and cleared before the state reset and called last, so a callback
        // that starts another video keeps its new callback and its visible children.
        OnVideoEnd endCallback = onCurrentVideoEnd;
        onCurrentVideoEnd = null;
        videoPlaying = false;
        enableChildren(false);
        clearRenderTexture();
        if (endCallback != null)
        {
            endCallback();
        }
    }

    void clearRenderTexture () {
        // Saves and restores the active render texture so that GL.Clear affects only the fake
        // video camera's target.
        RenderTexture prev = RenderTexture.active;
        RenderTexture.active = fakeVideoCam.targetTexture;
        
        GL.Clear(true, true, Color.black);

        RenderTexture.active = prev;
    }

    void loadSubtitles(string subsTable) {
        // Example: "[0]Hello[48]Bye" splits into "", "0]Hello" and "48]Bye", which become frame 0
        // "Hello" and frame 48 "Bye"; pieces with a non-integer frame are dropped.
        var subtitlesParsed = subsTable.Split('[');
        for (int i = 0; i < subtitlesParsed.Length; ++i) {
            if (string.IsNullOrEmpty(subtitlesParsed[i])) {
                continue;
            }

            var pr = subtitlesParsed[i].Split(']');
            int frame;
            if (!int.TryParse(pr[0], out frame)) {
                continue;
            }
            string text = pr[1] ?? string.Empty;

            // Update checks only the queue head, so subtitles appear in table order; an entry with
            // a smaller frame listed after a larger one waits behind it.
            subtitles.Enqueue(new Subtitle() { frameOfAppearance = frame, text = text });
        }
    }
  
    public void playVideo(string videoFileName, string subtitlesTable, OnVideoEnd onVideoEnd, float _maximumSkipCharge = 1.2f) {
        // Debug skipping runs the callback at once and leaves music, subtitles and the director
        // untouched.
        if (skipVideoForDebug) {
            onCurrentVideoEnd = onVideoEnd;
            if (onCurrentVideoEnd != null) {
                onCurrentVideoEnd();
            }
            onCurrentVideoEnd = null;
            return;
        }

        maximumSkipCharge = _maximumSkipCharge;

        subtitles.Clear();
        subtitlesPanel.text = string.Empty;
        if (!string.IsNullOrEmpty(subtitlesTable)) {
            loadSubtitles(subtitlesTable);
        }

        // Remembered so that endVideo can restart the same track afterwards.
        stoppedMusic = EvilAudioManager.Self.currentMusicName;
        EvilAudioManager.Self.StopMusic();
        onCurrentVideoEnd = onVideoEnd;

        switch(videoFileName)
        {
            case "Cutscene1":  masterMixer.SetFloat("CutsceneVolume", cutsceneVolumes[0]); playableDirector.playableAsset = playables[0]; break;
            case "Cutscene2":  masterMixer.SetFloat("CutsceneVolume", cutsceneVolumes[1]); playableDirector.playableAsset = playables[1]; break;
            case "Cutscene3":  masterMixer.SetFloat("CutsceneVolume", cutsceneVolumes[2]); playableDirector.playableAsset = playables[2]; break;
            case "Cutscene4":  masterMixer.SetFloat("CutsceneVolume", cutsceneVolumes[3]); playableDirector.playableAsset = playables[3]; break;
            case "Cutscene5":  masterMixer.SetFloat("CutsceneVolume", cutsceneVolumes[4]); playableDirector.playableAsset = playables[4]; break;
            case "Cutscene6":  masterMixer.SetFloat("CutsceneVolume", cutsceneVolumes[5]); playableDirector.playableAsset = playables[5]; break;
            // An unknown name only zeroes the volume and keeps the director's previously assigned
            // timeline.
            default: masterMixer.SetFloat("CutsceneVolume", 0f); break;
        }
        
        // -80 is the mixer's lowest attenuation in dB, so muted music also silences the cutscene.
        if(EvilAudioManager.Self.mutedMusic) {
            masterMixer.SetFloat("CutsceneVolume", -80f);
        }

        // Routes every audio track of the chosen timeline to cutsceneAudioSource.
        foreach (var i in playableDirector.playableAsset.outputs)
        {
            if (i.streamType == DataStreamType.Audio) {
                playableDirector.SetGenericBinding(i.sourceObject, cutsceneAudioSource);
            }
        }

        playableDirector.Play();
        videoPlaying = true;
        enableChildren(true);
    }

    void Update() {
        if (!videoPlaying) {
            return;
        }

        // An invalid graph means the director has stopped, so playback ends on its own here.
        if(!playableDirector.playableGraph.IsValid()) {
            endVideo();
        }

        // Director time becomes frames at 24 per second: at 2.5 s that gives 60, so a head entry
        // at frame 48 shows; at most one subtitle advances per frame.
        if (subtitles.Count > 0 && (playableDirector.time * 24d) > subtitles.Peek().frameOfAppearance) {
            subtitlesPanel.text = subtitles.Dequeue().text;
        }

        // Holding any button fills the charge at skipFillSpeed per second and releasing drains it
        // 1.5 times faster, never below 0. With speed 1 and maximum 1.2, just over 1.2 s of
        // holding freezes the meter, starts the colour pulse, and the next button release ends the
        // video.
        if(skipCharge > maximumSkipCharge) {
            // (sin + 1) / 2 maps the timer onto 0 to 1 for the lerp between the two colours.
            skipTexture.color = Color.Lerp(baseSkipColor, readySkipColor, (Mathf.Sin(skipColorTimer) + 1f) * .5f);
            skipColorTimer += EvilTimer.interfaceTimer.deltaTime * skipColorSpeed;
            if(BelsalorGameplay.getAnyButtonUp()) {
                endVideo();
            }
        } else {
            if(BelsalorGameplay.getAnyButton()) {
                skipCharge += EvilTimer.interfaceTimer.deltaTime * skipFillSpeed;
            } else {
                skipCharge = Mathf.Max(0f, skipCharge - EvilTimer.interfaceTimer.deltaTime * skipFillSpeed * 1.5f);
            }
            skipTexture.fillAmount = skipCharge;
        }
    }

    void enableChildren (bool enable) {
        // Called on both start and end, so every video begins with an empty, uncoloured skip
        // meter.
        skipCharge = 0f;
        skipTexture.fillAmount = skipCharge;
        // sin(3π/2) is -1, so the pulse starts exactly at baseSkipColor.
        skipColorTimer  = (float)(3 * Math.PI / 2);
        skipTexture.color = baseSkipColor;
        foreach (Transform child in childrenToEnable) {
            // Skips this component's own transform so the player object itself is never
            // deactivated.
            if (child != transform) {
                child.gameObject.SetActive(enable);
            }
        }
    }
}

/// <summary>
/// One queued subtitle: its text and the frame, counted at 24 per second, after which it is shown.
/// </summary>
class Subtitle {
    public int frameOfAppearance;
    public string text;
}
