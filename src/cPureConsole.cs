/*
 * Shows Unity log output in a draggable IMGUI window and runs typed GM commands. While enabled,
 * the component subscribes to Application.logMessageReceived and appends each message to a list,
 * which the window redraws every frame. Text from the field is split on spaces, and its first word
 * is lowercased and looked up in a Hashtable of delegates that Awake registers. The remaining
 * words become the arguments. Visibility is the component's enabled flag, so hiding the console
 * also stops log capture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using OBRERIX.CW;

// 最簡單的除錯訊息播映機
public class cPureConsole : MonoBehaviour 
{
	// 保留一個遊戲鏡頭的外邊界(20)
	// 保證視窗匡任何時候都是出現在可視範圍裡
	const int k_iMargin = 20;
    
	// 內容的捲軸指標
	Vector2 m_vecScrollPos = new Vector2();
    
    // 存放命令相關
    private Hashtable _cmdTable;
    /// <summary>
    /// Receives only the words after the command name; a command typed alone gets an empty array.
    /// </summary>
    public delegate void DebugCommand(params string[] args);

    // 存放log訊息
    private struct ConsoleMessage 
	{
        private string m_strMessage;
        private string m_strStackTrace;
        private LogType m_LogType;
        
        public ConsoleMessage(string strMessage, string strStackTrace, LogType logType)
		{
            m_strMessage = strMessage;
            m_strStackTrace = strStackTrace;
            m_LogType = logType;
        }
        public string message
		{
            get { return m_strMessage; }
        }
        public string stackTrace
		{
            get { return m_strStackTrace; }
        }
        public LogType logType
		{
            get { return m_LogType; }
        }
    }
    private StringBuilder m_STRBuilder = new StringBuilder();
    List<ConsoleMessage> m_EntryList      = new List<ConsoleMessage>();

    // 分辨率配合
    int m_iScreenWCurn = 1280;
    int m_iScreenHCurn = 720;
    /// <summary>
    /// Reference size in 720-high units; Update scales both values by the same height ratio.
    /// </summary>
    float m_fConsoleW = 1280;               
    float m_fConsoleH = 720;
    // 初始視窗外邊界
    Rect m_rcWindowRect = new Rect( k_iMargin, k_iMargin,
                                    Screen.width - (k_iMargin<<1),
                                    Screen.height - (k_iMargin<<1));

	// Next we declare the contents of the window button bar.
	GUIContent m_gcClearLabel    = new GUIContent("清除", "Clear the contents of the console.");
	GUIContent m_gcCommandLabel = new GUIContent("命令","Command");
	GUIContent m_gcCloseLabel = new GUIContent("關閉","Close");
    // 文字顯示模式
    GUIStyle m_gsStyleLabel  = new GUIStyle();

    string strCommand = string.Empty;

    #region Function

    void Awake()
    {
        // Must exist before RegisterCommand runs, since RegisterCommandCallback adds straight into
        // it.
        _cmdTable = new Hashtable();
        
        RegisterCommand();
    }

    void OnEnable()
    {
        // Paired with OnDisable, so each show or hide also switches log capture on or off.
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }
   
	void Start () 
	{
        // 文字自動斷行
        m_gsStyleLabel.wordWrap = true;

        // Initial visibility comes from the login setting; otherwise the component disables
        // itself.
        if(DataSingleton<LoginManager>.Inst.ShowLogMessage)
            show(true);
        else
        {
            if (isVisible)
                show(false);
        }
    }

    void Update()
    {
        if(m_iScreenWCurn != Screen.width || m_iScreenHCurn != Screen.height)
        {
            // Scaling uses screen height only. At 1920x1080, fRate is 1.5, the margin is 30, the
            // window is 1860 by 1020 and the font is 45. Width follows height rather than
            // Screen.width.
            float fRate = (float)Screen.height / 720.0f;
            float fMargin = k_iMargin * fRate;
            float fW = m_fConsoleW * fRate - fMargin*2;
            float fH = m_fConsoleH * fRate - fMargin*2;
            m_rcWindowRect = new Rect( fMargin, fMargin,
                                       fW, fH);
            m_gsStyleLabel.fontSize = (int)(30.0f * fRate + 0.5f);
    
            m_iScreenWCurn = Screen.width;
            m_iScreenHCurn = Screen.height;
        }
    }

    // 显示窗口
	void OnGUI() 
	{
        // Main window GUI
        m_rcWindowRect = GUILayout.Window( 2329889
                                         , m_rcWindowRect
                                         , ConsoleWindow
                                         , "Debug Console");
    }

    #region Command Function

    //命令解析
    private void DoCommand(string str)
    {
        // Worked case: mitem 5 3 splits into mitem, 5 and 3, so the handler gets 5 and 3 as
        // arguments. Because the split is on single spaces, doubled spaces yield empty arguments,
        // and a line of one space yields an empty command word that falls to no command.
        if (str == string.Empty) return;

        // Echoes the line into the log, so it also appears in this console.
        Debug.Log(str);
        // 命令與參數的分離
        string[] strSplits = str.Split(' ');
        // 命令參數陣列
        string[] strArgs = new string[strSplits.Length - 1];
        // Only the command word is lowercased for lookup; arguments keep their case. Any exception
        // a handler throws propagates out of DoCommand.
        for (int index = 0; index < strArgs.Length;index++ )
        {
            strArgs[index] = strSplits[index+1];
        }

        //執行命令
        if (_cmdTable.ContainsKey(strSplits[0].ToLower()))
        {
            ((DebugCommand)_cmdTable[strSplits[0].ToLower()])(strArgs);
        }
        else
        {
            Debug.Log("no command");
        }
    }

    #endregion

    // 主制現窗口
    void ConsoleWindow(int windowID) 
	{
		// 捲軸滑動區
		m_vecScrollPos = GUILayout.BeginScrollView( m_vecScrollPos
		                                          );
        // Every stored entry is laid out on each GUI pass; the list only shrinks when Clear is
        // pressed.
        int iEntryStart = 0;
        int iEntryEnd   = m_EntryList.Count;

        for (int i = iEntryStart; i < iEntryEnd; i++) 
		{
			ConsoleMessage entry = m_EntryList[i];

            // Errors and exceptions draw in red with their stack trace; all other types draw in
            // white with the message alone. The shared style's color is set before every label
            // because it carries over between entries.
            switch (entry.logType)
            {
                case LogType.Error:
				case LogType.Exception:
                    m_gsStyleLabel.normal.textColor = Color.red;
                    GUILayout.Label( string.Format( "{0}\n{1}"
                                                  , entry.message
                                                  , entry.stackTrace)
                                    , m_gsStyleLabel);
                    break;
				case LogType.Log:
                    m_gsStyleLabel.normal.textColor = Color.white;
                    GUILayout.Label( entry.message, m_gsStyleLabel);
                    break;
                default:
                    m_gsStyleLabel.normal.textColor = Color.white;
                    GUILayout.Label( entry.message, m_gsStyleLabel);
                    break;
            }
        }
		
		// 捲軸區結束
		GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        {
            // TextField returns the edited text each pass, so it has to be assigned back or typing
            // is lost.
            strCommand = GUILayout.TextField(strCommand);
        }
        GUILayout.EndHorizontal();

		// 停一排, 放按鈕
		GUILayout.BeginHorizontal();
        {
            // 關閉界面
            if (GUILayout.Button(m_gcCloseLabel))
            {
                // Hiding disables the component, so the window and log capture stop until
                // show(true) is called from elsewhere.
                toggleVisible();
            }

		    // 清除記錄
		    if (GUILayout.Button(m_gcClearLabel)) 
		    {
			    m_EntryList.Clear();
		    }

            //執行命令
            if (GUILayout.Button(m_gcCommandLabel))
            {
                // Runs the current text, then empties the field, even when no command matched.
                DoCommand(strCommand);
                strCommand = string.Empty;
            }
        }
		// 結束排列
		GUILayout.EndHorizontal();
		
		// 允許視窗拖放
		GUI.DragWindow(new Rect( 0
                               , 0
                               , m_rcWindowRect.width
                               , m_rcWindowRect.height));
    }

    // Called once Debug.Log(...) is called
    void HandleLog(string strMessage, string strStackTrace, LogType logType) 
	{
		m_STRBuilder.Length = 0;
		switch (logType)
		{
			case LogType.Error:
				m_STRBuilder.AppendFormat("\n<Error>:{0}\n{1}</Error>", strMessage, strStackTrace);
				break;
			case LogType.Exception:
				m_STRBuilder.AppendFormat("\n<Exception>:{0}\n{1}</Exception>", strMessage, strStackTrace);
				break;
			case LogType.Warning:
				m_STRBuilder.AppendFormat("\n<Warning>:{0}</Warning>", strMessage);
				break;
			default :
				m_STRBuilder.Append(strMessage);
				break;
		}

        // The raw message, stack trace and type are stored, and ConsoleWindow formats them when
        // drawing.
        var entry = new ConsoleMessage(strMessage, strStackTrace, logType);
        
        m_EntryList.Add(entry);
    }
    
	public void toggleVisible() 
	{
        // When hiding, the UISystem's button tools are reset first, if that UI exists; showing
        // skips this.
        if (isVisible && Game.UI.Get<OBRERIX.CW.UI.UISystem>() != null)
            Game.UI.Get<OBRERIX.CW.UI.UISystem>().ReSetBtnTool();
        show(!isVisible);
    }

    public void show(bool bShow) 
	{
        this.enabled = bShow;
    }

    public bool isVisible
	{
        get { return this.enabled; }
    }

    
    //命令註冊
    public void RegisterCommandCallback(string commandString, DebugCommand commandCallback)
    {
        // Keys are lowercased to match DoCommand's lookup, so Hashtable.Add throws if the same
        // name, in any case, is registered twice.
        _cmdTable.Add(commandString.ToLower(), new DebugCommand(commandCallback));
    }

    /// <summary>
    /// Finds the PlayerStatus on the object tagged GameSetting, or logs an error and returns null.
    /// Only the level and exp commands use this; the others use PlayerStatus.m_Instance.
    /// </summary>
    private PlayerStatus GetPlayer()
    {
        PlayerStatus returnEquip;
        GameObject game_setting = GameObject.FindWithTag("GameSetting");
        if (game_setting == null)
        {
            Debug.LogError("抓不到主結構");
            return null;
        }

        returnEquip = game_setting.GetComponent<PlayerStatus>();
        return returnEquip;
    }

    private void RegisterCommand()
    {
        RegisterCommandCallback( "batch", BatchGMCommand);
        RegisterCommandCallback( "mitem", MakeItem );
        RegisterCommandCallback( "ritem", RemoveItem);        
        RegisterCommandCallback( "setlevel", SetCharLevel);
        RegisterCommandCallback( "setexp", SetCharExp);
        RegisterCommandCallback("addexp", AddCharExp);
        RegisterCommandCallback("addchar", AddChar);
        RegisterCommandCallback("stage", Stage);
        RegisterCommandCallback("allstage", Allstage);
        RegisterCommandCallback("addmoney",Addmoney);
        RegisterCommandCallback("mequip", MakeEquip);
        RegisterCommandCallback("openskill", Openskill);
        RegisterCommandCallback("maxvalue", MaxValue);
        RegisterCommandCallback("onepunchman", OnePunchMan);
        RegisterCommandCallback("allnewbie", AllNewbie);

        RegisterCommandCallback("tower", TowerStage);
    }

    public void MakeItem( string[] arg )
    {
        // Here and in the other numeric commands, int.Parse throws FormatException on a
        // non-number, and a missing argument throws IndexOutOfRangeException.
        int itemId = System.Int32.Parse(arg[0]);       
        int itemNum = int.Parse(arg[1]);

        PlayerStatus.m_Instance.AddItem(itemId, itemNum, false);
    }

    public void RemoveItem( string[] arg )
    {
        int itemId = System.Int32.Parse(arg[0]);
        int itemNum = int.Parse(arg[1]);

        PlayerStatus.m_Instance.LessItemByID(itemId, itemNum);
    }

    public void MakeEquip(string[] arg)
    {
        int itemId = int.Parse(arg[0]);

        PlayerStatus.m_Instance.AddEquip(0, itemId, false);
    }

    // 設定角色等級
    public void SetCharLevel(string[] arg)
    {
        int iLevel = int.Parse(arg[0]);
        
        PlayerStatus player = GetPlayer();
        CharacterBaseNode m_char = player.GetChar(player.m_strUseCharID);

        // Level 1 or below sets exp to 0. Otherwise exp becomes the m_iExp of the level-below data
        // node, so setlevel 5 takes the value stored for level 4. m_iGetExp is zeroed before
        // AddExp, the call that addexp makes with its amount in m_iGetExp.
        if (iLevel <= 1)
        {
            m_char.m_iExp = 0;
        }
        else
        {
            CharacterDataNode charPre = Game.LevelData.GetCharacterDataNode(player.m_strUseCharID, iLevel - 1);
            m_char.m_iExp = charPre.m_iExp;
        }

        player.m_iGetExp = 0;
        player.AddExp();                
    }

    // 設定角色exp
    public void SetCharExp(string[] arg)
    {
        int exp = int.Parse(arg[0]);
        PlayerStatus player = GetPlayer();

        CharacterBaseNode m_char = player.GetChar(player.m_strUseCharID);
        m_char.m_iExp = exp;

        player.m_iGetExp = 0;
        player.AddExp();
    }

    //新增角色
    public void AddChar(string[] arg)
    {
        PlayerStatus.m_Instance.AddCharacterData( arg[0] );
    }

    //增加角色exp
    public void AddCharExp(string[] arg)
    {
        int exp = int.Parse(arg[0]);
        PlayerStatus player = GetPlayer();
        player.m_iGetExp = exp;
        player.AddExp();
    }

    
		//指定關卡
    public void Stage(string[] arg)
    {
        int iStageID = int.Parse(arg[0]);
		PlayerStatus.m_Instance.GetPlayStageData(iStageID);

		// The stage and chapter globals are set only for SaveStageSchedule and zeroed right after
		// it, so nothing later sees them set.
		GameGlobal.m_iStageID = iStageID;
		GameGlobal.m_iChapterID = Game.ChapterData.GetChapterIDByStageID(iStageID);
		PlayerStatus.m_Instance.SaveStageSchedule();
		GameGlobal.m_iStageID = 0;
		GameGlobal.m_iChapterID = 0;
    }
		
		//清除所有關卡
		public void Allstage(string[] arg)
    {
        // Repeats the stage command's save for each stage already in the player's schedule list.
        for(int i=0 ; i < PlayerStatus.m_Instance.m_StageScheduleNodeList.Count ; i++)
        {
            int iStageID = PlayerStatus.m_Instance.m_StageScheduleNodeList[i].m_iStageID;
					PlayerStatus.m_Instance.GetPlayStageData(iStageID);

					GameGlobal.m_iStageID = iStageID;
					GameGlobal.m_iChapterID = Game.ChapterData.GetChapterIDByStageID(iStageID);
					PlayerStatus.m_Instance.SaveStageSchedule();
					GameGlobal.m_iStageID = 0;
					GameGlobal.m_iChapterID = 0;
				}
    }


		//金錢
		public void Addmoney(string[] arg)
    {
        int money = int.Parse(arg[0]);
        PlayerStatus.m_Instance.AddMoney(money);
    }

		public void Openskill(string[] arg)
    {
        string _CharID = arg[0];
        CharacterBaseNode m_char = PlayerStatus.m_Instance.GetChar( _CharID );
        m_char.m_bHammer = true;
		m_char.m_bDown = true;
		m_char.m_bUp = true;
		m_char.m_bDashCombo = true;
		m_char.m_bSpecial = true;

    }

		public void MaxValue(string[] arg)
    {
		int param = int.Parse(arg[0]);
        // Only 0 and 1 change the flag; any other number leaves it as it was. OnePunchMan follows
        // the same rule.
        if (param == 0)
        {
            PlayerStatus.m_Instance.m_bMax = false;
        }
        else if (param == 1)
        {
            PlayerStatus.m_Instance.m_bMax = true;
        }
    }

		public void OnePunchMan(string[] arg)
    {
		int param = int.Parse(arg[0]);
        if (param == 0)
        {
            PlayerStatus.m_Instance.m_bOnePunchMan = false;
        }
        else if (param == 1)
        {
            PlayerStatus.m_Instance.m_bOnePunchMan = true;
        }
    }

		public void AllNewbie(string[] arg)
    {
        //全關卡設成新手關卡通關
        for (int i = 1 ;i < 10; i++)
        {
            int power = i;
            // The loop runs i from 1 to 9, so keys Teaching1 to Teaching9 are each set to 1.
            string Newbie = "Teaching" + power;
            PlayerPrefs.SetInt(Newbie,1);
        }
        PlayerPrefs.SetString("Newbie",string.Empty);
        if (PlayerStatus.m_Instance != null)
            PlayerStatus.m_Instance.m_strPlayNewbie = string.Empty;
    }

    public void TowerStage(string[] arg)
    {
        // 0 enters the tower at its first floor, and 1 through 106 jump to that floor inside a
        // running tower. Any other number is rejected with an error.
        int param = int.Parse(arg[0]);

        if (param == 0)
        {
            if (GameGlobal.m_bInTower)
            {
                Debug.LogError("指令無法使用，已經在無限塔中。");
                return;
            }

            //指令可用

            GameGlobal.m_bInTower = true;

            // Init clears the stored floor node, so the next GetNextTowerStage call returns floor
            // 1.
            TowerStatus.Init();

            //進入無限塔第一層
            //開頭去拿下一層

            int m_iChapterID = 0;
            int m_iStageID = 1001;
            string sSceneID = "ST1001";

            StageDataNode stageNode = Game.StageData.GetStageDataNode(m_iStageID);
            if (stageNode != null)
            {
                PlayerStatus.m_Instance.m_StageScheduleNode = new StageScheduleNode();
                PlayerStatus.m_Instance.m_StageScheduleNode.m_iStageID = m_iStageID;
                GameGlobal.m_iChapterID = m_iChapterID;
                GameGlobal.m_iStageID = m_iStageID;

                PlayerStatus.m_Instance.ClearInStage();
                PlayerStatus.m_Instance.CheckEquipAbility();		//檢查裝備
                PlayerStatus.m_Instance.GetPlayStageData(m_iStageID);
                GameGlobal.m_iStageIndex = 0;

                //角色血量設定索
                GameGlobal.OnStartBattle();

                Game.UI.Get<OBRERIX.CW.UI.UILoading>().show(sSceneID);
            }
        }
        else if (param >= 1 && param <= 106)
        {
            if (!GameGlobal.m_bInTower)
            {
                Debug.LogError("指令無法使用，請先使用 tower 0 進入無限塔。");
                return;
            }

            TowerDataNode towerDataNode = Game.TowerData.GetTowerDataNode(param);
            if (towerDataNode == null)
            {
                Debug.LogError("沒有 " + param + " 層的資料");
                return;
            }

            // This is the node of the floor before the target. It becomes
            // TowerStatus.m_TowerDataNode below, so GetNextTowerStage resolves the target. When
            // this lookup returns null, the next floor falls back to 1.
            TowerDataNode towerDataNodeBefore = Game.TowerData.GetTowerDataNode(param-1);

            TowerDataNode towerDataNodeBak = TowerStatus.m_TowerDataNode;

            //boss房直接出現的BUG，指定到boss的上一層
            if (towerDataNode.m_iBossRoom == 1)
            {
                Debug.LogError("無法直接進入第" + param +"層BOSS場景，將從BOSS場景的上一層第" + (param-1) +"層開始");

                // Worked case: tower 10 on a boss floor loads floor 9 and later stores node 8, so
                // the next floor resolved is 9.
                param -= 1;

                towerDataNode = Game.TowerData.GetTowerDataNode(param);
                if (towerDataNode == null)
                {
                    Debug.LogError("無法進入第" + param + "層");
                    return;                    
                }

                towerDataNodeBefore = Game.TowerData.GetTowerDataNode(param - 1);
            }

            //這裡是直接載入新場景，不會離開上一層
            GameGlobal.OnEndBattle(false);
            // Backs up character HP, MP and tower exp before the reload, so that LoadData, run by
            // SetData(true), can restore them.
            TowerStatus.SaveData();


            GameGlobal.m_iStageID = towerDataNode.m_iStageID;
            PlayerStatus.m_Instance.ClearInStage();
            GameGlobal.m_bUncontrollable = false;
            // Resetting m_bBoss lets SetData show the boss marker again when a boss floor is
            // reached.
            GameGlobal.m_bBoss = false;
            GameGlobal.m_bWin = false;

            PlayerStatus.m_Instance.GetPlayStageData(GameGlobal.m_iStageID);
            PlayerStatus.m_Instance.CheckEquipAbility();

            StageDataNode stageNode = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);

            PlayerStatus.m_Instance.SetStageMilieu();


            GameGlobal.OnStartBattle();

            // Set after OnStartBattle and just before the load, so GetNextTowerStage sees the
            // floor before the target.
            TowerStatus.m_TowerDataNode = towerDataNodeBefore;

            Game.UI.Get<OBRERIX.CW.UI.UILoading>().show(stageNode.m_strSceneID);

        }
        else
        {
            Debug.LogError("指令無法使用，無限塔指令只能進入1~106層。");
            return;
        }
    }

    /// <summary>
    /// 批量執行GM命令，指令寫在config內txt檔中，檔名由參數指定
    /// </summary>
    public void BatchGMCommand(string[] arg)
    {
        string fileName = arg[0];
        // Loads the named .txt from the Config bundle group; a missing file ends the command
        // without a message.
        TextAsset textContent = Game.AssetBundle.Load("Config", fileName + ".txt") as TextAsset;
        if(textContent == null)
            return;

        //批量指令
        string[] commandArray = textContent.text.Split('\n');
        if(commandArray == null)
            return;

        foreach (string tempString in commandArray)
        {
            // Each line goes through DoCommand, so blank lines are skipped, unknown ones log no
            // command, and a batch line runs another file.
            DoCommand(tempString);
        }
    }
    #endregion
}
