/*
 * Stores a level as sectioned text and rebuilds it into scene objects, with editor helpers and a
 * texture animator alongside. LevelBase.ToString writes a version line, then a key line for each
 * section followed by one line per item. Each parameter class parses and formats one
 * space-separated line. FromString reads the lines back, switching section on each key line.
 * CreateObjects then clears the children and calls the overridable Create hooks, passing the
 * created anim objects to zones and the created zones to decor. The base hooks all return null.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CubemapMaker : MonoBehaviour {}

[Serializable]
public class AllObjects : MonoBehaviour {
    /// <summary>
    /// Prefab lists that other code indexes; nothing in these classes reads them.
    /// </summary>
    public DecorEditorClass[] decorPrefabs;
    public AnimObjectEditorClass[] animObjectPrefabs;
}

[Serializable]
public class AnimObjectEditorClass : MonoBehaviour {
    [HideInInspector]
    public int id;
    /// <summary>
    /// Defaults to -1, the same value ZoneParameter and DecorParameter use for an absent id.
    /// </summary>
    public int fx_id = -1;
    [HideInInspector]
    public Animation anim;
    [HideInInspector]
    public Transform fxTransform;
    [HideInInspector]
    public ParticleEmitter fx;

    /// <summary>
    /// Marks the object in the Scene view with a yellow wire sphere of radius 1 around its
    /// position.
    /// </summary>
    public virtual void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, 1f);
    }
}

[Serializable]
public class BeamEditorClass : MonoBehaviour {}

[Serializable]
[ExecuteInEditMode]
public class CameraEditorClass : CameraClass {}

[Serializable]
public class DecorEditorClass : MonoBehaviour {
    [HideInInspector]
    public int id;
    public ZoneEditorClass zone;
}

[Serializable]
public class DemolitionIO : LevelBase {}

[Serializable]
public class EditorClass : DemolitionIO {}

[Serializable]
public class HintEditorClass : MonoBehaviour {
    /// <summary>
    /// Builds a new GameObject named "HintEditor" and returns the component added to it, so callers
    /// get the hint marker and can reach its object through it.
    /// </summary>
    public static HintEditorClass Create() {
        GameObject hintObject = new GameObject("HintEditor");
        return hintObject.AddComponent<HintEditorClass>();
    }

    /// <summary>
    /// Draws a cyan cross whose three axis lines are each 0.4 long (0.2 each side of the centre),
    /// plus a wire sphere of radius 0.1.
    /// </summary>
    public virtual void OnDrawGizmos() {
        float size = 0.2f;
        Vector3 center = transform.position;
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(center - Vector3.up * size, center + Vector3.up * size);
        Gizmos.DrawLine(center - Vector3.right * size, center + Vector3.right * size);
        Gizmos.DrawLine(center - Vector3.forward * size, center + Vector3.forward * size);
        Gizmos.DrawWireSphere(center, size * 0.5f);
    }
}

[Serializable]
public class LevelBase : MonoBehaviour {
    /// <summary>
    /// Only the last line of the parameters section is kept. ToString needs this and
    /// cameraStartPosition to be set before it runs.
    /// </summary>
    protected LevelParameter parameters;
    protected CameraStartPosition cameraStartPosition;
    /// <summary>
    /// FromString replaces each of these arrays with a fresh, possibly empty one. ToString and
    /// CreateObjects iterate all of them.
    /// </summary>
    protected BeamParameter[] beamParameters;
    protected ZoneParameter[] zoneParameters;
    protected TriangleParameter[] triangleParameters;
    protected PileParameter[] pileParameters;
    protected HintCloudParameter[] hintParameters;
    protected DecorParameter[] decorParameters;
    protected AnimObjectParameter[] animObjectParameters;

    /// <summary>
    /// The code reaches section keys by index, so their order is fixed. For example, 2 is beams and
    /// 8 is camera. "default" and "joints" are recognised when reading but ToString never writes
    /// them.
    /// </summary>
    protected static string[] fileKeys = new string[] { "default", "parameters", "beams", "zones", "triangles", "piles", "joints", "hints", "camera", "decor", "anim" };

    public virtual void Clear() {
        // Children are gathered first and destroyed afterwards, so the loop does not walk the
        // transform hierarchy while destroying it.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in transform) {
            children.Add(child.gameObject);
        }
        foreach (GameObject child in children) {
            // DestroyImmediate removes the objects at once, so CreateObjects can rebuild into an
            // empty parent straight away. This also works in edit mode.
            DestroyImmediate(child);
        }
    }

    public override string ToString() {
        // The version line matches no key. When FromString reads it in DEFAULT mode, no item
        // branch applies and the line is dropped.
        string result = "v.2.0" + "\n";
        // Sections are written in this order: parameters, camera, beams, zones, triangles, piles,
        // hints, decor and anim. FromString does not depend on this order, because each key
        // switches the mode.
        result += fileKeys[1] + "\n";
        result += parameters.ToString() + "\n";
        result += fileKeys[8] + "\n";
        result += cameraStartPosition.ToString() + "\n";

        // The counter is reset before each section, so labels restart at 00. The "00" format pads
        // to two digits: 7 becomes "07", and 123 stays "123".
        int index = 0;
        result += fileKeys[2] + "\n";
        foreach (BeamParameter beam in beamParameters) {
            // The " // beam_NN" suffix is only a label. FromString cuts everything from " //"
            // onward, so it never reaches the parser.
            result += beam.ToString() + " // beam_" + (index++).ToString("00") + "\n";
        }

        index = 0;
        result += fileKeys[3] + "\n";
        foreach (ZoneParameter zone in zoneParameters) {
            result += zone.ToString() + " // zone_" + (index++).ToString("00") + "\n";
        }

        index = 0;
        result += fileKeys[4] + "\n";
        foreach (TriangleParameter triangle in triangleParameters) {
            result += triangle.ToString() + " // triangle_" + (index++).ToString("00") + "\n";
        }

        index = 0;
        result += fileKeys[5] + "\n";
        foreach (PileParameter pile in pileParameters) {
            result += pile.ToString() + " // pile_" + (index++).ToString("00") + "\n";
        }

        index = 0;
        result += fileKeys[7] + "\n";
        foreach (HintCloudParameter hint in hintParameters) {
            result += hint.ToString() + " // hint_" + (index++).ToString("00") + "\n";
        }

        index = 0;
        result += fileKeys[9] + "\n";
        foreach (DecorParameter decor in decorParameters) {
            result += decor.ToString() + " // decor_" + (index++).ToString("00") + "\n";
        }

        index = 0;
        result += fileKeys[10] + "\n";
        foreach (AnimObjectParameter animObject in animObjectParameters) {
            result += animObject.ToString() + " // anim_object_" + (index++).ToString("00") + "\n";
        }
        return result;
    }

    public virtual void FromString(string data) {
        // Splits on bare newlines only, so the input is expected to use "\n" line ends, as
        // ToString writes.
        string[] lines = Regex.Split(data, "\n");
        List<BeamParameter> beams = new List<BeamParameter>();
        List<ZoneParameter> zones = new List<ZoneParameter>();
        List<TriangleParameter> triangles = new List<TriangleParameter>();
        List<PileParameter> piles = new List<PileParameter>();
        List<HintCloudParameter> hints = new List<HintCloudParameter>();
        List<DecorParameter> decors = new List<DecorParameter>();
        List<AnimObjectParameter> animObjects = new List<AnimObjectParameter>();
        // The mode starts as DEFAULT, and DEFAULT has no item branch. Any data lines before the
        // first section key are therefore skipped.
        FILE_MODE mode = FILE_MODE.DEFAULT;

        for (int i = 0; i < lines.Length; i++) {
            // Keeps only the text before the first " //". For example, "1.5 2 0 // hint_03"
            // becomes "1.5 2 0", and a line that is only a comment becomes empty and is skipped.
            lines[i] = Regex.Split(lines[i], " //")[0];
            if (lines[i].Length == 0) {
                continue;
            }
            string line = lines[i];
            // Key lines must match exactly, with no surrounding spaces. Lines under the "joints"
            // key are read as piles, the same as under "piles".
            if (line == fileKeys[0]) mode = FILE_MODE.DEFAULT;
            else if (line == fileKeys[1]) mode = FILE_MODE.PARAMETERS;
            else if (line == fileKeys[8]) mode = FILE_MODE.CAMERA;
            else if (line == fileKeys[2]) mode = FILE_MODE.BEAMS;
            else if (line == fileKeys[3]) mode = FILE_MODE.ZONES;
            else if (line == fileKeys[4]) mode = FILE_MODE.TRIANGLES;
            else if (line == fileKeys[5]) mode = FILE_MODE.PILES;
            else if (line == fileKeys[6]) mode = FILE_MODE.PILES;
            else if (line == fileKeys[7]) mode = FILE_MODE.HINTS;
            else if (line == fileKeys[9]) mode = FILE_MODE.DECOR;
            else if (line == fileKeys[10]) mode = FILE_MODE.ANIM;
            else {
                // PARAMETERS and CAMERA replace the single stored object on each line, so the last
                // line in the section wins. The other modes append one item per line.
                if (mode == FILE_MODE.PARAMETERS) parameters = new LevelParameter(line);
                else if (mode == FILE_MODE.CAMERA) cameraStartPosition = new CameraStartPosition(line);
                else if (mode == FILE_MODE.BEAMS) beams.Add(new BeamParameter(line));
                else if (mode == FILE_MODE.ZONES) zones.Add(new ZoneParameter(line));
                else if (mode == FILE_MODE.TRIANGLES) triangles.Add(new TriangleParameter(line));
                else if (mode == FILE_MODE.PILES) piles.Add(new PileParameter(line));
                else if (mode == FILE_MODE.HINTS) hints.Add(new HintCloudParameter(line));
                else if (mode == FILE_MODE.DECOR) decors.Add(new DecorParameter(line));
                else if (mode == FILE_MODE.ANIM) animObjects.Add(new AnimObjectParameter(line));
            }
        }

        // Every array is reassigned, even when its section was absent, so a sequence of calls
        // never mixes old and new items.
        beamParameters = beams.ToArray();
        zoneParameters = zones.ToArray();
        triangleParameters = triangles.ToArray();
        pileParameters = piles.ToArray();
        hintParameters = hints.ToArray();
        decorParameters = decors.ToArray();
        animObjectParameters = animObjects.ToArray();
    }

    /// <summary>
    /// The Create hooks return null here. Subclasses build the objects, and CreateObjects stores
    /// the returned values where a later step needs them.
    /// </summary>
    protected virtual object CreateBeam(BeamParameter @params) {
        return null;
    }

    /// <summary>
    /// Receives the list of created anim objects, in the same order as animObjectParameters, so a
    /// zone can look one up by position.
    /// </summary>
    protected virtual object CreateZone(ZoneParameter @params, UnityScript.Lang.Array animObjects) {
        return null;
    }

    protected virtual object CreateAnimObject(AnimObjectParameter @params) {
        return null;
    }

    protected virtual object CreateTriangle(TriangleParameter @params) {
        return null;
    }

    protected virtual object CreatePile(PileParameter @params) {
        return null;
    }

    /// <summary>
    /// The index is the hint's 0-based position in hintParameters.
    /// </summary>
    protected virtual object CreateHint(HintCloudParameter @params, int index) {
        return null;
    }

    /// <summary>
    /// Receives the created zones, in the same order as zoneParameters. DecorParameter.zone_id is
    /// -1 when the line gives none.
    /// </summary>
    protected virtual object CreateDecor(DecorParameter @params, UnityScript.Lang.Array zones) {
        return null;
    }

    public virtual System.Collections.IEnumerator StartLevel() { yield break; }
    public virtual System.Collections.IEnumerator LoadEnvironment(int id) { yield break; }
    public virtual BeamClass GetBeamUnder(Ray ray) { return null; }
    public virtual void NeedRemoveBomb() {}
    public virtual void MoveRemoveBomb(Ray ray, bool canPlaySound) {}
    public virtual bool ConfirmSetupBomb() { return false; }
    public virtual bool IsCurentBeamUnder(Ray ray, bool isClick) { return false; }
    public virtual void WaitForDoubleClick() {}
    public virtual void DeselectBeam() {}
    public virtual BOMB_TYPE SetChangeBomb(BOMB_TYPE bombType) { return BOMB_TYPE.DEFAULT; }
    public virtual BOMB_TYPE SetChangeBomb(BOMB_TYPE bombType, bool playSound) { return BOMB_TYPE.DEFAULT; }
    public virtual void SetOrder(int value) {}
    public virtual void RemoveAllBombs() {}
    public virtual void ExplodeLevel() {}
    public virtual System.Collections.IEnumerator ExplodeAeroBombLevel() { yield break; }
    public virtual void RetryLevel() {}
    public virtual void NextLevel() {}
    public virtual void EndLevel() {}
    public virtual void EndLevel(bool isFail) {}
    public virtual float GetLevelCompleteHeight() { return 0f; }
    public virtual float GetLevelBonusHeight() { return 0f; }
    protected virtual void SetCameraStartPosition(CameraStartPosition csp) {}
    public virtual bool IsLevelEnd() { return false; }
    public virtual System.Collections.IEnumerator ShowHeightPlanes() { yield break; }

    protected virtual void CreateObjects() {
        // Existing children are destroyed first, so calling this again rebuilds the level instead
        // of duplicating it.
        Clear();

        UnityScript.Lang.Array beams = new UnityScript.Lang.Array();
        foreach (BeamParameter beam in beamParameters) {
            beams.Add(CreateBeam(beam));
        }

        // Anim objects are created before zones because CreateZone takes the finished list. Zones
        // come before decor for the same reason.
        UnityScript.Lang.Array animObjects = new UnityScript.Lang.Array();
        foreach (AnimObjectParameter animObject in animObjectParameters) {
            animObjects.Add(CreateAnimObject(animObject));
        }

        UnityScript.Lang.Array zones = new UnityScript.Lang.Array();
        foreach (ZoneParameter zone in zoneParameters) {
            zones.Add(CreateZone(zone, animObjects));
        }

        foreach (TriangleParameter triangle in triangleParameters) {
            CreateTriangle(triangle);
        }

        foreach (PileParameter pile in pileParameters) {
            CreatePile(pile);
        }

        // Hints are numbered in the order they appear in the file, starting at 0.
        int hintIndex = 0;
        foreach (HintCloudParameter hint in hintParameters) {
            CreateHint(hint, hintIndex++);
        }

        foreach (DecorParameter decor in decorParameters) {
            CreateDecor(decor, zones);
        }
    }
}

[Serializable]
[RequireComponent(typeof(Collider))]
[ExecuteInEditMode]
public class PileEditorClass : MonoBehaviour {
    public float width = 0.2f;
    /// <summary>
    /// Starts at -1, which no clamped width can equal. The first edit-mode Update therefore always
    /// applies the scale.
    /// </summary>
    private float _width = -1f;

    public virtual void Update() {
        // Applies only when the game is not playing. Together with ExecuteInEditMode, this means
        // the sizing reacts to inspector edits in the editor.
        if (!Application.isPlaying) UpdateDimentions();
    }

    private void UpdateDimentions() {
        UpdateDimentions(false);
    }

    private void UpdateDimentions(bool force) {
        // Rescales only when the inspector value differs from the last applied one, or when
        // forced.
        if (_width != width || force) {
            // Clamps to at least 0.1 and writes the result back to width, so the inspector shows
            // it. For example, 0.05 becomes 0.1 and the scale becomes (0.1, 0.1, 0.1).
            _width = width = Mathf.Max(0.1f, width);
            transform.localScale = new Vector3(_width, _width, _width);
        }
    }
}

[Serializable]
public class TriangleEditorClass : MonoBehaviour {}

[Serializable]
[ExecuteInEditMode]
public class ZoneEditorClass : MonoBehaviour {
    public ZONE_TYPE type = ZONE_TYPE.DEFAULT;
    private ZONE_TYPE _type = ZONE_TYPE.DEFAULT;
    public int fx_id;
    public AnimObjectEditorClass animObject;
}

[Serializable]
public class AnimObjectParameter {
    public Vector3 position;
    public Vector3 dimentions;
    public float angle;
    public int id;
    public int fx_id;

    /// <summary>
    /// Expects nine values: position x y z, dimensions x y z, angle, id and fx_id. ToString writes
    /// them in the same order.
    /// </summary>
    public AnimObjectParameter(string data) {
        string[] values = data.Split(' ');
        position = new Vector3(UnityBuiltins.parseFloat(values[0]), UnityBuiltins.parseFloat(values[1]), UnityBuiltins.parseFloat(values[2]));
        dimentions = new Vector3(UnityBuiltins.parseFloat(values[3]), UnityBuiltins.parseFloat(values[4]), UnityBuiltins.parseFloat(values[5]));
        angle = UnityBuiltins.parseFloat(values[6]);
        id = UnityBuiltins.parseInt(values[7]);
        fx_id = UnityBuiltins.parseInt(values[8]);
    }

    public override string ToString() {
        // Invariant formatting writes floats with '.' whatever the current culture, so the values
        // stay separable by single spaces.
        return FormattableString.Invariant($"{position.x} {position.y} {position.z} {dimentions.x} {dimentions.y} {dimentions.z} {angle} {id} {fx_id}");
    }
}

[Serializable]
public class BeamParameter {
    public float length;
    public float width;
    public int type;
    public Vector3 position;
    public Vector3 rotation;
    public int isStrut;
    public float bombPosition;
    public int bombRotation;

    /// <summary>
    /// The first ten values are required. When the line has more than ten, the next two are read as
    /// bomb position and rotation; otherwise both stay 0.
    /// </summary>
    public BeamParameter(string data) {
        string[] values = data.Split(' ');
        length = UnityBuiltins.parseFloat(values[0]);
        width = UnityBuiltins.parseFloat(values[1]);
        type = UnityBuiltins.parseInt(values[2]);
        position = new Vector3(UnityBuiltins.parseFloat(values[3]), UnityBuiltins.parseFloat(values[4]), UnityBuiltins.parseFloat(values[5]));
        rotation = new Vector3(UnityBuiltins.parseFloat(values[6]), UnityBuiltins.parseFloat(values[7]), UnityBuiltins.parseFloat(values[8]));
        isStrut = UnityBuiltins.parseInt(values[9]);
        if (values.Length > 10) {
            bombPosition = UnityBuiltins.parseFloat(values[10]);
            bombRotation = UnityBuiltins.parseInt(values[11]);
        }
    }

    public override string ToString() {
        // Always writes all twelve values, so a line read without bomb fields comes back with "0
        // 0" appended.
        return FormattableString.Invariant($"{length} {width} {type} {position.x} {position.y} {position.z} {rotation.x} {rotation.y} {rotation.z} {isStrut} {bombPosition} {bombRotation}");
    }
}

[Serializable]
public class BombParameter {
    public float pushForce;
    public float explosionRadius;
    public float breakForce;

    public BombParameter(float pushForce, float explosionRadius, float breakForce) {
        this.pushForce = pushForce;
        this.explosionRadius = explosionRadius;
        this.breakForce = breakForce;
    }
}

[Serializable]
public class CameraStartPosition {
    public float x;
    public float y;
    public float distance;
    public float height;

    /// <summary>
    /// Defaults: x and y are 0, distance is 5 and height is 1.
    /// </summary>
    public CameraStartPosition() {
        x = 0f;
        y = 0f;
        distance = 5f;
        height = 1f;
    }

    public CameraStartPosition(float x, float y, float distance, float height) {
        this.x = x;
        this.y = y;
        this.distance = distance;
        this.height = height;
    }

    /// <summary>
    /// Reads x, y, distance and height in the same order that ToString writes them.
    /// </summary>
    public CameraStartPosition(string data) {
        string[] values = data.Split(' ');
        x = UnityBuiltins.parseFloat(values[0]);
        y = UnityBuiltins.parseFloat(values[1]);
        distance = UnityBuiltins.parseFloat(values[2]);
        height = UnityBuiltins.parseFloat(values[3]);
    }

    public override string ToString() {
        return FormattableString.Invariant($"{x} {y} {distance} {height}");
    }
}

[Serializable]
public class DecorParameter {
    public Vector3 position;
    public Vector3 dimentions;
    public Vector3 angle;
    public int id;
    public int zone_id;

    /// <summary>
    /// Only the first eight values are required. If there are at most 8, angle.x defaults to 270.
    /// If there are at most 9, angle.z defaults to 0. If there are at most 10, zone_id defaults to
    /// -1.
    /// </summary>
    public DecorParameter(string data) {
        string[] values = data.Split(' ');
        position = new Vector3(UnityBuiltins.parseFloat(values[0]), UnityBuiltins.parseFloat(values[1]), UnityBuiltins.parseFloat(values[2]));
        dimentions = new Vector3(UnityBuiltins.parseFloat(values[3]), UnityBuiltins.parseFloat(values[4]), UnityBuiltins.parseFloat(values[5]));
        angle.y = UnityBuiltins.parseFloat(values[6]);
        id = UnityBuiltins.parseInt(values[7]);
        angle.x = values.Length <= 8 ? 270f : UnityBuiltins.parseFloat(values[8]);
        angle.z = values.Length <= 9 ? 0f : UnityBuiltins.parseFloat(values[9]);
        zone_id = values.Length <= 10 ? -1 : UnityBuiltins.parseInt(values[10]);
    }

    public override string ToString() {
        // Writes angle.y before id and angle.x after it, matching the order the constructor reads.
        // A short line therefore comes back with its defaults filled in.
        return FormattableString.Invariant($"{position.x} {position.y} {position.z} {dimentions.x} {dimentions.y} {dimentions.z} {angle.y} {id} {angle.x} {angle.z} {zone_id}");
    }
}

[Serializable]
public class HintCloudParameter {
    public Vector3 position;

    /// <summary>
    /// Reads only the first three values, as the position. Any further values are ignored.
    /// </summary>
    public HintCloudParameter(string data) {
        string[] values = data.Split(' ');
        position = new Vector3(UnityBuiltins.parseFloat(values[0]), UnityBuiltins.parseFloat(values[1]), UnityBuiltins.parseFloat(values[2]));
    }

    public override string ToString() {
        return FormattableString.Invariant($"{position.x} {position.y} {position.z}");
    }
}

[Serializable]
public class LevelParameter {
    public float heightGreen;
    public float heightGold;
    public int[] bombs;

    public LevelParameter(string data) {
        string[] values = data.Split(' ');
        heightGreen = UnityBuiltins.parseFloat(values[0]);
        heightGold = UnityBuiltins.parseFloat(values[1]);
        // The array always holds four bomb counts. The values after the two heights fill it in
        // order, and missing counts stay 0. For example, "5 8 1 2" gives bombs {1, 2, 0, 0}.
        bombs = new int[4];
        for (int i = 0; i < values.Length - 2; i++) {
            bombs[i] = UnityBuiltins.parseInt(values[2 + i]);
        }
    }

    public override string ToString() {
        // Always writes exactly four bomb counts after the two heights.
        return FormattableString.Invariant($"{heightGreen} {heightGold} {bombs[0]} {bombs[1]} {bombs[2]} {bombs[3]}");
    }
}

[Serializable]
public class PileParameter {
    public Vector3 position;
    public Vector3 rotation;
    public float width;

    /// <summary>
    /// Reads position x y z, rotation x y z, then width last.
    /// </summary>
    public PileParameter(string data) {
        string[] values = data.Split(' ');
        position = new Vector3(UnityBuiltins.parseFloat(values[0]), UnityBuiltins.parseFloat(values[1]), UnityBuiltins.parseFloat(values[2]));
        rotation = new Vector3(UnityBuiltins.parseFloat(values[3]), UnityBuiltins.parseFloat(values[4]), UnityBuiltins.parseFloat(values[5]));
        width = UnityBuiltins.parseFloat(values[6]);
    }

    public override string ToString() {
        return FormattableString.Invariant($"{position.x} {position.y} {position.z} {rotation.x} {rotation.y} {rotation.z} {width}");
    }
}

[Serializable]
public class TriangleParameter {
    public float width;
    public Vector3 position;
    public Vector3 rotation;

    /// <summary>
    /// Unlike PileParameter, width comes first, followed by position and rotation.
    /// </summary>
    public TriangleParameter(string data) {
        string[] values = data.Split(' ');
        width = UnityBuiltins.parseFloat(values[0]);
        position = new Vector3(UnityBuiltins.parseFloat(values[1]), UnityBuiltins.parseFloat(values[2]), UnityBuiltins.parseFloat(values[3]));
        rotation = new Vector3(UnityBuiltins.parseFloat(values[4]), UnityBuiltins.parseFloat(values[5]), UnityBuiltins.parseFloat(values[6]));
    }

    public override string ToString() {
        return FormattableString.Invariant($"{width} {position.x} {position.y} {position.z} {rotation.x} {rotation.y} {rotation.z}");
    }
}

[Serializable]
public class ZoneParameter {
    public Vector3 position;
    public Vector3 dimentions;
    public float angle;
    public int type;
    public int fx_id;
    public int anim_id;

    public ZoneParameter(string data) {
        string[] values = data.Split(' ');
        position = new Vector3(UnityBuiltins.parseFloat(values[0]), UnityBuiltins.parseFloat(values[1]), UnityBuiltins.parseFloat(values[2]));
        dimentions = new Vector3(UnityBuiltins.parseFloat(values[3]), UnityBuiltins.parseFloat(values[4]), UnityBuiltins.parseFloat(values[5]));
        angle = UnityBuiltins.parseFloat(values[6]);
        type = UnityBuiltins.parseInt(values[7]);
        // The value at index 8 is skipped. fx_id needs at least 10 values and anim_id at least 11.
        // For example, a 9-value line gives fx_id = -1 and anim_id = -1.
        fx_id = values.Length <= 9 ? -1 : UnityBuiltins.parseInt(values[9]);
        anim_id = values.Length <= 10 ? -1 : UnityBuiltins.parseInt(values[10]);
    }

    /// <summary>
    /// The fields the string constructor reads, in its order; field 8, never read, is written as 0.
    /// </summary>
    public override string ToString() {
        return FormattableString.Invariant($"{position.x} {position.y} {position.z} {dimentions.x} {dimentions.y} {dimentions.z} {angle} {type} 0 {fx_id} {anim_id}");
    }
}

[Serializable]
public class animated_textureUV : MonoBehaviour {
    public int uvAnimationTileX = 3;
    public int uvAnimationTileY = 3;
    public float framesPerSecond = 10f;
    /// <summary>
    /// Holds the last frame applied, so the material is touched only when the frame changes.
    /// </summary>
    public int oldIndex;

    public virtual void Update() {
        // Frames advance framesPerSecond times per second, and the cast truncates toward zero.
        // With checked, a product beyond int range throws instead of wrapping.
        int index = checked((int)(Time.time * framesPerSecond));
        // Wraps the frame number into the tile grid. With 3x3 tiles at 10 fps and a time of 1.25,
        // the frame is 12, and 12 % 9 gives 3.
        index %= uvAnimationTileX * uvAnimationTileY;
        if (oldIndex == index) return;
        oldIndex = index;

        // Each tile spans one grid cell, for example 1/3 by 1/3 for a 3x3 grid.
        Vector2 size = new Vector2(1f / uvAnimationTileX, 1f / uvAnimationTileY);
        int uIndex = index % uvAnimationTileX;
        int vIndex = index / uvAnimationTileX;
        // Columns run left to right and rows top to bottom, because the v offset is measured from
        // the bottom. Frame 3 in a 3x3 grid is column 0, row 1, giving an offset of (0, 1/3).
        Vector2 offset = new Vector2(uIndex * size.x, 1f - size.y - vIndex * size.y);

        // Sets both offset and scale on the main texture, so one tile fills the surface.
        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
    }
}
