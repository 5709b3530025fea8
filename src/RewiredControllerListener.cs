/*
 * Listens for button releases of named actions on Rewired's system player and reports which
 * joystick or keyboard produced them. create adds the component, stores the caller's list itself
 * rather than a copy, and subscribes the handler; nothing is reported until listenerActivated is
 * set true.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class RewiredControllerListener : MonoBehaviour
{
    public event OnActionListened onActionListened;
    public delegate void OnActionListened(Rewired.Controller sourceController, string actionListened);
    public List<string> actionStringToListen = new List<string>();
    public bool listenerActivated = false;

    public static RewiredControllerListener create(GameObject target, List<string> actionStrings, OnActionListened onAction)
    {
        RewiredControllerListener listener = target.AddComponent<RewiredControllerListener>();
        listener.actionStringToListen = actionStrings;
        listener.onActionListened += onAction;
        return listener;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < actionStringToListen.Count; i++)
        {
            if (listenerActivated == true)
            {
                // GetButtonUp is true only in the frame of release, so each release is seen once
                // per listed action.
                if (ReInput.players.SystemPlayer.GetButtonUp(actionStringToListen[i]))
                {
                    Rewired.Controller controller = checkActionPressedInAnySystemPlayerControllers(actionStringToListen[i]);
                    // A null controller, meaning no released button was matched, and other
                    // controller types such as a mouse are dropped.
                    if (controller != null &&
                        (controller.type == ControllerType.Joystick ||
                        controller.type == ControllerType.Keyboard))
                    {
                        if (onActionListened != null)
                        {
                            onActionListened(controller, actionStringToListen[i]);
                        }
                    }
                }
            }
        }
    }

    public Rewired.Controller checkActionPressedInAnySystemPlayerControllers( string _action ){
		int buttonIndex = -1000;
		ControllerMap[] allMaps = ReInput.players.SystemPlayer.controllers.maps.GetAllMaps();

		foreach(ControllerMap c in allMaps){
			if(c != null ){
                if (c.ContainsAction(_action) == false)
                {
                    continue;
                }

                ActionElementMap[] buttonsForAction = c.GetButtonMapsWithAction(_action);

				foreach( ActionElementMap a in buttonsForAction ){
					// The index comes from one map but is tested on every system-player controller
					// in turn, and the first whose button at that index was released is returned;
					// null means none matched.
					buttonIndex = a.elementIndex;
					foreach(Rewired.Controller cont in ReInput.players.SystemPlayer.controllers.Controllers){
						if(cont.GetButtonUp( buttonIndex ) ){
							return cont;
						}
					}
				}
			}
		}

		return null;
	}
}
