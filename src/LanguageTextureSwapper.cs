/*
 * Shows a language-specific texture on a UI texture and updates it whenever the catalog language
 * changes. When no texture is set for the current language, it falls back to the texture the
 * widget had at startup.
 */
using UnityEngine;

public class LanguageTextureSwapper : MonoBehaviour
{
    private UITexture myUiTexture;
    public Texture englishTexture;
    public Texture italianTexture;
    public Texture japaneseTexture;
    public Texture traditionalChineseTexture;
    public Texture simplifiedChineseTexture;
    public Texture koreanTexture;

    private Texture defaultTexture;

    void Awake()
    {
        myUiTexture = GetComponent<UITexture>();
        // Captured before any swap so the original texture can be restored later.
        defaultTexture = myUiTexture.mainTexture;

        CatalogManager.onLanguageSwap += refreshTexture;
        // Applied right away because the language may have been chosen before this object woke.
        refreshTexture(CatalogManager.currentLanguage);
    }

    void OnDestroy()
    {
        // Unsubscribing keeps language swaps from calling into a destroyed object.
        CatalogManager.onLanguageSwap -= refreshTexture;
    }

    void refreshTexture(string currentLanguage)
    {
        bool isLanguageFound = false;
        switch (currentLanguage)
        {
            case "English":
                if (englishTexture != null)
                {
                    isLanguageFound = true;
                    myUiTexture.mainTexture = englishTexture;
                }
                break;


            case "Italian":
                if (italianTexture != null)
                {
                    isLanguageFound = true;
                    myUiTexture.mainTexture = italianTexture;
                }
                break;

            case "Japanese":
                if (japaneseTexture != null)
                {
                    isLanguageFound = true;
                    myUiTexture.mainTexture = japaneseTexture;
                }
                break;

            case "Traditional Chinese":
                if (traditionalChineseTexture != null)
                {
                    isLanguageFound = true;
                    myUiTexture.mainTexture = traditionalChineseTexture;
                }
                break;

            case "Simplified Chinese":
                if (simplifiedChineseTexture != null)
                {
                    isLanguageFound = true;
                    myUiTexture.mainTexture = simplifiedChineseTexture;
                }
                break;

            case "Korean":
                if (koreanTexture != null)
                {
                    isLanguageFound = true;
                    myUiTexture.mainTexture = koreanTexture;
                }
                break;

            // Unknown language names use the English texture when one is set.
            default:
                if (englishTexture != null)
                {
                    isLanguageFound = true;
                    myUiTexture.mainTexture = englishTexture;
                }
                break;
        }

        // A missing texture falls back to the original, not to English. For example, "Korean" with
        // no Korean texture shows the startup texture.
        if(!isLanguageFound)
        {
            myUiTexture.mainTexture = defaultTexture;
        }
    }

}
