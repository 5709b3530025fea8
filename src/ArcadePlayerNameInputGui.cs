/*
 * Lets one arcade player enter a name of charCount characters with a vertical stick and a fire
 * button, shown in a label with a blinking cursor character. Each Update toggles the cursor colour
 * every blinkTime seconds and reads input under the "P<n>_" prefix. It then steps or appends the
 * current character and rebuilds the label text. complete becomes true once the name reaches
 * charCount characters.
 */
using UnityEngine;

using Rewired;

public class ArcadePlayerNameInputGui : MonoBehaviour {
    public UILabel       label;
    public int           charCount = 3;

    public string        playerName = string.Empty;
    public float         blinkTime = 0.5f;
    public Color         color1;
    public Color         color2;
    public int           playerNumber = 1;

    private bool         blink = false;
    private float        lastBlink;
    /// <summary>
    /// Ranges from '@' to 'Z'. '@' means blank: it is appended as a space and shown as '_'.
    /// </summary>
    private char         currentChar = 'A';
    /// <summary>
    /// Gates input. Holding fire adds only one character until the controls return to neutral, and
    /// a held stick repeats one step every 0.25 s.
    /// </summary>
    private bool         acceptInput = true;

    public bool          complete = false;
    private Color        c;
    private float        lastInput;

    void Start () {
    }
    void Update () {
        string inputPre = "P" + playerNumber + "_";
        if (Time.time - lastBlink > blinkTime) {
            lastBlink = Time.time;

            blink = ! blink;
            if (blink) {
                c =  color2;
            } else {
                c = color1;
            }
        }

        // Fire appends the current character and resets the cursor to '@'. Once the name is full,
        // further presses are ignored.
        if (EvilInput.GetButton(inputPre + "Fire1")) {
            if (acceptInput && playerName.Length < charCount) {
                char curC = currentChar;
                if ( '@'==curC )
                  curC = ' ';
                playerName += curC;
                currentChar = '@';

                if (playerName.Length >= charCount) {
                    complete = true;
                }
            }
            acceptInput = false;
        } else if (EvilInput.GetAxis(inputPre + "Vertical") > 0.1f) {
            if (Time.time - lastInput > 0.25f) {
                acceptInput = true;
            }

            if (acceptInput) {
                lastInput = Time.time;

                ++currentChar;
                if (currentChar > 'Z') {
                    currentChar = '@';
                }
            }
            acceptInput = false;
        } else if (EvilInput.GetAxis(inputPre + "Vertical") < -0.1f) {
            if (Time.time - lastInput > 0.25f) {
                acceptInput = true;
            }

            if (acceptInput) {
                lastInput = Time.time;

                --currentChar;
                if (currentChar < '@') {
                    currentChar = 'Z';
                }
            }
            acceptInput = false;
        } else {
            acceptInput = true;
        }

        {
            char curC = currentChar;
            if ( '@'==curC )
              curC = '_';
            if (playerName.Length < charCount) {
                // Builds label text with a bracketed hex colour tag, for example "AB[FF8000]C".
                // When the name is full, the whole name is shown in color1.
                label.text = playerName + "[" + colorToHex(c) + "]" + curC;
            } else {
                label.text = "[" + colorToHex(color1) + "]" + playerName;
            }
        }
    }

    /// <summary>
    /// The Color argument converts implicitly to Color32 with 0–255 channels. Alpha is dropped, so
    /// (255, 128, 0) becomes "FF8000".
    /// </summary>
    string colorToHex(Color32 color) {
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }
}
