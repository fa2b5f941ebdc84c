/*
 * Runs one two-player item-eating match on the server and mirrors its state to clients through
 * FishNet RPCs. InitializeGameForRoom loads the level's map and object JSON from streaming assets,
 * spawns the tiles and items into the room's scene, gives each player a zero score and starts a
 * countdown that ticks once per second. Each item despawned through DespawnItem raises the eaten
 * count, and UpdatePlayerScore sends every player their own score and their opponent's. The match
 * ends when every spawned item is eaten or the timer reaches zero, and each observer then works
 * out its own win or draw. When both players ask to retry, RestartGame clears the map, swaps the
 * start positions and runs the same spawn and timer path again.
 */
using UnityEngine;
using FishNet.Object;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using FishNet.Connection;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.Networking;


public class GameControllerOn : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake, so if several instances exist, this holds whichever one woke last.
    /// </summary>
    public static GameControllerOn Instance { get; private set; }

    [SerializeField] private Transform TF_ListItem;
    [SerializeField] private Transform TF_ListTileMap;

    public List<Transform> listTF = new List<Transform>();
    public List<Transform> listGrid = new List<Transform>();

    public Dictionary<NetworkObject, ItemController> spawnedItems = new Dictionary<NetworkObject, ItemController>();
    /// <summary>
    /// Set from listTF.Count after spawning and sent to clients along with the item lists;
    /// DespawnAllItems sets it back to zero.
    /// </summary>
    public int totalItemsSpawned = 0;
    /// <summary>
    /// Incremented on the server by DespawnItem; clients take the server's value when UpdateScoreUI
    /// reaches them.
    /// </summary>
    public int totalItemsEaten = 0;
    public string roomId;
    public bool isGameStarted = false;

    /// <summary>
    /// Server-side scores with one entry per room player; UpdatePlayerScore ignores any connection
    /// that has no entry.
    /// </summary>
    private Dictionary<NetworkConnection, int> playerScores = new Dictionary<NetworkConnection, int>();
    private UIRender uiRender; // Reference to UIRender for this room
    /// <summary>
    /// Match length in seconds; TimerCountdown starts from this value and subtracts one each
    /// second.
    /// </summary>
    public static int TIMEPLAY = 30;
    private Room currentRoom; // Reference to the Room object
    private Scene currentScene; // Reference to the Scene object

    /// <summary>
    /// A set, so repeated retry requests from the same connection count only once toward the two
    /// needed.
    /// </summary>
    private HashSet<NetworkConnection> retryRequests = new HashSet<NetworkConnection>();
    private float timeRemaining;
    private bool isTimerRunning;
    private Coroutine timerCoroutine;

    public override void Awake()
    {
        Instance = this;
    }

    [ObserversRpc]
    public void SetRoomId(string roomId)
    {
        this.roomId = roomId;
    }

    [ObserversRpc]
    public void SetListItem(List<Transform> listItem, List<Transform> listTileMap, int numOfItemSpawn)
    {

        if (numOfItemSpawn != listItem.Count)
        {
            Debug.LogError($"Mismatch in number of items spawned: {numOfItemSpawn} != {listItem.Count}");
            return;
        }

        TF_ListItem = GameObject.FindGameObjectWithTag("ListItem")?.transform;
        TF_ListTileMap = GameObject.FindGameObjectWithTag("ListGrid")?.transform;

        listTF = listItem;

        if (TF_ListItem)
        {
            foreach (Transform item in listItem)
            {
                item.parent = TF_ListItem;
            }
        }
        listGrid = listTileMap;
        if (TF_ListTileMap)
        {
            foreach (Transform item in listTileMap)
            {
                item.parent = TF_ListTileMap;
            }
        }
        totalItemsSpawned = numOfItemSpawn;
    }
    [ObserversRpc]
    private void RpcShowResultPanel(List<PlayerScore> scores)
    {
        if (!uiRender)
        {
            uiRender = FindFirstObjectByType<UIRender>();
        }
        if (uiRender != null)
        {
            int localClientId = NetworkManager.ClientManager.Connection.ClientId;
            int localScore = scores.FirstOrDefault(s => s.clientId == localClientId).score;
            int maxScore = scores.Max(s => s.score);
            bool isWinner = localScore == maxScore && scores.Count(s => s.score == maxScore) == 1;
            bool isDraw = scores.Count(s => s.score == maxScore) > 1;
            uiRender.ShowResultPopup(isWinner, isDraw);
        }
        else
        {
            Debug.LogError($"UIRender not found on client {NetworkManager.ClientManager.Connection.ClientId} for room {roomId}");
        }
    }

    [ObserversRpc]
    private void SetGameStart(bool started)
    {
        this.isGameStarted = started;
    }

    [ObserversRpc]
    private void UpdateTimerUI(float time)
    {
        if (!uiRender) uiRender = FindFirstObjectByType<UIRender>();
        if (uiRender != null)
        {
            // Rounds up, so 0.4 seconds left still shows as 1.
            uiRender.UpdateTimeText(Mathf.CeilToInt(time));
        }
        else
        {
            Debug.LogError("uiRender is null when updating timer UI!");
        }
    }

    [Server]
    public void InitializeGameForRoom(string roomId, Scene loadScene, Room room)
    {
        Singleton<GameData>.Instance.m_currentLevel = 1;

        SpawnInitialItems(loadScene, roomId);

        playerScores.Clear();
        currentRoom = room;
        currentScene = loadScene;
        foreach (var conn in currentRoom.Players)
        {
            playerScores[conn] = 0;
        }

        timeRemaining = TIMEPLAY;
        isTimerRunning = true;
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
            timerCoroutine = null;
        }
        timerCoroutine = StartCoroutine(TimerCountdown());
    }

    [Server]
    private IEnumerator TimerCountdown()
    {
        isGameStarted = true;
        UpdateTimerUI(timeRemaining); // Update timer UI immediately

        yield return new WaitForSeconds(1f);
        SetGameStart(true);

        while (timeRemaining > 0 && isTimerRunning)
        {
            timeRemaining--;
            UpdateTimerUI(timeRemaining);
            if (timeRemaining <= 0)
            {
                isTimerRunning = false;
                if (totalItemsEaten < totalItemsSpawned) // Handle early game end
                {
                    EndGameAndShowResult();
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }

    [Server]
    public void UpdatePlayerScore(NetworkConnection playerConn, int scoreDelta)
    {
        if (!playerScores.ContainsKey(playerConn))
        {
            Debug.LogWarning($"Player {playerConn.ClientId} not found in room {roomId}");
            return;
        }

        playerScores[playerConn] += scoreDelta;
        if (currentRoom != null)
        {
            foreach (var conn in currentRoom.Players)
            {
                var otherConn = currentRoom.Players.FirstOrDefault(c => c != conn);
                int yourScore = playerScores[conn];
                int enemyScore = otherConn != null ? playerScores[otherConn] : 0;
                UpdateScoreUI(conn, yourScore, enemyScore, totalItemsEaten);
            }
        }
        else
        {
            Debug.Log("Room null!");
        }


        // Relies on DespawnItem having already raised totalItemsEaten for the item just eaten, so
        // the last item's score update is what ends the match.
        if (totalItemsEaten >= totalItemsSpawned)
        {
            EndGameAndShowResult();
        }
    }

    [Server]
    private void EndGameAndShowResult()
    {
        // Only a room with exactly two players gets a result. Players without a score entry are
        // reported as 0.
        if (currentRoom == null || currentRoom.Players.Count != 2)
        {
            Debug.LogError($"Invalid room state for room {roomId}: Player count = {currentRoom?.Players.Count}");
            return;
        }
        isGameStarted = false;
        SetGameStart(false);

        var scores = new List<PlayerScore>();
        foreach (var conn in currentRoom.Players)
        {
            int score = playerScores.ContainsKey(conn) ? playerScores[conn] : 0;
            scores.Add(new PlayerScore(conn.ClientId, score));
        }

        RpcShowResultPanel(scores);
    }

   

    [TargetRpc]
    private void UpdateScoreUI(NetworkConnection conn, int yourScore, int enemyScore, int newTotalItemEaten)
    {
        totalItemsEaten = newTotalItemEaten;
        if (!uiRender)
        {
            uiRender = FindFirstObjectByType<UIRender>();
        }
        if (uiRender != null)
        {
            uiRender.UpdateScore(yourScore, enemyScore);
        }
        else
        {
            Debug.LogError("uiRender is null on client!");
        }
    }

    [Server]
    public void DespawnAllItems()
    {
        // Despawn Items
        foreach (Transform item in listTF)
        {
            if (item != null && item.gameObject != null)
            {
                NetworkObject networkObject = item.GetComponent<NetworkObject>();
                if (networkObject != null)
                {
                    networkObject.Despawn();
                }
            }
        }
        listTF.Clear();
        totalItemsSpawned = 0;

        // Despawn Tiles
        foreach (Transform tile in listGrid)
        {
            if (tile != null && tile.gameObject != null)
            {
                NetworkObject networkObject = tile.GetComponent<NetworkObject>();
                if (networkObject != null)
                {
                    networkObject.Despawn();
                }
            }
        }
        listGrid.Clear();
    }
    [ServerRpc(RequireOwnership = false)]
    public void RequestRetryServerRpc(NetworkConnection conn)
    {
        if (currentRoom == null || !currentRoom.Players.Contains(conn))
        {
            Debug.LogWarning($"Player {conn.ClientId} not in room {roomId}");
            return;
        }
        if (currentRoom.Players.Count < 2) return;

        retryRequests.Add(conn);

        if (retryRequests.Count >= 2 && currentRoom.Players.Count == 2)
        {
            RestartGame();
        }
    }
 
    [Server]
    public void ResetMap()
    {
        // Reset game state
        totalItemsEaten = 0;
        playerScores.Clear();
        retryRequests.Clear();

        DespawnAllItems();

        // Dừng và reset timer
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
            timerCoroutine = null;
        }
        if (isGameStarted)
        {
            isGameStarted = false;
            SetGameStart(false);
        }

    }
    [Server]
    private void RestartGame()
    {
        if (currentRoom == null)
        {
            Debug.LogError($"Cannot restart game: Room {roomId} is null");
            return;
        }

        // Reset game state
        ResetMap();
        foreach (var conn in currentRoom.Players)
        {
            playerScores[conn] = 0;
            UpdateScoreUI(conn, 0, 0, 0);

        }

        // Reset vị trí hole
        var holes = currentRoom.holeObjects.Values?.ToList();
        if (holes != null && holes.Count == 2)
        {
            // Range with int arguments excludes the upper bound, so rand is 0 or 1. With 0, the
            // first hole takes start position 0 and the second takes position 1; with 1 they swap.
            // Each new position is also sent to that hole's owner.
            int rand = UnityEngine.Random.Range(0, 2);

            holes[0].transform.position =  RoomManager.beginHolePos[rand];
            holes[0].SetPositionClient(holes[0].Owner,holes[0].transform.position);

            holes[1].transform.position =  RoomManager.beginHolePos[rand == 0 ? 1 : 0];
            holes[1].SetPositionClient(holes[1].Owner,holes[1].transform.position);
        }
        else
        {
            Debug.LogError($"Invalid hole list for room {roomId}");
        }

        // Spawn lại items
        SpawnInitialItems(currentScene, roomId);
        foreach (var hole in holes)
        {
            hole.ClientStartGame(hole.Owner);
        }

        // Reset timer riêng cho phòng này
        timeRemaining = TIMEPLAY;
        isTimerRunning = true;
        // ResetMap already stopped the previous coroutine, so this is the only one running.
        timerCoroutine = StartCoroutine(TimerCountdown());
    }

    [Server]
    public List<NetworkObject> SpawnInitialItems(Scene loadScene, string roomID)
    {
        List<NetworkObject> spawnedObjects = new List<NetworkObject>();

        Singleton<GameData>.Instance.m_currentLevel = 1;
        string filePathMap = Path.Combine(Application.streamingAssetsPath, Singleton<GameData>.Instance.cSVLevelData[Singleton<GameData>.Instance.m_currentLevel].URLMap + ".json");

        MapData mapData = new MapData();
        bool mapLoaded = false;

        int maxLoop = 10000000;
        int loopValue = 0;
        RoomManager.Instance.GetRoomById(roomId);

        if (filePathMap.Contains("://"))
        {
            using UnityWebRequest www = UnityWebRequest.Get(filePathMap);
            var op = www.SendWebRequest();
            while (!op.isDone && loopValue <= maxLoop)
            {
                loopValue++;
                if (loopValue > maxLoop)
                {
                    Debug.LogError($"Exceeded max loop count ({maxLoop}) while waiting for level data load.");
                    break;
                }
            }


            if (www.result == UnityWebRequest.Result.Success)
            {
                mapData = JsonUtility.FromJson<MapData>(www.downloadHandler.text);
                mapLoaded = true;
            }
            else
            {
                Debug.LogError("Failed to load MapData from " + filePathMap + ": " + www.error);
            }
        }
        else
        {
            if (File.Exists(filePathMap))
            {
                mapData = JsonUtility.FromJson<MapData>(File.ReadAllText(filePathMap));
                mapLoaded = true;
            }
            else
            {
                Debug.LogError("Map file not found: " + filePathMap);
            }
        }

        string filePathLevel = Path.Combine(Application.streamingAssetsPath, Singleton<GameData>.Instance.cSVLevelData[Singleton<GameData>.Instance.m_currentLevel].URLLevel + ".json");
        LevelData levelData = new LevelData();
        bool levelLoaded = false;

  
        loopValue = 0;

        if (filePathLevel.Contains("://"))
        {
            using UnityWebRequest www = UnityWebRequest.Get(filePathLevel);
            var op = www.SendWebRequest();
            
            while (!op.isDone && loopValue <= maxLoop)
            {
                loopValue++;
                if (loopValue > maxLoop)
                {
                    Debug.LogError($"Exceeded max loop count ({maxLoop}) while waiting for level data load.");
                    break;
                }
            }
     

            if (www.result == UnityWebRequest.Result.Success)
            {
                levelData = JsonUtility.FromJson<LevelData>(www.downloadHandler.text);
                levelLoaded = true;
            }
            else
            {
                Debug.LogError("Failed to load LevelData from " + filePathLevel + ": " + www.error);
            }
        }
        else
        {
            if (File.Exists(filePathLevel))
            {
                levelData = JsonUtility.FromJson<LevelData>(File.ReadAllText(filePathLevel));
                levelLoaded = true;
            }
            else
            {
                Debug.LogError("Level file not found: " + filePathLevel);
            }
        }

        if (mapLoaded)
        {
            // Spawn floor tiles
            foreach (var tileData in mapData.tiles)
            {


                GameObject tilePrefab = ObjectPoolingManager.Instance.GetPrefabOnByName(tileData.name);
                foreach (var pos in tileData.posObject)
                {
                    // A missing tile prefab is logged once for each of its positions and those
                    // positions are skipped, while the other tile types still spawn.
                    if ( tilePrefab == null)
                    {
                        Debug.LogError("Prefab not found for name: " + tileData.name);
                        continue;
                    }

                    GameObject floorObj = Instantiate(tilePrefab, pos.position, Quaternion.identity);
                    // Spawned with no owner into the room's scene, then initialised with the scale
                    // and rotation from the map file.
                    Spawn(floorObj, null, loadScene);
                  
                    floorObj.GetComponent<ItemGridControllerOn>().Init(pos.scale, pos.rotation);
                    listGrid.Add(floorObj.transform);
                    spawnedObjects.Add(floorObj.GetComponent<NetworkObject>());
                }
            }
        }

        if (levelLoaded)
        {
            // Spawn game objects
            foreach (var objData in levelData.objects)
            {
                // An item whose name appears in listIdObjectTarget gets that name's index as its
                // target id; for example, the list [A, B] gives B the id 1. All other items get
                // -1.
                int idObjectTarget = -1;
                if (levelData.listIdObjectTarget.Contains(objData.name))
                {
                    idObjectTarget = levelData.listIdObjectTarget.IndexOf(objData.name);
                }

                GameObject itemPrefab = ObjectPoolingManager.Instance.GetPrefabOnByName(objData.name);
                foreach (var pos in objData.posObject)
                {
                    GameObject itemObj = Instantiate(itemPrefab, pos.position, Quaternion.identity);
                    
                    Spawn(itemObj, null, loadScene);
                    ItemControllerOn itemController = itemObj.GetComponent<ItemControllerOn>();
                    listTF.Add(itemController.transform);
                    if (idObjectTarget != -1)
                    {
                        itemController.Init(pos.scale, pos.exp, pos.rotation, idObjectTarget, roomID);
                    }
                    else
                    {
                        itemController.Init(pos.scale, pos.exp, pos.rotation, -1, roomID);
                    }
                   
                    spawnedObjects.Add(itemObj.GetComponent<NetworkObject>());
                }
            }
        }

        // Counts every item transform in listTF, which includes any left from earlier spawns if
        // the list was not cleared.
        totalItemsSpawned = listTF.Count;

        // WaitSceneLoad sends the lists to observers half a second later, so this method returns
        // before clients have them.
        StartCoroutine(WaitSceneLoad(listTF, listGrid, roomID, totalItemsSpawned));
        return spawnedObjects;
    }
    
    
    [Server]
    IEnumerator WaitSceneLoad(List<Transform> listTf, List<Transform> listGrid, string roomID, int totalItemSpawn)
    {
        yield return new WaitForSeconds(0.5f);
        SetListItem(listTf, listGrid, totalItemSpawn);
        SetRoomId(roomID);
        SetGameStart(true);

    }
    [Server]
    public void DespawnItem(ItemControllerOn item)
    {
        if (item != null && listTF.Contains(item.transform))
        {
            NetworkObject networkObject = item.GetComponent<NetworkObject>();
            if (networkObject != null)
            {
                networkObject.Despawn();
                totalItemsEaten++;
            }
        }
    }
}
