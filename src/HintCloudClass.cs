/*
 * Builds speech-bubble hint clouds: Setup shows the object, anchors its text beside the pointer
 * triangle, then generates a sliced cloud mesh sized to the text. On Start each cloud registers in
 * one of two static lists; world clouds get an index and face and scale with the main camera every
 * LateUpdate, while interface clouds keep their set index and may be shifted by the menu offset.
 * Static helpers toggle, destroy or query the registered clouds.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class HintCloudClass : MonoBehaviour {

	public static float offsetX = 0.2f;
	public static float offsetY = -0.14f;

	private bool isAdded = false; 

	/// <summary>
	/// World clouds overwrite this with their list position on registration; interface clouds keep
	/// the value set on them.
	/// </summary>
	public int index = 0;
	public bool isInterface = false;

	static public Array allHintClouds = new Array();
	static public Array allInterfaceHintClouds = new Array();

	public Material[] materials;

	public TextMesh textMesh;

	public string text;

	public TRIANGLE_SIDE triangleSide = TRIANGLE_SIDE.DOWN;
	private TRIANGLE_SIDE _triangleSide = TRIANGLE_SIDE.DOWN;

	public TRIANGLE_POSITION trianglePosition = TRIANGLE_POSITION.MIDDLE;
	private TRIANGLE_POSITION _trianglePosition = TRIANGLE_POSITION.MIDDLE;

	virtual public void Start () {
		AddHintCloud();
		gameObject.SetActiveRecursively(false);
	}

	virtual public void Setup (string text) { 
		gameObject.SetActiveRecursively(true);
    
		// Clearing rotation first makes the world-axis text bounds read below match the text's own
		// width and height.
		var rotation = transform.rotation;
		rotation.eulerAngles = Vector3.zero;
		transform.rotation = rotation;
	
		textMesh.text = text;
	
		// The text sits inside the bubble, away from the pivot: LEFT puts it 0.2 right, anchored
		// on its left edge, and LOW or HIGH shift it 0.14 down or up. The -0.02 z keeps it in
		// front of the cloud.
		switch (triangleSide) { 
		case TRIANGLE_SIDE.LEFT:
			switch (trianglePosition) { 
			case TRIANGLE_POSITION.LOW:
				textMesh.anchor = TextAnchor.LowerLeft;
				textMesh.transform.localPosition = new Vector3(0.2f, -0.14f, -0.02f);
				break;
			case TRIANGLE_POSITION.MIDDLE:
				textMesh.anchor = TextAnchor.MiddleLeft;
				textMesh.transform.localPosition = new Vector3(0.2f, 0, -0.02f);
				break;
			case TRIANGLE_POSITION.HIGH:
				textMesh.anchor = TextAnchor.UpperLeft;
				textMesh.transform.localPosition = new Vector3(0.2f, 0.14f, -0.02f);
				break;
			}
			break;
		case TRIANGLE_SIDE.RIGHT:
			switch (trianglePosition) { 
			case TRIANGLE_POSITION.LOW:
				textMesh.anchor = TextAnchor.LowerRight;
				textMesh.transform.localPosition = new Vector3(-0.2f, -0.14f, -0.02f);
				break;
			case TRIANGLE_POSITION.MIDDLE:
				textMesh.anchor = TextAnchor.MiddleRight;
				textMesh.transform.localPosition = new Vector3(-0.2f, 0, -0.02f);
				break;
			case TRIANGLE_POSITION.HIGH:
				textMesh.anchor = TextAnchor.UpperRight;
				textMesh.transform.localPosition = new Vector3(-0.2f, 0.14f, -0.02f);
				break;
			}
			break;
		case TRIANGLE_SIDE.UP:
			switch (trianglePosition) { 
			case TRIANGLE_POSITION.LOW:
				textMesh.anchor = TextAnchor.UpperLeft;
				textMesh.transform.localPosition = new Vector3(-0.1f, -0.15f, -0.02f);
				break;
			case TRIANGLE_POSITION.MIDDLE:
				textMesh.anchor = TextAnchor.UpperCenter;
				textMesh.transform.localPosition = new Vector3(0, -0.15f, -0.02f);
				break;
			case TRIANGLE_POSITION.HIGH:
				textMesh.anchor = TextAnchor.UpperRight;
				textMesh.transform.localPosition = new Vector3(0.1f, -0.15f, -0.02f);
				break;
			}
			break;
		case TRIANGLE_SIDE.DOWN:
			switch (trianglePosition) { 
			case TRIANGLE_POSITION.LOW:
				textMesh.anchor = TextAnchor.LowerLeft;
				textMesh.transform.localPosition = new Vector3(-0.1f, 0.17f, -0.02f);
				break;
			case TRIANGLE_POSITION.MIDDLE:
				textMesh.anchor = TextAnchor.LowerCenter;
				textMesh.transform.localPosition = new Vector3(0, 0.17f, -0.02f);
				break;
			case TRIANGLE_POSITION.HIGH:
				textMesh.anchor = TextAnchor.LowerRight;
				textMesh.transform.localPosition = new Vector3(0.1f, 0.17f, -0.02f);
				break;
			}
			break;
		}
	
		var meshFilter = (MeshFilter )GetComponent(typeof(MeshFilter));
	
		// Dividing by this object's scale turns the text's world size into local units; height
		// loses 0.08 and the border is 0.2.
		meshFilter.mesh = CreateCloudMesh(textMesh.renderer.bounds.size.x / transform.localScale.x, textMesh.renderer.bounds.size.y / transform.localScale.y - 0.08f, 0.2f, triangleSide, trianglePosition);
	
		_trianglePosition = trianglePosition;
		_triangleSide = triangleSide;
	
		renderer.material = materials[(triangleSide == TRIANGLE_SIDE.UP || triangleSide == TRIANGLE_SIDE.DOWN) ? 1 : 0];
	}

	virtual public void LateUpdate () {
		if (!isInterface && Camera.mainCamera) {
			//billboard
			transform.rotation = Camera.mainCamera.transform.rotation;

			// Scale grows in proportion to camera distance, so the cloud keeps its on-screen size
			// as the camera moves.
			transform.localScale = Vector3.one * (Camera.mainCamera.transform.position - transform.position).magnitude / Mathf.Tan(GameMenu.GetCamera().fieldOfView * 0.5f * Mathf.Deg2Rad) * 0.107f;
		}
	}

	private void AddHintCloud () { 
		if (isAdded) {
			return;
		}
	
		if (isInterface) { 
			allInterfaceHintClouds.Add(this);
			// Index below 10 moves left by 0.06 plus the menu offset; index 15 is set to local x
			// 4.185 plus that offset; others stay.
			if (index < 10) {
				var x = transform.position.x - (0.06f + GameMenu.GetOffset());
				var pos = transform.position;
				pos.x = x;
				transform.position = pos;
			} else if (index == 15) {
				var x = 4.185f + GameMenu.GetOffset();
				var pos = transform.localPosition;
				pos.x = x;
				transform.localPosition = pos;
			}
		} else { 
			// The third world cloud gets 2; removals do not renumber later clouds.
			index = allHintClouds.length;
			allHintClouds.Add(this);
		}
	
		isAdded = true;
	}

	virtual public void Remove () { 
		for (var i = 0; i < allHintClouds.length; i++) {
			if (allHintClouds[i] == (object)this) { 
				allHintClouds.RemoveAt(i);
				break;
			}
		}

		Object.Destroy(gameObject);
	}

	static public void SetActive (bool value) { 
		foreach (HintCloudClass cloud  in allHintClouds) { 
			if (!cloud) { 
				continue;
			}
			cloud.gameObject.SetActiveRecursively(value);
		}
	}

	static public void RemoveAll () { 
		foreach (HintCloudClass cloud  in allHintClouds) { 
			if (!cloud) { 
				continue;
			}
			Object.Destroy(cloud.gameObject); 
		}
		// Clearing after destroying means the next world cloud indexes from 0 again.
		allHintClouds.Clear();
	}

	static public void RemoveAllInterface () { 
		foreach (HintCloudClass cloud  in allInterfaceHintClouds) {
			if (!cloud) { 
				continue;
			}
			Object.Destroy(cloud.gameObject); 
		}
		allInterfaceHintClouds.Clear();
	}

	/// <summary>
	/// Fills up to two slots with positions of interface clouds having this index; unmatched slots
	/// stay Vector3.zero.
	/// </summary>
	static public Vector3[] GetInterfaceHintPosition (int index) { 
		var positions = new Vector3[] { Vector3.zero, Vector3.zero };
		var i = 0;
		foreach (HintCloudClass cloud  in allInterfaceHintClouds) { 
			if (cloud.index == index) {
				positions[i++] = cloud.transform.position;
			}
		}
	
		return positions;
	}

	/// <summary>
	/// Every (pol1, pol2) pair becomes a vertex and every (uv1, uv2) pair its UV, giving a grid.
	/// The pointer axis gets four coordinates; the other gets six, whose middle pair at ±border/2
	/// stays at the pivot to form the pointer.
	/// </summary>
	static private Mesh CreateCloudMesh (float width, float height, float border, TRIANGLE_SIDE side, TRIANGLE_POSITION position) {
		var mesh = new Mesh();
		
		//vertex
		float[] pol1 = null;
		float[] pol2 = null;
		
		//uv
		float[] uv1 = null;
		float[] uv2 = null;
		
		// LEFT with width 1, height 0.5, border 0.2 gives x 0, 0.2, 1.2, 1.4 and, for MIDDLE, y
		// -0.45, -0.25, -0.1, 0.1, 0.25, 0.45.
		if (side == TRIANGLE_SIDE.LEFT || side == TRIANGLE_SIDE.RIGHT) { 
			pol1 = side == TRIANGLE_SIDE.LEFT ? new float[] { 0, border, border + width, 2 * border + width } : new float[] { -(2 * border + width), -(border + width), -border, 0 };
			uv1 = side == TRIANGLE_SIDE.LEFT ? new float[] { 0.5f, 0.75f, 0.75f, 1f } : new float[] { 0f, 0.25f, 0.25f, 0.5f };
	
			// With height 0.5 and border 0.2, LOW gives offset 0.15 and y -0.3, -0.1, -0.1, 0.1,
			// 0.4, 0.6, putting the pointer at the body's bottom.
			var offsetY = position == TRIANGLE_POSITION.MIDDLE ? 0 : position == TRIANGLE_POSITION.LOW ? 0.5f * (height - border) : -0.5f * (height - border);
	
			pol2 = new float[] { -(border + 0.5f * height) + offsetY, -(0.5f * height) + offsetY, -0.5f * border, 0.5f * border, 0.5f * height + offsetY, border + 0.5f * height + offsetY };
			uv2 = new float[] { 0.25f, 0.5f, 0.5f, 0.75f, 0.75f, 1 };
		} else { 
			var offsetX = position == TRIANGLE_POSITION.MIDDLE ? 0 : position == TRIANGLE_POSITION.LOW ? 0.5f * (width - border) : -0.5f * (width - border);
		
			pol1 = new float[] { -(border + 0.5f * width) + offsetX, -(0.5f * width) + offsetX, -0.5f * border, 0.5f * border, 0.5f * width + offsetX, border + 0.5f * width + offsetX };
			uv1 = new float[] { 0, 0.25f, 0.25f, 0.5f, 0.5f, 0.75f };

			pol2 = side == TRIANGLE_SIDE.DOWN ? new float[] { 0, border, border + height, 2 * border + height } : new float[] { -(2 * border + height), -(border + height), -border, 0 };
			uv2 = side == TRIANGLE_SIDE.DOWN ? new float[] { 0.5f, 0.75f, 0.75f, 1f } : new float[] { 0f, 0.25f, 0.25f, 0.5f };
		}
		
		// Vertex (i, j) lands at i * pol2.Length + j; LEFT/RIGHT clouds have 4 × 6 = 24.
		var vertices = new Vector3[pol1.Length * pol2.Length];
		var counter = 0;
		foreach (float p1  in pol1) {
			foreach (float p2  in pol2) {
				vertices[counter++] = new Vector3(p1, p2, 0);
			}
		}
		
		mesh.vertices = vertices;
		
		var uv = new Vector2[uv1.Length * uv2.Length];
		counter = 0;
		foreach (float u1  in uv1) {
			foreach (float u2  in uv2) {
				uv[counter++] = new Vector2(u1, u2); 
			}
		}
		
		mesh.uv = uv;
		
		// Two triangles per cell: 3 × 5 cells give 90 indices.
		var triangles = new int[(pol1.Length - 1) * (pol2.Length - 1) * 6];
		
		for (var i = 0; i < pol1.Length - 1; i++) {
			for (var j = 0; j < pol2.Length - 1; j++) {
				for (var k = 0; k < 6; k++) {
					// With pol2.Length 6, the first cell uses 0, 1, 7 and 7, 6, 0.
					var quads = new int[] { 0, 1, pol2.Length + 1, pol2.Length + 1, pol2.Length, 0 };
					triangles[i * (pol2.Length - 1) * 6 + j * 6 + k] = i * pol2.Length + j + quads[k];
				}
			}
		}
		
		mesh.triangles = triangles;
		
		return mesh;
	}
}
