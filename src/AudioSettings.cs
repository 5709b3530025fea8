/*
 * Saves audio volumes and mute flags as one comma-separated line under the "AudioSettings" key
 * through EvilFileSystem, and pushes them into EvilAudioManager. loadAndApply tries the stored
 * line and falls back to the defaults below when it is absent or malformed.
 * saveCurrentAudioSettings writes the manager's current state back and saves at once. Fields are
 * written in the order master, music, sfx, mute music, mute sfx, and the loader reads them in that
 * same order.
 */
using UnityEngine;
using System;
using System.Globalization;

public class AudioSettings
{
    /// <summary>
    /// These defaults are used only when no valid saved line exists.
    /// </summary>
    static float defaultMasterVolume = 0.7f;
    static float defaultMusicVolume = 1.0f;
    static float defaultSfxVolume = 1.0f;

    public AudioSettings()
    {
    }

    public static void loadAndApply()
    {
        bool loaded = tryToLoadAndApplySettings();
        if ( !loaded )
        {
            applyAudioSettings(defaultMasterVolume, defaultMusicVolume, defaultSfxVolume, false, false);
        }
    }

    /// <summary>
    /// Every value is written through the shared EvilAudioManager.Self. The single sfx volume is
    /// applied to all sfx groups at once.
    /// </summary>
    static void applyAudioSettings(float masterVol, float musicVol, float sfxVol, bool muteMusic, bool muteSfx)
    {
        EvilAudioManager.Self.masterAudioVolume = masterVol;
        EvilAudioManager.Self.maxMusicVolume = musicVol;
        EvilAudioManager.Self.SetAllSfxGroupsMaxVolume(sfxVol);
        EvilAudioManager.Self.MuteMusic(muteMusic);
        EvilAudioManager.Self.MuteAllSFXs(muteSfx);
    }

    public static void toggleMuteMusic()
    {
        bool muteState = EvilAudioManager.Self.mutedMusic;
        EvilAudioManager.Self.MuteMusic(!muteState);
    }

    public static void toggleMuteSfx()
    {
        bool muteState = EvilAudioManager.Self.mutedAllSfx;
        EvilAudioManager.Self.MuteAllSFXs(!muteState);
    }

    /// <summary>
    /// Any parse failure returns false before the manager is touched, so a malformed line never
    /// applies only part of its values. Example: "0.5,1,0.8,False,True" applies master 0.5, music 1
    /// and sfx 0.8, with music unmuted and sfx muted.
    /// </summary>
    static bool tryToLoadAndApplySettings()
    {
        string audioSettingsStr = EvilFileSystem.Self.PPGetString("AudioSettings",String.Empty);

        // String.Split always returns at least one element. An empty stored string therefore
        // reaches the field-count check as one empty entry and fails there.
        string[] lines = audioSettingsStr.Split('\n');

        float masterVol = 0;
        float musicVol = 0;
        float sfxVol = 0;
        bool muteMusic = false;
        bool muteSFX = false;

        if (lines.Length == 0)
        {
            return false;
        }

        string[] values = lines[0].Split(',');
        // Fields beyond the fifth are ignored.
        if (values.Length < 5)
        {
            return false;
        }

        // Invariant culture keeps "0.5" parsing the same on every device locale, matching the
        // invariant formatting used when saving.
        if (!float.TryParse(values[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out masterVol))
        {
            return false;
        }

        if (!float.TryParse(values[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out musicVol))
        {
            return false;
        }

        if (!float.TryParse(values[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out sfxVol))
        {
            return false;
        }

        // bool.TryParse accepts "True" and "False" in any case, which matches how the save
        // concatenation writes bools.
        if (!bool.TryParse(values[3], out muteMusic))
        {
            return false;
        }

        if (!bool.TryParse(values[4], out muteSFX))
        {
            return false;
        }

        applyAudioSettings(masterVol, musicVol, sfxVol, muteMusic, muteSFX);
        return true;
    }

    public static void saveCurrentAudioSettings()
    {
        // Only the first sfx group's volume is written, because loading applies one value to all
        // groups. The two bools are appended with their default ToString, giving "True" or
        // "False".
        string settingsToSave = 
            EvilAudioManager.Self.masterAudioVolume.ToString(CultureInfo.InvariantCulture)+","+
            EvilAudioManager.Self.getLinearMusicMaxVolume().ToString(CultureInfo.InvariantCulture)+","+
            EvilAudioManager.Self.SFXS[0].GetLinearGroupMaxVolume().ToString(CultureInfo.InvariantCulture)+","+
            EvilAudioManager.Self.mutedMusic+","+
            EvilAudioManager.Self.mutedAllSfx;

        EvilFileSystem.Self.PPSetString("AudioSettings", settingsToSave);
        EvilFileSystem.Self.PPSave();
    }
}
