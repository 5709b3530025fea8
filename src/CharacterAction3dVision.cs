/// <summary>
/// At activation, plays the 3dVision sound once and puts the camera into 3D mode.
/// </summary>
public class CharacterAction3dVision : CharacterActionAnimated
{
    protected override void _animatedActionActivation()
    {
        EvilAudioManager.Self.PlaySFX("3DSOUND", "3dVision", EvilAudioManager.LoopType.NoLoop);
        CameraController.Self.activate3dMode(10f);
    }
}
