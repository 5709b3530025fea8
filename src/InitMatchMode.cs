/*
 * Waits three Unity update frames through nested easeNextFrame callbacks, then adds a
 * SetMotorBehaviour to each playing player's controller object, so the component is attached only
 * after those frames have passed.
 */
using UnityEngine;
using Rewired;

public class InitMatchMode : MonoBehaviour
{
    private void Start()
    {
        Easing.easeNextFrame(string.Empty, delegate(Easing es)
        {
            Easing.easeNextFrame(string.Empty, delegate(Easing _es)
            {
                Easing.easeNextFrame(string.Empty, delegate(Easing __es)
                {
                    foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
                    {
                        playerEntity.playerController.gameObject.AddComponent<SetMotorBehaviour>();
                    }
                }, RenderTimerType.UnityUpdate);
            }, RenderTimerType.UnityUpdate);
        }, RenderTimerType.UnityUpdate);
    }
}
