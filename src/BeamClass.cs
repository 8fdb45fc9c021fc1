using UnityEngine;

/// <summary>
/// A beam is a box: its length runs along local y and its section is width square. The transform is
/// never scaled, so bomb positions along the beam are in metres from its centre.
/// </summary>
[System.Serializable]
public class BeamClass : MonoBehaviour
{
	/// <summary>
	/// In creation order; BombClass.RestoreAllBomb finds a bomb's beam by its index here.
	/// </summary>
	public static UnityScript.Lang.Array allBeams = new UnityScript.Lang.Array();

	public int index;
	public BEAM_TYPE type = BEAM_TYPE.DEFAULT;
	public float length;
	public float width;

	public BombClass bomb;
	public BOMB_TYPE bombType = BOMB_TYPE.DEFAULT;
	public float bombPosition;
	/// <summary>
	/// The face the bomb sits on, 1 to 4, as CONST.bombRotationPosition gives it.
	/// </summary>
	public int bombRotation;

	public GameObject startStrut;
	public GameObject endStrut;

	/// <summary>
	/// The two pieces of a pre-cut beam, which has given its own mesh and collider up to them.
	/// </summary>
	private GameObject[] _parts;

	public static BeamClass CreateBeam(BeamParameter @params, Transform parent)
	{
		BeamClass beam = Create((BEAM_TYPE)@params.type, @params.length, @params.width, parent);
		beam.transform.localPosition = @params.position;
		beam.transform.localRotation = Quaternion.Euler(@params.rotation);
		beam.rigidbody.isKinematic = true;
		if (@params.isStrut != 0)
		{
			beam.startStrut = beam.AddStrut("start_strut", -0.5f * beam.length);
			beam.endStrut = beam.AddStrut("end_strut", 0.5f * beam.length);
		}
		// The tutorial shows the marker when its step needs it.
		BombPositionClass marker = BombPositionClass.Create(@params.bombPosition, @params.bombRotation, Tutorial.GetBombType(BombPositionClass.allBombPositions.length), beam);
		if (marker)
			marker.gameObject.active = false;
		return beam;
	}

	private static BeamClass Create(BEAM_TYPE type, float length, float width, Transform parent)
	{
		GameObject obj = new GameObject("beam_" + allBeams.length.ToString("00"));
		obj.transform.parent = parent;
		BeamClass beam = (BeamClass)obj.AddComponent(typeof(BeamClass));
		beam.index = allBeams.length;
		beam.type = type;
		beam.length = length;
		beam.width = width;
		allBeams.Add(beam);
		beam.AddBox(obj, length);
		Rigidbody body = (Rigidbody)obj.AddComponent(typeof(Rigidbody));
		body.mass = CONST.beamDensity[(int)type] * length * width * width;
		return beam;
	}

	/// <summary>
	/// A strut is a box a little wider than the beam, at one of its ends, with no collider.
	/// </summary>
	private GameObject AddStrut(string name, float y)
	{
		GameObject strut = new GameObject(name);
		strut.transform.parent = transform;
		strut.transform.localPosition = new Vector3(0, y, 0);
		strut.transform.localRotation = Quaternion.identity;
		AddMesh(strut, new Vector3(1.5f * width, width, 1.5f * width));
		return strut;
	}

	private void AddMesh(GameObject obj, Vector3 size)
	{
		MeshFilter filter = (MeshFilter)obj.AddComponent(typeof(MeshFilter));
		filter.mesh = BoxMesh(size);
		Renderer meshRenderer = (Renderer)obj.AddComponent(typeof(MeshRenderer));
		meshRenderer.sharedMaterial = LevelGame.GetMaterial((int)type);
	}

	/// <summary>
	/// The beam's section at the given length: its mesh, material and collider by type.
	/// </summary>
	private void AddBox(GameObject obj, float boxLength)
	{
		AddMesh(obj, new Vector3(width, boxLength, width));
		BoxCollider boxCollider = (BoxCollider)obj.AddComponent(typeof(BoxCollider));
		boxCollider.size = new Vector3(width, boxLength, width);
		boxCollider.material = LevelGame.GetPhysicMaterial((int)type);
	}

	private static Mesh BoxMesh(Vector3 size)
	{
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[8];
		for (int i = 0; i < 8; i++)
			vertices[i] = Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
		mesh.vertices = vertices;
		mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		return mesh;
	}

	public static void FreezeAll()
	{
		SetKinematic(true);
	}

	/// <summary>
	/// Unfrozen beams sleep until a blast wakes them.
	/// </summary>
	public static void UnfreezeAll()
	{
		SetKinematic(false);
	}

	private static void SetKinematic(bool value)
	{
		foreach (BeamClass beam in allBeams)
		{
			if (beam.rigidbody.isKinematic == value)
				continue;
			beam.rigidbody.isKinematic = value;
			if (!value)
				beam.rigidbody.Sleep();
		}
	}

	/// <summary>
	/// Returns true when the list is empty.
	/// </summary>
	public static bool IsAllSleeping()
	{
		foreach (BeamClass beam in allBeams)
		{
			if (!beam.rigidbody.IsSleeping())
				return false;
		}
		return true;
	}

	public static Vector3 GetCenter()
	{
		if (allBeams.length == 0)
			return Vector3.zero;
		Bounds bounds = (allBeams[0] as BeamClass).collider.bounds;
		foreach (BeamClass beam in allBeams)
			bounds.Encapsulate(beam.collider.bounds);
		return bounds.center;
	}

	/// <summary>
	/// With no current beam every beam shows its type's material; otherwise the others turn
	/// transparent.
	/// </summary>
	public static void SetMaterials(BeamClass current)
	{
		foreach (BeamClass beam in allBeams)
		{
			Material material = (!current || beam == current) ? LevelGame.GetMaterial((int)beam.type) : LevelGame.GetTransparentMaterial((int)beam.type);
			foreach (GameObject obj in new GameObject[] { beam.gameObject, beam.startStrut, beam.endStrut })
				if (obj && obj.renderer)
					obj.renderer.sharedMaterial = material;
			if (beam._parts != null)
				foreach (GameObject part in beam._parts)
					if (part)
						part.renderer.sharedMaterial = material;
		}
	}

	public static void RemoveAllBombs()
	{
		foreach (BeamClass beam in allBeams)
		{
			beam.bomb = null;
			beam.bombType = BOMB_TYPE.DEFAULT;
		}
		BombClass.RemoveAllBombs();
	}

	/// <summary>
	/// Every beam that holds a bomb is cut where the bomb sits, its pieces kept together, so that
	/// the blast can part or bend them.
	/// </summary>
	public static void PreCutAll()
	{
		foreach (BeamClass beam in allBeams)
		{
			if (beam.bomb)
				beam.Cut(beam.bombPosition, false);
		}
	}

	/// <summary>
	/// The bomb goes where the point lies along the beam, kept on it, and on the face the point
	/// lies on: local +x is 1, +z 2, -x 3 and -z 4.
	/// </summary>
	public void SetBombPosition(Vector3 point)
	{
		Vector3 local = transform.InverseTransformPoint(point);
		bombPosition = Mathf.Clamp(local.y, -0.5f * length, 0.5f * length);
		if (Mathf.Abs(local.x) >= Mathf.Abs(local.z))
			bombRotation = local.x >= 0 ? 1 : 3;
		else
			bombRotation = local.z >= 0 ? 2 : 4;
	}

	/// <summary>
	/// A bomb fits where it stays a bomb's width from either end.
	/// </summary>
	public bool CanSetBombInPosition(Vector3 point)
	{
		return Mathf.Abs(transform.InverseTransformPoint(point).y) <= 0.5f * length - BombClass.WIDTH;
	}

	/// <summary>
	/// DEFAULT removes the bomb; another type puts a new bomb of that type in its place, and in its
	/// place in the blast order.
	/// </summary>
	public void ChangeBomb(BOMB_TYPE type)
	{
		int order = bomb ? bomb.GetOrder() : 0;
		if (bomb)
			bomb.RemoveBomb();
		bomb = null;
		bombType = type;
		if (type != BOMB_TYPE.DEFAULT)
			bomb = BombClass.CreateBomb(this);
		if (bomb && order > 0)
			bomb.SetOrder(order);
	}

	public void MoveBomb()
	{
		if (bomb)
			bomb.SetTransform(this);
	}

	/// <summary>
	/// position.x is the place along the beam and position.y the face.
	/// </summary>
	public void AddBombInPosition(BOMB_TYPE type, Vector2 position)
	{
		bombPosition = position.x;
		bombRotation = (int)position.y;
		ChangeBomb(type);
	}

	/// <summary>
	/// The bomb is let go first, so that a retry can put it back on the new beam.
	/// </summary>
	public void Remove()
	{
		for (int i = 0; i < allBeams.length; i++)
		{
			if (allBeams[i] == (object)this)
			{
				allBeams.RemoveAt(i);
				break;
			}
		}
		if (bomb)
			bomb.transform.parent = null;
		Destroy(gameObject);
	}

	/// <summary>
	/// Cuts the beam in two at the position, each piece as long as from its end to the cut; a piece
	/// shorter than CONST.minBeamLength is not made. Kept together (separate false) the pieces become
	/// parts of this beam, which keeps its body. Separated, each piece becomes a beam of its own in
	/// place of this one, and the two are returned.
	/// </summary>
	public BeamClass[] Cut(float position, bool separate)
	{
		BeamClass[] pieces = new BeamClass[2];
		if (_parts == null)
		{
			_parts = new GameObject[2];
			float[] ends = new float[] { -0.5f * length, 0.5f * length };
			for (int i = 0; i < 2; i++)
			{
				float partLength = Mathf.Abs(ends[i] - position);
				if (partLength < CONST.minBeamLength)
					continue;
				_parts[i] = new GameObject("part_" + i);
				_parts[i].transform.parent = transform;
				_parts[i].transform.localPosition = new Vector3(0, 0.5f * (ends[i] + position), 0);
				_parts[i].transform.localRotation = Quaternion.identity;
				AddBox(_parts[i], partLength);
			}
			DestroyImmediate(GetComponent(typeof(BoxCollider)));
			DestroyImmediate(GetComponent(typeof(MeshRenderer)));
			DestroyImmediate(GetComponent(typeof(MeshFilter)));
		}
		if (!separate)
			return pieces;

		for (int i = 0; i < 2; i++)
		{
			if (!_parts[i])
				continue;
			BoxCollider box = (BoxCollider)_parts[i].collider;
			pieces[i] = Create(type, box.size.y, width, transform.parent);
			pieces[i].transform.position = _parts[i].transform.position;
			pieces[i].transform.rotation = _parts[i].transform.rotation;
			pieces[i].rigidbody.velocity = rigidbody.velocity;
		}
		// Each strut stays at its own end.
		MoveStrut(startStrut, pieces[0]);
		MoveStrut(endStrut, pieces[1]);
		Remove();
		return pieces;
	}

	private static void MoveStrut(GameObject strut, BeamClass piece)
	{
		if (!strut || !piece)
			return;
		strut.transform.parent = piece.transform;
		if (strut.name == "start_strut")
			piece.startStrut = strut;
		else
			piece.endStrut = strut;
	}

	/// <summary>
	/// The parts of a pre-cut beam turn by CONST.bendAngle about the cut, their far ends towards the
	/// bomb's face, so that the beam bends away from the bomb.
	/// </summary>
	public BeamClass Bend(float position, int rotation)
	{
		if (_parts == null)
			return this;
		Vector3 cut = new Vector3(0, position, 0);
		foreach (GameObject part in _parts)
		{
			if (!part)
				continue;
			Vector3 arm = part.transform.localPosition - cut;
			Quaternion turn = Quaternion.AngleAxis(CONST.bendAngle, Vector3.Cross(arm, CONST.bombRotationPosition[rotation]));
			part.transform.localPosition = cut + turn * arm;
			part.transform.localRotation = turn * part.transform.localRotation;
		}
		return this;
	}
}
