/*
 * Sets up one persistent "System" object that hosts the game-wide entry point: debug consoles,
 * localization, static access to every data manager, back-key handling and scene loading with a
 * progress counter. CreateSingleton adds the Game component, and the first Awake claims the static
 * instance that later static calls such as LoadScene rely on. LoadScene hands off to the loadScene
 * coroutine. That coroutine advances GameGlobal.m_iPos, preloads the stage's monsters into a
 * hidden container, activates the scene and then runs the LoadLevelOnFinish callbacks. Update
 * turns Escape into UI actions based on PlayerStatus state and the current level name.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using OBRERIX.CW.UI;
using System;
namespace OBRERIX.CW
{
    public class Game : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// String table ids; Extra is the common UI text table
        /// </summary>
        public enum DataName
        {
            Extra = 15
        }

        //---直接讀取場景用Delegate宣告(實際讀取場景後呼叫)---
        public delegate void LoadSenceOnFinish();
        /// <summary>
        /// loadScene invokes this once the target level is loaded and unused assets are released.
        /// LoadScene adds PlayerStatus's OpenMainScene to it when GameGlobal.m_bMap is set, and a
        /// null value means no callback runs.
        /// </summary>
        public static LoadSenceOnFinish LoadLevelOnFinish;
        private int m_iVersion = 0;
        private int m_iOldVersion = 0;
        private bool m_bDownLoad = false;

        /// <summary>
        /// The first Awake sets this and later copies leave it alone. LoadScene starts coroutines
        /// on it, so Awake must have run before any scene load.
        /// </summary>
        public static Game instance = null;

        /// <summary>
        /// The TimeScale setter and RealTimeScale write this, but nothing here reads it back.
        /// </summary>
        private static float targetTimeScale = 1;

        private static string nextSceneName = string.Empty;
        private static string sceneName = string.Empty;
        //---Debug Console---
        public static cPureConsole g_Console;
        public static cFPSConsole g_Fps;
        //---Asset Bundles---
        public static AssetBundle g_AudioBundle;
        //---以app.dataPath為路徑的路徑---
        public static string g_strDataPathToApplicationPath = string.Empty;
        //---同時最大下載數量---
        int m_iMaxDownLode = 4;
        //---Tap Link連接時間---
        float m_tajoyCheckConnectTime = 3;

        /// <summary>
        /// CreateSingleton sets this before adding the component, so a second call returns early
        /// even before Awake has run.
        /// </summary>
        public static bool Instantiated
        {
            get;
            private set;
        }
        public static GameObject GameObject
        {
            get;
            private set;
        }
        /// <summary>
        /// The getter reads the engine's live Time.timeScale. The setter only stores
        /// targetTimeScale, so a read right after a write can still return the old scale.
        /// </summary>
        public static float TimeScale
        {
            get
            {
                return UnityEngine.Time.timeScale;
            }
            set
            {
                targetTimeScale = value;
            }
        }
        /// <summary>
        /// Write-only. It changes the engine scale and the stored target together.
        /// </summary>
        public static float RealTimeScale
        {
            set
            {
                Time.timeScale = targetTimeScale = value;
            }
        }

        /// <summary>
        /// Reading consumes the value. After setting "ST000", the first read returns "ST000" and
        /// the next read returns an empty string.
        /// </summary>
        public static string NextSceneName
        {
            get
            {
                string strClone = nextSceneName;
                nextSceneName = string.Empty;
                return strClone;
            }
            set
            {
                nextSceneName = value;
            }
        }
        public static string SceneName
        {
            get { return sceneName; }
            set
            {
                sceneName = value;
            }
        }


        /// <summary>
        /// Every accessor from here on forwards to a manager's own static instance, and every type
        /// name ends in "Manager". MaterializateManager filters on that suffix, so a new accessor
        /// with such a type is picked up automatically.
        /// </summary>
        public static UIManager UI
        {
            get
            {
                return UIManager.Singleton;
            }
        }
        public static StringDataManager StringData
        {
            get
            {
                return StringDataManager.Singleton;
            }
        }
        public static ItemDataManager ItemData
        {
            get
            {
                return ItemDataManager.Singleton;
            }
        }
        public static LevelDataManager LevelData
        {
            get
            {
                return LevelDataManager.Singleton;
            }
        }
        public static MonsterDataManager MonsterData
        {
            get
            {
                // This one uses Inst, not Singleton like the other accessors.
                return MonsterDataManager.Inst;
            }
        }
        public static NpcDataManager NpcData
        {
            get
            {
                return NpcDataManager.Singleton;
            }
        }
        public static StageDataManager StageData
        {
            get
            {
                return StageDataManager.Singleton;
            }
        }
        public static MobGroupDataManager MobGroupData
        {
            get
            {
                return MobGroupDataManager.Singleton;
            }
        }
        public static DropDataManager DropData
        {
            get
            {
                return DropDataManager.Singleton;
            }
        }
        public static SkillDataManager SkillData
        {
            get
            {
                return SkillDataManager.Singleton;
            }
        }
        public static MallDataManager MallData
        {
            get
            {
                return MallDataManager.Singleton;
            }
        }
        public static TalkDataManager TalkData
        {
            get
            {
                return TalkDataManager.Singleton;
            }
        }
        public static ChapterDataManager ChapterData
        {
            get
            {
                return ChapterDataManager.Singleton;
            }
        }
        public static FormulaDataManager FormulaData
        {
            get
            {
                return FormulaDataManager.Singleton;
            }
        }
        public static LearnDataManager LearnData
        {
            get
            {
                return LearnDataManager.Singleton;
            }
        }
        public static StoreDataManager StoreData
        {
            get
            {
                return StoreDataManager.Singleton;
            }
        }
        public static BuildingDataManager BuildingData
        {
            get
            {
                return BuildingDataManager.Singleton;
            }
        }
        public static WeaponDataManager WeaponData
        {
            get
            {
                return WeaponDataManager.Singleton;
            }
        }
        public static IllustrationsDataManager IllustrationsData
        {
            get
            {
                return IllustrationsDataManager.Singleton;
            }
        }
        public static AssetBundlesManager AssetBundle
        {
            get
            {
                return AssetBundlesManager.Singleton;
            }
        }
        public static MovieEventDataManager MovieEventData
        {
            get
            {
                return MovieEventDataManager.Singleton;
            }
        }
        public static MovieEventCommandManager MovieEventCommand
        {
            get
            {
                return MovieEventCommandManager.Singleton;
            }
        }
        public static AchievementDataManager AchievementData
        {
            get
            {
                return AchievementDataManager.Singleton;
            }
        }
        public static NewbieCommandManager NewbieCommand
        {
            get
            {
                return NewbieCommandManager.Singleton;
            }
        }
        public static TowerDataManager TowerData
        {
            get
            {
                return TowerDataManager.Singleton;
            }
        }
        public static TapjoyTrackManager TrackManager
        {
            get
            {
                return TapjoyTrackManager.Singleton;
            }
        }
        public static PrefaceBaseDataManager PrefaceBaseData
        {
            get
            {
                return PrefaceBaseDataManager.Singleton;
            }
        }
        public static PreImageDataManager PreImageData
        {
            get
            {
                return PreImageDataManager.Singleton;
            }
        }
        /// <summary>
        /// Reuses an existing scene object named "System" if one exists, so the consoles already on
        /// it are found in Awake.
        /// </summary>
        public static void CreateSingleton()
        {
            if (Instantiated) return;
            Instantiated = true;
            GameObject obj = GameObject.Find("System");

            if (obj == null)
                obj = new GameObject("System");
            obj.AddComponent<Game>();
        }

        /// <summary>
        /// A second Game returns before any setup, so only the first one configures the consoles,
        /// the frame rate and localization.
        /// </summary>
        void Awake()
        {
            if (instance == null)
                instance = this;
            else return;

            DontDestroyOnLoad(gameObject);
            // This must come before the console lines below, which call AddComponent through the
            // static GameObject property and not through gameObject.
            GameObject = gameObject;

            UnityEngine.Application.targetFrameRate = 30;

            g_Console = gameObject.GetComponent<cPureConsole>();
            g_Fps = gameObject.GetComponent<cFPSConsole>();

            if (g_Console == null) g_Console = GameObject.AddComponent<cPureConsole>();
            if (g_Fps == null) g_Fps = GameObject.AddComponent<cFPSConsole>();

            // Both consoles start hidden. Shift plus backquote in Update toggles the console.
            g_Fps.show(false);
            g_Console.show(false);

            // The path is only set for the Windows editor and player. On every other platform it
            // stays empty.
            if (UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
            {
                g_strDataPathToApplicationPath = UnityEngine.Application.dataPath;
            }
            else if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
            {
                g_strDataPathToApplicationPath = UnityEngine.Application.dataPath;
            }

            SetLocalization();

        }

        void Start()
        {
            // Starts the one-time Tapjoy connection check.
            StartCoroutine(CheckTapjoyConnect());
        }

        void Update()
        {
            // GetKey wants LeftShift held while GetKeyDown fires once on the backquote press, so
            // holding the keys toggles the console only once.
            if (UnityEngine.Input.GetKey(KeyCode.LeftShift) && UnityEngine.Input.GetKeyDown(KeyCode.BackQuote))
            {
                g_Console.toggleVisible();
            }

            // Unity reports the Android back button as Escape. The checks run in order: the newbie
            // state, then the level name when no UI is recorded as open, otherwise the open form.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Any non-empty m_strPlayNewbie takes priority and returns, so no other back
                // handling runs that frame.
                if (!PlayerStatus.m_Instance.m_strPlayNewbie.Equals(string.Empty))
                {
                    UI.Get<UISystem>().AndroidBreakOnNewBie();
                    return;
                }
                if (PlayerStatus.m_Instance.m_strOpenUIName.Equals(string.Empty))
                {
                    // From these four levels, back saves movie event data and shows the loading UI
                    // for "ST000". It also sets m_bMap, so the next LoadScene registers
                    // OpenMainScene as a finish callback.
                    if (UnityEngine.Application.loadedLevelName.Equals("ST0001") ||
                        UnityEngine.Application.loadedLevelName.Equals("ST0002") ||
                        UnityEngine.Application.loadedLevelName.Equals("ST0003") ||
                        UnityEngine.Application.loadedLevelName.Equals("ST0004"))
                    {
                        CSaveLoadData.SaveMovieEventData();
                        GameGlobal.m_bMap = true;
                        UI.Get<UILoading>().show("ST000");
                    }
                    else if (UnityEngine.Application.loadedLevelName.Equals("ST000") ||
                             UnityEngine.Application.loadedLevelName.Equals("ST500") ||
                             UnityEngine.Application.loadedLevelName.Equals("ST501") ||
                             UnityEngine.Application.loadedLevelName.Equals("ST502"))
                    {
                        UI.Get<UISystem>().AndroidBreak(1);
                    }
                    else if (UnityEngine.Application.loadedLevelName.Equals("Start") || UnityEngine.Application.loadedLevelName.Equals("Logo"))
                    {
                        // Back on the "Start" or "Logo" level quits the application.
                        Application.Quit();
                    }
                    else
                    {
                        UI.Get<UISystem>().AndroidBreak(0);
                    }
                }
                else
                {
                    // Searches the objects tagged "cForm" for the first one whose name equals
                    // m_strOpenUIName and sends it "AndroidBreak". If no name matches, nothing is
                    // sent.
                    GameObject[] objs = GameObject.FindGameObjectsWithTag("cForm");
                    for (int i = 0; i < objs.Length; ++i)
                    {
                        if (objs[i].name.Equals(PlayerStatus.m_Instance.m_strOpenUIName))
                        {
                            objs[i].SendMessage("AndroidBreak");
                            break;
                        }
                    }
                }
            }
        }

        public static void MaterializateManager()
        {

            // The suffix filter below skips the other public static properties. It therefore never
            // reads NextSceneName, which would clear it, or the write-only RealTimeScale.
            PropertyInfo[] props = typeof(Game).GetProperties(BindingFlags.Static | BindingFlags.Public);


            foreach (PropertyInfo pi in props) 
            {
                if (!pi.PropertyType.Name.EndsWith("Manager"))
                    continue;

                try 
                {
                    // For a static property the target argument is ignored. The read exists only
                    // to run each getter so the manager singletons get created, and the value is
                    // discarded.
                    object obj = pi.GetValue(instance, null);
                }
                catch (System.Exception)
                {
                    // A getter that throws is logged as a warning, and the loop goes on to the
                    // next manager.
                    Debug.LogWarning("Can not instantiate " + pi.PropertyType + " !!");
                }
            }
        }


        /// <summary>
        /// Reads Application.dataPath/Config/&lt;fileName&gt;.txt and returns its lines, or null if
        /// the file is missing or reading fails. The text splits on '\n' only, so "a\r\nb\n" gives
        /// "a\r", "b" and a final empty string.
        /// </summary>
        public static string[] ExtractTextFile(string fileName)
        {
           
            string path = UnityEngine.Application.dataPath + "/Config/" + fileName + ".txt";
            if (File.Exists(path))
            {
                //UTF8讀取方式會跳過編碼檢查，導致output出來編碼為亂碼，所以改成下面的方式強制指定正確編碼檢查進行讀取
                string[] myfile = null;
                try
                {
                    Stream fileToStream = File.OpenRead(path); //讀取檔案

                    StreamReader reader;
                    try
                    {
                        // Encoding.Unicode is UTF-16 little-endian. This StreamReader overload
                        // still follows a byte-order mark if the file has one.
                        reader = new StreamReader(fileToStream, System.Text.Encoding.Unicode);
                    }
                    catch(Exception e)
                    {
                        Debug.LogError(fileName + "Exception : " + e.Message);
                        return null;
                    }
                    string fileContains = string.Empty;
                    fileContains = reader.ReadToEnd();//取出檔案
                    myfile = fileContains.Split("\n"[0]);//以行為單位
                    return myfile;
                }
                catch(Exception)
                {
                    Debug.LogError("散檔讀取失敗 !! ( " + path + " )");
                    return null;
                }
            }
            return null;
        }

        public static void LoadScene(string name)
        {
            // The loadScene coroutine reads the target from GameGlobal.m_strSceneName, not from a
            // parameter.
            GameGlobal.m_strSceneName = name;
            LoadScene();
        }
        public static void LoadScene()
        {
            // The flag is cleared here, so each m_bMap set adds OpenMainScene to LoadLevelOnFinish
            // only once.
            if (GameGlobal.m_bMap)
            {
                GameGlobal.m_bMap = false;
                Game.LoadLevelOnFinish += new LoadSenceOnFinish(PlayerStatus.m_Instance.OpenMainScene);
            }

            // MonsterPreCreater is initialised before loading starts, ahead of the monster
            // preloading in the coroutine.
            MonoSingletonA<MonsterPreCreater>.Inst.Init();
            instance.StartCoroutine(instance.loadScene());
        }


        /// <summary>
        /// With allowSceneActivation false, Unity stops progress at 0.9 until activation is
        /// allowed. The displayed value climbs by one per frame toward the real percentage, so
        /// progress 0.45 gives a target of 45. A full pass from 0 to 100 takes at least 100 frames,
        /// which is about 3.3 seconds at the 30 fps cap.
        /// </summary>
        private IEnumerator loadScene()
        {
            int displayProgress = 0;
            int toProgress = 0;
            AsyncOperation op = Application.LoadLevelAsync(GameGlobal.m_strSceneName);
            op.allowSceneActivation = false;
            while (op.progress < 0.9f)
            {
                toProgress = (int)(op.progress * 100);
                while (displayProgress < toProgress)
                {
                    ++displayProgress;
                    GameGlobal.m_iPos = displayProgress;
                    yield return new WaitForEndOfFrame();
                }
                yield return null;
            }
            // Once loading reaches 0.9, the display is pushed on to 100 before preloading begins.
            toProgress = 100;
            while (displayProgress < toProgress)
            {
                ++displayProgress;
                GameGlobal.m_iPos = displayProgress;
                yield return new WaitForEndOfFrame();
            }

            // DontDestroyOnLoad keeps the preloaded monsters alive across activation. The
            // container is destroyed one second after the callbacks run.
            GameObject mobContainer = new GameObject("Monster Preload Container");
            DontDestroyOnLoad(mobContainer);
            // Monster preloading finishes before the scene is allowed to activate.
            yield return StartCoroutine(PreloadMonsterData(GameGlobal.m_iStageID, null, mobContainer.transform));
            
            op.allowSceneActivation = true;

            // Waits until Unity reports the target as the loaded level before cleaning up and
            // running callbacks.
            while (Application.loadedLevelName != GameGlobal.m_strSceneName)
                yield return null;
          
                     
            // Releases assets left over from the previous scene and forces a GC before
            // LoadLevelOnFinish runs.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            yield return null;
            if (LoadLevelOnFinish != null)
                LoadLevelOnFinish();
            yield return op;
            yield return new WaitForSeconds(1f);
            Destroy(mobContainer);
        }
        
        /// <summary>
        /// Gathers the stage's monster ids, creates each monster once and loads its skeleton data,
        /// so the first spawn in the new scene finds the data already loaded. The boss id is
        /// appended only when MonsterData has a node for it.
        /// </summary>
        IEnumerator PreloadMonsterData(int stageID, HashSet<string> preloadFxNames, Transform mobContainer)
        {            
            NewAIDataManager.Inst.initFunc();

            var stageData = Game.StageData.GetStageDataNode(stageID);
            if (stageData == null)
            {
                // If the stage has no data, nothing is preloaded and loadScene simply continues.
                yield break;
            }

            List<int> monsterIDs = new List<int>();

            // The delegate skips ids already in the list, so an id that appears in both id strings
            // is created once.
            System.Action<int> loopMonsterIDFunc = delegate(int id){
                if (!monsterIDs.Contains(id))
                {
                    monsterIDs.Add(id);
                }
            };

            MonsterPreCreater.ParseMonsterIDStrs(stageData.m_iStageID, stageData.m_strOtherBoss, loopMonsterIDFunc);
            MonsterPreCreater.ParseMonsterIDStrs(stageData.m_iStageID, stageData.m_strMonsterID, loopMonsterIDFunc);

            
            if (Game.MonsterData.GetMonsterDataNode(stageData.m_iBossID) != null)
            {
                monsterIDs.Add(stageData.m_iBossID);
            }

            
            for (int i = 0; i < monsterIDs.Count; ++i)
            {
                int monsterID = monsterIDs[i];
                NewMonsterControl monsterCtrl = NewMonsterControl.CreatMonster(null, monsterID,true);
                
                if (monsterCtrl == null) continue;

                monsterCtrl.CacheTransform.parent = mobContainer;
                SkeletonAnimation skeletonAnim = monsterCtrl.GetComponent<SkeletonAnimation>();

                // A monster without a SkeletonAnimation or a skeleton data asset is destroyed
                // right away and adds no wait.
                if (skeletonAnim == null || skeletonAnim.skeletonDataAsset == null)
                {
                    Destroy(monsterCtrl.CacheGameObject);
                    continue;
                }

                // The monster is moved far off-screen while its skeleton data loads.
                monsterCtrl.CacheTransform.position = new Vector3(10000, 0);
                skeletonAnim.skeletonDataAsset.GetSkeletonData(false);

                // Each kept monster adds half a second, so four monsters delay activation by at
                // least two seconds.
                yield return new WaitForSeconds(0.5f);
                monsterCtrl.CacheGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Creates a LocalizationControl object only if LocalizationControl.instance is still null.
        /// </summary>
        static void SetLocalization()
        {
            if (LocalizationControl.instance == null)
            {
                GameObject LocalObj = new GameObject("LocalizationControl");
                LocalObj.AddComponent<LocalizationControl>();
            }
        }

        /// <summary>
        /// Runs once from Start. It waits m_tajoyCheckConnectTime seconds, 3 on the first start,
        /// then calls Connect if Tapjoy reports no connection.
        /// </summary>
        IEnumerator CheckTapjoyConnect()
        {
            yield return new WaitForSeconds(m_tajoyCheckConnectTime);

            if (TapjoyUnity.Tapjoy.IsConnected == false)
            {
                TapjoyUnity.Tapjoy.Connect();
                m_tajoyCheckConnectTime = 30;
            }
        }
    }
}
