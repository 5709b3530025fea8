/*
 * Watches for the characters of cheatCode typed in order and flips active, with a feedback sound,
 * each time the full sequence is entered. It disables itself when game options don't allow cheat
 * codes.
 */
using UnityEngine;

public class CheatCode : MonoBehaviour
{
    private static CheatCode _self;
    public static CheatCode Self
    {
        get
        {
            return _self;
        }
    }
    void Awake()
    {
        _self = this;
    }
    public string cheatCode;

    int index;

    [HideInInspector]
    public bool active;

    void Start()
    {
        if (!GameOptions.Self.allowCheatCodesActivation)
        {
            enabled = false;
            return;
        }
        index = 0;
    }

    void Update()
    {
        if (Input.anyKeyDown)
        {
            // A wrong key resets progress without being tested as a first character: for abc,
            // typing a b a leaves index 0, so a must be pressed again.
            if (Input.GetKeyDown(cheatCode[index].ToString()))
            {
                index++;
            }
            else
            {
                index = 0;
            }
        }

        if (index == cheatCode.Length)
        {
            active = !active;
            EvilAudioManager.Self.PlaySFX("GLOBAL", "SysFeedback", EvilAudioManager.LoopType.NoLoop);
            index = 0;
        }
    }
}
