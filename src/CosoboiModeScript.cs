/// <summary>
/// A script extension that triggers a gameboy mode effect on the camera and a new song
/// </summary>
public class CosoboiModeScript : PerkScript
{
    //statics
    private static int activeCosoboiModes = 0;
    private static bool cosoboiModeActive = false;
    /// <summary>
    /// The music that was playing when the first instance started; it is restored when the last
    /// instance ends.
    /// </summary>
    private static string oldSong;

    private void Start() {
        // Only the first live instance starts the mode; later instances only raise the shared
        // count.
        if (activeCosoboiModes == 0) {
            startCosoboiMode();
        }
        activeCosoboiModes++;
    }

    private void OnDestroy() {
        activeCosoboiModes--;
        // The mode stops only once the last instance is destroyed.
        if (activeCosoboiModes == 0) {
            stopCosoboiMode();
        }
    }

    private void startCosoboiMode()
    {
        // The current song is saved before switching so stopCosoboiMode can restore it.
        oldSong = EvilAudioManager.Self.currentMusicName;
        cosoboiModeActive = true;
        EvilAudioManager.Self.PlayMusic("ThemeMetal");
        PlayerProfileManager.Self.unlockAchievement("EatCosoBoi");
        CameraController.Self.SetGameboyMode(true);
    }
    
    private void stopCosoboiMode()
    {
        cosoboiModeActive = false;
        EvilAudioManager.Self.PlayMusic(oldSong);
        CameraController.Self.SetGameboyMode(false);
    }
}
