/*
 * Builds and runs the scrolling track for one play session: it lays out cycles of wave path and
 * balls ahead of the moving line, and removes them once the line has passed. Each LateUpdate,
 * OnSpawnWave checks the line's position and, when it nears the last cycle, appends a cycle
 * through SetAnchorPoints. That cycle is either a weighted random difficulty pick or, past each
 * rest threshold, three rest cycles plus a distance sign. Update drives two slow-motion hold and
 * release prompts and ends post-revive invincibility. ResetGame, EndGame and ReLiveGame share the
 * offsets and indices, and EndGame saves signIndex and restIndex so that ReLiveGame can restore
 * them.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class MapRoot : MonoBehaviour
{
	public SpriteRenderer[] Replace;
	/// <summary>
	/// Reset to 2 in ResetGame; nothing else in this class reads it.
	/// </summary>
	private float SpawnCountTime = 2f;
	public WaterWaveEffect waveEffect;
	public ColorSpawn colorSpawn;
	private Animation TopPlaneAnim;
	private bool isTouch = true;
	private Transform BestSign;
	private UnityEngine.UI.Text BestSignText;
	private Transform ColliderNode;
	private RollMapObj rollMapObj;
	public SpawnBall spawnBallNode;
	public MapLineNode MapLineNode {
		get {
			return mapLineNode;
		}
	}
	private MapLineNode mapLineNode;

	public	CommonWorkFlow.Callback isStarting;

	private UIStartGame ui;
	private WaveGenerator[] Generators;

	/// <summary>
	/// TotalCyclePos is the shifted start x of the most recently appended cycle, and spawning
	/// triggers when CheckPos comes within 6 units of it. EndCyclePosList queues the end x of each
	/// appended cycle, oldest first, for removal.
	/// </summary>
	private float TotalCyclePos = 0f, EndCyclePos = 0f;
	private List<float> EndCyclePosList;
	private float SpawnlateUpdateTime = 0f;
	private int mcycleNum = 0;
	[SerializeField]
	private	float mOffset_X = 0f;
	/// <summary>
	/// Rest cycles still to spawn in the current rest phase; it counts 3, 2, 1 and is then reset to
	/// 3.
	/// </summary>
	private int RestTimes = 3;
	/// <summary>
	/// Distance between rest phases and signs: phase n starts once signPosTrans passes 300 * (n +
	/// 1), so at 300, 600, 900.
	/// </summary>
	private float restValue = 300f;
	int signIndex = 0;
	private bool isShowSign = false;
	int restIndex = 0;
	bool isinRest = false;
	HCTweenSpriteAlpha HoldSprite;
	SpriteRenderer HoldSpriteSp;
	HCTweenSpriteAlpha RelaxSprite;
	SpriteRenderer RelaxSpriteSp;
	GameObject ClickEffect;
	/// <summary>
	/// Round ID chosen by RandStoryChip, compared with signIndex as text in OnShowStory; "0" means
	/// it can match before any sign has appeared.
	/// </summary>
	string CurrentStoryShowRound;
	[HideInInspector]
	public FireFlyObjPool	fireFlyObjPool;

	public Camera[] _Cameras;
	void Awake ()
	{
		CurrentStoryShowRound = "0";
		fireFlyObjPool = transform.Find ("MapLineNode/FireFlyPool").GetComponent <FireFlyObjPool> ();
		ClickEffect = transform.Find ("effects_bowen").gameObject;
		HoldSprite = transform.Find ("MapLineNode/Guideline/Hold").GetComponent <HCTweenSpriteAlpha> ();
		RelaxSprite = transform.Find ("MapLineNode/Guideline/relax").GetComponent <HCTweenSpriteAlpha> ();
		HoldSpriteSp = transform.Find ("MapLineNode/Guideline/Hold").GetComponent <SpriteRenderer> ();
		RelaxSpriteSp = transform.Find ("MapLineNode/Guideline/relax").GetComponent <SpriteRenderer> ();
		colorSpawn = GetComponent<ColorSpawn> ();
		TopPlaneAnim = transform.Find ("MapLineNode/EffectPlane/TopPlane").GetComponent<Animation> ();
		BestSign = transform.Find ("BestSign");
		BestSignText = BestSign.transform.Find ("Canvas/Text").GetComponent<UnityEngine.UI.Text> ();
		EndCyclePosList = new List<float> ();
		ColliderNode = transform.Find ("ColliderNode");
		rollMapObj = ColliderNode.GetComponent<RollMapObj> ();
		spawnBallNode = transform.Find ("SpawnBallNode").GetComponent<SpawnBall> ();
		mapLineNode = transform.Find ("MapLineNode").GetComponent<MapLineNode> ();
		mapLineNode.mapRoot = this;
		spawnBallNode.mapLineNode = mapLineNode;
		Generators = transform.Find ("RollMapObj").GetComponentsInChildren<WaveGenerator> ();
	}

	void Start ()
	{
		ResetGame ();
		colorSpawn.RandomColor ();
	}

	bool isHoidFinish = false;
	bool isRelaxFinish = false;
	bool isInvincible = false;

	/// <summary>
	/// Line time at which revive invincibility ends, set by InsertRandomBall.
	/// </summary>
	float	ReLiveOffest = 0f;

	void Update ()
	{
		if (mGameData.HasStartGame) {
			if (!isInvincible) {
				// Hold prompt zone, line x from 18 to 30: while the button is up, time slows by
				// 0.05 per frame until it drops below 0.4. Pressing the button restores normal
				// speed, fades the prompt out after 1 second, and closes the zone for this run.
				if (mapLineNode.transform.position.x >= 18f && mapLineNode.transform.position.x <= 30f && !isHoidFinish) {
					if (Input.GetMouseButton (0)) {
						Time.timeScale = 1f;
						GameController._instance.mLogicScheduler.Schedule (() => {
							HoldSprite.PlayReverse ();
						}, 1f);
						isHoidFinish = true;
					} else {
						if (Time.timeScale >= 0.4f) {
							Time.timeScale -= 0.05f;
							HoldSprite.PlayForward ();
						}
					}
				}
				// Release prompt zone, line x from 41 to 55: time slows only while the line
				// reports IsHold, and releasing the button restores it.
				if (mapLineNode.transform.position.x >= 41f && mapLineNode.transform.position.x <= 55f && !isRelaxFinish) {
					if (Input.GetMouseButtonUp (0)) {
						Time.timeScale = 1f;
						RelaxSprite.PlayReverse ();
						isRelaxFinish = true;
					} else {
						if (Time.timeScale >= 0.4f && mapLineNode.IsHold) {
							Time.timeScale -= 0.05f;
							RelaxSprite.PlayForward ();
						}
					}
				}
			}
			mapLineNode.MainLineUpdate ();

			if (Input.GetMouseButtonDown (0)) {
				Vector3 wp = UnityEngine.Camera.main.ScreenToWorldPoint (Input.mousePosition);
				ClickEffect.transform.position = new Vector3 (wp.x, wp.y);
				ClickEffect.SetActive (true);
				Time.timeScale = 1f;
			}
			// Ends revive invincibility once the line's time count reaches ReLiveOffest, returning
			// to the first band's speed; the invincible visual is switched back half a second
			// later.
			if (mapLineNode.mTimeCount >= ReLiveOffest && isInvincible) {
				isInvincible = false;
				mapLineNode.SetLineSpeed (mGameData.AllWeightList [0].RoundSpeed);
				mapLineNode.LineCombine = false;
				mapLineNode.ShowEffectBack ();
				GameController._instance.mLogicScheduler.Schedule (() => {
					GameController._instance.mapRoot.MapLineNode.ChangeInvincible ();
				}, 0.5f);
			}
		}
	}

	void LateUpdate ()
	{
		MoveLineInCycle ();
		OnSpawnWave ();
	}

	void FixedUpdate ()
	{

	}

	float	temp_move_x = 0;
	public float temp_move_y = -3;
	/// <summary>
	/// Sign and rest indices saved by EndGame so that ReLiveGame can restore them.
	/// </summary>
	int tempSignIndex = 0;
	int temprestIndex = 0;

	/// <summary>
	/// Appends two rest cycles as a safe stretch before a revive and sets invincibility to end 10
	/// units past their end. mOffset_X is read after both cycles have advanced it, so the call
	/// order matters.
	/// </summary>
	public void InsertRandomBall ()
	{
		RandomBall ("休息区3", mOffset_X);
		RandomBall ("休息区3", mOffset_X);
		ReLiveOffest = mOffset_X + 10;
		updateWaveone ();
	}

	/// <summary>
	/// Resumes a run after EndGame without rebuilding the track. The line runs 0.2 faster than the
	/// first band's speed and stays invincible until Update reaches ReLiveOffest.
	/// </summary>
	public void ReLiveGame ()
	{
		HideMask ();
		TopPlaneAnim.gameObject.SetActive (false);
		colorSpawn.RandomColor ();
		mGameData.HasStartGame = true;
		restIndex = temprestIndex;
		signIndex = tempSignIndex;
		mapLineNode.ChangeInvincible ();
		isInvincible = true;
		mapLineNode.SetLineSpeed (mGameData.AllWeightList [0].RoundSpeed + 0.2f);
		mapLineNode.LineCombine = true;
		mapLineNode.ShowEffectFull ();
		HoldSpriteSp.color = new Color (1f, 1f, 1f, 0f);
		RelaxSpriteSp.color = new Color (1f, 1f, 1f, 0f);
	}

	/// <summary>
	/// Shows the distance sign for the next rest point. For example, with value 300 and signIndex
	/// going from 1 to 2, the sign reads 600 and sits at local x 600.
	/// </summary>
	private void OnSpawnSignOne (float value)
	{
		float offset = value;
		BestSign.gameObject.SetActive (true);
		BestSign.GetComponent<BestSgin> ().Signmesh.SetActive (true);
		signIndex++;
		BestSignText.text = "" + offset * signIndex + "";
		BestSign.transform.localPosition = new Vector3 (offset * signIndex, 6f, BestSign.transform.localPosition.z);
	}

	public void OnShowStory ()
	{
		// Shows the story only when the round picked by RandStoryChip equals the current sign
		// count as a string.
		if (CurrentStoryShowRound.Equals (signIndex.ToString ())) {
			OnlyShowStory ();
		}
	}

	void OnlyShowStory ()
	{
		UIStartGame ui_view = GameController._instance.currentView as UIStartGame;
		ui_view.ShowStoryNumEffect ();
		GameController._instance.OpenStoryShow ();
		// CurrentStoryIndex must have the form prefix_number, since the number after the
		// underscore is parsed. For example, "StoryID_1" logs event "Story_1", advances to
		// "StoryID_2" and is saved to PlayerPrefs.
		string[] splitstr = mGameData.CurrentStoryIndex.Split ('_');
		Umeng.Analytics.Event ("Story_" + int.Parse (splitstr [1]));
		mGameData.CurrentStoryIndex = "StoryID_" + (int.Parse (splitstr [1]) + 1);
		PlayerPrefs.SetString ("PlayerStoryIndex", mGameData.CurrentStoryIndex);
	}

	/// <summary>
	/// Picks the round at which the current story is shown, weighted by StoryRound.Weight. With
	/// weights 1 and 3, the total is 4; a roll of 2.5 passes the first entry (cumulative 1) and
	/// picks the second (cumulative 4). With no entry for the story, the previous choice stays.
	/// </summary>
	public void RandStoryChip ()
	{
		float weight = 0;
		if (!mGameData.allStoryWeight.ContainsKey (mGameData.CurrentStoryIndex)) {
			return;
		}
		List<StoryRound> weightList = mGameData.allStoryWeight [mGameData.CurrentStoryIndex];
		for (int i = 0; i < weightList.Count; i++) {
			weight += weightList [i].Weight;
		}
		float randomWeight = UnityEngine.Random.Range (0, weight);
		float WeightValue = 0;
		for (int i = 0; i < weightList.Count; i++) {
			WeightValue += weightList [i].Weight;
			if (WeightValue >= randomWeight) {
				CurrentStoryShowRound = weightList [i].RoundID;
				return;
			}
		}
	}

	private void OnSpawnWave ()
	{        
		if (mGameData.HasStartGame) {
			if (mapLineNode.CheckPos.position.x >= TotalCyclePos - 6f) {
				// Exact float check against the start x of one particular cycle, used to show the
				// first story once.
				if (TotalCyclePos == 97f) {
					if (mGameData.CurrentStoryIndex.Equals ("StoryID_1")) {
						OnlyShowStory ();
					}
				}
				// Once signPosTrans passes the next rest threshold, no random cycle is added, and
				// each trigger instead appends one rest cycle until three are placed. The sign
				// appears with the first of them, and restIndex then moves to the next threshold.
				if (mapLineNode.signPosTrans.position.x >= restValue * (restIndex + 1)) {
					isinRest = true;
				} else {
					RandomInMyCycle (mOffset_X);
				}
				if (RestTimes > 0 && isinRest) {
					RandomBall ("休息区3", mOffset_X);
					if (RestTimes == 3) {
						OnSpawnSignOne (restValue);
					}
					RestTimes--;
					if (RestTimes <= 0) {
						restIndex++;
						isinRest = false;
						RestTimes = 3;
					}
				}	
				mcycleNum++;
				updateWaveone ();
			}
			// Once the display point is 2 units past the oldest cycle's end, that cycle's wave is
			// dropped from the first generator.
			if (mapLineNode.DisPlayPos.position.x >= EndCyclePosList [0] + 2) {
				EndCyclePosList.RemoveAt (0);
				Generators [0].RemoveTheLastCycle ();
			}
		}
	}

	/// <summary>
	/// Rebuilds the drawn path after cycles change: the second generator copies the first one's
	/// path points, both redraw, and the roll-map colliders follow the new points.
	/// </summary>
	void updateWaveone ()
	{
		Generators [1].Points = Generators [0].CreatePathPoint ();
		Generators [0].UpdateBrod ();
		Generators [1].UpdateBrod ();
		rollMapObj.RollMapUpdate (Generators [0].Points, mapLineNode.DisPlayPos);
	}

	private void CreateCycles ()
	{
		// The first two cycles of the opening group are placed at their own coordinates and do not
		// advance mOffset_X. The rest are laid out from the running offset.
		for (int m = 0; m < mGameData.AutoRandGroup[0].cycles.Count; m++) {
			InCycle mcycle = mGameData.AutoRandGroup[0].cycles [m];
			if (m >= 2) {
				SetAnchorPoints (mcycle);
			} else {
				SetAnchorPoints (mcycle, true);
			}
		}
	}

	/// <summary>
	/// Shifts a cycle's anchor points right by the offset and down by 0.5, then adds two wave
	/// segments to the first generator. Non-special cycles also update TotalCyclePos and the end
	/// queue and advance mOffset_X.
	/// </summary>
	private void SetAnchorPoints (InCycle mcycle, bool isSp = false)
	{
		bool isOverSignPos = false;
		float Offset_X = 0f;
		if (!isSp) {
			Offset_X = mOffset_X;
		} else {
			Offset_X = 0f;
		}
		
		Vector2 start = mcycle.startPos;
		start.x += Offset_X;
		start.y -= 0.5f;
		Vector2 endAnchor1 = mcycle.anchorStartPos0;
		Vector2 startAnchor2 = mcycle.anchorStartPos1;
		Vector2 endAnchor2 = mcycle.anchorEndPos0;
		Vector2 end = mcycle.endPos;
		endAnchor1.x += Offset_X;
		startAnchor2.x += Offset_X;
		endAnchor2.x += Offset_X;
		end.x += Offset_X;
		endAnchor1.y -= 0.5f;
		startAnchor2.y -= 0.5f;
		endAnchor2.y -= 0.5f;
		end.y -= 0.5f;
		if (!isSp) {
			TotalCyclePos = start.x;
			EndCyclePosList.Add (end.x);
			// Balls are skipped if the cycle would reach within 40 units of the next sign. For
			// example, with cycleLength 20, mOffset_X 250 and signIndex 0, 310 >= 300, so the
			// cycle is placed without balls.
			if (mcycle.cycleLength + mOffset_X + 40f >= (restValue * (signIndex + 1))) {
				Debug.LogError (mcycle.cycleLength + mOffset_X + "  Work 修复 " + (restValue * (signIndex + 1)));
				isOverSignPos = true;
			}
			mOffset_X += mcycle.cycleLength;
		}
		
		Generators [0].SpawnWave (start, endAnchor1);
		Vector2[] AllAnchor2 = new Vector2[] {
			endAnchor2,
			startAnchor2
		};
		
		Generators [0].SpawnWave (end, AllAnchor2);
		if (!isOverSignPos) {
			Transform[] myTrans = new Transform[] {
				mapLineNode.DisPlayPos,
				mapLineNode.LineObj0,
				mapLineNode.LineObj1
			};
			spawnBallNode.Spawn (mcycle.ballGroup, Offset_X + mcycle.startPos.x, mapLineNode.CheckPos,myTrans);                                                       
		}

	}

	void RandomInMyCycle (float Offset_X)
	{
		// The loop does not stop at the first match, so the last score band whose inclusive Min to
		// Max range contains CurrentScore sets the speed, line length and weights. If no band
		// matches, the previous AllWeight stays.
		for (int i = 0; i < mGameData.AllWeightList.Count; i++) {
			if (mGameData.AllWeightList [i].Min <= mGameData.CurrentScore && mGameData.AllWeightList [i].Max >= mGameData.CurrentScore) {
				mapLineNode.SetLineSpeed (mGameData.AllWeightList [i].RoundSpeed);
				mapLineNode.SetLineLongTime (mGameData.AllWeightList [i].lineLong);
				mGameData.AllWeight = mGameData.AllWeightList [i].allWeight;
			}
		}
		float weight = 0;
		for (int k = 0; k < mGameData.AllWeight.Count; k++) {
			weight += mGameData.AllWeight [k].weight;
		}
		
		float randomWeight = UnityEngine.Random.Range (0, weight);
		float WeightValue = 0;
		for (int k1 = 0; k1 < mGameData.AllWeight.Count; k1++) {
			WeightValue += mGameData.AllWeight [k1].weight;
			if (WeightValue >= randomWeight) {
				// Each difficulty weight name maps to one RandCycleGroup key; an unmatched name
				// spawns nothing but still ends the pick.
				switch (mGameData.AllWeight [k1].Name) {
				case "难度大":
					RandomBall ("难度2", Offset_X);
					break;
				case "难度中":
					RandomBall ("难度1", Offset_X);
					break;
				case "难度小":
					RandomBall ("难度0", Offset_X);
					break;
				}
				return;
			}
		}
	}

	void RandomBall (string mkey, float Offset_X)
	{
		
		// The int overload of Random.Range excludes the upper bound, so the index is always a
		// valid position in the group. An empty group spawns nothing.
		float randomIndex = UnityEngine.Random.Range (0, mGameData.RandCycleGroup[mkey].Count);
		for (int m1 = 0; m1 < mGameData.RandCycleGroup[mkey].Count; m1++) {
			if (randomIndex == m1) {
				InCycle mcycle = mGameData.RandCycleGroup[mkey] [m1];
				SetAnchorPoints (mcycle);
				return;
			}
		}
	}

	public void ShowMask ()
	{
		TopPlaneAnim.gameObject.SetActive (true);
		TopPlaneAnim.Play ("Masksp");
	}

	public void HideMask ()
	{
		TopPlaneAnim.Play ("Masksp_b");	
	}

	public void StartGame ()
	{
		if (isStarting != null) {
			isStarting ();
		}
		mGameData.HasStartGame = true;
		mapLineNode.StartRunning ();
		TopPlaneAnim.gameObject.SetActive (false);
		RandStoryChip ();
	}
	
	public void MoveLineInCycle ()
	{
	  
	}
	/// <summary>
	/// Calls while no game is running are ignored. The score comparison, record display and save
	/// run 0.5 seconds later through the logic scheduler.
	/// </summary>
	public void EndGame ()
	{
		if (!mGameData.HasStartGame) {
			return;
		}
		temprestIndex = restIndex;
		restIndex = 0;
		tempSignIndex = signIndex;
		signIndex = 0;
		
		colorSpawn.RandomColor ();
		
		mGameData.HasStartGame = false;
		ui = GameController._instance.currentView as UIStartGame;
		ui.SendEvent2Umeng (mGameData.CurrentScore);
		ui.RandProverbs ();
		ui.ShowingStoryNum ();
		GameController._instance.mLogicScheduler.Schedule (() => {
			// Write Data To System.
			if (mGameData.CurrentScore > mGameData.TotalScore) {
				mGameData.TotalScore = mGameData.CurrentScore;
				ui.showNewRecord ();
			} else {
				ui.showNormalRecord ();
			}
			PlayerPrefs.SetFloat ("TotalScore ", mGameData.TotalScore);
			ui.isshowScore = false;
			ui.StartListener ();
		}, 0.5f);
	}

	/// <summary>
	/// Clears colliders, balls and the line position before ResetGame lays out a fresh track.
	/// </summary>
	public void ResetInCtrl ()
	{
		rollMapObj.HideAllCollider ();
		spawnBallNode.HideAllBall ();
		mapLineNode.ReStartMovingMapLine ();
		ResetGame ();
	}

	/// <summary>
	/// mOffset_X, TotalCyclePos and the end queue are cleared before CreateCycles, because
	/// SetAnchorPoints builds on them. The fixed points are passed to the first generator for its
	/// restart.
	/// </summary>
	private void ResetGame ()
	{
		fireFlyObjPool.resetPoolInEnd();
		Time.timeScale = 1f;
		HoldSpriteSp.color = new Color (1f, 1f, 1f, 0f);
		RelaxSpriteSp.color = new Color (1f, 1f, 1f, 0f);
		BestSign.GetComponent<BestSgin> ().Signmesh.SetActive (true);
		Vector2[] RemoveList = new Vector2[] {
			new Vector2 (-12.8f, 2.3f),
			new Vector2 (-12f, 3.2f),
			new Vector2 (-11.66f, 3.7f),
			new Vector2 (-10.785f, 0.28f)
		};
		Generators [0].RemovePointToReStart (RemoveList);
		SpawnCountTime = 2f;
		isinRest = false;
		RestTimes = 3;
		mcycleNum = 0;
		mOffset_X = 0f;
		TotalCyclePos = 0f;
		EndCyclePosList.Clear ();
		
		CreateCycles ();
		Generators [1].Points = Generators [0].CreatePathPoint ();
		Generators [0].UpdateBrod ();
		Generators [1].UpdateBrod ();
		rollMapObj.RollMapUpdate (Generators [0].Points, mapLineNode.DisPlayPos);
	}
}

/// <summary>
/// One weighted entry of a story's round table, as read by RandStoryChip.
/// </summary>
public class StoryRound
{
	public string RoundID;
	public int Weight;
}

/// <summary>
/// A score band from Min to Max, both inclusive. It gives the line speed, line length and
/// difficulty weights used while CurrentScore is inside the band.
/// </summary>
public class RoundWeightList
{
	public float Max;
	public float Min;
	public float RoundSpeed;
	public float lineLong;
	public List<roundWeight> allWeight;

	public RoundWeightList ()
	{
		allWeight = new List<roundWeight> ();
	}
}

/// <summary>
/// Weighted difficulty choice whose Name selects a cycle group in RandomInMyCycle.
/// </summary>
public class roundWeight
{
	public string Name;
	public float weight;
}

public class InRound
{
	public string randID;
	public float randWeight;
	public List <InCycle> cycles;

	public InRound ()
	{
		cycles = new List <InCycle> ();
	}

}

/// <summary>
/// Layout of one track segment in unshifted coordinates. cycleLength advances mOffset_X, and
/// ballGroup is passed to SpawnBall.
/// </summary>
public class InCycle
{
	public string cycleID;
	public float cycleWeight;
	public float cycleScore;
	public float cycleWidth;
	public float cycleHeight;
	public float cycleLength;
	public Vector2 startPos;
	public Vector2 endPos;
	public Vector2 anchorStartPos0;
	public Vector2 anchorEndPos0;
	public Vector2 anchorStartPos1;
	public Vector2 anchorEndPos1;
	public List<SpriteBall> ballGroup;
	public InCycle ()
	{
		ballGroup = new List<SpriteBall> ();
	}
}

public class SpriteBall
{
	public float Radius;
	public float	ballStart_X;
	public float	ballStart_Y;
	public float	ballEnd_X;
	public float	ballEnd_Y;
}
