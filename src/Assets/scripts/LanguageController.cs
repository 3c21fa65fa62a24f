/*
 * Localizes the component it sits on. At Start it looks up langParamName in the LanguageSO whose
 * langCode matches PlayerPrefs "lang". It fills the first component it finds, checking Text, then
 * Image, then MeshRenderer. The static Read helpers do the same lookup for any caller, and they
 * expect langs to have been filled beforehand, as LanguageStarter.Awake does.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageController : MonoBehaviour
{

    public static LanguageSO[] langs;
    public string langParamName;

    /// <summary>
    /// Only the first matching component type is filled; the early returns skip the rest.
    /// </summary>
    void Start()
    {

        Text textComponent = gameObject.GetComponent<Text>();
        if (textComponent != null)
        {
            textComponent.text = Read(langParamName);
            return;
        }

        Image imageComponent = gameObject.GetComponent<Image>();
        if (imageComponent != null)
        {
            imageComponent.sprite = ReadSprite(langParamName);
            return;
        }

        MeshRenderer renderComponent = gameObject.GetComponent<MeshRenderer>();
        if (renderComponent != null)
        {
            renderComponent.material.mainTexture = ReadTexture(langParamName);
            return;
        }
    }

    /// <summary>
    /// Falls back to returning code itself when no language matches; when the field name is absent,
    /// TextRead also returns the code.
    /// </summary>
    public static string Read(string code)
    {
        string message = code;

        LanguageSO targetLang = null;

        // The whole array is scanned with no break, so if several assets share a langCode, the
        // last one wins.
        foreach (LanguageSO lang in langs)
        {
            if (lang.langCode.ToString() == PlayerPrefs.GetString("lang"))
            {
                targetLang = lang;
            }
        }
        if (targetLang == null)
        {
            Debug.LogError("Language ScriptableObject can't find!");
            return code;
        }

        message = targetLang.TextRead(code);

        return message;
    }

    public static Sprite ReadSprite(string code)
    {
        Sprite res = null;

        LanguageSO targetLang = null;

        foreach (LanguageSO lang in langs)
        {
            if (lang.langCode.ToString() == PlayerPrefs.GetString("lang"))
            {
                targetLang = lang;
            }
        }
        if (targetLang == null)
        {
            Debug.LogError("Language ScriptableObject can't find!");
            return null;
        }

        res = targetLang.SpriteRead(code);

        return res;
    }

    public static Texture ReadTexture(string code)
    {
        Texture res = null;

        LanguageSO targetLang = null;

        foreach (LanguageSO lang in langs)
        {
            if (lang.langCode.ToString() == PlayerPrefs.GetString("lang"))
            {
                targetLang = lang;
            }
        }
        if (targetLang == null)
        {
            Debug.LogError("Language ScriptableObject can't find!");
            return null;
        }

        // Textures are taken from the named Sprite field's texture, because the asset stores
        // sprites, not textures.
        Sprite s = targetLang.SpriteRead(code);

        res = (s != null) ? s.texture : null;

        return res;
    }

    public static AudioClip ReadAudioClip(string code)
    {
        AudioClip res = null;

        LanguageSO targetLang = null;

        foreach (LanguageSO lang in langs)
        {
            if (lang.langCode.ToString() == PlayerPrefs.GetString("lang"))
            {
                targetLang = lang;
            }
        }
        if (targetLang == null)
        {
            Debug.LogError("Language ScriptableObject can't find!");
            return null;
        }

        res = targetLang.AudioClipRead(code);

        return res;
    }

    public static Sprite ReadSpriteCountryFlag(string _lang)
    {
        // Flags load from Resources "Textures/flag/<name>", with "_UNKNOWN" used when that name
        // has no sprite.
        Sprite res = Resources.Load("Textures/flag/" + _lang, typeof(Sprite)) as Sprite;
        if (res == null)
        {
            res = Resources.Load("Textures/flag/_UNKNOWN", typeof(Sprite)) as Sprite;
        }

        return res;
    }

}
