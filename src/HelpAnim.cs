/*
 * Fades a help overlay in and out on a repeating cycle. Update advances a timer, keeps the
 * children hidden during the waiting phase, then shows them and pulses the alpha of every listed
 * material along a half sine wave. SetCanShow and Reset reach the most recently woken instance
 * through _this, so Awake must run first.
 */
using UnityEngine;

public class HelpAnim : MonoBehaviour
{
    public Material[] materialsToAnim;
    public TextMesh[] textMeshes;
    float _time = 0;

    bool _active = true;
    static HelpAnim _this;
    void SetChildrenActivity(bool value)
    {
        if (_active == value) return;
        foreach (Transform tr in transform)
            tr.gameObject.active = value;
        _active = value;
    }
    public void Awake()
    {
        _this = this;
        SetChildrenActivity(false);
        foreach (Material mat in materialsToAnim)
        {
            Color alcolor = mat.color;
            alcolor.a = 0;
            mat.color = alcolor;
        }
    }

    static string[] russianText = new string[] { "ЗВУК", "МУЗЫКА", "КУБКИ", "ИМЯ", "ОЧКИ", "НАЧАТЬ", "ПРОДОЛЖИТЬ", "ВЫХОД" };
    public void Start()
    {
        for (var i = 0; i < russianText.Length; i++)
        {
            // The loop stops at the shorter of the two lists. materialsToAnim needs at least three
            // entries whenever any text mesh is set.
            if (i >= textMeshes.Length) break;

            if(textMeshes[i])
                Localization.SetTextMesh(textMeshes[i], materialsToAnim[2], russianText[i]);
        }
    }
    public void OnActive()
    {
        _time = 0;
        SetChildrenActivity(false);
    }
    public void Update()
    {
        _time += Time.deltaTime;
        if (_time > CONST.helpHideTime + CONST.helpShowTime)
        {
            SetChildrenActivity(false);
            // Restarting below zero makes the next cycle wait helpAfterShowTime plus the new
            // helpHideTime of 3.
            _time = -CONST.helpAfterShowTime;
            CONST.helpHideTime = 3;
        }
        else if (_time > CONST.helpHideTime)
        {
            SetChildrenActivity(true);
            foreach (Material mat in materialsToAnim)
            {
                Color alcolor = mat.color;
                // The fade is a half sine over the show phase, boosted by 1.3 and capped at 1. A
                // quarter of the way in, sin is about 0.71, fade 0.92 and alpha 0.64. At the
                // midpoint, alpha holds at 0.7.
                float fade = Mathf.Sin((_time - CONST.helpHideTime) / CONST.helpShowTime * Mathf.PI);
                fade *= 1.3f;
                fade = Mathf.Min(fade, 1);
                alcolor.a = 0.7f * fade;

                mat.color = alcolor;
            }
        }
    }
    public static void SetCanShow(bool value)
    {
        if (value)
        {
            _this.gameObject.active = true;
            // Forcing _active to true makes the next call really switch every child off, despite
            // the guard in SetChildrenActivity.
            _this._active = true;
            _this.SetChildrenActivity(false);
            _this._time = 0;
        }
        else
            _this.gameObject.SetActiveRecursively(false);
    }
    public static void Reset()
    {
        _this._time = 0;
        _this.SetChildrenActivity(false);
    }
}
