/*
 * Runs one demolition level. Awake clears the shared static registries and reads the chosen level
 * number. Start clears the child objects and runs StartLevel, which parses the level's text asset,
 * builds beams, triangles, zones, decor and hints through the Create overrides, and loads the
 * matching environment scene. While the player sets up, ray-based methods select a beam, place and
 * drag its bomb, and draw on per-type budgets from parameters.bombs. The explode methods set the
 * static destruction flag and a countdown. Update then calls EndLevel, which scores the result.
 * Static accessors go through _this, so they need a live instance.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelGame : LevelBase {
	public TextAsset[] list;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; every static accessor below dereferences it.
	/// </summary>
	private static LevelGame _this;

	/// <summary>
	/// Index 0 shows the green completion height and index 1 the gold bonus height, in that order,
	/// in ShowHeightPlanes.
	/// </summary>
	[HideInInspector] public HeightPlaneShow[] heightPlanes;

	public int currentLevelNumber;

	/// <summary>
	/// Index 0 is applied when a setup is confirmed and index 1 while a bomb is still being edited;
	/// PickBeam checks for index 1 to find a bomb that was never confirmed.
	/// </summary>
	[HideInInspector] public Material[] bombMaterials;
	//Material[0] - карандаш
	//Material[1] - выделенная белая
	
	private float _lastClickTime = -1000f;
	/// <summary>
	/// Set by each click; WaitingDoubleClick clears it after 0.3 s. _lastClickTime, declared above,
	/// starts far in the past so the first click can never count as a double click.
	/// </summary>
	private bool _waitingDoubleClick = false;
	/// <summary>
	/// True when the latest click hit no selectable beam, so the pending click deselects once the
	/// double-click window closes.
	/// </summary>
	private bool _mustPickNullBeam = true;

	private AeroBomb _aeroBomb;

	/// <summary>
	/// Static, so it outlives this instance; indexed by level number and allocated on the first
	/// EndLevel. It counts how many times each level has ended.
	/// </summary>
	private static int[] _tryCount;

	/// <summary>
	/// Both are static and reset in Awake and CreateObjects, because a static value would otherwise
	/// carry over from a previous level.
	/// </summary>
	private static bool _isDestruction = false;
	private static bool _isAeroBomb = false;

	/// <summary>
	/// The beam being edited; null means view mode. SetChangeBomb and SetOrder dereference it
	/// without a check, so they need a selected beam.
	/// </summary>
	private BeamClass currentBeam;
	/// <summary>
	/// DEFAULT means no type has been chosen yet; it is reset in CreateObjects for every rebuilt
	/// level.
	/// </summary>
	private BOMB_TYPE    lastBombType = BOMB_TYPE.DEFAULT;

	[HideInInspector] public BombClass[] bombPrefabs;
	
	public AeroBomb aeroBomb;

	[HideInInspector] public BombPositionClass[] bombPositionPrefabs;
	
	[HideInInspector] public GameObject[] bombFxPrefabs;
	[HideInInspector] public GameObject[] bombFxPrefabs3G;

	[HideInInspector] public GameObject zoneObjectPrefab;
	[HideInInspector] public Material[] zoneMaterials;

	[HideInInspector] public ParticleEmitter[] fxes;
	[HideInInspector] public TriangleClass trianglePrefab;
	[HideInInspector] public GameObject pilePrefab;

	[HideInInspector] public GameObject triangleEndPrefab;
	[HideInInspector] public HintCloudClass hintPrefab;

	[HideInInspector] public AllObjects allObjectsPrefab;

	[HideInInspector] public Material[] beamMaterials;
	[HideInInspector] public Material[] beamTransparentMaterials;
	[HideInInspector] public PhysicMaterial[] beamPhysicMaterials;

	/// <summary>
	/// Counts IsLevelEnd calls that found everything settled; only CreateObjects resets it.
	/// </summary>
	private int levelEndCheckCount = 0;
	/// <summary>
	/// Countdown during destruction; Mathf.Infinity means the level has already ended.
	/// </summary>
	private float _levelTime;
	/// <summary>
	/// The static registries outlive scene objects, so they are emptied before a level is built and
	/// when this object is destroyed.
	/// </summary>
	private void CleanAll(){
		BeamClass.allBeams.Clear();
		BombClass.allBombs.Clear();
		TriangleClass.allTriangles.Clear();
		HintCloudClass.allHintClouds.Clear();
		HintCloudClass.allInterfaceHintClouds.Clear();
		ZoneClass.Reset();
	}

	public override void OnDestroy() {
		CleanAll();
		_this = null;
	}

	public override void Awake() {
		_this = this;
		_isDestruction = false;
		_isAeroBomb = false;
		CleanAll();
		currentLevelNumber = LevelSelect.GetLevel();
	}

	public override void Start() {
		Clear();
		StartCoroutine(StartLevel());
	}

	public static Vector3 GetHintPoint(int index) {
		return (_this.hintParameters[index].position + _this.transform.position);	
	}

	/// <summary>
	/// Beams and triangles are removed through their own Remove method; any other child is
	/// destroyed directly.
	/// </summary>
	public override void Clear() {
		foreach (Transform child in transform) {
			BeamClass tmpBeam = (BeamClass)child.GetComponent(typeof(BeamClass));
			if (tmpBeam) tmpBeam.Remove();
			else {
				TriangleClass tmpTri = (TriangleClass)child.GetComponent(typeof(TriangleClass));
				if (tmpTri) tmpTri.Remove();
				else {
					Destroy(child.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Destroys the tagged environment objects, then loads the environment scene additively. For
	/// example, id 7 loads "environment_07", or "environment_07_3G" when is3G is set. When is4G is
	/// set, "environment_07_4G" is loaded on top. After 0.2 s it resets the menu and the camera
	/// start.
	/// </summary>
	public override IEnumerator LoadEnvironment(int id) {
		GameMenu.Loading();

		GameObject[] env = GameObject.FindGameObjectsWithTag("environment");
		for (int i = 0; i < env.Length; i++) {
			// DestroyImmediate removes the old environment now rather than at the end of the
			// frame, before the new scene arrives.
			DestroyImmediate(env[i]);
		}

		yield return Application.LoadLevelAdditiveAsync("environment_" + id.ToString("00") + (!MainMenu.is3G ? "" : "_3G"));
		
		if(MainMenu.is4G) yield return Application.LoadLevelAdditiveAsync("environment_" + id.ToString("00") + "_4G");
		
		yield return new WaitForSeconds(0.2f);
		GameMenu.SetMode(MENU_MODE.DEFAULT);
		CameraClass.SetStartPosition(cameraStartPosition);
	}

	//-------------------------
	public override IEnumerator StartLevel() {

		// Order matters here: FromString fills the parameters that CreateObjects and the bomb
		// counts below read.
		BombClass.RemoveAllBombs();
		Debug.Log(list[currentLevelNumber].name);
		FromString(list[currentLevelNumber].text);
		HintCloudClass.RemoveAll();
		BombPositionClass.RemoveAll();            
		
		CreateObjects();

		// Level 1 pre-places normal bombs on the beams at list indexes 3 and 4, so it depends on
		// the order in which that level creates its beams.
		if (currentLevelNumber == 1) {
			((BeamClass)BeamClass.allBeams[3]).AddBombInPosition(BOMB_TYPE.NORMAL, new Vector2(0,4));
			((BeamClass)BeamClass.allBeams[4]).AddBombInPosition(BOMB_TYPE.NORMAL, new Vector2(0,4));
		}

		// Runs as its own coroutine, so StartLevel finishes without waiting for the scene load.
		StartCoroutine(LoadEnvironment(CONST.environmentID[currentLevelNumber]));

		GameMenu.SetBombCount(parameters.bombs);
		// Twenty levels make up one location; for example, level 45 plays music for location 2.
		SoundMusic.PlayLocationMusic(currentLevelNumber/20);
		yield break;
	}

	/// <summary>
	/// Returns the nearest breakable beam (type below UNBREAKABLE) closer than 100 units. While a
	/// beam is selected, it returns that beam only if the ray hits it, and null otherwise. During
	/// destruction it always returns null.
	/// </summary>
	public override BeamClass GetBeamUnder(Ray ray) {
		float minDistance = 100;
		BeamClass ret = null;
		RaycastHit[] hits;
		if (!_isDestruction) {
			BeamClass tempBeam;
			hits = Physics.RaycastAll(ray);
			for (int i = 0; i < hits.Length; i++) {
				tempBeam = (BeamClass)hits[i].transform.gameObject.GetComponent(typeof(BeamClass));
				if (tempBeam && tempBeam.type < BEAM_TYPE.UNBREAKABLE) {
					if (currentBeam) {
						if (tempBeam == currentBeam) return tempBeam;
					}
					else if (hits[i].distance < minDistance) {
						minDistance = hits[i].distance;
						ret = tempBeam;
					}
				}
			}
		}

		return ret?ret:null;
	}

	/// <summary>
	/// Records the selected bomb's type as lastBombType, then removes the bomb by switching the
	/// beam to DEFAULT.
	/// </summary>
	public override void NeedRemoveBomb() {
		if (currentBeam && currentBeam.bomb && currentBeam.bombType == BOMB_TYPE.DEFAULT && Tutorial.MustRemoveBomb()) {
			lastBombType = currentBeam.bombType = currentBeam.bomb.type;
			SetChangeBomb(BOMB_TYPE.DEFAULT);
			GameMenu.GlowBomb(BOMB_TYPE.DEFAULT);
		}
	}

	/// <summary>
	/// Handles dragging over the selected beam. If the beam has no bomb, one of lastBombType is
	/// placed first. If the point is not a valid spot, the bomb detaches and floats under the
	/// cursor with its bombType set to DEFAULT. Otherwise the bomb moves when the tutorial allows
	/// it.
	/// </summary>
	public override void MoveRemoveBomb(Ray ray, bool canPlaySound) {
		BeamClass tempBeam = null;
		BOMB_TYPE tempType = BOMB_TYPE.DEFAULT;
		RaycastHit[] bombHits;
		
		if (!_isDestruction) {
			// Layer mask 1 limits hits to the Default layer.
			bombHits = Physics.RaycastAll(ray, Mathf.Infinity, 1);
			for (int i = 0; i < bombHits.Length; i++) {
				tempBeam = (BeamClass)bombHits[i].transform.gameObject.GetComponent(typeof(BeamClass));
				if(tempBeam && currentBeam && tempBeam == currentBeam) {
					if (!tempBeam.bomb) {
						tempBeam.SetBombPosition(bombHits[i].point);
						// Reuses the last bomb type while its budget allows, otherwise takes the
						// first type from NORMAL to VACUUM that still has budget; if none does,
						// lastBombType stays DEFAULT.
						if(lastBombType == BOMB_TYPE.DEFAULT || !CanSetBomb(lastBombType)) {
							for(tempType = BOMB_TYPE.NORMAL; tempType <= BOMB_TYPE.VACUUM; tempType++)
							if(CanSetBomb(tempType)) {
								lastBombType = tempType;
								break;
							}
						}
						// Sound is suppressed here and played below only when a bomb was actually
						// placed.
						tempType = SetChangeBomb(lastBombType, false);
						if (tempType != BOMB_TYPE.DEFAULT) {
							// A newly placed bomb takes the last place in the explosion order.
							GameMenu.InitBombDelay(BombClass.allBombs.length, BombClass.allBombs.length);
							if(canPlaySound) Sound.SetBomb(true);
						}
					}
					if (!tempBeam.CanSetBombInPosition(bombHits[i].point)) {
						currentBeam.bombType = BOMB_TYPE.DEFAULT;
						if (currentBeam.bomb) {
							currentBeam.bomb.renderer.material = bombMaterials[1];
							currentBeam.bomb.transform.rotation = Camera.main.transform.rotation;
							// Intersects the ray with the plane through the bomb's current
							// position, whose normal is the bomb's forward, which now equals the
							// camera's. Solving t = dot(p - o, n) / dot(d, n) and setting the
							// position to o + t·d keeps the bomb at the same screen depth under
							// the cursor.
							currentBeam.bomb.transform.position = ray.origin + Vector3.Dot(currentBeam.bomb.transform.position - ray.origin, currentBeam.bomb.transform.forward) / Vector3.Dot(ray.direction, currentBeam.bomb.transform.forward) * ray.direction;
						}
						return;
					}
					else if (Tutorial.CanSetMoveBomb(currentBeam.bombPosition,currentBeam.bombRotation)) {
						tempBeam.SetBombPosition(bombHits[i].point);
						if (tempBeam.bomb) {
							tempBeam.MoveBomb();
							tempType = tempBeam.bomb.type;
							// bombType is DEFAULT while the bomb floats, so the sound plays when
							// it snaps back onto the beam.
							if (tempBeam.bombType != tempType) Sound.SetBomb(true);
							tempBeam.bombType = tempType;
						}
					}
					GameMenu.GlowBomb(tempType);
					return;
				}
			}
			// The ray missed the selected beam, so the bomb floats under the cursor in the same
			// way as for an invalid spot.
			if (currentBeam) {
				currentBeam.bombType = BOMB_TYPE.DEFAULT;
				if (currentBeam.bomb) {
					currentBeam.bomb.renderer.sharedMaterial = bombMaterials[1];
					currentBeam.bomb.transform.rotation = Camera.main.transform.rotation;
					currentBeam.bomb.transform.position = ray.origin + Vector3.Dot(currentBeam.bomb.transform.position - ray.origin, currentBeam.bomb.transform.forward) / Vector3.Dot(ray.direction, currentBeam.bomb.transform.forward) * ray.direction;
				}
			}
		}
	}
	
	/// <summary>
	/// Gives the bomb material 0, clears the selection and switches to view mode. It returns false
	/// when nothing is selected or the tutorial refuses.
	/// </summary>
	public override bool ConfirmSetupBomb () {
		if (currentBeam && Tutorial.CanCloseBox(true)) {
			if (currentBeam.bomb) currentBeam.bomb.renderer.sharedMaterial = bombMaterials[0];
			currentBeam = null;
            // currentBeam is already null here, so every beam gets its unselected materials.
            BeamClass.SetMaterials(currentBeam);
            GameMenu.SetMode(MENU_MODE.VIEW);
            return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// On a click, it picks the nearest breakable beam the tutorial allows and records the hit
	/// point. Otherwise it only checks whether the ray still hits the selected beam, stopping at
	/// the first hit. A successful pick cancels the pending double-click deselect.
	/// </summary>
	public override bool IsCurentBeamUnder(Ray ray, bool isClick) {
		float minDistance = 100;
		Vector3 point = new Vector3();
		BeamClass tempBeam = null;
		BeamClass pickedBeam = null;
		RaycastHit[] hits;

		if (!GameMenu.IsPause() && !_isDestruction) {
			hits = Physics.RaycastAll(ray);
			for (int i = 0; i < hits.Length; i++) {
				tempBeam = (BeamClass)hits[i].collider.GetComponent(typeof(BeamClass));
				if (isClick) {
					if (tempBeam && tempBeam.type < BEAM_TYPE.UNBREAKABLE && hits[i].distance < minDistance && Tutorial.CanSelectBeam(tempBeam.index)) {
						minDistance = hits[i].distance;
						pickedBeam = tempBeam;
						point = hits[i].point;
					}
				}
				else {
					if (tempBeam && currentBeam && tempBeam == currentBeam)
					{
						if (Tutorial.CanSelectBeam(tempBeam.index))
							pickedBeam = tempBeam;
						break;
					}
				}
			}
		}

		if (pickedBeam) {
			// Re-clicking the selected beam does not reposition its bomb.
			if (pickedBeam != currentBeam) PickBeam(pickedBeam, point);
			// Uses the same budget fallback as MoveRemoveBomb: keep lastBombType if it has budget,
			// otherwise take the first type from NORMAL to VACUUM that does.
			if(lastBombType == BOMB_TYPE.DEFAULT || !CanSetBomb(lastBombType)) {
				for(BOMB_TYPE t = BOMB_TYPE.NORMAL; t <= BOMB_TYPE.VACUUM; t++)
				if(CanSetBomb(t)) {
					lastBombType = t;
					break;
				}
			}
			if(lastBombType != BOMB_TYPE.DEFAULT && CanSetBomb(lastBombType)){
				Sound.SetBomb(true);
			} else	Sound.SetBomb(pickedBeam.bomb != null);
			_waitingDoubleClick = false;
			_mustPickNullBeam = false;
			return true;
		}
		else {
			_mustPickNullBeam = true;
			return false;
		}
	}

	/// <summary>
	/// A second call within 0.3 s of fixedTime confirms the setup. For example, clicks at 1.00 and
	/// 1.20 differ by 0.2. If confirming is refused, the pending deselect is cancelled.
	/// </summary>
	public override void WaitForDoubleClick() {
		_waitingDoubleClick = true;
		if (Time.fixedTime - _lastClickTime < 0.3f) if (!ConfirmSetupBomb()) _mustPickNullBeam = false;
		_lastClickTime = Time.fixedTime;
	}

	/// <summary>
	/// Called every Update. Once 0.3 s pass without a second click, it resets the click time so the
	/// next click starts fresh. If the click missed and the tutorial allows it, it deselects.
	/// </summary>
	private void WaitingDoubleClick() {
		if (_waitingDoubleClick) {
			if (_lastClickTime + 0.3f < Time.fixedTime) {
				_waitingDoubleClick = false;
				_lastClickTime = -100;
				if (_mustPickNullBeam && Tutorial.CanCloseBox(false)) PickBeam(null, Vector3.zero);
			}
		}
	}

	/// <summary>
	/// Leaving a beam whose bomb still has material 1 removes that unconfirmed bomb. A null beam
	/// returns to view mode. A new beam opens the setup menu only when coming from no selection,
	/// then updates the bomb position, order display, glow, camera target and materials.
	/// </summary>
	private void PickBeam(BeamClass beam, Vector3 point) {
		if (currentBeam && currentBeam != beam) {
			if(currentBeam.bomb && currentBeam.bomb.renderer.sharedMaterial == bombMaterials[1]) {
				SetChangeBomb(BOMB_TYPE.DEFAULT);
				GameMenu.GlowBomb(BOMB_TYPE.DEFAULT);
			}
		}
		if (!beam) {
			if (currentBeam) {
				GameMenu.SetMode(MENU_MODE.VIEW);
				currentBeam = null;
				BeamClass.SetMaterials(currentBeam);
			}
		}
		else {
			if (!currentBeam) GameMenu.StartSetupBomb();
			currentBeam = beam;
			currentBeam.SetBombPosition(point);
			// (0, 0) tells the menu that the beam has no bomb.
			if (!currentBeam.bomb) GameMenu.InitBombDelay(0, 0);
			else GameMenu.InitBombDelay(currentBeam.bomb.GetOrder(), BombClass.allBombs.length);
			
			GameMenu.GlowBomb(currentBeam.bombType);
			CameraClass.SetTarget(currentBeam.transform);
			BeamClass.SetMaterials(currentBeam);
		}
	}

	public override void DeselectBeam () {
		currentBeam = null;
		BeamClass.SetMaterials(null);
	}

	/// <summary>
	/// DEFAULT, meaning no bomb, is always allowed. Types with values 1 to 4 are checked against
	/// budget indexes 0 to 3. For example, with bombs[0] = 2 and two of that type placed, it
	/// returns false.
	/// </summary>
	private bool CanSetBomb(BOMB_TYPE bombType) {
		return bombType == BOMB_TYPE.DEFAULT || BombClass.GetCountByType(bombType) < parameters.bombs[(int)bombType-1];
	}

	public override BOMB_TYPE SetChangeBomb(BOMB_TYPE bombType) {
		return SetChangeBomb(bombType, true);
	}

	/// <summary>
	/// Over budget, it optionally plays the fail sound and returns the beam's current bombType
	/// unchanged. Otherwise it swaps the bomb, marks it with material 1 and refreshes the remaining
	/// counts. For example, budgets {3,1,0,0} with two type-1 bombs placed show {1,1,0,0}.
	/// </summary>
	public override BOMB_TYPE SetChangeBomb(BOMB_TYPE bombType, bool playSound) {
		if (!CanSetBomb(bombType)) {
			if(playSound)Sound.SetBomb(false);
			return currentBeam.bombType;
		}
		else {
			if (bombType != BOMB_TYPE.DEFAULT) {
				lastBombType = bombType;
				if(playSound) Sound.SelectBomb();
			}

			currentBeam.ChangeBomb(bombType);
			if (currentBeam.bomb) {
				GameMenu.InitBombDelay(currentBeam.bomb.GetOrder(), BombClass.allBombs.length);
				currentBeam.bomb.renderer.sharedMaterial = bombMaterials[1];
			} else GameMenu.InitBombDelay(0, 0);
			
			int[] values = new int[4];
			for (int i = 0; i < 4; i++) values[i] = parameters.bombs[i] - BombClass.GetCountByType((BOMB_TYPE)(i+1));
			GameMenu.SetBombCount(values);

			return bombType;
		}
	}

	public override void SetOrder(int value) {
		if (currentBeam.bomb) currentBeam.bomb.SetOrder(value);
	}

	/// <summary>
	/// Restores the menu counts to the full budget along with removing the bombs.
	/// </summary>
	public override void RemoveAllBombs() {
		GameMenu.SetBombCount(parameters.bombs);
		BeamClass.RemoveAllBombs();
	}

	/// <summary>
	/// Unfreezes and pre-cuts the structure, then starts the bomb explosions. Update ends the level
	/// when maxLevelTime runs out or everything settles.
	/// </summary>
	public override void ExplodeLevel() {
		_isDestruction = true;
		_isAeroBomb = false;
		BeamClass.UnfreezeAll();
		BeamClass.PreCutAll();
		TriangleClass.UnfreezeAll();
		BombClass.StartExplosion();
		_levelTime = CONST.maxLevelTime;
		CameraClass.SetTarget(null);
		BombPositionClass.RemoveAll();
		HintCloudClass.RemoveAll();
	}

	/// <summary>
	/// Places no beam bombs; it spawns the aerial bomb and hands it Clear as a callback. Update
	/// ends this mode only by the timer, which is the fall time plus 2 s.
	/// </summary>
	public override IEnumerator ExplodeAeroBombLevel() {
		_isDestruction = true;
		_isAeroBomb = true;
		BeamClass.UnfreezeAll();
		BeamClass.PreCutAll();
		TriangleClass.UnfreezeAll();
		_aeroBomb = (AeroBomb)(Instantiate(aeroBomb));
		_aeroBomb._Clear = this.Clear;
		_levelTime = CONST.aeroBombFallTime+2f;
		CameraClass.SetTarget(null);
		BombPositionClass.RemoveAll();
		HintCloudClass.RemoveAll();
		yield break;
	}

	public static bool IsDestruction() {
		return _isDestruction;
	}

	public static bool IsAeroBomb() {
		return _isAeroBomb;
	}

	/// <summary>
	/// Rebuilds from the already parsed parameters without reading the text asset again.
	/// </summary>
	public override void RetryLevel() {
		CreateObjects();
		BombClass.RestoreAllBomb();
	}

	public static int GetLevelNumber() {
		return _this.currentLevelNumber;
	}

	public override void NextLevel() {
		CameraClass.Reset();
		// Wraps to the first level after the last; for example, with 60 levels, level 59 leads to
		// level 0.
		if (++currentLevelNumber >= list.Length) currentLevelNumber = 0;
		LevelSelect.SetLevel(currentLevelNumber);
		LevelSelect.SetLocation(currentLevelNumber/20);
		StartCoroutine(StartLevel());
	}

	public override void EndLevel() {
		EndLevel(false);
	}

	/// <summary>
	/// Stops the explosions and freezes everything. Setting _levelTime to Infinity stops Update
	/// from calling EndLevel again. It then computes the bonus and decides pass or fail.
	/// </summary>
	public override void EndLevel(bool isFail) {
		if (_tryCount == null) _tryCount = new int[(PlayerProgressDemolition.LOCATION_COUNT-1) * 20 + 10];
		_tryCount[currentLevelNumber]++;

		BombClass.StopExplosion();
		BeamClass.FreezeAll();
		TriangleClass.FreezeAll();
		_levelTime = Mathf.Infinity;
		int maxCount = 0;
		for (int i = 0; i < 4; i++) maxCount += parameters.bombs[i];
		int curLocationStarCount = PlayerProgressDemolition.GetLocationStarCount(currentLevelNumber / 20);
		bool isLastLevelPass = PlayerProgressDemolition.IsLastLevelPass();

		AcivatedStruct act = ZoneClass.GetActivatedCount();
		// Gold zones activated, plus 3 minus the number of gold zones when the final height
		// reaches the gold plane. The first two levels and aerial-bomb runs always get 3.
		int bonusDegree = act.goldActivatedCount + (HeightPlaneClass.GetValue() > GetLevelBonusHeight()? 0 : 3-act.goldCount);
		if (currentLevelNumber < 2 || _isAeroBomb) bonusDegree = 3;

		// For example, green height 10, final height 4, 5 bombs allowed, 3 used and degree 2 give
		// 3000·0.6 + 2000·0.4 = 2600, and 2600 × 1.3 = 3380.
		int bonusScore = (int)((3000f * (GetLevelCompleteHeight() - HeightPlaneClass.GetValue()) / GetLevelCompleteHeight() + 2000f * (maxCount - BombClass.allBombs.length) / maxCount) * (1 + bonusDegree * 0.15f));

		// The level also fails when the structure stands above the green height, or when a green
		// zone was not activated outside aerial-bomb mode.
		isFail = (isFail || GetLevelCompleteHeight() < HeightPlaneClass.GetValue() || (act.greenActivatedCount < act.greenCount && !_isAeroBomb));
		
		
		
		if (!isFail) {
			if (BombClass.allBombs.length == 1) PlayerProgressDemolition.OneBombPass();
			if(BombClass.allBombs.length >= 8) PlayerProgressDemolition.EightBombsPass();
			if (_tryCount[currentLevelNumber] == 1) PlayerProgressDemolition.OneTry();
			PlayerProgressDemolition.LevelComplete(currentLevelNumber, bonusScore, bonusDegree);
			// The cup shows when this win lifts the location from under 45 stars to 45 or more and
			// all 20 of its levels are passed.
			MainMenu.showCup = MainMenu.showCup || (curLocationStarCount < 45 && PlayerProgressDemolition.GetLocationStarCount(currentLevelNumber / 20) >= 45 && PlayerProgressDemolition.GetPassCount(currentLevelNumber / 20) == 20);
			if (!CONST.DONT_SHOW_CONGRATULATION) {
				// True only when this win is the one that passes the last level.
				MainMenu.showCongratulations = !isLastLevelPass && PlayerProgressDemolition.IsLastLevelPass();
				MainMenu.showCup = MainMenu.showCup || MainMenu.showCongratulations;
			}
		}
		else {
			bonusScore = 0;
			bonusDegree = 0;
		}
		// A failure reports zero bonus and degree; the array holds the bonus, the total score and
		// this level's score.
		GameMenu.LevelEnd(!isFail, new int[] { bonusScore, PlayerProgress.GetTotalScore(), PlayerProgress.GetScore(currentLevelNumber) }, bonusDegree);
	}

	public override float GetLevelCompleteHeight() {
		return parameters.heightGreen;
	}

	public override float GetLevelBonusHeight() {
		return parameters.heightGold;
	}

	protected override void SetCameraStartPosition (CameraStartPosition csp) 
	{
	}
    
    /// <summary>
    /// Types count from 1 and the arrays from 0; each call returns a new instance.
    /// </summary>
    public static BombClass GetBombPrefabs(BOMB_TYPE type) {
        return (BombClass)Instantiate(_this.bombPrefabs[(int)type - 1]);
    }
    
    public static BombPositionClass GetBombPositionPrefabs(BOMB_TYPE type) {
        return (BombPositionClass)Instantiate(_this.bombPositionPrefabs[(int)type - 1]);
    }

    public static GameObject GetBombFxPrefabs(BOMB_TYPE type) {
		return !MainMenu.is3G ? (GameObject)Instantiate(_this.bombFxPrefabs[(int)type - 1]) : (GameObject)Instantiate(_this.bombFxPrefabs3G[(int)type - 1]);
    }

	protected override object CreateBeam(BeamParameter beamParameter)
	{
		return BeamClass.CreateBeam(beamParameter, transform);
	}

	/// <summary>
	/// Only the Y Euler angle is replaced, so the prefab's X and Z rotation stay. A negative fx_id
	/// means no effect unless the forced-explosion flag is set.
	/// </summary>
	protected override object CreateAnimObject(AnimObjectParameter @params)
	{
		AnimObjectEditorClass animObject = ((AnimObjectEditorClass)(Instantiate(allObjectsPrefab.animObjectPrefabs[@params.id])));
		animObject.transform.parent = transform;
		animObject.transform.position = @params.position;
		animObject.transform.localScale = @params.dimentions;
		float angle = @params.angle;
		Quaternion rotation = animObject.transform.localRotation;
		Vector3 rotationEuler = rotation.eulerAngles;
		rotationEuler.y = angle;
		rotation.eulerAngles = rotationEuler;
		animObject.transform.localRotation = rotation;
		if (CONST.FORCE_ANIM_OBJ_EXPLOSION)
		{
			animObject.fx = (ParticleEmitter)(Instantiate(this.fxes[0]));
		}
		else
		{
			animObject.fx = @params.fx_id < 0 ? null : (ParticleEmitter)(Instantiate(this.fxes[@params.fx_id]));
		}
		if (animObject.fx)
		{
			animObject.fx.transform.parent = transform;
			animObject.fx.transform.position = animObject.fxTransform.position;
		}
		animObject.gameObject.AddComponent("StuffPivotClass");
		return animObject;
	}

	/// <summary>
	/// The zone type picks both the ring material and ZONE_TYPE. anim_id indexes animObjects, so
	/// those objects must already exist. CreateDecor fills objectsToDestroy later.
	/// </summary>
	protected override object CreateZone(ZoneParameter @params, UnityScript.Lang.Array animObjects)
	{
		ZoneClass zone = (ZoneClass)(((GameObject)(Instantiate(zoneObjectPrefab))).GetComponent(typeof(ZoneClass)));
		zone.circleRenderer.sharedMaterial = zoneMaterials[@params.type];
		zone.transform.position = @params.position;
		((BoxCollider)zone.collider).size = @params.dimentions;
		float angle = @params.angle;
        Quaternion rotation = zone.transform.localRotation;
        Vector3 rotationEuler = rotation.eulerAngles;
        rotationEuler.y = angle;
		rotation.eulerAngles = rotationEuler;
		zone.transform.localRotation = rotation;
		zone.type = (ZONE_TYPE)@params.type;
		zone.transform.parent = transform;
		zone.objectsToDestroy = new UnityScript.Lang.Array();
		ParticleEmitter fxComponent   = @params.fx_id < 0 ? null : (ParticleEmitter)(Instantiate(fxes[@params.fx_id]));
		if (fxComponent)
		{
			zone.fx = fxComponent;
			fxComponent.transform.parent = transform;
			fxComponent.transform.position = @params.position;
		}
		if (@params.anim_id >= 0) {
			zone.animObject = (AnimObjectEditorClass)animObjects[@params.anim_id];
		}
		return zone;
	}

	protected override object CreateTriangle(TriangleParameter triangleParameter)
	{
		return TriangleClass.Create(triangleParameter, transform);
	}
	protected override object CreatePile(PileParameter @params)
	{
		GameObject pileObj = (GameObject)(Instantiate(pilePrefab));
		pileObj.transform.parent = transform;
		// Width sets a uniform scale on all three axes.
		pileObj.transform.localScale = new Vector3(@params.width, @params.width, @params.width);
		pileObj.transform.position = @params.position;
		Vector3 rotationEuler = @params.rotation;
		Quaternion rotation = pileObj.transform.rotation;
		rotation.eulerAngles = rotationEuler;
		pileObj.transform.rotation = rotation;
		return pileObj;
	}

	/// <summary>
	/// Zeroes the transform before the base build, then shifts the level so the beams' centre sits
	/// over the origin with height kept. For example, a centre of (4,3,-2) gives position (-4,0,2).
	/// It then resets the flags, freezes the physics and resets bomb and end-check state.
	/// </summary>
	protected override void CreateObjects()
	{
		if (_aeroBomb != null) Destroy(_aeroBomb.gameObject);
		CONST.CrashGame();
		transform.position = Vector3.zero;
		base.CreateObjects();
		ZoneClass.Reset();
		Vector3 centerPoint = BeamClass.GetCenter();
		centerPoint.y = 0;
		transform.position = -centerPoint;
		_isDestruction = false;
		_isAeroBomb = false;
		BeamClass.FreezeAll();
		TriangleClass.FreezeAll();
		lastBombType = BOMB_TYPE.DEFAULT;
		levelEndCheckCount = 0;
	}

	protected override object CreateHint(HintCloudParameter @params, int index)
	{
		HintCloudClass hintCloud = (HintCloudClass)(Instantiate(hintPrefab));
		hintCloud.transform.position = @params.position;
		hintCloud.transform.parent = transform;
		// Hint text is looked up by level number and hint index.
		hintCloud.Setup(Tutorial.GetHintText(currentLevelNumber, index));
		return hintCloud;
	}

	protected override object CreateDecor(DecorParameter @params, UnityScript.Lang.Array zones)
	{
		DecorEditorClass decor = (DecorEditorClass)(Instantiate(allObjectsPrefab.decorPrefabs[@params.id]));
		decor.transform.position = @params.position;
		decor.transform.localScale = @params.dimentions;
		Vector3 rotationEuler = @params.angle;
		Quaternion rotation = decor.transform.localRotation;
		rotation.eulerAngles = rotationEuler;
		decor.transform.localRotation = rotation;
		decor.transform.parent = transform;
		// Decor tied to a zone goes on that zone's destroy list; any other decor gets
		// StuffPivotClass.
		if (@params.zone_id >= 0) (zones[@params.zone_id] as ZoneClass).objectsToDestroy.Add(decor.gameObject);
		else decor.gameObject.AddComponent("StuffPivotClass");
		return decor;
	}

	/// <summary>
	/// Material ids count from 1, so value 1 reads index 0.
	/// </summary>
	public static Material GetMaterial(int value) {
		return _this.beamMaterials[value - 1];
	}

	public static Material GetTransparentMaterial(int value) {
		return _this.beamTransparentMaterials[value - 1];
	}
	public static PhysicMaterial GetPhysicMaterial(int value) {
		return _this.beamPhysicMaterials[value - 1];
	}

	/// <summary>
	/// Needs no unexploded bombs and all beams and triangles asleep, and returns true only on the
	/// sixth such call.
	/// </summary>
	public override bool IsLevelEnd() {
		if (BombClass.IsUnexplodedBombs() || !BeamClass.IsAllSleeping() || !TriangleClass.IsAllSleeping()) return false;
		levelEndCheckCount++;
		return levelEndCheckCount > 5;
	}

	public override void Update() {
		CONST.CrashGameUpdate(Time.deltaTime);
		WaitingDoubleClick();
		if (!_isDestruction) return;
		_levelTime -= Time.deltaTime;
		// After EndLevel, Infinity minus deltaTime stays Infinity, so this check skips.
		// Aerial-bomb runs end only when the countdown runs out.
		if (_levelTime != Mathf.Infinity) if (_levelTime < 0 || (IsLevelEnd() && !_isAeroBomb)) EndLevel();
	}
	
	public override IEnumerator ShowHeightPlanes() {
		// The bonus plane appears 0.5 s after the completion plane.
		heightPlanes[0].Show(GetLevelCompleteHeight());
		yield return new WaitForSeconds(0.5f);
		heightPlanes[1].Show(GetLevelBonusHeight());
	}
	
	public override void Main()
	{
	}

}
