/*
 * Each frame finds the highest point of the built structure, moves this plane just above it and
 * publishes that height through the static GetValue. The height is the top of each beam's collider
 * (or its children's colliders when it has none), combined with the highest world-space vertex of
 * each strut and triangle mesh. The plane then shows one of three materials chosen against the
 * level's bonus and complete heights, except in destruction mode without an aero bomb, when it
 * drops to y = -1.
 */
using UnityEngine; 
using UnityScript.Lang;

[System.Serializable]
public class HeightPlaneClass : MonoBehaviour {

	private LevelGame level;

	private static float _value = 0.0f;  

	public Material[] heightMaterials;

	virtual public void Awake () {
		level = (LevelGame )Object.FindObjectOfType(typeof(LevelGame)); 

		if (!CONST.DRAW_HEIGHT_PLANE) 
		{
			renderer.enabled = false; 
		}
	}

	public static float GetValue () {
		return _value; 
	}

	//FOR MeshStrut
	static public float GetMaxMeshY (Transform transform) { 
		// Starting at zero keeps the result at or above 0, and a missing MeshFilter also gives 0.
		var res = 0f;
		var mf = (MeshFilter )transform.GetComponent(typeof(MeshFilter));
		if(!mf){
			return 0f;
		}
		
		var m = Matrix4x4.identity;
		var v = mf.sharedMesh.vertices;

		for(var i = 0; i < v.Length; i += 1){
			m = transform.localToWorldMatrix;
			res = Mathf.Max(res, m.MultiplyPoint(v[i]).y);
		}

		return res; 
	}
	
	private void SetHeightPosition () { 

		//SET HEIGHT FROM BEAM 
		var height = 0f;
		
		foreach (BeamClass  b in BeamClass.allBeams) {
			if (!b) {continue;}

			if (b.collider) { 
				height = Mathf.Max(height, b.collider.bounds.max.y);
			} else { 
				foreach (Transform  t in b.transform) {
					if (t.collider) { 
						height = Mathf.Max(height, t.collider.bounds.max.y);
					}
				}
			}

			if (b.startStrut) { 
				height = Mathf.Max(height, GetMaxMeshY(b.startStrut.transform));
			}
			if (b.endStrut) {
				height = Mathf.Max(height, GetMaxMeshY(b.endStrut.transform));
			}
		}

		//SET HEIGHT FROM TRIANGLE 
		foreach (TriangleClass t in TriangleClass.allTriangles) {
			if (!t) {continue;} 

			height = Mathf.Max(height, GetMaxMeshY(t.transform));
		}

		//SET HEIGHT FROM HEIGHT PLANE
		_value = height;

		// The 0.01 lift keeps the plane just above the surface it measured.
		transform.position = new Vector3(0, _value + 0.01f, 0);
	}

	virtual public void Update () { 
		SetHeightPosition();

		//MAKE HEIGHT PLANE MATERIALS 
		if (LevelGame.IsDestruction() && !LevelGame.IsAeroBomb()) {
			var pos = transform.position;
			pos.y = -1;
			transform.position = pos; 
		} else { 
			// The complete height is tested first, so index is 0 below the bonus height, 1 from
			// bonus up to complete, and 2 at or above complete.
			var index = 0;
			if (_value >= level.GetLevelCompleteHeight()) { 
				index = 2; 
			} else if (_value >= level.GetLevelBonusHeight()) {
				index = 1;
			}
			renderer.material = heightMaterials[index];
		}
	}
}
