/*
 * Runs one level: Start finds the holes, then StartLevel loads the map and level JSON, spawns
 * pooled tiles and items, builds solo targets, applies pre-chosen boosters and starts the clock.
 * Update counts down in real time between frames. The level ends on time-out, when the last item
 * is eaten, or through WinGame. Pause, resume and revive adjust isPlaying, isPausing and
 * isCountingTime, which Update reads together, and m_isEnd locks everything once set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

// The solo level and the level against the bot: the offline twin of GameControllerOn.
// Without a player's hole (the Home scene) it does nothing.
public class GameController : Singleton<GameController>
{
    public HoleController holeController;
    [SerializeField] private Transform TF_ListItem;
    [SerializeField] private Transform TF_ListTileMap;

    public bool isPlaying;
    public bool isPausing;
    public bool isCountingTime;
    public int currentScore;
    public int botScore;

    private HoleController m_bot;
    private readonly List<Transform> m_listItem = new List<Transform>();
    private float m_timeLevel = 120f;
    private float m_timeAdd = 30f; // an add-time item, a revive
    private float m_time;
    private float m_timeUsed;
    private DateTime m_dateTimeStart;
    private bool m_isEnd;

    private PopupGameplay Gameplay => Singleton<MainCanvas>.Instance.popupGameplay;

    private void Start()
    {
        // Any hole marked isBot becomes the bot, the last found if there are several; the first
        // other hole becomes the player's unless one was assigned in the inspector.
        foreach (HoleController hole in FindObjectsOfType<HoleController>())
        {
            if (hole.isBot) m_bot = hole;
            else if (!holeController) holeController = hole;
        }
        if (holeController) StartCoroutine(StartLevel());
    }

    private IEnumerator StartLevel()
    {
        yield return null; // every hole has started
        GameData gameData = Singleton<GameData>.Instance;
        gameData.GetLevel();
        CSVLevelData level = gameData.cSVLevelData[gameData.m_currentLevel];
        string[] urls = { level.URLMap, level.URLLevel };
        string[] texts = new string[2];
        for (int i = 0; i < 2; i++)
        {
            string path = Path.Combine(Application.streamingAssetsPath, urls[i] + ".json");
            // Where streamingAssetsPath is a URL, as on Android, the file is fetched with
            // UnityWebRequest; elsewhere it is read from disk.
            if (path.Contains("://"))
            {
                using UnityWebRequest www = UnityWebRequest.Get(path);
                var op = www.SendWebRequest();
                yield return new WaitUntil(() => op.isDone);
                if (www.result == UnityWebRequest.Result.Success) texts[i] = www.downloadHandler.text;
                else Debug.LogError("Failed to load " + path + ": " + www.error);
            }
            else if (File.Exists(path)) texts[i] = File.ReadAllText(path);
            else Debug.LogError("File not found: " + path);
        }
        // A file that failed to load yields a new object rather than stopping the level.
        MapData mapData = texts[0] != null ? JsonUtility.FromJson<MapData>(texts[0]) : new MapData();
        LevelData levelData = texts[1] != null ? JsonUtility.FromJson<LevelData>(texts[1]) : new LevelData();

        foreach (TileData tileData in mapData.tiles)
        {
            foreach (PostionTile pos in tileData.posObject)
            {
                GameObject tile = ObjectPoolingManager.Instance.SpawnPooling(tileData.name, pos.position);
                if (!tile) continue;
                tile.transform.SetParent(TF_ListTileMap);
                tile.GetComponent<ItemGridController>().Init(pos.scale, pos.rotation);
            }
        }

        // against the bot the score decides: no targets
        if (!m_bot)
        {
            foreach (string id in levelData.listIdObjectTarget) Gameplay.CreateItemTargetLevel(id);
        }
        foreach (ObjectData objData in levelData.objects)
        {
            // This is the index of the target with this item's name, or -1 against the bot or when
            // no target matches; items with -1 still count toward the level's end.
            int index = m_bot ? -1 : Gameplay.itemTargets.FindIndex(x => x.m_ID == objData.name);
            foreach (PostionObject pos in objData.posObject)
            {
                GameObject item = ObjectPoolingManager.Instance.SpawnPooling(objData.name, pos.position);
                if (!item) continue;
                item.transform.SetParent(TF_ListItem);
                item.GetComponent<ItemController>().Init(pos.scale, pos.exp, pos.rotation, index);
                m_listItem.Add(item.transform);
                if (index != -1) Gameplay.itemTargets[index].listTF_Item.Add(item.transform);
            }
        }
        foreach (ItemTarget target in Gameplay.itemTargets) target.UpdateUI();

        if (CameraController.Instance.GetVirtualCam()) CameraController.Instance.GetVirtualCam().Follow = holeController.transform;
        if (m_bot)
        {
            // Each hole starts with one UpSize call, and the bot is given the full spawned item
            // list.
            m_bot.UpSize();
            m_bot.SetTargetListForBot(m_listItem);
        }
        holeController.UpSize();

        // the boosters chosen before the level
        if (gameData.isSelectBooster_1 && DataSaveManager.playerSaveData.m_flash > 0)
        {
            // The flash booster adds two more calls, three UpSize calls in all instead of one.
            holeController.UpSize();
            holeController.UpSize();
            DataSaveManager.playerSaveData.m_flash--;
            DataSaveManager.dailyRewardSaveData.Today_UseFlash++;
        }
        if (gameData.isSelectBooster_2 && DataSaveManager.playerSaveData.m_addtime > 0)
        {
            DataSaveManager.playerSaveData.m_addtime--;
            DataSaveManager.dailyRewardSaveData.Today_UseAddTime++;
            Vector3 pos = holeController.transform.position; // dropped by the hole, as PopupLose does
            // The item drops one unit right and five up from the hole, with z within one unit
            // either side.
            ObjectPoolingManager.Instance.SpawnPooling("Booster_AddTime", new Vector3(pos.x + 1f, pos.y + 5f, UnityEngine.Random.Range(pos.z - 1, pos.z + 1)));
        }
        gameData.isSelectBooster_1 = gameData.isSelectBooster_2 = false;
        // Saved now so spent boosters and daily counts stay spent even if the level is left.
        DataSaveManager.SavePlayerData();
        DataSaveManager.SaveDailyRewardData();

        Gameplay.UpdatePlayerScore(currentScore);
        Gameplay.UpdateBotScore(botScore);
        m_time = m_timeLevel;
        Gameplay.UpdateUITime(TimeText(m_time));
        isPlaying = isCountingTime = true;
        SetDateTimeStart();
        // The move tutorial shows only in a solo first level, when CheckToShowTutorials returns
        // false.
        if (!m_bot && !Gameplay.CheckToShowTutorials() && DataSaveManager.playerSaveData.m_level == 0)
        {
            Singleton<MainCanvas>.Instance.popupTutorialMove.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        if (!holeController || m_isEnd) return;
        DateTime now = DateTime.Now;
        if (isPlaying && !isPausing && isCountingTime)
        {
            // This is real time since the last frame or SetDateTimeStart, capped at the time left:
            // with 0.2 s left and 0.5 s passed, 0.2 is taken and m_time stops at 0. Time.timeScale
            // does not affect it.
            float passed = Mathf.Min(m_time, (float)(now - m_dateTimeStart).TotalSeconds);
            m_time -= passed;
            m_timeUsed += passed;
            Gameplay.UpdateUITime(TimeText(m_time));
            if (m_time <= 0)
            {
                isPlaying = false;
                // Against the bot a time-out ends the battle; solo play opens the out-of-time
                // popup and leaves m_isEnd false, so Revive can still go on.
                if (m_bot) EndBattle();
                else Singleton<MainCanvas>.Instance.popupOutOfTime.gameObject.SetActive(true);
            }
        }
        // Updated every frame, paused or not, so paused or frozen time is never counted later.
        m_dateTimeStart = now;
    }

    private static string TimeText(float time)
    {
        // Rounded up: 0.3 s shows 00:01 and 125.4 s shows 02:06; only zero shows 00:00.
        int seconds = Mathf.CeilToInt(time);
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    public void SetDateTimeStart()
    {
        m_dateTimeStart = DateTime.Now;
    }

    public void OnPause()
    {
        if (!holeController) return;
        isPausing = true;
    }

    public void OnResume()
    {
        if (!holeController || m_isEnd) return;
        isPausing = false;
        if (m_time <= 0) return; // out of time: only more time plays on
        isPlaying = true;
        isCountingTime = !holeController.isFreeze;
        SetDateTimeStart();
    }

    // more time (out of time, or an add-time item eaten), play on
    public void Revive()
    {
        if (!holeController) return;
        // Checked before adding, so only a revive from time-out resumes play: 0 becomes 30 and
        // resumes, while 45 just becomes 75.
        bool isOut = m_time <= 0;
        m_time += m_timeAdd;
        Gameplay.UpdateUITime(TimeText(m_time));
        if (isOut) OnResume();
    }

    public void ReturnTimeToBooster(float seconds)
    {
        if (holeController) holeController.ReturnTimeBooster(seconds);
    }

    // Called after each item eaten: once none is left the level ends.
    public void CheckScoreEndGame()
    {
        // Destroyed items count as gone; an empty list, as before anything has spawned, never ends
        // the level.
        if (m_isEnd || m_listItem.Count == 0 || m_listItem.Exists(x => x && x.gameObject.activeSelf)) return;
        if (m_bot) EndBattle();
        else WinGame();
    }

    private void EndBattle()
    {
        // m_isEnd stops Update, OnResume, WinGame and later end checks from doing more.
        m_isEnd = true;
        isPlaying = false;
        Gameplay.ShowResultPopup(currentScore, botScore);
    }

    public void WinGame()
    {
        if (!holeController || m_isEnd) return;
        m_isEnd = true;
        isPlaying = false;
        holeController.EndGame();
        PopupWin popupWin = Singleton<MainCanvas>.Instance.popupWin;
        popupWin.gameObject.SetActive(true);
        // The first argument is ten per spawned item, so 25 items give 250; the time shown is the
        // time actually used.
        popupWin.OpenPopup(m_listItem.Count * 10, currentScore, TimeText(m_timeUsed));
    }
}
