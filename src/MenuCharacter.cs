/*
 * Shows one character, picked at random on wake, as a two-texture animation with its name label
 * taken from the catalog by index. Every frameTime seconds of interface time, the left and right
 * textures advance to the next frame and loop back to the first after the last.
 */
using UnityEngine;

public class MenuCharacter : MonoBehaviour
{
    public UITexture left, right;
    public UILabel label;
    public Character[] characters;
    int characterI, frameI;
    float startTime;
    public float frameTime = 0.5f;

    [System.Serializable]
    public class Character
    {
        public Frame[] frames;
    }

    [System.Serializable]
    public class Frame
    {
        public Texture left, right;
    }

    private void Awake()
    {
        // Back-dating by one frameTime makes the first Update swap frames at once.
        startTime = EvilTimer.interfaceTimer.time - frameTime;
        characterI = Random.Range(0, characters.Length);
        label.text = CatalogManager.Self["MAINMENU_CHARACTER_" + characterI];
        left.mainTexture = characters[characterI].frames[frameI].left;
        right.mainTexture = characters[characterI].frames[frameI].right;
    }

    // Update is called once per frame
    void Update()
    {
        if (EvilTimer.interfaceTimer.time - startTime >= frameTime)
        {
            startTime = EvilTimer.interfaceTimer.time;
            left.mainTexture = characters[characterI].frames[frameI].left;
            right.mainTexture = characters[characterI].frames[frameI].right;
            // The index moves on after the textures are set. With three frames, the display cycles
            // 0, 1, 2, 0.
            frameI++;
            if (frameI >= characters[characterI].frames.Length)
            {
                frameI = 0;
            }
        }
    }
}
