/*
 * Runs one ring-and-coin round at a time, reached through GetInstence. Init wires input and
 * game-flow events to handlers and builds the persistent effects. StartGame(big, small) rebuilds
 * the island, player, coins and obstacle rings from the tables that CompStageInfo parses into
 * StageInfo. Each OnClick spends one coin and casts a ray between two island markers: a hit ends
 * the small stage and schedules the lose event, and a clear path flies the front coin away.
 * DoRotInside and DoRotOutside keep the two obstacle rings turning in 0.2-second steps that
 * reschedule themselves until IsGameing turns false. StageInfo must be filled before
 * StartGame(int,int), CreateCoin or SetObstacle index it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CCGame{ 

	//variable
	private GameObject Scene;
	private GameObject NewIsland;
	private GameObject OldIsland;
	private GameObject EFX_perfect; 
	private GameObject EFX_gun; 
	private GameObject Player; 
	private GameObject Efx_line; 
	private GameObject Efx_Speedline; 
	private GameObject Efx_Speedline2; 
	/// <summary>
	/// Coins in tap order; the entry at NowCoinIndex is the next to fly off, and every entry is a
	/// pooled object released by ClearAllCoin.
	/// </summary>
	private List<GameObject> AllCoin; 
	private List<GameObject> AllObstacle; 
	/// <summary>
	/// Start positions captured in CreateCoin; after a tap, the coin at index i slides to
	/// AllCoinPos[i - NowCoinIndex], so the remaining coins move up one slot toward the front.
	/// </summary>
	private List<Vector3> AllCoinPos; 
	private int NowCoinIndex;
	/// <summary>
	/// Set false once the last coin of a small stage is taken, and set true again only after the
	/// next stage is built or a new game starts.
	/// </summary>
	private bool CanClick = true;
	/// <summary>
	/// The small stage that Revive restarts; the failure path leaves it unchanged while GameModel's
	/// small id goes back to 1.
	/// </summary>
	private int LastSmalllStageId = 1;
	public bool IsGameing;
	public int NowCoin = 0; //当前关卡得到的金币数量
	public int StageCoin = 0; //一个大关的关卡的金币数量
	public int NowScore = 0;
	/// <summary>
	/// Coins per small stage; CreateCoin reads CoinPosConfig[1..MaxCoin], so raising it above 36
	/// needs more entries in InitCoinPos.
	/// </summary>
	public int MaxCoin = 36;
	/// <summary>
	/// X position of the player for each skin key; Do_ModelChange indexes it with the current skin,
	/// so a skin missing here throws KeyNotFoundException.
	/// </summary>
	Dictionary<string,float> SkinPosDic = new Dictionary<string, float>();
	Vector3 SceneBasePos;
	float PlayerDecDis = 30f;  //玩家被撞击向下移动的距离
	GameObject EFX_boom; 
	GameObject WinEff;
	List<Vector3> CoinPosConfig = new List<Vector3>();
	/// <summary>
	/// The player's spawn position lowered by PlayerDecDis; on each good tap the player snaps here
	/// and then rises back by PlayerDecDis, for example y 135.58 to 105.58 and back.
	/// </summary>
	Vector3 PlayerSaveBeHitPos;
	/// <summary>
	/// True until the first real tap of a stage turns the coin trails on; CreateCoin sets it back
	/// to true.
	/// </summary>
	bool CoinTraIsHide = true;
	/// <summary>
	/// Last animation started; PlayAni compares against it, and PlayAniNow refuses to run while it
	/// is failure or fly_away.
	/// </summary>
	animator_name NowAni = animator_name.standby;
	/// <summary>
	/// Big-stage id to its parsed stage data, built by CompStageInfo; entries are created once and
	/// their small stages rewritten on each rebuild.
	/// </summary>
	Dictionary<int,BigStageInfo> StageInfo = new Dictionary<int, BigStageInfo>();
	/// <summary>
	/// Highest level_mini_id found per level_id, starting at 1, filled in the first pass of
	/// CompStageInfo.
	/// </summary>
	public Dictionary<int,int> BigStageSmallCount = new Dictionary<int, int>();


	/// <summary>
	/// Real time at which the last cross-fade ends; PlayAni restarts the same animation only after
	/// this time.
	/// </summary>
	float AniEndTime;
	//====外边的环
	GameObject Island_nei;
	/// <summary>
	/// Ring holders found under the current island in SetObstacle; the rotation loops turn these
	/// objects, and ClearWorld and EndStage stop them.
	/// </summary>
	GameObject Island_wai;
	/// <summary>
	/// Small stage now being played; both rotation loops read its speed segments on every step.
	/// </summary>
	SmallStageInfo NowSi;
	/// <summary>
	/// Ray endpoints under the island; a collider anywhere along the direction from Linefrom to
	/// Lineto makes the tap a failure.
	/// </summary>
	GameObject Linefrom;
	GameObject Lineto;
	//==1==内部
	float InsideSpeed;
	/// <summary>
	/// Current speed segment of the Island_nei loop; it wraps to 0 after the last segment.
	/// </summary>
	int InsideIndex;
	//==2==外部
	float OutsideSpeed;
	int OutsideIndex;
	//小步长
	int InsideLittleStep;
	/// <summary>
	/// Number of 0.2 s steps in the current segment and the speed change per step; the Outside
	/// fields below mirror these for Island_wai.
	/// </summary>
	int InsideLittleStepCount;
	float InsideLittleStepSpeed;
	int OutsideLittleStep;
	int OutsideLittleStepCount;
	float OutsideLittleStepSpeed;
	/// <summary>
	/// Total angle that Island_nei has turned since SetObstacle reset it, in degrees.
	/// </summary>
	float TestRunLong;

	//function:public
	private static readonly CCGame _inst = new CCGame();
	/// <summary>
	/// Returns the one shared instance built by the static field initializer.
	/// </summary>
	public static CCGame GetInstence(){
		return _inst;
	}
	/// <summary>
	/// Must run only once, before any StartGame: a second call would throw from SkinPosDic.Add on
	/// duplicate keys, and the effects created here are never recreated.
	/// </summary>
	public void Init(){  //游戏第一次启动初始化
		
		Application.targetFrameRate=60;

		Handheld.Vibrate ();  //震动

		//字体相关
        LanguageManager.FontInit();

		GameModel.SetSmallStageId (1);

		AudioManager.PlayMusic2D("bgm",true,0.5f);

		UIManager.OpenUIWindow("GameWindow");
		UIManager.OpenUIWindow("SceneWindow");

		// Calls Game_100MS every 0.1 s with a very large repeat count; Game_100MS has an empty
		// body.
		Timer.AddTimer (0.1f,false,999999,"game_time",Game_100MS);

		// Handlers are bound here; later Restart, NextLevel and revive events call
		// StartGame(int,int) directly, which relies on StageInfo from an earlier StartGame().
		GlobalEvent.AddEvent(ClickEvent.ON_CLICK,OnClick,false);
		GlobalEvent.AddEvent(Enums.Game.ADRelife,Revive,false);
		GlobalEvent.AddEvent(Enums.Game.Restart,ReStart,false);
		GlobalEvent.AddEvent(Enums.Game.NextLevel,NextLevel,false);
		GlobalEvent.AddEvent(Enums.PlayerProperty.ChangeSkin,ModelChange,false);
		GlobalEvent.AddEvent(Enums.Game.TOUCH_START,fun_TOUCH_START,false);
		GlobalEvent.AddEvent(Enums.Game.TOUCH_END,fun_TOUCH_END,false);
		GlobalEvent.AddEvent(Enums.Game.OPEN_EFX_GUN,fun_OPEN_EFX_GUN,false);
		// The scene root must exist by this name, because every effect below and the island are
		// parented to it.
		Scene = GameObject.Find("scene");
		SceneBasePos = Scene.transform.localPosition;

		Efx_line = GameObjectManager.CreateGameObjectByPool("efx_line",Scene);
		Efx_line.transform.localPosition = new Vector3(-7.5f,219f,-2949f);
		Efx_line.transform.localEulerAngles = new Vector3(-15.36f,0f,0f);
		Efx_line.transform.localScale = new Vector3(10f,50f,50f);

		Efx_Speedline = GameObjectManager.CreateGameObjectByPool("efx_speedline",Scene);
		Efx_Speedline.transform.localPosition = new Vector3(0,558f,-2553f);
		Efx_Speedline.transform.localEulerAngles = new Vector3(-11.10f,0,0f);
		Efx_Speedline.transform.localScale = new Vector3(500f,10000f,5000f);
		Efx_Speedline.SetActive(false);


		// A second speed-line instance with the same transform, toggled together with the first.
		Efx_Speedline2 = GameObjectManager.CreateGameObjectByPool("efx_speedline",Scene);
		Efx_Speedline2.transform.localPosition = new Vector3(0f,558f,-2553f);
		Efx_Speedline2.transform.localEulerAngles = new Vector3(-11.10f,0,0f);
		Efx_Speedline2.transform.localScale = new Vector3(500f,10000f,5000f);
		Efx_Speedline2.SetActive(false);

		EFX_boom = GameObjectManager.CreateGameObjectByPool("efx_baoza_01",Scene);
		EFX_boom.transform.localPosition = new Vector3(0,739f,-1824f);
		EFX_boom.transform.localEulerAngles = new Vector3(-119.426f,0,0);
		EFX_boom.transform.localScale = new Vector3(172.7659f,172.7659f,172.7659f);

		// Found under the UI rather than the scene; it is shown only during the short win delay
		// before the island drops.
		WinEff =GameObject.Find("SceneWindow/root/efx_perfect");

		EFX_boom.SetActive(false);

		SkinPosDic.Add("cat",-8f);
		SkinPosDic.Add("rabbit",16f);
		SkinPosDic.Add("squirrel",-5f);
		SkinPosDic.Add("lion",15f);
		SkinPosDic.Add("panda",-2f);
		SkinPosDic.Add("penguin",-21f);



		// Fills CoinPosConfig, which CreateCoin indexes.
		InitCoinPos();
	}
	/// <summary>
	/// Looks up the gun effect by its full bone path under the object named "player" (set in
	/// Do_ModelChange); if that skin lacks the path, nothing happens.
	/// </summary>
	void fun_OPEN_EFX_GUN(params object[] objs){

		GameObject gun = GameObject.Find("player/Dummy001/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bone001/efx_gun");
		if (gun) {
			gun.SetActive (true);
		}
	}
	/// <summary>
	/// While a touch is held, the aim line is hidden and both speed lines show.
	/// </summary>
	void fun_TOUCH_START(params object[] objs){
		Efx_line.SetActive (false);
		Efx_Speedline.SetActive (true);
		Efx_Speedline2.SetActive (true);
	}
	void fun_TOUCH_END(params object[] objs){
		// Ignored when the last animation is failure or fly_away, because of the guard in
		// PlayAniNow.
		PlayAniNow (animator_name.standby, 1f);
		if (IsGameing) {
			Efx_line.SetActive (true);
			Efx_Speedline.SetActive (false);
			Efx_Speedline2.SetActive (false);
		}
	}

	/// <summary>
	/// Holds 37 entries: index 0 is a zero placeholder, and coins 1 to 36 take entries 1 to 36.
	/// </summary>
	void InitCoinPos(){  //把36个金币的130度配置写好 防止游戏出现问题

		CoinPosConfig.Add (new Vector3(0f,0f,0f));
		CoinPosConfig.Add (new Vector3(-0.0073f,0.3696f,-0.1252f));
		CoinPosConfig.Add (new Vector3(-0.0536f,0.3706f,-0.1105f));
		CoinPosConfig.Add (new Vector3(-0.0892f,0.3685f,-0.0774f));
		CoinPosConfig.Add (new Vector3(-0.1106f,0.3678f,-0.0461f));
		CoinPosConfig.Add (new Vector3(-0.1246f,0.3668f,-0.0160f));
		CoinPosConfig.Add (new Vector3(-0.1320f,0.3655f,0.0221f));
		CoinPosConfig.Add (new Vector3(-0.1252f,0.3659f,0.0602f));
		CoinPosConfig.Add (new Vector3(-0.1093f,0.3642f,0.0944f));
		CoinPosConfig.Add (new Vector3(-0.0800f,0.3639f,0.1211f));
		CoinPosConfig.Add (new Vector3(-0.0433f,0.3639f,0.1458f));
		CoinPosConfig.Add (new Vector3(-0.0027f,0.3657f,0.1612f));
		CoinPosConfig.Add (new Vector3(0.0430f,0.3656f,0.1598f));
		CoinPosConfig.Add (new Vector3(0.0855f,0.3666f,0.1378f));
		CoinPosConfig.Add (new Vector3(0.1143f,0.3641f,0.1072f));
		CoinPosConfig.Add (new Vector3(0.1354f,0.3668f,0.0701f));
		CoinPosConfig.Add (new Vector3(0.1444f,0.3650f,0.0340f));
		CoinPosConfig.Add (new Vector3(0.1427f,0.3646f,-0.0038f));
		CoinPosConfig.Add (new Vector3(0.1257f,0.3682f,-0.0427f));
		CoinPosConfig.Add (new Vector3(0.0837f,0.3706f,-0.0702f));
		CoinPosConfig.Add (new Vector3(0.0347f,0.3702f,-0.0742f));
		CoinPosConfig.Add (new Vector3(-0.0134f,0.3701f,-0.0673f));
		CoinPosConfig.Add (new Vector3(-0.0535f,0.3670f,-0.0381f));
		CoinPosConfig.Add (new Vector3(-0.0776f,0.3655f,0.0003f));
		CoinPosConfig.Add (new Vector3(-0.0740f,0.3655f,0.0376f));
		CoinPosConfig.Add (new Vector3(-0.0587f,0.3632f,0.0760f));
		CoinPosConfig.Add (new Vector3(-0.0132f,0.3638f,0.0991f));
		CoinPosConfig.Add (new Vector3(0.0373f,0.3657f,0.1045f));
		CoinPosConfig.Add (new Vector3(0.0820f,0.3676f,0.0767f));
		CoinPosConfig.Add (new Vector3(0.0886f,0.3683f,0.0317f));
		CoinPosConfig.Add (new Vector3(0.0726f,0.3641f,-0.0058f));
		CoinPosConfig.Add (new Vector3(0.0385f,0.3667f,-0.0334f));
		CoinPosConfig.Add (new Vector3(-0.0080f,0.3684f,-0.0122f));
		CoinPosConfig.Add (new Vector3(-0.0217f,0.3629f,0.0236f));
		CoinPosConfig.Add (new Vector3(-0.0038f,0.3674f,0.0615f));
		CoinPosConfig.Add (new Vector3(0.0471f,0.3690f,0.0530f));
		CoinPosConfig.Add (new Vector3(0.0290f,0.3641f,0.0201f));

		// Refreshes the banner through AdCtrl once the table is built.
		AdCtrl.getIntacne().UpdateBanner ();
	}


	public void ClearWorld(){  //清除世界 不改变正在游戏且有数据的东西 除了小岛 金币 障碍
		// Before Init has found the scene there is nothing to clear.
		if (Scene == null)  //如果场景没有 退出
			return;
		AnimSystem.StopAnim (Island_nei);
		AnimSystem.StopAnim (Island_wai);
		// Unity's bool conversion treats destroyed objects as false as well as null ones.
		if (OldIsland) {
			GameObjectManager.DestroyGameObjectByPool (OldIsland);
		}
		if (Player) {
			GameObjectManager.DestroyGameObjectByPool (Player);
		}
		ClearAllCoin ();
		ClearAllObstacle ();
	}
	/// <summary>
	/// Rebuilds StageInfo from the table before starting, so this entry point works even when
	/// nothing has been loaded yet.
	/// </summary>
	public void StartGame(){  //根据当前存储的大小关去开始一个游戏
		ClearWorld ();
		CompStageInfo ();

		StartGame(GameModel.GetBigStageId(),GameModel.GetSmallStageId());
		CanClick = true;
	}
	void Revive(params object[] objs){
		GlobalEvent.DispatchEvent (Enums.Game.Relifed);
		// Starts the failed stage again, because LastSmalllStageId still holds it after the
		// failure callback reset GameModel's small id to 1.
		GameModel.SetSmallStageId (LastSmalllStageId);
		StartGame (GameModel.GetBigStageId (), GameModel.GetSmallStageId ());
	}
	/// <summary>
	/// Uses GameModel's small id, which is 1 after a failure.
	/// </summary>
	void ReStart(params object[] objs){
		StartGame (GameModel.GetBigStageId (), GameModel.GetSmallStageId ());
	
	}
	void ModelChange(params object[] objs){
		Do_ModelChange ();
	}
	/// <summary>
	/// Replaces the player with the current skin's prefab at fixed scale and rotation; the x
	/// position comes from SkinPosDic.
	/// </summary>
	void Do_ModelChange(){
		Debug.Log ("skin---->Do_ModelChange");
		if (Player) {GameObjectManager.DestroyGameObjectByPool (Player);}
		Player = GameObjectManager.CreateGameObjectByPool (PlayerModel.GetInstence().GetPlayerSkin (), Scene);
		Player.name = "player";
		Player.transform.localPosition = new Vector3 (SkinPosDic [PlayerModel.GetInstence().GetPlayerSkin ()], 135.58f, -3000f);
		Player.transform.localEulerAngles = new Vector3 (-21.58f, 0f, 0);
		Player.transform.localScale = new Vector3 (4800f, 4800f, 4800f);
		// Saved here so later taps snap to a lowered spot that matches this skin's x position.
		PlayerSaveBeHitPos = Player.transform.localPosition + new Vector3 (0f, -PlayerDecDis, 0f);

		// When a result window is open, the newly created player stays hidden so a skin change
		// does not show it over the window.
		WinWindow winw = UIManager.GetUI<WinWindow>();
		if (winw != null && winw.isOpen == true) {
			Player.SetActive (false);
		}

		LostWindow lostw = UIManager.GetUI<LostWindow>();
		if (lostw != null && lostw.isOpen == true) {
			Player.SetActive (false);
		}
	}
	/// <summary>
	/// Starts small stage 1 of whatever big stage id GameModel holds now.
	/// </summary>
	void NextLevel(params object[] objs){
		CanClick = true;
		StartGame (GameModel.GetBigStageId (), 1);
	}
	/// <summary>
	/// Resets the per-stage counters and effects, rebuilds the island and player, then creates
	/// coins and obstacles; the obstacle rings start turning at the end of SetObstacle.
	/// </summary>
	public void StartGame(int BigStageId,int SmallStageId){  //开始游戏
		Debug.Log("===开始游戏");

		GlobalEvent.DispatchEvent (Enums.Game.ChangeBigLevel);
		GlobalEvent.DispatchEvent (Enums.Game.ChangeSmallLevel);

		ClearWorld ();
		GameModel.CurrlvGold = 0;
		NowCoin = 0;
		StageCoin = 0;
		GlobalEvent.DispatchEvent (Enums.Game.Update_Score);
		// Remembered so Revive can restart this stage.
		LastSmalllStageId = SmallStageId;

		IsGameing = true;

		// The old obstacles were already released by ClearWorld, so a fresh list is enough here.
		AllObstacle = new List<GameObject>{ };

		Efx_line.SetActive (true);
		Efx_Speedline.SetActive (false);
		Efx_Speedline2.SetActive (false);

		Scene = GameObject.Find ("scene");

		OldIsland = GameObjectManager.CreateGameObjectByPool ("island", Scene);
		OldIsland.name = "OldIsland";
		OldIsland.transform.localPosition = new Vector3 (-20f, 254, -1000f);
		OldIsland.transform.localEulerAngles = new Vector3 (-37, 0f, 0);
		OldIsland.transform.localScale = new Vector3 (1600f, 1600f, 1600f);

		// Created once and reused by every later stage.
		if (EFX_perfect == null) {
			EFX_perfect = GameObjectManager.CreateGameObjectByPool ("perfect", Scene);
			EFX_perfect.transform.localPosition = new Vector3 (0f, 682.45f, -2000f);
			EFX_perfect.transform.localEulerAngles = new Vector3 (30.36f, 180f, 0f);
			EFX_perfect.transform.localScale = new Vector3 (1600f, 1600f, 1600f);
			EFX_perfect.SetActive (false);
		}

		// Runs after the island exists, so the player is placed in a world that already holds the
		// new island.
		Do_ModelChange ();
			
		// These lookups need the name set on the island just above; the lose variant is hidden and
		// the normal one shown.
		GameObject island1 = GameObject.Find("OldIsland/island/1");
		GameObject island2 = GameObject.Find ("OldIsland/island/2");
		GameObject island3 = GameObject.Find ("OldIsland/island/lose");
		island3.SetActive (false);
		GameObject island4 = GameObject.Find ("OldIsland/island/normal");
		island4.SetActive (true);
		// Parts 1 and 2 move toward fixed points and back forever; parts 3 to 6 below bob upward
		// by small offsets with different periods.
		AnimSystem.Move (island1, island1.transform.localPosition, new Vector3 (-0.0012f, -0.0596f, -0.0515f), 0f, 8f, true, InterpType.Default, false, RepeatType.PingPang);
		AnimSystem.Move (island2, island2.transform.localPosition, new Vector3 (0.0095f, -0.0216f, -0.0039f), 0f, 6f, true, InterpType.Default, false, RepeatType.PingPang);

		GameObject island11 = GameObject.Find("OldIsland/island/3");
		GameObject island22 = GameObject.Find ("OldIsland/island/4");
		GameObject island33 = GameObject.Find ("OldIsland/island/5");
		GameObject island44 = GameObject.Find ("OldIsland/island/6");
		AnimSystem.Move (island11, island11.transform.localPosition, island11.transform.localPosition + new Vector3 (0, 0.03f, 0), 0f, 8f, true, InterpType.Default, false, RepeatType.PingPang);
		AnimSystem.Move (island22, island22.transform.localPosition, island22.transform.localPosition + new Vector3 (0, 0.02f, 0), 0f, 6f, true, InterpType.Default, false, RepeatType.PingPang);
		AnimSystem.Move (island33, island33.transform.localPosition, island33.transform.localPosition + new Vector3 (0, 0.04f, 0), 0f, 8f, true, InterpType.Default, false, RepeatType.PingPang);
		AnimSystem.Move (island44, island44.transform.localPosition, island44.transform.localPosition + new Vector3 (0, 0.035f, 0), 0f, 4f, true, InterpType.Default, false, RepeatType.PingPang);

		// CreateCoin takes its texture from GameModel's big id, while SetObstacle uses the
		// BigStageId argument.
		CreateCoin ();
		SetObstacle (BigStageId,SmallStageId);
	}
	/// <summary>
	/// A stage win moves the coins from NowCoin into NowScore, so the sum stays the same across it.
	/// </summary>
	public int GetScore(){
		return NowScore + NowCoin;
	}
	/// <summary>
	/// Progress through the current big stage in whole percent, with each completed small stage
	/// worth MaxCoin coins.
	/// </summary>
	public int GetCoinPer(){  //获取金币进度
		int AllMiniCount = GetMiniStageCount ();
		// For example, on small stage 3 of 5 with 10 coins taken: (3-1)*36+10 = 82, and the total
		// is 5*36 = 180.
		int currCount = (GameModel.GetSmallStageId () - 1) * MaxCoin + NowCoin;
		int allMaxCount = AllMiniCount * MaxCoin;

		Debug.Log ("关卡 "+GameModel.GetSmallStageId ()+" 总关卡 "+AllMiniCount);
		Debug.Log ("金币 "+currCount+" "+allMaxCount);

		// 82/180 = 0.455, which floors to 45; with zero small stages this is a float 0/0 and gives
		// NaN rather than throwing.
		float floatper = (float)currCount / allMaxCount;
		return Mathf.FloorToInt (floatper*100);
	}
	/// <summary>
	/// Creates the MaxCoin coins under the island's all_coin node and resets the tap index.
	/// </summary>
	void CreateCoin(){

		NowCoinIndex = 0;

		AllCoin = new List<GameObject>{ };

		AllCoinPos = new List<Vector3> { };

		GameObject all_coin = GameObject.Find ("OldIsland/all_coin");

		// Needs StageInfo for the current big id, or the dictionary lookup throws.
		Texture t = Resources.Load(StageInfo [GameModel.GetBigStageId ()].CoinTex, typeof(Texture)) as Texture;

		for (int i = 1; i <= MaxCoin; i++) {
			GameObject OneCoin = GameObjectManager.CreateGameObjectByPool ("gold", all_coin);
			OneCoin.GetComponent<Renderer> ().material.mainTexture = t;
			OneCoin.transform.localPosition = CoinPosConfig[i];
			OneCoin.transform.localEulerAngles = new Vector3 (25, 0, 0);

			OneCoin.transform.localScale = new Vector3 (0.85f, 0.85f, 0.85f);
			// Each coin keeps swinging between -30 and +30 degrees of yaw until it is tapped.
			AnimSystem.Rotate (OneCoin, new Vector3 (25, -30, 0f), new Vector3 (25, 30, 0f), 1f, 0f, true, InterpType.Default, false, RepeatType.PingPang);

			AllCoin.Add (OneCoin);
			AllCoinPos.Add (OneCoin.transform.localPosition);

			Ara.AraTrail aratrail = OneCoin.transform.GetComponent<Ara.AraTrail> ();
			// Trails stay off until the first tap, so that coins placed by pooling do not draw a
			// streak.
			aratrail.emit = false;
		}	
		CoinTraIsHide = true;
	}
	void ShowAllCoinTrail(){
		
		// Destroyed entries are skipped through Unity's bool check.
		for(int i = 0;i < AllCoin.Count; i++){
			GameObject OneCoin = AllCoin [i];
			if (OneCoin) {
				Ara.AraTrail aratrail = OneCoin.transform.GetComponent<Ara.AraTrail> ();
				aratrail.emit = true;
			}	
		}

	}
	/// <summary>
	/// The same animation is not restarted until its fade time has passed. For example, action at
	/// time t with a 1 s fade ignores a repeat request before t+1 and restarts it after that.
	/// </summary>
	void PlayAni(animator_name ani_name,float ani_time){    //cross fade版本 cross fade会判断当前播放的是否是当前的动画
		if (NowAni != ani_name || (Time.realtimeSinceStartup > AniEndTime)) {
			Animator anim = Player.GetComponent<Animator> ();
			anim.CrossFade (ani_name.ToString(), ani_time);
			NowAni = ani_name;
			AniEndTime = Time.realtimeSinceStartup + ani_time;
		}
	}
	/// <summary>
	/// Skips the repeat check, but after failure or fly_away it does nothing until PlayAni sets
	/// another animation.
	/// </summary>
	void PlayAniNow(animator_name ani_name,float ani_time){   //立即着重版本  立即播放当前的 不判断
		AdCtrl.getIntacne ().UpdateBanner ();
		if (NowAni != animator_name.failure && NowAni != animator_name.fly_away) { 
			Animator anim = Player.GetComponent<Animator> ();
			Debug.Log ("播放2待机== "+ani_name.ToString ());
			anim.CrossFade (ani_name.ToString(), ani_time);
			NowAni = ani_name;
			AniEndTime = Time.realtimeSinceStartup + ani_time;
		}
	}


	//functon:timer
	public void Game_100MS(object[] l_objs){
	}


	/// <summary>
	/// Spawns the ring pieces that the table lists for this small stage and starts the rotation
	/// loop for each ring present.
	/// </summary>
	void SetObstacle(int BigStageId,int SmallStageId){
		Island_nei = GameObject.Find("OldIsland/all_obstacle/nei");
		Island_wai = GameObject.Find("OldIsland/all_obstacle/wai");

		Linefrom =GameObject.Find ("OldIsland/line_from");
		Lineto = GameObject.Find ("OldIsland/line_to");

		BigStageInfo BSInfo = StageInfo [BigStageId];
		// Throws if the big stage has no entry for this small id.
		NowSi = BSInfo.SmallStages[SmallStageId];

		GlobalEvent.DispatchEvent (Enums.Game.BeginGame);
		if (NowSi.RingInside != null) {
			// Slot 0 is the empty placeholder that CompStageInfo adds.
			for(int i = 1;i < NowSi.RingInside.Count;i++){  //索引1开始是因为范型类型 0没有数据
				// The prefab name comes from the piece's size, for example size 3 gives "nei-3";
				// the table position becomes the yaw.
				GameObject one_ob = GameObjectManager.CreateGameObjectByPool("nei-"+NowSi.RingInside [i].size.ToString(),Island_nei);
				one_ob.transform.localPosition =Vector3.zero;
				one_ob.transform.localEulerAngles = new Vector3(-90,NowSi.RingInside [i].rot,one_ob.transform.localEulerAngles.z);
				one_ob.transform.localScale = new Vector3(3,3,3);
				one_ob.layer = LayerMask.NameToLayer ("UI");
				AllObstacle.Add (one_ob);
			}
			//==============
			InsideSpeed =  NowSi.RingInsideInfo.BaseSpeed;
			// Each new stage starts at the segment list's base speed and at segment 0, step 0.
			InsideIndex = 0;
			InsideLittleStep = 0;
			DoRotInside ();
		}



		if (NowSi.RingOutside != null) {
			for(int i = 1;i < NowSi.RingOutside.Count;i++){  //索引1开始是因为范型类型 0没有数据
				GameObject one_ob= GameObjectManager.CreateGameObjectByPool("wai-"+NowSi.RingOutside [i].size.ToString(),Island_wai);
				one_ob.transform.localPosition =Vector3.zero;
				one_ob.transform.localEulerAngles = new Vector3(-90,NowSi.RingOutside [i].rot,one_ob.transform.localEulerAngles.z);
				one_ob.transform.localScale = new Vector3(3,3,3);
				one_ob.layer = LayerMask.NameToLayer ("UI");
				AllObstacle.Add (one_ob);
			}
			//==============
			OutsideSpeed =  NowSi.RingOutsideInfo.BaseSpeed;
			// Same setup as the Island_nei ring, for Island_wai.
			OutsideIndex = 0;
			OutsideLittleStep = 0;
			DoRotOutside ();
		}

		// Reset after both loops have taken their first step.
		TestRunLong = 0;
	}

	/// <summary>
	/// Moves the ring's speed linearly toward each segment's target over that segment's time. Each
	/// 0.2 s tween turns the ring by speed*0.2 degrees, and its completion callback calls this
	/// method again; the loop ends when IsGameing is false.
	/// </summary>
	void DoRotInside(){
		
		if (!IsGameing)
			return;
		if (InsideLittleStep == 0) {
			float eventTime = NowSi.RingInsideInfo.RotTime [InsideIndex];
			// Rounds to the nearest count of 0.2 s steps; for example 1.0 s gives floor(5.5) = 5.
			// A segment shorter than 0.1 s gives 0 steps and a division by zero below.
			InsideLittleStepCount = Mathf.FloorToInt (eventTime / 0.2f + 0.5f);
			// For example, speed 30 toward 60 over 5 steps gives +6 per step: 36, 42, 48, 54, 60.
			InsideLittleStepSpeed = (NowSi.RingInsideInfo.AddSpeed [InsideIndex] - InsideSpeed) / InsideLittleStepCount;
		}
		InsideSpeed += InsideLittleStepSpeed;
		TestRunLong += InsideSpeed*0.2f;
		// The end angle is computed from the current angle, so each step adds to where the ring is
		// now.
		AnimSystem.Rotate (Island_nei, Island_nei.transform.localEulerAngles, Island_nei.transform.localEulerAngles+new Vector3(0,InsideSpeed*0.2f,0),0.2f,0,true,InterpType.Default,false,RepeatType.Once,1,delegate(object[] a1){
			InsideLittleStep ++;
			// With at least one step, the segment ends after its count, and the index wraps so the
			// segments repeat forever; an empty segment list throws on the first RotTime read.
			if(InsideLittleStep >= InsideLittleStepCount){
				InsideLittleStep = 0;
				InsideIndex ++;
				if(InsideIndex == NowSi.RingInsideInfo.AddSpeed.Count){
					InsideIndex = 0;
				}
			}
			DoRotInside();
		});
	}
	/// <summary>
	/// Same stepping as DoRotInside but for Island_wai, without adding to TestRunLong.
	/// </summary>
	void DoRotOutside(){
		
		if (!IsGameing)
			return;
		//=============================获取小步长参数
		if (OutsideLittleStep == 0) {
			float eventTime = NowSi.RingOutsideInfo.RotTime [OutsideIndex];
			OutsideLittleStepCount = Mathf.FloorToInt (eventTime / 0.2f + 0.5f);
			OutsideLittleStepSpeed = (NowSi.RingOutsideInfo.AddSpeed [OutsideIndex] - OutsideSpeed) / OutsideLittleStepCount;
		}
		OutsideSpeed += OutsideLittleStepSpeed;

		AnimSystem.Rotate (Island_wai, Island_wai.transform.localEulerAngles, Island_wai.transform.localEulerAngles+new Vector3(0,OutsideSpeed*0.2f,0),0.2f,0,true,InterpType.Default,false,RepeatType.Once,1,delegate(object[] a1){
			OutsideLittleStep ++;
			if(OutsideLittleStep >= OutsideLittleStepCount){
				OutsideLittleStep = 0;
				OutsideIndex ++;
				if(OutsideIndex == NowSi.RingOutsideInfo.AddSpeed.Count){
					OutsideIndex = 0;
				}
			}
			DoRotOutside();
		});
	}

	/// <summary>
	/// Jumps to a given stage for testing: int.Parse throws on text that is not numeric, and the
	/// table is reloaded and StageInfo rebuilt before the stage starts.
	/// </summary>
	public void DebugStageInfo(string daguan_id,string xiaoguan_id){
		Debug.Log ("测试 大关 "+daguan_id+" 小关 "+xiaoguan_id);
		GameModel.SetBigStageId(int.Parse(daguan_id));
		GameModel.SetSmallStageId(int.Parse(xiaoguan_id));
		DataManager.ReGetData ("level_config");
		IsGameing = false;

		CompStageInfo ();

		StartGame (int.Parse(daguan_id),int.Parse (xiaoguan_id));
		TestRunLong = 0;
	}

	/// <summary>
	/// One less than the SmallStages entry count of the current big stage, the same count OnClick
	/// uses to choose between the next small stage and the big-stage win.
	/// </summary>
	public int GetMiniStageCount(){  //返回是level_config表中最大小关数量 被定義在compstageinfo()
		return StageInfo [GameModel.GetBigStageId ()].SmallStages.Count-1;
	}

	/// <summary>
	/// Each table row is one small stage with one ring. The first pass records the highest small id
	/// for each big id, and the second builds the obstacle list and speed segments for each row.
	/// </summary>
	void CompStageInfo(){  //読表
		DataTable dt = DataManager.GetData ("level_config");
		foreach (var key in dt.Keys) {
			SingleData single_data = dt.GetLineFromKey(key.ToString());
			int level_id = single_data.GetInt ("level_id");
			// Starts at 1, so a big stage whose small ids are all lower still counts as 1.
			if (!BigStageSmallCount.ContainsKey (level_id)) {
				BigStageSmallCount [level_id] = 1;
			}
			int big = BigStageSmallCount [level_id];
			int level_mini_id = single_data.GetInt ("level_mini_id");

			if (level_mini_id > big) {
				BigStageSmallCount [level_id] = level_mini_id; 
			}
		}


		foreach(var key in dt.Keys){
			SingleData single_data = dt.GetLineFromKey(key.ToString());
			int level_id = single_data.GetInt ("level_id");  //大关
			if(!StageInfo.ContainsKey(level_id)){
				// Init receives the big id, and SmallStages must then hold an entry for every
				// level_mini_id the table uses, or the indexing below throws.
				StageInfo[level_id] = new BigStageInfo ();  //开辟一个空间
				StageInfo[level_id].Init(level_id);          	//初始化  把这个大关对应小关写进去
			}
			BigStageInfo BSInfo = StageInfo[level_id];
			// Set on every row, so the last row of a big stage decides its coin texture; for
			// example "gold.png" becomes "DynamicTextures/Coin/gold".
			StageInfo[level_id].CoinTex = "DynamicTextures/Coin/"+single_data.GetString("coin_png").Replace(".png",string.Empty);
			int level_mini_id = single_data.GetInt ("level_mini_id");  //小关 小关数量是对应的大关内部小关数量
			// A ring value of 1 fills the Inside lists; any other value goes to the Outside lists.
			if (single_data.GetInt ("ring") == 1) {
				BSInfo.SmallStages [level_mini_id].RingInside = new List<ObstacleInfo> ();
				BSInfo.SmallStages [level_mini_id].RingInside.Add (new ObstacleInfo ());   //第0个创建空数据 方便索引从1开始
				#region 速度参数载入
				// Reads up to four pieces and stops at the first length of 666, so later slots are
				// ignored even when filled.
				for (int t = 1; t <= 4; t++) {
					int length = single_data.GetInt ("length_" + t);
					if (length != 666) {
						ObstacleInfo one_ob = new ObstacleInfo ();
						one_ob.rot = single_data.GetInt ("position_" + t);
						one_ob.size = single_data.GetInt ("length_" + t);
						BSInfo.SmallStages [level_mini_id].RingInside.Add (one_ob);
					} else {
						break;
					}
				}
				RingRotInfo RingRot = new RingRotInfo ();
				// The first motion row gives the base speed. For example, rows (0 to 2 s, initial
				// 30, final 60) and (2 to 3 s, final -40) give BaseSpeed 30, RotTime [2, 1] and
				// AddSpeed [60, -40].
				List<SingleData> mlist = GetMotionData (single_data.GetInt ("motion_id"));
				for (int l = 0; l < mlist.Count; l++) {
					var evn = mlist [l];
					if (l == 0) {  //第一个作为基础速度
						RingRot.BaseSpeed = evn.GetInt ("initial_speed");
					}
					RingRot.RotTime.Add (evn.GetFloat ("time_max") - evn.GetFloat ("time_min"));
					RingRot.AddSpeed.Add (evn.GetInt ("final_speed") * 1f);
				}
				BSInfo.SmallStages [level_mini_id].RingInsideInfo = RingRot;
				#endregion
			} else {
				// Mirrors the Inside branch for the Island_wai ring.
				BSInfo.SmallStages [level_mini_id].RingOutside = new List<ObstacleInfo> ();
				BSInfo.SmallStages [level_mini_id].RingOutside.Add (new ObstacleInfo ());   //第0个创建空数据 方便索引从1开始
				#region 速度参数载入
				for (int t = 1; t <= 4; t++) {
					int length = single_data.GetInt ("length_" + t);
					if (length != 666) {
						ObstacleInfo one_ob = new ObstacleInfo ();
						one_ob.rot = single_data.GetInt ("position_" + t);
						one_ob.size = single_data.GetInt ("length_" + t);
						BSInfo.SmallStages [level_mini_id].RingOutside.Add (one_ob);
					} else {
						break;
					}
				}

				RingRotInfo RingRot = new RingRotInfo ();
				List<SingleData> mlist = GetMotionData (single_data.GetInt ("motion_id"));
				for (int l = 0; l < mlist.Count; l++) {
					var evn = mlist [l];
					if (l == 0) {  //第一个作为基础速度
						RingRot.BaseSpeed = evn.GetInt ("initial_speed");
					}
					RingRot.RotTime.Add (evn.GetFloat ("time_max") - evn.GetFloat ("time_min"));
					RingRot.AddSpeed.Add (evn.GetInt ("final_speed") * 1f);
				}
				BSInfo.SmallStages [level_mini_id].RingOutsideInfo = RingRot;
				#endregion
			}
		}
	}
	/// <summary>
	/// Scans the whole motion table on each call; row order is whatever dt.Keys yields, and that
	/// order decides the base speed and the sequence of segments.
	/// </summary>
	List<SingleData> GetMotionData(int motion_id){
		List<SingleData> newlist = new List<SingleData> ();
		DataTable dt = DataManager.GetData ("motion_config");
		foreach (var key in dt.Keys) {
			SingleData single_data = dt.GetLineFromKey (key.ToString ());
			if (single_data.GetInt ("motion_id") == motion_id) {
				newlist.Add (single_data);
			}
		}
		return newlist;
	}

	void ClearAllCoin(){
		if (AllCoin != null) {
			for (int i = 0; i < AllCoin.Count; i++) {
				if (AllCoin [i]) {
					// Reactivates a coin that was hidden after being taken before returning it to
					// the pool.
					AllCoin [i].SetActive (true);
					GameObjectManager.DestroyGameObjectByPool (AllCoin [i]);
				}
			}
			AllCoin = new List<GameObject> { };
		}
	}

	void ClearAllObstacle(){
		if (AllObstacle != null) {
			for (int i = 0; i < AllObstacle.Count; i++) {
				if (AllObstacle [i]) {
					GameObjectManager.DestroyGameObjectByPool (AllObstacle [i]);
				}
			}
			AllObstacle = new List<GameObject> { };
		}

	}

	/// <summary>
	/// Shows the losing island, stops both rings, releases coins and obstacles, and clears
	/// IsGameing, which also stops the rotation loops from rescheduling.
	/// </summary>
	void EndStage(){  //每次有事件发生 都会踢出当前的小关|| 小关败北
		GameObject island1 = GameObject.Find("OldIsland/island/lose");
		island1.SetActive (true);
		GameObject island2 = GameObject.Find ("OldIsland/island/normal");
		island2.SetActive (false);

		AnimSystem.StopAnim (Island_nei,false);
		AnimSystem.StopAnim (Island_wai,false);
		ClearAllCoin ();
		ClearAllObstacle ();
		IsGameing = false;
	}
	/// <summary>
	/// Handles one tap; it is ignored outside a running stage and during a win transition.
	/// </summary>
	public void OnClick(params object[] objs){
		if (!IsGameing)
			return;
		if (CanClick == false)
			return;

		GlobalEvent.DispatchEvent (Enums.Game.StartGame);
		// In logo mode a tap only turns on the trails and fires, without taking a coin.
		if (GameModel.isShowLogo) {
			ShowAllCoinTrail ();
			GlobalEvent.DispatchEvent (Enums.Game.Fire);
			return;
		} 
		//=================
		if (CoinTraIsHide) {
			// Only the first real tap of a stage turns the trails on.
			ShowAllCoinTrail ();
			CoinTraIsHide = false;
		}

		// NowCoinIndex stays below MaxCoin here, because taking the last coin sets CanClick false
		// until CreateCoin resets the index.
		GameObject MoveCloseCoin = AllCoin [NowCoinIndex];  //进度最靠前需要移动的金币

		// Coin, score and gold are counted before the raycast, so a failing tap still adds one of
		// each.
		NowCoinIndex ++;
		NowCoin ++;
		StageCoin ++;
		GlobalEvent.DispatchEvent (Enums.Game.Update_Score);
		PlayerModel.ChangeGold (1);

		RaycastHit hitInfo;
			// The ray has no length limit, so a collider past Lineto along the same direction also
			// counts as a hit.
			if (Physics.Raycast (Linefrom.transform.position, Lineto.transform.position - Linefrom.transform.position, out hitInfo)) {
				PlayAni (animator_name.failure,1f);

				EndStage ();

				AudioManager.PlaySound2D ("bomb");
				// Turning the effect off first makes it restart when it is already active.
				EFX_boom.SetActive(false);
				EFX_boom.SetActive (true);
				IsGameing = false;
				GameObject island1 = GameObject.Find("OldIsland/island/1");
				GameObject island2 = GameObject.Find ("OldIsland/island/2");
				island1.SetActive (false);
				island2.SetActive (false);
				Efx_line.SetActive (false);
				Efx_Speedline.SetActive (false);
				Efx_Speedline2.SetActive (false);
				// The explosion effect is hidden again after 3 s.
				Timer.DelayCallBack(3f,delegate(object[] b){
					EFX_boom.SetActive(false);
				});
				//-------------
				GameObject gamewindow = GameObject.Find ("UIManager/GameUI/GameWindow");
				// Shakes the game window: +1 degree, then -2, then +2, then back to zero, in 0.1 s
				// steps.
				AnimSystem.Rotate (gamewindow, Vector3.zero, new Vector3 (0, 0, 1f), 0.1f);
				Timer.DelayCallBack (0.1f, delegate(object[] obj) {
					AnimSystem.Rotate (gamewindow, gamewindow.transform.localEulerAngles, gamewindow.transform.localEulerAngles +new Vector3 (0, 0, -2f), 0.1f);
				});
				Timer.DelayCallBack (0.2f, delegate(object[] obj) {
					AnimSystem.Rotate (gamewindow, gamewindow.transform.localEulerAngles, gamewindow.transform.localEulerAngles +new Vector3 (0, 0, 2), 0.1f);
				});
				Timer.DelayCallBack (0.3f, delegate(object[] obj) {
					AnimSystem.Rotate (gamewindow, gamewindow.transform.localEulerAngles, Vector3.zero , 0.1f);
				});
				//================
				Timer.DelayCallBack (1f, delegate(object[] b) {
					// One second after the hit, the best score is saved and the small stage goes
					// back to 1 before the lose event; Revive still uses LastSmalllStageId.
					GameModel.SetMaxScore (GetScore ());
					Debug.Log("小关失败==");
					GlobalEvent.DispatchEvent (Enums.Game.Relife);
					GameModel.SetSmallStageId (1);
					GlobalEvent.DispatchEvent (Enums.Game.levelLos);
				});
				//===============
			} else {
				AudioManager.PlaySound2D ("coin");
				VibrateTool.Play (20);
				PlayAni (animator_name.action,1f);
				// The tapped coin stops swinging, spins two full turns over 1 s and flies to a
				// fixed point in 0.1 s.
				AnimSystem.StopAnim (MoveCloseCoin);
				AnimSystem.Rotate (MoveCloseCoin, MoveCloseCoin.transform.localEulerAngles, MoveCloseCoin.transform.localEulerAngles+ new Vector3 (0, 720, 0), 1f);
				AnimSystem.Move (MoveCloseCoin, MoveCloseCoin.transform.localPosition, new Vector3(0.003f,0.411f,-0.665f), 0f, 0.1f);

				// After 0.1 s the player snaps down to PlayerSaveBeHitPos and rises PlayerDecDis
				// over 0.05 s, and the coin is hidden.
				Timer.DelayCallBack (0.1f, delegate(object[] b) {
					AnimSystem.StopAnim(Player);
					Player.transform.localPosition= PlayerSaveBeHitPos;
						AnimSystem.Move(Player,Player.transform.localPosition,Player.transform.localPosition+ new Vector3 (0,PlayerDecDis, 0), 0f,0.05f,true,InterpType.Default,false,RepeatType.Once,-1,null,null);

					MoveCloseCoin.SetActive (false);	
				});

				// For example, after the first tap NowCoinIndex is 1: coin 1 slides to
				// AllCoinPos[0] and coin 35 to AllCoinPos[34].
				if(NowCoinIndex < MaxCoin){
					for (int i = NowCoinIndex; i < MaxCoin; i++) {
						var Tmp_Coin = AllCoin [i];
						AnimSystem.Move (Tmp_Coin, Tmp_Coin.transform.localPosition, AllCoinPos[i-NowCoinIndex], 0f, 0.1f);
					}
				}else{
					//胜利
					AudioManager.PlaySound2D ("clean");
					VibrateTool.Play (500);
					// For example, 36 coins give 108 gold; NowScore then rises by 36 while NowCoin
					// drops to 0, so GetScore stays the same.
					GameModel.CurrlvGold = NowCoin * 3;  //当前金币
					NowCoin = 0;
					NowScore += MaxCoin;   //当前得分
					GameModel.SetMaxScore (NowScore);  //记录当大关最高分
					//===胜利
					GlobalEvent.DispatchEvent (ClickEvent.ON_FLY);
					CanClick = false;
					int SmallStageId = GameModel.GetSmallStageId ();
					int bid = GameModel.GetBigStageId ();
					// Counted the same way as GetMiniStageCount, but for the big id read just
					// above.
					int SmallStageCount = StageInfo [bid].SmallStages.Count-1;
					Debug.Log("小关胜利 当前 "+SmallStageId+" 总共 "+SmallStageCount);
					
					GlobalEvent.DispatchEvent (Enums.Game.levelWin);
					//小关过程
					if(SmallStageId < SmallStageCount) {  //小关还没过

						// More small stages remain: LastSmalllStageId is moved forward so a later
						// revive resumes at the new stage.
						Debug.Log ("小关继续 下一关 "+(SmallStageId+1)+" 总共 "+SmallStageCount);
						GameModel.SetSmallStageId (SmallStageId+1);
						LastSmalllStageId = SmallStageId+1;

						EFX_perfect.SetActive (true);
						WinEff.SetActive (true);
						ClearAllObstacle ();
						// Timeline: after 0.8 s the island drops 1600 over 1.34 s, and 1.4 s later
						// the next stage is built, ending with CanClick set true about 3.2 s after
						// the tap.
						Timer.DelayCallBack (0.8f, delegate(object[] c1) {
							AudioManager.PlaySound2D ("fly");
							PlayAni (animator_name.fly_away,1f);
							Efx_line.SetActive (false);
							WinEff.SetActive (false);
							EFX_perfect.SetActive (false);
							AnimSystem.Move (OldIsland, OldIsland.transform.localPosition, OldIsland.transform.localPosition + new Vector3 (0, -1600f, 0), 0f, 1.34f,true,InterpType.InCubic);		
							Timer.DelayCallBack (1.4f, delegate(object[] a) {

								GlobalEvent.DispatchEvent (Enums.Game.ChangeSmallLevel);
								//------------
								AnimSystem.StopAnim (Island_nei,false);
								AnimSystem.StopAnim (Island_wai,false);
								ClearAllCoin ();
								ClearAllObstacle ();
								CreateCoin ();
								SetObstacle(bid,SmallStageId+1);
								// If the drop has finished, y goes 254, then -1346, then +2400 to
								// 1054, and the move below brings it back to 254 while it scales
								// up from zero.
								OldIsland.transform.localPosition = OldIsland.transform.localPosition + new Vector3 (0, 1600+800, 0);
								OldIsland.transform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
								AnimSystem.Scale (OldIsland, Vector3.zero, new Vector3 (1600f, 1600f, 1600f), 0.6f);
								AnimSystem.Move (OldIsland, OldIsland.transform.localPosition, OldIsland.transform.localPosition + new Vector3 (0, -800f, 0), 0f, 0.6f);

								Timer.DelayCallBack (0.3f, delegate(object[] b) {
									Efx_line.SetActive (true);
									PlayAni (animator_name.standby,1f);
								});
								// Taps are accepted again only after the new island has settled.
								Timer.DelayCallBack (1f, delegate(object[] b) {
									ShowAllCoinTrail ();
									GlobalEvent.DispatchEvent (ClickEvent.ON_FLY_END);
									CanClick = true;
								});
							});
					});
					} else {    //大关过程
						// Last small stage: IsGameing goes false, which stops the ring loops, and
						// the stage ids reset to 1 before the fly-away.
						Debug.Log("大关过关 "+GameModel.GetBigStageId()+" "+GameModel.GetSmallStageId());
						GlobalEvent.DispatchEvent (Enums.Game.ChangeSmallLevel_max);
						IsGameing = false;

						LastSmalllStageId = 1;
						GameModel.SetSmallStageId (1);   
						Debug.Log("当前关卡 "+GameModel.GetBigStageId()+" "+GameModel.GetSmallStageId ());

						EFX_perfect.SetActive (true);
						WinEff.SetActive (true);
						ClearAllObstacle ();
						Timer.DelayCallBack (0.8f, delegate(object[] b1) {
							AudioManager.PlaySound2D ("fly");
							Efx_line.SetActive (false);
							PlayAni (animator_name.fly_away,1f);
							EFX_perfect.SetActive (false);
							WinEff.SetActive (false);
							AnimSystem.Move (OldIsland, OldIsland.transform.localPosition, OldIsland.transform.localPosition + new Vector3 (0, -1600f, 0), 0f, 1.34f,true,InterpType.InCubic);		
							Timer.DelayCallBack (1.4f, delegate(object[] a) {
								
								AnimSystem.StopAnim (Island_nei,false);
								AnimSystem.StopAnim (Island_wai,false);
								ClearAllCoin ();
								ClearAllObstacle ();
								//渐远
								AnimSystem.Move (Player, Player.transform.localPosition, Player.transform.localPosition + new Vector3 (0, 1000, -470), 0, 1.36f);
								// The player moves up and away while shrinking to zero, then Win
								// is dispatched after a further 1.4 s.
								AnimSystem.Scale (Player, Player.transform.localScale, Vector3.zero, 1.36f);
								Timer.DelayCallBack (1.4f, delegate(object[] b) {
									GlobalEvent.DispatchEvent (ClickEvent.ON_FLY_END);
									///大关过关通知
									GlobalEvent.DispatchEvent (Enums.Game.Win);
								});
							});

						});
				}
			}
		}
	}
	/// <summary>
	/// Does nothing while there is no player.
	/// </summary>
	public void SetPlayer(bool b){
		if (Player!=null) {
			Player.SetActive (b);
		}
	}
}
