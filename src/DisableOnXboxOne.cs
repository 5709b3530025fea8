/*
 * Deactivates this GameObject at Start when the build platform reports XBOXONE.
 */
using UnityEngine;


public class DisableOnXboxOne : MonoBehaviour
{
    private void Start()
    {
        if ( GameOptions.Self.getBuildPlatform() == GameOptions.BuildPlatform.XBOXONE )
        {
            gameObject.SetActive( false );
        }
    }
}
