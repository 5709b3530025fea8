/*
 * Base player manager with a static Self cleared on destroy, plus overridable no-op hooks for
 * disabling control and closing the HUD.
 */
using UnityEngine;
using Rewired;


public class PlayerManager : MonoBehaviour{
  protected static PlayerManager _playerManagerSelf;
  public static PlayerManager Self {
    get{
      return _playerManagerSelf;
    }
  }

  protected void OnDestroy(){
    _playerManagerSelf = null;
  }

  public virtual void disableController( bool _disable ){
  }

  public virtual void closeHud(){
  }
}
