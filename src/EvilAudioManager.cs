/*
 * Plays music and pooled sound effects for a Unity scene through one component reached via the
 * static Self. Initialize builds a fixed pool of SFX channels, each an AudioSource on its own
 * persistent GameObject. It also sets up two music sources: one for a track's main clip and one
 * for an optional loop clip scheduled to start as the main clip ends. A play call looks up a named
 * effect in an inspector-configured group, takes a free channel, applies a per-key rate limit,
 * then sets clip, volume, pitch and position. Update keeps the rate-limit bookkeeping, re-triggers
 * looping effects and detects the end of music, while LateUpdate moves sources, runs fade-ins and
 * timed stops and returns finished channels to the free list. Awake has to run first, since it
 * sets the static instance and builds the pools that every other method reads.
 */
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class EvilAudioManager : MonoBehaviour {

    public bool debug;
    /// <summary>
    /// Set in Awake; the last instance to wake wins, and the static volume helpers and
    /// Group.GroupMaxVolume read through it.
    /// </summary>
    protected static EvilAudioManager _self;

    /// <summary>
    /// Used to place 2D effects and both music sources at the listener; LateUpdate falls back to
    /// Camera.main while this is null.
    /// </summary>
    public Camera listeningCamera = null;

    public AudioMixer masterMixer;
    public AudioMixerGroup sfxMixerGroup;
    public AudioMixerGroup musicMixerGroup;

    /// <summary>
    /// Applied to every SFX channel in Initialize as the custom rolloff, spread and reverb-zone-mix
    /// curves, between the 6 and 18 unit min and max distances set there.
    /// </summary>
    public AnimationCurve falloffCurveFor3dSound;
    public AnimationCurve reverbCurveFor3dSound;
    public AnimationCurve spreadCurveFor3dSound;

    protected AudioSource defaultMusicAudioSource;
    protected AudioSource loopMusicAudioSource;
    protected bool usingLoopMusicAudioSource;
    /// <summary>
    /// Points at whichever music source is currently audible: the main-clip source until Update
    /// sees the main clip finish on a track with a loop part, then the loop source.
    /// </summary>
    protected AudioSource musicAudioSource { get { return usingLoopMusicAudioSource ? loopMusicAudioSource : defaultMusicAudioSource; } }
    public bool isMusicPlaying;
    /// <summary>
    /// usedSFX and freeSFX together hold every channel index exactly once after Initialize;
    /// MyGetFreeAudioSource moves an index from free to used and MyReleaseAudioSource moves it
    /// back.
    /// </summary>
    protected List<int> usedSFX;
    protected List<int> freeSFX;
    /// <summary>
    /// The three arrays are indexed by the same channel number that play calls return.
    /// </summary>
    protected myAudioSourceClass[] channelsAS;
    /// <summary>
    /// Seconds since the channel last started playing, advanced in LateUpdate and used both for the
    /// fade-in ramp and for timed stops.
    /// </summary>
    protected float[] channelsTimers;
    /// <summary>
    /// -1 means play to the natural end; any other value is the number of seconds after which
    /// LateUpdate stops the channel.
    /// </summary>
    protected float[] sfxDurations;

    /// <summary>
    /// Keyed by clip name alone, so the same name under two different paths resolves to whichever
    /// was loaded first.
    /// </summary>
    protected Dictionary<string, AudioClip> audioclipCache;
    /// <summary>
    /// Every object returned by Resources.Load is tracked here so ReleaseAllResources can unload
    /// it.
    /// </summary>
    protected List<UnityEngine.Object> AudioClipObjects;

    protected bool initialized;
    /// <summary>
    /// False until the first LateUpdate, which sets custom rolloff on every channel once more.
    /// </summary>
    protected bool audioSourcesInitialized;

    public delegate void MusicEvent();
    /// <summary>
    /// Fired once by Update when the main music clip stops playing, then cleared; PlayMusic and
    /// StopMusic also clear it, so a listener must subscribe after calling PlayMusic.
    /// </summary>
    public event MusicEvent musicEndEvent;

    /// <summary>
    /// LoopSameSound relies on AudioSource.loop and repeats the same clip; LoopNewSound registers
    /// the channel so Update starts a fresh, randomly chosen clip of the effect each time the
    /// previous one ends.
    /// </summary>
    public enum LoopType { NoLoop, LoopSameSound, LoopNewSound }

    /// <summary>
    /// Per-channel state next to the AudioSource: group and sfxname are empty while the channel is
    /// idle, and myStopSFX matches on them when stopping by name.
    /// </summary>
    public class myAudioSourceClass {
        public AudioSource audioSource;
        public string group;
        public string sfxname;
        /// <summary>
        /// Fade-in length in seconds; zero or negative (reset to -1 on release) means no fade-in.
        /// </summary>
        public float fadeIN;
        /// <summary>
        /// Target volume the fade-in ramps toward, computed as group maximum times clip volume at
        /// play time.
        /// </summary>
        public float currentVolume;
        /// <summary>
        /// While true, the fade-in ramp in LateUpdate is skipped and the fade-out easing callbacks
        /// are allowed to write the volume.
        /// </summary>
        public bool fadingOUT;
        public Transform transformToFollow;
        public Vector3 deployPosition;
        /// <summary>
        /// True for 3D effects played at a fixed position: LateUpdate then leaves the source where
        /// it was put instead of moving it to the camera.
        /// </summary>
        public bool deploySound;
    }

    public MusicClass[] MUSICS;

    [Serializable]
    public class MusicClass {
        public string NAME;
        public float volume; //usato per giocare con i volumi delle tracce
        public AudioClip music;
        /// <summary>
        /// Copied to currentMusicTempo by PlayMusic and turned into a beat length of 60 / bpm
        /// seconds, e.g. 120 bpm gives 0.5 s.
        /// </summary>
        public float tempoBpm;
        public float syncDelay;
        /// <summary>
        /// Optional second clip; when set, the main clip plays once and this one is scheduled to
        /// follow it on the loop source.
        /// </summary>
        public AudioClip loopMusic;
    }

    public Group[] SFXS;

    public string currentMusicName;
    public float currentMusicTempo;
    public float currentMusicLength;
    public float currentMusicSyncDelay;
    public float currentMusicOwnVolume;
    public bool currentMusicHasLoopingPart;

    public int maxSfxChannels;
    public float musicFadeTime;

    public string musicPath;
    public string sfxPath;

    [Serializable]
    public class Group {
        public string GroupName;
        private float _groupMaxVolume;
        public bool GroupMuted;
        public float rtMaxVolume;
        public SfxClass[] LIST;

        /// <summary>
        /// Effective group volume: 0 while the group or all SFX are muted, otherwise the master
        /// volume raised to exponentialFix times the stored linear value. Example: master 0.5,
        /// exponentialFix 2, group 0.8 gives 0.25 × 0.8 = 0.2.
        /// </summary>
        public float GroupMaxVolume {
            get {
                if(GroupMuted || EvilAudioManager.Self.mutedAllSfx) {
                    return 0f;
                }
                return Mathf.Lerp(0, EvilAudioManager.exponentialVolumeTranslation(EvilAudioManager.Self.masterAudioVolume), _groupMaxVolume);
            }
            set {
                _groupMaxVolume = Mathf.Clamp01(value);
            }
        }

        /// <summary>
        /// The stored 0..1 value without master volume, curve or mute applied.
        /// </summary>
        public float GetLinearGroupMaxVolume() {
            return _groupMaxVolume;
        }
    }

    [Serializable]
    public class SfxClass {
        public string NAME;
        public float RNDPitch;
        /// <summary>
        /// Index of the clip last chosen; reused as is when the effect has a single clip.
        /// </summary>
        public int rtLastPlayed;
        public SfxDef[] CLIP;
        public bool debugPlay;
    }

    [Serializable]
    public class SfxDef {
        public AudioClip sfx;
        /// <summary>
        /// Scales the group volume through Mathf.Lerp, which clamps its factor, so values above 1
        /// act as 1.
        /// </summary>
        public float vol = 1f;
        public SfxDef() {
            vol = 1f;
        }
    }

    public bool _____DEBUG_____;

    /// <summary>
    /// Drives the mixer's exposed "GlobalVolume" parameter in decibels: -80 dB is the mixer's
    /// floor, effectively silent, and 0 dB leaves the level unchanged.
    /// </summary>
    public void muteMasterVolume(bool mute) {
        if(mute) {
            Self.masterMixer.SetFloat("GlobalVolume", -80f);
        } else {
            Self.masterMixer.SetFloat("GlobalVolume", 0f);
        }
    }

    protected float _masterAudioVolume;
    public float masterAudioVolume {
        get {
            return _masterAudioVolume;
        }
        // Only the music sources are updated here; SFX already playing keep the volume they
        // started with and pick up the new master value at their next play through GroupMaxVolume.
        set {
            _masterAudioVolume = Mathf.Clamp(value, 0, 1f);

            //Music's volume
            defaultMusicAudioSource.volume = realMusicVolume;
            loopMusicAudioSource.volume = realMusicVolume;
        }
    }
    protected float _maxMusicVolume;
    public float getLinearMusicMaxVolume() {
        return _maxMusicVolume;
    }

    public float maxMusicVolume {
        get {
            // Master volume raised to exponentialFix, scaled by the stored linear maximum.
            // Example: master 1 gives 1 for any exponent, so a maximum of 0.6 returns 0.6.
            return Mathf.Lerp(0, exponentialVolumeTranslation(masterAudioVolume), _maxMusicVolume);
        }
        set {
            _maxMusicVolume = Mathf.Clamp(value, 0, 1f);

            //Music's volume
            defaultMusicAudioSource.volume = realMusicVolume;
            loopMusicAudioSource.volume = realMusicVolume;
        }
    }

    protected float _realMusicVolume;
    /// <summary>
    /// Final music volume: 0 when muted, otherwise maxMusicVolume scaled by the current track's own
    /// volume. Example: maxMusicVolume 0.6 and track volume 0.5 give 0.3.
    /// </summary>
    public float realMusicVolume {
        get {
            if(_mutedMusic) {
                return 0;
            }
            return Mathf.Lerp(0, maxMusicVolume, currentMusicOwnVolume);
        }
    }

    protected bool _mutedMusic;
    public bool mutedMusic {
        get {
            return _mutedMusic;
        }
        set {
            _mutedMusic = value;
            defaultMusicAudioSource.volume = realMusicVolume;
            loopMusicAudioSource.volume = realMusicVolume;
        }
    }

    protected bool _mutedAllSfx;
    /// <summary>
    /// Read through GroupMaxVolume when an effect starts, so changing it does not alter effects
    /// already playing.
    /// </summary>
    public bool mutedAllSfx {
        get {
            return _mutedAllSfx;
        }
        set {
            _mutedAllSfx = value;
        }
    }

    /// <summary>
    /// True while the current music clip is being faded out or replaced; it stops PlayMusic from
    /// treating a request for the same clip as a no-op during that time.
    /// </summary>
    public bool dirtyMusicClip;

    /// <summary>
    /// Returns a cached clip by name, otherwise loads path + name from Resources, caching only a
    /// successful AudioClip; a failed load logs a warning and returns null.
    /// </summary>
    private AudioClip MyLoadAudioClipFromCache(string _path, string _audioclipName) {
        AudioClip _audioclip = null;
        audioclipCache.TryGetValue(_audioclipName, out _audioclip);

        if(_audioclip != null) {
            return _audioclip;
        }

        UnityEngine.Object _object = Resources.Load(_path + _audioclipName);

        AudioClipObjects.Add(_object);
        _audioclip = _object as AudioClip;

        if(_audioclip == null) {
            Debug.LogWarning("EvilAudioManager: audioclip not found (" + _path + _audioclipName + ")");
            return null;
        }

        audioclipCache.Add(_audioclipName, _audioclip);

        return _audioclip;
    }

    /// <summary>
    /// Takes the oldest free channel, so released channels are reused in the order they were
    /// released; -1 means every channel is busy and the play request is dropped.
    /// </summary>
    private int MyGetFreeAudioSource() {
        if(freeSFX.Count == 0) {
            return -1;
        }

        int _ass = freeSFX[0];
        usedSFX.Add(_ass);

        freeSFX.RemoveAt(0);
        return _ass;
    }

    /// <summary>
    /// Mirrors of the pool sizes, refreshed each LateUpdate for display.
    /// </summary>
    public int usedSFXcount, freeSFXcount;

    public Vector3 camPos;
    private float elapsedListeningCameraCheck;

    /// <summary>
    /// Exact, case-sensitive name match, unlike SetSFXGroupVolume and MuteSFXsByGroup, which
    /// compare lowercased names.
    /// </summary>
    private Group myGetGroup(string _group) {
        for(int i = 0; i < SFXS.Length; i++) {
            if(SFXS[i].GroupName == _group) {
                return SFXS[i];
            }
        }

        Debug.LogError("Failed getting audio group : \"" + _group + "\"");
        return null;
    }

    private SfxClass myGetSfxClass(Group _cat, string _name) {
        for(int i = 0; i < _cat.LIST.Length; i++) {
            if(_cat.LIST[i].NAME == _name) {
                return _cat.LIST[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Shared path for every public play overload and for looping re-triggers. -1 marks an unused
    /// argument for start time, duration, fade-in, random pitch, absolute pitch and forced channel.
    /// Returns the channel index to pass to StopSFXbyID, or -1 when the group or effect is unknown,
    /// no channel is free or the rate limit rejects the call.
    /// </summary>
    private int MyPlaySFX2(string _group, string _sfxname, Vector3 _position, Transform _transform, bool _play3D, LoopType _loop, float _startTime, float _duration, float _fadeIN, float _rndPitch, float _absPitch, int forceAudioSourceChannel = -1) {

        Group _cat = myGetGroup(_group);

        if(_cat == null) {
            Debug.LogWarning("EvilAudioManager: GROUP " + _group + " not found for " + _sfxname);
            return -1;
        }

        SfxClass SFX = myGetSfxClass(_cat, _sfxname);

        if(SFX == null) {
            Debug.LogWarning("EvilAudioManager: " + _group + " " + _sfxname + " not found");
            return -1;
        }

        int _ass = -1;
        // A forced channel comes from a looping re-trigger in Update and is already in usedSFX, so
        // it is not taken from the free list again.
        if(forceAudioSourceChannel == -1) {
            _ass = MyGetFreeAudioSource();
            if(_ass == -1) {
                return -1;
            }
        } else {
            _ass = forceAudioSourceChannel;
        }

        // Rate limit per group+name key over a 0.4 s window. Example: plays at 0, 0.1, 0.2 and 0.3
        // s are kept, a fifth at 0.35 s is refused because four entries are held, and a play at
        // 0.01 s would be refused for coming within 0.02 s of the last one.
        string sfxKeycomb = _group + _sfxname;
        float sfxTimestamp = EvilTimer.interfaceTimer.time;
        if(sfxInInterval.TryGetValue(sfxKeycomb, out cachedCheckList)) {
            int len = cachedCheckList.Count;
            float lastTime = cachedCheckList[len - 1];

            if(sfxTimestamp < lastTime + minSfxSeconds) {
                // A channel taken above but refused here is not playing and has no looping
                // registration, so the release pass in LateUpdate puts it back on the free list.
                return -1;
            }

            if(len >= maxSfxInInterval) {
                return -1;
            }

            cachedCheckList.Add(sfxTimestamp);
        } else {
            sfxInInterval.Add(sfxKeycomb, new List<float> { sfxTimestamp });
        }

        int _sfxNum = SFX.rtLastPlayed;

        // With several clips one is picked at random on each play, possibly the same as last time.
        if(SFX.CLIP.Length > 1) {
            _sfxNum = UnityEngine.Random.Range(0, SFX.CLIP.Length);
        }
        SFX.rtLastPlayed = _sfxNum;

        SfxDef _clip = SFX.CLIP[_sfxNum];

        channelsAS[_ass].audioSource.clip = _clip.sfx;
        channelsAS[_ass].group = _group;
        channelsAS[_ass].sfxname = _sfxname;

        channelsAS[_ass].fadeIN = _fadeIN;
        channelsAS[_ass].fadingOUT = false;

        // currentVolume keeps the target volume (group times clip) for the fade-in ramp in
        // LateUpdate, while the source itself starts at zero whenever a fade-in is given.
        float _maxVol = _cat.GroupMaxVolume;
        channelsAS[_ass].currentVolume = Mathf.Lerp(0, _maxVol, _clip.vol);

        if(_fadeIN > 0) {
            _maxVol = 0;
        }

        // 3D effects either follow a transform, updated each LateUpdate, or stay at a fixed deploy
        // position.
        if(_play3D) {
            channelsAS[_ass].audioSource.bypassReverbZones = false;
            channelsAS[_ass].audioSource.spatialBlend = 1;
            if(_transform != null) {
                channelsAS[_ass].transformToFollow = _transform;
                channelsAS[_ass].audioSource.transform.position = _transform.position;
                channelsAS[_ass].deploySound = false;
            } else {     // 3D audiosource perfectly static
                channelsAS[_ass].transformToFollow = null;
                channelsAS[_ass].deployPosition = _position;
                channelsAS[_ass].deploySound = true;
                channelsAS[_ass].audioSource.transform.position = _position;
            }

        } else { // 2D audiosource
            // 2D effects are fully non-spatial and follow the listening camera; when no camera is
            // set yet, LateUpdate moves them to the camera position once it exists, or to the
            // origin.
            channelsAS[_ass].audioSource.bypassReverbZones = true;
            channelsAS[_ass].audioSource.spatialBlend = 0;
            if(listeningCamera != null) {
                channelsAS[_ass].transformToFollow = listeningCamera.transform;
                channelsAS[_ass].audioSource.transform.position = channelsAS[_ass].transformToFollow.position;
            }

            channelsAS[_ass].deploySound = false;
        }

        // A -1 argument falls back to the effect's own RNDPitch. Example: 0.1 gives a pitch in
        // 0.9–1.1, and an absolute pitch of 0.2 shifts it to 1.1–1.3.
        float _rndP = SFX.RNDPitch;
        if(_rndPitch != -1f) {
            _rndP = _rndPitch;
        }

        channelsAS[_ass].audioSource.pitch = UnityEngine.Random.Range(1 - _rndP, 1 + _rndP);
        if(_absPitch != -1f) {
            channelsAS[_ass].audioSource.pitch += _absPitch;
        }

        channelsAS[_ass].audioSource.volume = Mathf.Lerp(0, _maxVol, _clip.vol);

        switch(_loop) {
            case LoopType.NoLoop:
                channelsAS[_ass].audioSource.loop = false;
                break;

            case LoopType.LoopSameSound:
                channelsAS[_ass].audioSource.loop = true;
                break;

            // The AudioSource does not loop; the LoopingSfx registration keyed by this channel
            // makes Update replay the effect here when the clip ends, and keeps LateUpdate from
            // releasing the channel.
            case LoopType.LoopNewSound:
                channelsAS[_ass].audioSource.loop = false;
                // mette in un array lo id dell'sfx nella loop queue
                // ogni loop controllare se va riplayato (o importato il suono)
                LoopingSfx instance = new LoopingSfx(_group, _sfxname, _position, _transform, _play3D, _startTime,
                                                     _duration, _fadeIN, _rndPitch, _absPitch, _ass);
                loopingSoundEffects.Add(_ass, instance);
                break;
        }

        channelsAS[_ass].audioSource.Play();

        // The timer is reset on every play because the fade-in ramp and the timed stop both
        // measure from it.
        sfxDurations[_ass] = -1f;
        channelsTimers[_ass] = 0f;

        // Only the duration overloads pass a duration; the start offset is applied only together
        // with one.
        if(_duration != -1) {

            channelsAS[_ass].audioSource.time = _startTime;
            sfxDurations[_ass] = _duration;
            channelsTimers[_ass] = 0f;
        }

        return _ass;
    }

    /// <summary>
    /// A negative id stops every channel whose group and name match; otherwise only that channel,
    /// after a bounds check.
    /// </summary>
    private void myStopSFX(string _group, string _sfx, int _id, bool _immediateStop, float _fadeOUT) {
        if(_id < 0) {
            for(int i = 0; i < channelsAS.Length; i++) {
                if(channelsAS[i].group == _group && channelsAS[i].sfxname == _sfx) {
                    myStopAudioChannel(i, _immediateStop, _fadeOUT);
                }
            }
        } else {
            if(_id >= channelsAS.Length) {
                Debug.Log("MYSTOPSFX: wrong id " + _id);
                return;
            }
            myStopAudioChannel(_id, _immediateStop, _fadeOUT);
        }
    }

    /// <summary>
    /// Removing the looping registration first stops Update from restarting the effect after it is
    /// stopped.
    /// </summary>
    private void myStopAudioChannel(int _id, bool _immediateStop, float _fadeOUT) {
        if(loopingSoundEffects.ContainsKey(_id)) {
            loopingSoundEffects.Remove(_id);
        }

        if(channelsAS[_id].audioSource == null) {
            return;
        }

        // A negative fade-out stops at once; without an immediate stop the clip only stops looping
        // and plays to its end, after which LateUpdate releases the channel.
        if(_fadeOUT < 0) {
            channelsAS[_id].audioSource.loop = false;
            if(_immediateStop) {
                channelsAS[_id].audioSource.Stop();
                channelsAS[_id].audioSource.clip = null;

                channelsAS[_id].group = string.Empty;
                channelsAS[_id].sfxname = string.Empty;
                channelsAS[_id].fadingOUT = false;
            }
        } else {
            // Eases the current volume to 0 over fadeOUT seconds; both callbacks check fadingOUT,
            // and a new play on the channel resets it to false, so a sound started there during
            // the fade is left untouched.
            channelsAS[_id].fadingOUT = true;
            Easing.easeFloat(channelsAS[_id].audioSource.volume, 0, _fadeOUT, EasingType.Linear, RenderTimerType.UnityUpdate)
            .setOnEasingProgressFloat((Easing es, float val) => {
                if(channelsAS[_id].fadingOUT) {
                    channelsAS[_id].audioSource.volume = val;
                }
            })
            .setOnEasingComplete((Easing es) => {
                if(!channelsAS[_id].fadingOUT) {
                    return;
                }
                // When the fade ends without an immediate stop, the clip keeps playing silently
                // until it ends or loops no further.
                channelsAS[_id].audioSource.loop = false;
                if(_immediateStop) {
                    channelsAS[_id].audioSource.Stop();
                    channelsAS[_id].audioSource.clip = null;

                    channelsAS[_id].group = string.Empty;
                    channelsAS[_id].sfxname = string.Empty;
                    channelsAS[_id].fadingOUT = false;
                }
            });
        }
    }

    /// <summary>
    /// Clears the name fields so stop-by-name calls no longer match this channel, and restores the
    /// no-fade defaults.
    /// </summary>
    private void MyReleaseAudioSource(int _ass) {
        usedSFX.Remove(_ass);
        freeSFX.Add(_ass);

        channelsAS[_ass].group = string.Empty;
        channelsAS[_ass].sfxname = string.Empty;
        channelsAS[_ass].fadeIN = -1;
        channelsAS[_ass].currentVolume = 1;
        channelsAS[_ass].fadingOUT = false;
    }

    /// <summary>
    /// Starts the main clip now; a loop clip is scheduled on the DSP clock at the current DSP time
    /// plus the main clip's length so it starts sample-accurately as the main clip ends.
    /// </summary>
    private void MyCustomPlayMusic(AudioClip _mClip, bool _forceLoop, AudioClip _mLoopClip) {
        defaultMusicAudioSource.volume = realMusicVolume;
        defaultMusicAudioSource.clip = _mClip;
        defaultMusicAudioSource.loop = _forceLoop;
        defaultMusicAudioSource.Play();

        if(_mLoopClip != null) {
            loopMusicAudioSource.volume = realMusicVolume;
            loopMusicAudioSource.clip = _mLoopClip;
            loopMusicAudioSource.PlayScheduled(UnityEngine.AudioSettings.dspTime + defaultMusicAudioSource.clip.length);
        }
    }

    /// <summary>
    /// Valid only after some instance's Awake has run; it is null before that.
    /// </summary>
    public static EvilAudioManager Self {
        get {
            return _self;
        }
    }

    /// <summary>
    /// Initialize runs only once per instance, guarded by the initialized flag.
    /// </summary>
    public void Awake() {
        _self = this;

        if(!initialized) {
            Initialize();
        }
    }

    public void Update() {

        // Each frame drops at most the oldest timestamp of each key that has left the 0.4 s
        // window, and keys left empty are removed afterwards because the dictionary cannot change
        // while it is being enumerated.
        float now = EvilTimer.interfaceTimer.time;
        float sfxBackInTime = now - sfxIntervalInSeconds;

        foreach(var group in sfxInInterval) {
            List<float> sfxList = group.Value;

            if(sfxList[0] < sfxBackInTime) {
                sfxList.RemoveAt(0);
            }

            if(sfxList.Count <= 0) {
                sfxInIntervalToRemove.Add(group.Key);
            }
        }

        int len = sfxInIntervalToRemove.Count;
        if(len > 0) {
            for(int i = 0; i < len; i++) {
                sfxInInterval.Remove(sfxInIntervalToRemove[i]);
            }

            sfxInIntervalToRemove.Clear();
        }

        // While paused, registered loops are not restarted, yet their channels stay reserved
        // because LateUpdate skips releasing registered channels.
        if(!loopingSoundsPaused) {
            foreach(var pair in loopingSoundEffects) {

                if(!channelsAS[pair.Value.audioSourceChannel].audioSource.isPlaying) {
                    // Replays on the same channel with NoLoop, so the registration is not added
                    // again and a new random clip is picked; if the rate limit refuses, the next
                    // frame tries again.
                    MyPlaySFX2(pair.Value.group, pair.Value.sfxname, pair.Value.position, pair.Value.transform, pair.Value.play3D, LoopType.NoLoop, pair.Value.startTime,
                                              pair.Value.duration, pair.Value.fadeIN, pair.Value.rndPitch, pair.Value.absPitch, pair.Value.audioSourceChannel);
                }
            }
        }

        // musicEnded starts true and stays true while a fade or stop is in progress, so this fires
        // only once per track, after the main clip genuinely stops; a looping main clip never
        // triggers it.
        if(!musicEnded && !defaultMusicAudioSource.isPlaying) {
            musicEnded = true;
            currentMusicName = string.Empty;

            if(musicEndEvent != null) {
                musicEndEvent();
                musicEndEvent = null;
            }

            // From here on musicAudioSource refers to the loop source, so later fades and stops
            // act on the loop part.
            if(currentMusicHasLoopingPart) {
                usingLoopMusicAudioSource = true;
            }
        }
    }

    public void LateUpdate() {

        // Runs once on the first LateUpdate after Initialize resets the flag.
        if(!audioSourcesInitialized) {
            for(int i = 0; i < channelsAS.Length; i++) {
                channelsAS[i].audioSource.rolloffMode = AudioRolloffMode.Custom;
            }
            audioSourcesInitialized = true;
        }

        // Looks up Camera.main whenever no listening camera is set, including after a scene change
        // destroys the old one.
        if(listeningCamera == null) {
            elapsedListeningCameraCheck += Time.deltaTime;
            if(elapsedListeningCameraCheck > 4f) {
                elapsedListeningCameraCheck = 0;
                listeningCamera = Camera.main;
            }
            listeningCamera = Camera.main;
        }

        Vector3 _camPos = Vector3.zero;

        if(listeningCamera != null) {
            _camPos = listeningCamera.transform.position;
        }

        for(int i = 0; i < channelsAS.Length; i++) {
            myAudioSourceClass _ass = channelsAS[i];

            // Channels following a transform track it; 3D channels with a fixed deploy position
            // stay put; every other channel, 2D effects and idle channels alike, is moved to the
            // camera.
            if(_ass.transformToFollow != null) {
                _ass.audioSource.transform.position = channelsAS[i].transformToFollow.position;
            } else {
                if(!_ass.deploySound) {
                    _ass.audioSource.transform.position = _camPos;
                }
            }
        }

        //Forza la music a seguire il listener
        defaultMusicAudioSource.transform.position = _camPos;
        // Both music sources follow the listener each frame.
        loopMusicAudioSource.transform.position = _camPos;

        for(int i = 0; i < channelsAS.Length; i++) {
            myAudioSourceClass _aa = channelsAS[i];

            if(!_aa.fadingOUT) {
                if(_aa.fadeIN > 0) {
                    // Linear fade-in from 0 to the target volume over fadeIN seconds. Example:
                    // fadeIN 0.5, target 0.8, 0.25 s elapsed give 0.4.
                    _aa.audioSource.volume = Mathf.Clamp01(channelsTimers[i] / _aa.fadeIN) * _aa.currentVolume;
                }
            }

            // Advanced for every channel, idle or not, and reset when a channel starts playing.
            channelsTimers[i] += Time.deltaTime;

            // Timed stop: the channel is stopped and unnamed here, and the release pass below then
            // frees it because it is no longer playing.
            if(sfxDurations[i] != -1f) {
                if(channelsTimers[i] >= sfxDurations[i]) {
                    _aa.audioSource.Stop();
                    _aa.group = string.Empty;
                    _aa.sfxname = string.Empty;
                }
            }
        }

        //Controlla gli AudioSource terminati e li rilascia nell'array disponibile
        for(int i = 0; i < usedSFX.Count; i++) {
            // A registered looping channel stays in use even between repeats, when nothing is
            // playing on it.
            if(!channelsAS[usedSFX[i]].audioSource.isPlaying && !loopingSoundEffects.ContainsKey(usedSFX[i])) {
                MyReleaseAudioSource(usedSFX[i]);
            }
        }

        usedSFXcount = usedSFX.Count;
        freeSFXcount = freeSFX.Count;

        if(listeningCamera != null) {
            camPos = _camPos;
        }
    }

    /// <summary>
    /// Must run before any play, stop or volume call, since those read the channel arrays, pool
    /// lists and music sources built here.
    /// </summary>
    public void Initialize() {
        currentMusicOwnVolume = 1f;

        // Refuses more than 256 channels and returns without building anything, leaving
        // initialized false.
        if(maxSfxChannels > 256) {
            Debug.LogError("EvilAudioManager: too many sfx channels!");
            return;
        }

        channelsAS = new myAudioSourceClass[maxSfxChannels];

        for(int i = 0; i < maxSfxChannels; i++) {
            channelsAS[i] = new myAudioSourceClass();
            channelsAS[i].audioSource = new AudioSource();
            channelsAS[i].fadeIN = -1f;
            channelsAS[i].currentVolume = 1;
        }
        audioSourcesInitialized = false;

        channelsTimers = new float[maxSfxChannels];
        sfxDurations = new float[maxSfxChannels];

        usedSFX = new List<int>();
        freeSFX = new List<int>();

        AudioClipObjects = new List<UnityEngine.Object>();
        audioclipCache = new Dictionary<string, AudioClip>();

        //Create an Audiosource for the music
        GameObject _go = GameObject.Find("MUSIC");
        // The music GameObjects are looked up by name, so an existing "MUSIC" or "LOOP_MUSIC"
        // object is reused as is, and its AudioSource is picked up below without the settings
        // applied here.
        if(_go == null) {
            _go = new GameObject();
            DontDestroyOnLoad(_go);
            _go.transform.position = Vector3.zero;

            AudioSource _audioSource = _go.AddComponent<AudioSource>();
            _go.name = "MUSIC";

            _audioSource.priority = 0;
            _audioSource.loop = true;
            _audioSource.dopplerLevel = 0;
            _audioSource.playOnAwake = false;
            _audioSource.bypassReverbZones = true;
            defaultMusicAudioSource = _audioSource;
            _audioSource.outputAudioMixerGroup = musicMixerGroup;
        }

        GameObject _go2 = GameObject.Find("LOOP_MUSIC");
        if(_go2 == null) {
            _go2 = new GameObject();
            DontDestroyOnLoad(_go2);
            _go2.transform.position = Vector3.zero;

            AudioSource _audioSource = _go2.AddComponent<AudioSource>();
            _go2.name = "LOOP_MUSIC";

            _audioSource.priority = 0;
            _audioSource.loop = true;
            _audioSource.dopplerLevel = 0;
            _audioSource.playOnAwake = false;
            _audioSource.bypassReverbZones = true;
            loopMusicAudioSource = _audioSource;
            _audioSource.outputAudioMixerGroup = musicMixerGroup;
        }

        defaultMusicAudioSource = _go.GetComponent<AudioSource>();
        loopMusicAudioSource = _go2.GetComponent<AudioSource>();

        defaultMusicAudioSource.clip = null;
        defaultMusicAudioSource.enabled = true;
        defaultMusicAudioSource.Stop();

        loopMusicAudioSource.clip = null;
        loopMusicAudioSource.enabled = true;
        loopMusicAudioSource.Stop();

        // Each channel gets its own persistent GameObject named "SFXch" plus its index, routed to
        // the SFX mixer group with the custom 3D curves and doppler turned off.
        for(int i = 0; i < maxSfxChannels; i++) {
            GameObject _sfx = new GameObject();
            DontDestroyOnLoad(_sfx);
            _sfx.transform.position = Vector3.zero;

            AudioSource _audioSource = _sfx.AddComponent<AudioSource>();
            _audioSource.outputAudioMixerGroup = sfxMixerGroup;
            _audioSource.playOnAwake = false;
            _audioSource.loop = false;
            _audioSource.rolloffMode = AudioRolloffMode.Custom;
            _audioSource.dopplerLevel = 0f;
            _audioSource.priority = 128;
            _sfx.name = "SFXch" + i;

            channelsAS[i].audioSource = _sfx.GetComponent<AudioSource>();
            channelsAS[i].audioSource.rolloffMode = AudioRolloffMode.Custom;
            channelsAS[i].audioSource.minDistance = 6f; channelsAS[i].audioSource.maxDistance = 18f;
            channelsAS[i].audioSource.SetCustomCurve(AudioSourceCurveType.CustomRolloff, falloffCurveFor3dSound);
            channelsAS[i].audioSource.SetCustomCurve(AudioSourceCurveType.Spread, spreadCurveFor3dSound);
            channelsAS[i].audioSource.SetCustomCurve(AudioSourceCurveType.ReverbZoneMix, reverbCurveFor3dSound);
            channelsAS[i].audioSource.dopplerLevel = 0f;

            // Indices are added in order, so the first plays use channels 0, 1, 2 and so on.
            freeSFX.Add(i);
        }

        initialized = true;
    }

    /// <summary>
    /// Stops and disables every source, unloads the clips loaded through MyLoadAudioClipFromCache
    /// and empties the pools; channelsAS is left null, so Initialize has to be called again before
    /// channels are used.
    /// </summary>
    public void ReleaseAllResources() {
        defaultMusicAudioSource.Stop();
        defaultMusicAudioSource.clip = null;
        defaultMusicAudioSource.enabled = false;

        loopMusicAudioSource.Stop();
        loopMusicAudioSource.clip = null;
        loopMusicAudioSource.enabled = false;

        for(int i = 0; i < channelsAS.Length; i++) {
            channelsAS[i].audioSource.Stop();
            channelsAS[i].audioSource.clip = null;
            channelsAS[i].audioSource.enabled = false;
            channelsAS[i].group = string.Empty;
            channelsAS[i].sfxname = string.Empty;

            channelsAS[i] = null;
        }

        channelsAS = null;

        foreach(var item in AudioClipObjects) {
            Resources.UnloadAsset(item);
        }
        AudioClipObjects.Clear();
        audioclipCache.Clear();

        usedSFX.Clear();
        freeSFX.Clear();
    }

    public void SetMusicFadeTime(float _timeInSec) {
        musicFadeTime = _timeInSec;
    }

    /// <summary>
    /// Looks up the first MUSICS entry with the given name. If the same clip is already playing
    /// normally, only the current-track fields are refreshed. Otherwise it starts at once, swaps at
    /// once, or fades the current music out and then starts the new one. A track with a loop clip
    /// always has its main clip played without looping, so the loop source can take over.
    /// </summary>
    public void PlayMusic(string _musicName, bool _forceLoop = true, bool _instantSwap = false) {

        MusicClass newMusic = null;

        musicEndEvent = null;
        musicEnded = false;

        for(int i = 0; i < MUSICS.Length; i++) {
            if(MUSICS[i].NAME == _musicName) {
                newMusic = MUSICS[i];
                break;
            }
        }

        // The end event is already cleared and musicEnded is false at this point, even when the
        // request is rejected.
        if(newMusic == null || newMusic.music == null) {
            Debug.LogError("EvilAudioManager: music audio clip " + _musicName + " not found");
            return;
        }

        if(musicAudioSource == null || musicAudioSource.enabled == false) {
            Debug.LogError("EvilAudioManager: lost musicAudioSource");
            return;
        }

        isMusicPlaying = true;

        currentMusicName = newMusic.NAME;
        currentMusicTempo = newMusic.tempoBpm;
        // The bounce timer's step becomes one beat in seconds, e.g. 60 / 120 = 0.5 s for 120 bpm.
        TimerSystem.Self.getTimer(TimerSystem.StepTimer.TimerTypes.GeneralBounceAtMusicBpm).timeStep = 60f / currentMusicTempo;
        currentMusicLength = newMusic.music.length;
        currentMusicSyncDelay = newMusic.syncDelay;
        currentMusicOwnVolume = newMusic.volume;


        // The current-track fields above are updated even when this early return is taken.
        if(newMusic.music == musicAudioSource.clip && !dirtyMusicClip && musicAudioSource.isPlaying && !musicEnded) {
            // same music
            return;
        }

        if(musicAudioSource.isPlaying) {

            // Instant swap cuts the current music without a fade.
            if(_instantSwap) {
                if(newMusic.loopMusic != null) {
                    currentMusicHasLoopingPart = true;
                    _forceLoop = false;
                } else {
                    currentMusicHasLoopingPart = false;
                }

                loopMusicAudioSource.Stop();
                usingLoopMusicAudioSource = false;
                MyCustomPlayMusic(newMusic.music, _forceLoop, newMusic.loopMusic);
            } else {
                // During the fade, musicEnded stays true so Update does not mistake the fading
                // track for one that ended on its own; the completion callback resets both flags
                // before starting the new track.
                dirtyMusicClip = true;
                musicEnded = true;
                Easing.easeFloat(musicAudioSource.volume, 0f, musicFadeTime, EasingType.OutCubic, RenderTimerType.UnityUpdate)
                .setOnEasingProgressFloat((Easing es, float val) => {
                    musicAudioSource.volume = val;
                })
                .setOnEasingComplete((Easing es) => {

                    if(newMusic.loopMusic != null) {
                        currentMusicHasLoopingPart = true;
                        _forceLoop = false;
                    } else {
                        currentMusicHasLoopingPart = false;
                    }

                    dirtyMusicClip = false;
                    musicEnded = false;
                    loopMusicAudioSource.Stop();
                    usingLoopMusicAudioSource = false;
                    MyCustomPlayMusic(newMusic.music, _forceLoop, newMusic.loopMusic);
                });
            }
        } else {     // start music playing

            // Nothing audible, so the new track starts directly on the main-clip source.
            if(newMusic.loopMusic != null) {
                currentMusicHasLoopingPart = true;
                _forceLoop = false;
            } else {
                currentMusicHasLoopingPart = false;
            }

            loopMusicAudioSource.Stop();
            usingLoopMusicAudioSource = false;
            MyCustomPlayMusic(newMusic.music, _forceLoop, newMusic.loopMusic);
            dirtyMusicClip = false;
        }
    }

    /// <summary>
    /// Fades the current music out over musicFadeTime; the loop part, when present, is stopped at
    /// once and the main-clip source becomes current again.
    /// </summary>
    public void StopMusic() {

        musicEndEvent = null;
        musicEnded = true;

        isMusicPlaying = false;

        if(currentMusicHasLoopingPart) {
            loopMusicAudioSource.Stop();
            usingLoopMusicAudioSource = false;
        }

        if(debug) {
            Debug.Log("AUDIOMANAGER: Stop music " + musicFadeTime);
        }
        // Nothing more to do when the current source is disabled or already silent.
        if(!musicAudioSource.enabled || !musicAudioSource.isPlaying) {
            return;
        }

        dirtyMusicClip = true;

        Easing.easeFloat(musicAudioSource.volume, 0f, musicFadeTime, EasingType.OutCubic, RenderTimerType.UnityUpdate)
        .setOnEasingProgressFloat((Easing es, float val) => {
            // A PlayMusic call during the fade sets isMusicPlaying back to true, after which both
            // callbacks stop touching the source.
            if(!isMusicPlaying) {
                musicAudioSource.volume = val;
            }
        })
        .setOnEasingComplete((Easing es) => {
            if(isMusicPlaying) {
                return;
            }
            dirtyMusicClip = true;
            musicAudioSource.Stop();
            musicAudioSource.clip = null;
        });
    }

    public void MuteMusic(bool _muted) {
        mutedMusic = _muted;
    }

    /// <summary>
    /// Applies the same linear maximum to every group, by name, through SetSFXGroupVolume.
    /// </summary>
    public void SetAllSfxGroupsMaxVolume(float _maxVolume) {
        foreach(var item in SFXS) {
            SetSFXGroupVolume(item.GroupName, _maxVolume);
        }
    }

    // _______ PlaySFX _______

    public int PlaySFX(string _group, string _sfx, LoopType _loop = LoopType.NoLoop) {
        // 2D play with every optional argument unused; returns the channel index or -1.
        return MyPlaySFX2(_group, _sfx, Vector3.zero, null, false, _loop, -1, -1, -1, -1, -1);
    }

    public int PlaySFX(string _group, string _sfx, float _fadeIN, float _rndPitch, float _absPitch, LoopType _loop = LoopType.NoLoop) {
        return MyPlaySFX2(_group, _sfx, Vector3.zero, null, false, _loop, -1, -1, _fadeIN, _rndPitch, _absPitch);
    }

    public int PlaySFX(string _group, string _sfx, float _fadeIN, LoopType _loop = LoopType.NoLoop) {
        return MyPlaySFX2(_group, _sfx, Vector3.zero, null, false, _loop, -1, -1, _fadeIN, -1, -1);
    }

    // _______ PlaySFXDuration _______

    public int PlaySFXDuration(string _group, string _sfx, float _startTime, float _duration) {
        // Plays the clip from _startTime for _duration seconds; LateUpdate stops it once the
        // channel timer reaches the duration.
        return MyPlaySFX2(_group, _sfx, Vector3.zero, null, false, LoopType.NoLoop, _startTime, _duration, -1, -1, -1);
    }

    public int PlaySFXDuration(string _group, string _sfx, float _startTime, float _duration, float _fadeIN) {
        return MyPlaySFX2(_group, _sfx, Vector3.zero, null, false, LoopType.NoLoop, _startTime, _duration, _fadeIN, -1, -1);
    }

    // _______ PlaySFX3D _______

    public int PlaySFX3D(string _group, string _sfx, Transform _transform, LoopType _loop = LoopType.NoLoop) {
        // Follows the transform each LateUpdate while the channel plays.
        return MyPlaySFX2(_group, _sfx, Vector3.zero, _transform, true, _loop, -1, -1, -1, -1, -1);
    }

    public int PlaySFX3D(string _group, string _sfx, Transform _transform, float _fadeIN, LoopType _loop = LoopType.NoLoop) {
        return MyPlaySFX2(_group, _sfx, Vector3.zero, _transform, true, _loop, -1, -1, _fadeIN, -1, -1);
    }

    public int PlaySFX3D(string _group, string _sfx, Vector3 _position, LoopType _loop = LoopType.NoLoop) {
        // Plays at a fixed world position, which LateUpdate does not move.
        return MyPlaySFX2(_group, _sfx, _position, null, true, _loop, -1, -1, -1, -1, -1);
    }
    public int PlaySFX3D(string _group, string _sfx, Vector3 _position, float _fadeIN, LoopType _loop = LoopType.NoLoop) {
        return MyPlaySFX2(_group, _sfx, _position, null, true, _loop, -1, -1, _fadeIN, -1, -1);
    }

    //_______ StopSFX _______
    /// <summary>
    /// This function stops a specific audio clip
    /// </summary>
    /// <param name="_group">Group in which the clip resides (es: "OneShot")</param>
    /// <param name="_sfx">Name of the audio clip (es: "squirtleBubbling")</param>
    /// <param name="_immediateStop">If false the clips stop looping and end on their own</param>
    public void StopSFXbyName(string _group, string _sfx, bool _immediateStop) {
        // A fade-out of -1 means no fade.
        myStopSFX(_group, _sfx, -1, _immediateStop, -1f);
    }

    public void StopSFXbyName(string _group, string _sfx, bool _immediateStop, float _fadeOUT) {
        myStopSFX(_group, _sfx, -1, _immediateStop, _fadeOUT);
    }

    /// <summary>
    /// This function stops a clip by using its Channel ID.
    /// The Channel ID is provided each time an audio clip is played
    /// </summary>
    /// <param name="_id">The Channel ID of the sound we want to stop</param>
    /// <param name="_immediateStop">If false the clip won't be terminated but will have been queued to stop playing</param>
    public void StopSFXbyID(int _id, bool _immediateStop = true) {
        // A negative id is treated as a stop by name with empty group and name.
        myStopSFX(string.Empty, string.Empty, _id, _immediateStop, -1f);
    }

    public void StopSFXbyID(int _id, bool _immediateStop, float _fadeOUT) {
        myStopSFX(string.Empty, string.Empty, _id, _immediateStop, _fadeOUT);
    }

    /// <summary>
    /// Sets the maximum volume for all the clips that belong to a specific group
    /// </summary>
    /// <param name="_groupName">The audio group that we want to edit</param>
    /// <param name="_volume">Preset desired volume (0 to 1)</param>
    public void SetSFXGroupVolume(string _groupName, float _volume) {
        for(int i = 0; i < SFXS.Length; i++) {
            // Case-insensitive match, and every group with a matching name is updated; the value
            // is clamped to 0..1 by the GroupMaxVolume setter and reaches only effects played
            // afterwards.
            if(SFXS[i].GroupName.ToLower() == _groupName.ToLower()) {
                SFXS[i].GroupMaxVolume = _volume;
            }
        }
    }

    /// <summary>
    /// Set to mute every PlaySFX call
    /// </summary>
    public void MuteAllSFXs(bool _muted) {
        // Takes effect through GroupMaxVolume at the next play; sounds already playing keep their
        // volume.
        mutedAllSfx = _muted;
    }

    public void MuteSFXsByGroup(string _group, bool _muted) {
        for(int i = 0; i < SFXS.Length; i++) {
            // Case-insensitive; like the global mute, it affects only later plays.
            if(SFXS[i].GroupName.ToLower() == _group.ToLower()) {
                SFXS[i].GroupMuted = _muted;
            }
        }
    }

    public void setListeningCamera(Camera _cam) {
        listeningCamera = _cam;
    }

    /// <summary>
    /// Exponent applied to the master volume. Example: with 2, a master of 0.5 becomes 0.25.
    /// </summary>
    public float exponentialFix;

    /// <summary>
    /// Static, but reads exponentialFix from the current instance, so it needs Awake to have run.
    /// </summary>
    public static float exponentialVolumeTranslation(float volume) {
        return Mathf.Pow(volume, _self.exponentialFix);
    }

    #region Preventing overlapping of the same SFX
    /// <summary>
    /// Minimum gap in seconds between two plays of the same group+name key.
    /// </summary>
    private float minSfxSeconds = 0.02f;
    /// <summary>
    /// Length in seconds of the window over which plays per key are counted.
    /// </summary>
    private float sfxIntervalInSeconds = 0.4f;
    /// <summary>
    /// Plays per key allowed within the window; a call is refused once the key already holds this
    /// many timestamps.
    /// </summary>
    private int maxSfxInInterval = 4;
    /// <summary>
    /// Per key, the timestamps of accepted plays in ascending order, so the first is always the
    /// oldest.
    /// </summary>
    private Dictionary<string, List<float>> sfxInInterval = new Dictionary<string, List<float>>();
    /// <summary>
    /// Scratch reference for the TryGetValue lookup in MyPlaySFX2.
    /// </summary>
    private List<float> cachedCheckList;
    private List<string> sfxInIntervalToRemove = new List<string>();
    #endregion

    /// <summary>
    /// True whenever no track is expected to end on its own, which keeps Update from firing
    /// musicEndEvent.
    /// </summary>
    private bool musicEnded = true;

    #region Looping sfx
    /// <summary>
    /// Pauses only the restarting of LoopNewSound effects; clips already playing keep playing.
    /// </summary>
    public bool loopingSoundsPaused = false;

    /// <summary>
    /// Snapshot of the original play arguments, so Update can replay the effect on the same channel
    /// with the same settings.
    /// </summary>
    private class LoopingSfx {
        public string group;
        public string sfxname;
        public Vector3 position;
        public Transform transform;
        public bool play3D;

        public float startTime;
        public float duration;
        public float fadeIN;
        public float rndPitch;
        public float absPitch;
        public int audioSourceChannel;

        public LoopingSfx(string _group, string _sfxname, Vector3 _position, Transform _transform,
                          bool _play3D, float _startTime, float _duration, float _fadeIN, float _rndPitch, float _absPitch, int _audioSourceChannel) {

            this.group = _group;
            this.sfxname = _sfxname;

            this.position = _position;
            this.transform = _transform;
            this.play3D = _play3D;

            this.startTime = _startTime;
            this.duration = _duration;
            this.fadeIN = _fadeIN;
            this.rndPitch = _rndPitch;
            this.absPitch = _absPitch;
            this.audioSourceChannel = _audioSourceChannel;
        }
    }

    /// <summary>
    /// Keyed by channel index; an entry is removed only when that channel is stopped through
    /// myStopAudioChannel.
    /// </summary>
    Dictionary<int, LoopingSfx> loopingSoundEffects = new Dictionary<int, LoopingSfx>();
    #endregion
}
