/*
 * Extension methods on Animator that set many bool parameters at once, or return every controller
 * parameter to its default and then fire a reset trigger.
 */
using UnityEngine;

public static class AnimatorExtensions {

    public static void SetBool(this Animator anim, string[] bools, bool enable) {
        for (int i = 0; i < bools.Length; i ++) {
            anim.SetBool(bools[i], enable);
        }
    }

    /// <summary>
    /// Bools, ints and floats go back to their declared defaults and triggers are cleared. The
    /// reset trigger is set after the loop, so it stays set even if it is itself a trigger
    /// parameter that the loop just cleared.
    /// </summary>
    public static void ResetAnimator(this Animator anim, string stateResetTrigger="resetAnimator") {
        foreach(AnimatorControllerParameter parameter in anim.parameters) {
            switch(parameter.type) {
            case AnimatorControllerParameterType.Bool:
                anim.SetBool(parameter.name, parameter.defaultBool);
                break;
            case AnimatorControllerParameterType.Int:
                anim.SetInteger(parameter.name, parameter.defaultInt);
                break;
            case AnimatorControllerParameterType.Float:
                anim.SetFloat(parameter.name, parameter.defaultFloat);
                break;
            case AnimatorControllerParameterType.Trigger:
                anim.ResetTrigger(parameter.name);
                break;
            }
        }
        anim.SetTrigger(stateResetTrigger);
    }
}
