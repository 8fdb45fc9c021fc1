/*
 * Keeps one persistent localization object that picks English or Russian from the device language
 * and switches textures and text to match. Awake keeps the first instance, destroys later copies
 * and swaps each listed material's main texture. The static SetTextMesh overloads always write the
 * English text when given one. They change font, material or colour and text only in Russian mode,
 * which needs the kept instance for its font.
 */
using UnityEngine;

[System.Serializable]
public class MaterialToLocalizate
{
    public Material material;
    public Texture rusTexture;
    public Texture engTexture;
}

[System.Serializable]
public class Localization : MonoBehaviour
{
    public Font rusFont;
    public Material rusFontMat;
    public MaterialToLocalizate[] materials;
    static Localization _this;
    static LOCALIZATION current = LOCALIZATION.DEFAULT;
    public void Awake()
    {
        // A second copy is destroyed, so _this stays the first instance and survives scene loads.
        if (_this)
        {
            Destroy(gameObject);
            return;
        }
        else
            _this = this;

        DontDestroyOnLoad(gameObject);

        current = LOCALIZATION.ENGLISH;
        string language = SocialIntegrationBinding.GetDeviceLanguage();
        // Device language ru, uk or be selects Russian; any other value leaves English.
        if (language == "ru") current = LOCALIZATION.RUSSIAN;
        else if (language == "uk") current = LOCALIZATION.RUSSIAN;
        else if (language == "be") current = LOCALIZATION.RUSSIAN;
        // Every listed material gets its Russian or English texture once, at startup.
        foreach (MaterialToLocalizate _mtl in materials)
            _mtl.material.mainTexture = IsRussian() ? _mtl.rusTexture : _mtl.engTexture;
    }
    public static bool IsRussian()
    {
        return current == LOCALIZATION.RUSSIAN;
    }
    public static void SetTextMesh(TextMesh tm, string engText, string rusText)
    {
        tm.text = engText;
        SetTextMesh(tm, rusText);
    }
    public static void SetTextMesh(TextMesh tm, string rusText)
    {
        // In English mode the mesh keeps its current font, material and text.
        if (!IsRussian()) return ;
        tm.font = _this.rusFont;
        tm.renderer.material = _this.rusFontMat;
        tm.text = rusText;
    }

    public static void SetTextMesh(TextMesh tm, Material fontMaterial, string engText, string rusText)
    {
        tm.text = engText;
        SetTextMesh(tm, fontMaterial, rusText);
    }
    public static void SetTextMesh(TextMesh tm, Material fontMaterial, string rusText)
    {
        if (!IsRussian()) return;
        tm.font = _this.rusFont;
        tm.renderer.material = fontMaterial;
        tm.text = rusText;
    }

    public static void SetTextMesh(TextMesh tm, Color fontColor, string engText, string rusText)
    {
        tm.text = engText;
        SetTextMesh(tm, fontColor, rusText);
    }
    /// <summary>
    /// Works like the plain Russian overload but also tints the Russian font material with
    /// fontColor.
    /// </summary>
    public static void SetTextMesh(TextMesh tm, Color fontColor, string rusText)
    {
        if (!IsRussian()) return;
        tm.font = _this.rusFont;
        tm.renderer.material = _this.rusFontMat;
        tm.renderer.material.color = fontColor;
        tm.text = rusText;
    }
}
