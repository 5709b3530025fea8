/*
 * Deactivates this GameObject at Start when the build platform reports SWITCH.
 */
using UnityEngine;

public class DisableOnSwitch : MonoBehaviour
{
    private void Start()
    {
        if ( GameOptions.Self.getBuildPlatform() == GameOptions.BuildPlatform.SWITCH )
        {
            gameObject.SetActive( false );
        }
    }
}
