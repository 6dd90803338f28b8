/*
 * Acts as a persistent singleton that loads settings and players from a JSON save file, applies
 * them to the screen, audio, cursor and language, and writes them back on Save. Awake loads the
 * save before it builds the cursor and the options form. FinishLoading then sets LoadingFinished,
 * which gates the macOS resolution coroutine. The setters mostly just store values: FixedUpdate
 * pushes the volumes to MasterAudio, and Update applies flagged resolution changes and ticks the
 * active player.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using DarkTonic.MasterAudio;
using System.Collections;

public class Main : MonoBehaviour
{
    public static Main main;

    public static string Version = "1.01";

    public GameObject formOptions;
    public formAchievements Achievements;

    [JsonIgnore]
    public Player player {
        get
        {            
            if (Application.loadedLevelName == "editor" || Application.isEditor)
            {
                if (SaveData.ActivePlayerIndex == -1)
                {
                    if (SaveData.playerList.Count == 0)
                    {
                        Player p = new Player();
                        p.SaveData.Name = "Editor (Testing)";
                        p.SaveData.ActiveChapter = 1;
                        p.SaveData.ActiveLevel = 1;
                        SaveData.playerList.Add(p);
                    }
                    SaveData.ActivePlayerIndex = 0;
                }
            } 
                 
            if (SaveData.ActivePlayerIndex >= 0 && SaveData.ActivePlayerIndex <= SaveData.playerList.Count - 1)
            {
                return SaveData.playerList[SaveData.ActivePlayerIndex];
            }
            return null;
        }
    }

    public GameCursor GameCursor;

    public bool GameStarted;
    public bool LoadingFinished;
    public float BlockedUITickCount = 0;
    public float RunningTime = 0;

    public bool NeedChangeResolution;
    public Vector2 RunningResolution;

    public SaveData SaveData;

    /// <summary>
    /// Only the first instance becomes main and survives scene loads; any later instance destroys
    /// its own GameObject. SetCustomCursor needs the save that StartGame loads and the cursor
    /// object created just before it.
    /// </summary>
    void Awake()
    {
        // Both the windowed and the full-screen sizes are derived from this value, which is taken
        // from the last entry of Screen.resolutions.
        RunningResolution = new Vector2(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height);
        Application.targetFrameRate = 60;
        Application.runInBackground = false;

        if (main == null)
        {
            Debug.Log("Starting Main...");
            Debug.Log(I2.Loc.LocalizationManager.CurrentLanguage);
            main = this;
            DontDestroyOnLoad(gameObject);

            StartGame();

            Debug.Log("Starting MasterAudio...");
            if (!MasterAudio.SafeInstance)
            {
                Application.LoadLevelAdditive("musicsfx");
            }

            Debug.Log("Starting Game Cursor...");
            GameCursor = ((GameObject)Instantiate(Resources.Load("Prefabs/Cursor"))).GetComponent<GameCursor>();
            GameCursor.transform.parent = transform;
            GameCursor.transform.position = Vector3.zero;

            SetCustomCursor(SaveData.CustomCursor);

            FinishLoading();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {

    }

    public void StartGame()
    {
        if (!GameStarted)
        {
            GameStarted = true;
            Load();
        }
    }

    /// <summary>
    /// Without a save file, the existing SaveData stays as it is. Applying FullScreen here only
    /// flags a resolution change for the next Update, because LoadingFinished is still false and
    /// the macOS coroutine is skipped.
    /// </summary>
    public void Load()
    {
        Debug.Log("Loading Game...");
        if (File.Exists(Application.persistentDataPath + "/save.sav"))
        {
            string path = System.IO.Path.Combine(Application.persistentDataPath, "save.sav");
            string dados = string.Empty;
            byte[] byteArray = File.ReadAllBytes(path);
            dados = Encoding.UTF8.GetString(byteArray, 0, byteArray.Length);
            SaveData = JsonConvert.DeserializeObject<SaveData>(dados);
            SetFullScreen(SaveData.FullScreen);
            SetMusicVolume(SaveData.MusicVolume);
            SetSFXVolume(SaveData.SfxVolume);
        }
        else
        {
            Debug.Log("No Previous Game Found...");
        }
        // An empty language falls back to the system language's enum name, such as English, and
        // that value is kept in SaveData.
        if (SaveData.GameLanguage == string.Empty)
        {
            SaveData.GameLanguage = Application.systemLanguage.ToString();
        }
        if (I2.Loc.LocalizationManager.CurrentLanguage != SaveData.GameLanguage)
        {
            I2.Loc.LocalizationManager.CurrentLanguage = SaveData.GameLanguage;
        }
    }

    void FixedUpdate()
    {

        if(Debug.isDebugBuild == true && Input.GetKeyDown(KeyCode.T))
        {
            Time.timeScale = Time.timeScale == 1 ? 2 : 1;
        }

        RunningTime += Time.fixedDeltaTime;
        BlockedUITickCount -= Time.fixedDeltaTime;
        tk2dUIManager.Instance.enabled = BlockedUITickCount <= 0;

        // After two seconds of running, a full-screen state that was changed outside the game is
        // adopted and stored.
        if (RunningTime > 2 && SaveData.FullScreen != Screen.fullScreen)
        {
            SetFullScreen(Screen.fullScreen);
        }

        // The volumes are re-applied on every fixed step, so the volume setters only need to
        // change SaveData.
        if (MasterAudio.SafeInstance && !MasterAudio.IsWarming)
        {
            MasterAudio.MasterVolumeLevel = SaveData.SfxVolume;
            MasterAudio.PlaylistMasterVolume = SaveData.MusicVolume;
        }
    }

    /// <summary>
    /// Only extends the block and never shortens it: with 0.5 left, a call with 0.3 keeps 0.5, and
    /// a call with 1 sets 1.
    /// </summary>
    public void SetBlockedUITickCount(float f)
    {
        if (f > BlockedUITickCount) BlockedUITickCount = f;
    }

    void Update()
    {
        if (NeedChangeResolution)
        {
            NeedChangeResolution = false;
            ChangeGameRosolution();
        }
        if (player != null)
        {
            player.Update();
        }
    }
        
    public void SetSFXVolume(float value)
    {
        SaveData.SfxVolume = value;        
    }

    public void SetMusicVolume(float value)
    {
        SaveData.MusicVolume = value;   
    }

    public void ChangeFirstCursor()
    {       
        SetCustomCursor(SaveData.CustomCursor);
    }

    /// <summary>
    /// Shows either the game's cursor object or the system cursor, and stores the choice.
    /// </summary>
    public void SetCustomCursor(bool customCursor)
    {
        if (customCursor)
        {
            GameCursor.gameObject.SetActive(true);
            Cursor.visible = false;
        }
        else
        {
            GameCursor.gameObject.SetActive(false);
            Cursor.visible = true;
        }
        SaveData.CustomCursor = customCursor;
    }

    public void FinishLoading()
    {
        Debug.Log("Finishing Loading...");
        LoadingFinished = true;

        GameObject loadingPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/prefab_loading"));
        loadingPrefab.gameObject.SetActive(false);
        loadingPrefab.gameObject.transform.parent = gameObject.transform;

        Debug.Log("Starting Form Options...");
        // Windows, macOS and Linux players and the Windows editor get the desktop options form;
        // every other platform gets the mobile one. Either form starts hidden under Main.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            formOptions = (GameObject)Instantiate(Resources.Load("Prefabs/formOptions"));
        }
        else
        {
            formOptions = (GameObject)Instantiate(Resources.Load("Prefabs/formOptionsMobile"));
        }
       
        formOptions.transform.parent = transform;
        formOptions.gameObject.SetActive(false);
    }

    public void Save()
    {
        // IndexOf gives -1 when the current player is not in the list, and the player getter
        // treats -1 as no player.
        main.SaveData.ActivePlayerIndex = SaveData.playerList.IndexOf(main.player);

        

        string data_string = JsonConvert.SerializeObject(SaveData);
        string path_string = System.IO.Path.Combine(Application.persistentDataPath, "save.sav");
        byte[] data_buffer = Encoding.UTF8.GetBytes(data_string);

        File.WriteAllBytes(path_string, data_buffer);
    }

    /// <summary>
    /// The resolution is applied on the next Update through NeedChangeResolution. On a macOS player
    /// after loading, the coroutine also repeats it.
    /// </summary>
    public void SetFullScreen(bool _fullScreen)
    {
        SaveData.FullScreen = _fullScreen;

        Screen.fullScreen = _fullScreen;
        NeedChangeResolution = true;
        if (Application.platform == RuntimePlatform.OSXPlayer && LoadingFinished)
        {
            StartCoroutine(ChangeResolutionMac(_fullScreen));
        }
    }

    /// <summary>
    /// Re-applies the resolution at about 0.2, 0.7 and 1.7 seconds after the call, then forces
    /// windowed mode again if the saved setting is windowed.
    /// </summary>
    public IEnumerator ChangeResolutionMac(bool _fullscreen)
    {
        yield return new WaitForSeconds(0.2f);
        ChangeGameRosolution();
        yield return new WaitForSeconds(0.5f);
        ChangeGameRosolution();
        yield return new WaitForSeconds(1);
        ChangeGameRosolution();
        if (!main.SaveData.FullScreen)
        {
            Screen.fullScreen = false;
        }
    }

    /// <summary>
    /// Windowed mode uses 80% of RunningResolution, truncated, so 1920x1080 becomes 1536x864; full
    /// screen uses it unchanged.
    /// </summary>
    private void ChangeGameRosolution()
    {
        if (!main.SaveData.FullScreen)
        {
            Screen.SetResolution((int)(RunningResolution.x * 0.8f), (int)(RunningResolution.y * 0.8f), false);
        }
        else
        {
            Screen.SetResolution((int)RunningResolution.x, (int)RunningResolution.y, true);
        }
    }

    /// <summary>
    /// Maps a count to stars: 0 or less gives 3, 1 to 4 gives 2, 5 to 7 gives 1, and 8 or more
    /// gives 0.
    /// </summary>
    public int CartasToStars(int cartasNaMesa)
    {
        if (cartasNaMesa <= 0)
        {
            return 3;
        }
        else if (cartasNaMesa <= 4)
        {
            return 2;
        }
        else if (cartasNaMesa <= 7)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
