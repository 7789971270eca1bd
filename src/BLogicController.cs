using System.Collections.Generic;
using UnityEngine;
using Lean.Localization;

/// <summary>
/// Game-wide state that survives scene loads: language and translations, the level list, the
/// current level and the saved progress.
/// </summary>
public class BLogicController : PersistentSingleton<BLogicController>
{
    // PlayerPrefs keys: the latest unlocked level of a scene (key + scene index) and the number of
    // videos already watched.
    public const string LatestLevelKey = "latestLevel_";
    public const string WatchedVideoTimesKey = "watchedVideoTimes";

    public string currentLanguage;
    public bool isGameFinished;
    public bool goBackToMenu;
    public bool loadLevelFromLevelIndex;
    public int watchVideoMaxTimes = 3;
    public List<BSceneInfo> seneInfos = new List<BSceneInfo>();

    int currentLevel;
    // Key -> (language -> text), read once from Resources "translations".
    static Dictionary<string, object> translations;

    public string screenShotPath {
        get { return Application.persistentDataPath + "/screenshot.png"; }
    }

    protected override void Awake()
    {
        base.Awake();
        // A second copy (from a newly loaded scene) is on its way out.
        if (Instance != this)
        {
            return;
        }
        currentLanguage = LeanLocalization.CurrentLanguage;
        if (seneInfos.Count == 0)
        {
            LoadSceneInfos();
        }
    }

    /// <summary>
    /// Scene 0 gets one level info per entry of Resources "lv", with its board size and style;
    /// every level shares the three placeholder card images.
    /// </summary>
    void LoadSceneInfos()
    {
        TextAsset lv = Resources.Load<TextAsset>("lv");
        List<object> levels = (List<object>)MiniJSON.Json.Deserialize(lv.text.Trim());
        Sprite card = Resources.Load<Sprite>("Cards/card");
        Sprite played = Resources.Load<Sprite>("Cards/card_played");
        Sprite locked = Resources.Load<Sprite>("Cards/card_locked");

        BSceneInfo scene = new BSceneInfo();
        foreach (object o in levels)
        {
            Dictionary<string, object> level = (Dictionary<string, object>)o;
            BLevelInfo info = new BLevelInfo();
            info.boardSizeX = System.Convert.ToInt32(level["boardSizeX"]);
            info.style = System.Convert.ToInt32(level["style"]);
            info.cardImageSprite = card;
            info.cardPlayedImageSprite = played;
            info.cardLockedImageSprite = locked;
            scene.levelInfos.Add(info);
        }
        seneInfos.Add(scene);
    }

    /// <summary>
    /// The text of key in the current language; languages without a text use English, and an
    /// unknown key is returned as it is.
    /// </summary>
    public static string GetTranslation(string key)
    {
        if (translations == null)
        {
            TextAsset t = Resources.Load<TextAsset>("translations");
            translations = (Dictionary<string, object>)MiniJSON.Json.Deserialize(t.text);
        }
        object entry;
        if (!translations.TryGetValue(key, out entry))
        {
            return key;
        }
        Dictionary<string, object> texts = (Dictionary<string, object>)entry;
        string language = Instance.currentLanguage;
        object text;
        if (language != null && texts.TryGetValue(language, out text))
        {
            return (string)text;
        }
        return texts.TryGetValue("English", out text) ? (string)text : key;
    }

    public void ChangeLanguageToEnglish()
    {
        LeanLocalization.CurrentLanguage = "English";
        currentLanguage = LeanLocalization.CurrentLanguage;
    }

    public void ChangeLanguageToChinese()
    {
        LeanLocalization.CurrentLanguage = "Chinese";
        currentLanguage = LeanLocalization.CurrentLanguage;
    }

    public void ChangeLanguageToChineseT()
    {
        LeanLocalization.CurrentLanguage = "ChineseT";
        currentLanguage = LeanLocalization.CurrentLanguage;
    }

    /// <summary>
    /// level is the 0-based index into scene 0's levelInfos.
    /// </summary>
    public void SetCurrentLevel(int level)
    {
        currentLevel = level;
    }

    public int CurrentLevel()
    {
        return currentLevel;
    }

    public int GetCurrentStyle()
    {
        return seneInfos[0].levelInfos[currentLevel].style;
    }

    int LatestLevel(int scene)
    {
        return PlayerPrefs.GetInt(LatestLevelKey + scene, 0);
    }

    /// <summary>
    /// Every level up to the saved latest one is unlocked; with nothing saved only level 0 is.
    /// </summary>
    public bool IsLevelUnlocked(int scene, int level)
    {
        return level <= LatestLevel(scene);
    }

    public bool IsLevelLatest(int scene, int level)
    {
        return level == LatestLevel(scene);
    }

    public int GetWatchVideoMaxTimes()
    {
        return watchVideoMaxTimes;
    }

    /// <summary>
    /// Views left: the maximum less the views saved so far, never below 0.
    /// </summary>
    public int GetRemainWatchVideoTimes()
    {
        return Mathf.Max(0, watchVideoMaxTimes - PlayerPrefs.GetInt(WatchedVideoTimesKey, 0));
    }
}
