/*
 * Deactivates this GameObject at Start when the build platform is PS4.
 */
using UnityEngine;

public class DisableOnPS4 : MonoBehaviour
{
    private void Start()
    {
        if ( GameOptions.Self.getBuildPlatform() == GameOptions.BuildPlatform.PS4 )
        {
            gameObject.SetActive( false );
        }
    }
}
