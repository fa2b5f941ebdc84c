/*
 * Runs one networked player hole: the owning client steers it with a floating joystick, grows it
 * by swallowing items, and runs timed booster effects. Start and RestartGame launch a setup
 * coroutine that waits for the OnlineMode scene, finds the scene objects, and calls the server RPC
 * OnInit. OnInit resets size and exp and pushes them to every client. Collecting an item sends exp
 * to the server, which updates the owner, the score and the other clients. The owner then checks
 * for a level-up, which the server confirms in ServerUpSize. Boosters are tracked as a flag plus a
 * start time, and TimeUntilReset turns these into the time remaining.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using FishNet;
using FishNet.Broadcast;
using FishNet.Object;
using FishNet.Connection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HoleControllerOn : NetworkBehaviour
{
    [Header("Move")]
    FloatingJoystick floatingJoystick;
    Rigidbody rgHole;


    /// <summary>
    /// Smoothed move direction that eases toward the joystick input; directionVelocity is
    /// SmoothDamp's ref state and must persist between steps for the easing to work.
    /// </summary>
    private Vector3 currentDirection = Vector3.zero;
    private Vector3 directionVelocity = Vector3.zero;
    public float directionSmoothTime = 0.8f;

    [Header("Level Upgrade")]
    [SerializeField] Slider sliderLevel;
    /// <summary>
    /// Row index into GameData.Instance.cSVHoleDatas, which supplies the scale, speed and
    /// ExpToUpSize for each size.
    /// </summary>
    [SerializeField] int m_currentSize;
    public int m_currentExp;
    /// <summary>
    /// Kept so the running slider tween can be killed before a new one starts; otherwise two tweens
    /// would fight over sliderLevel.value.
    /// </summary>
    Tween tweenSlider;
    [SerializeField] ParticleSystem VFX_Flash;
    [SerializeField] ParticleSystem VFX_AddTime;
    [SerializeField] ParticleSystem VFX_LevelUp;
    [SerializeField] ParticleSystem VFX_BoosterMagnet;
    [SerializeField] ParticleSystem VFX_BoosterFreeze;
    [SerializeField] ParticleSystem VFX_StunByBomb;
    [SerializeField] TextMeshPro txtSize;
    [SerializeField] Image imgSliderStun;
    [SerializeField] LayerMask layerItem;
    [SerializeField] ParticleSystem VFX_EndGame;
    [SerializeField] GameObject arrow;

    /// <summary>
    /// Horizontal scale of the hole (x and z, y stays 1), also passed to the camera's orthographic
    /// size.
    /// </summary>
    public float m_scale;

    public bool isMagnet;

    [SerializeField] Transform tf_Hole;
    /// <summary>
    /// Each booster pairs a flag with a start time. TimeUntilReset(start, duration) gives the time
    /// left, and ReturnTimeBooster moves starts later to extend it.
    /// </summary>
    DateTime dateTimeStart_Magnet;
    public bool isUpSize;
    DateTime dateTimeStart_UpSize;
    public bool isIndicator;
    DateTime dateTimeStart_Indicator;
    public bool isFreeze;
    DateTime dateTimeStart_Freeze;

    public bool isFlash;
    DateTime dateTimeStart_Flash;

    /// <summary>
    /// Distance moved per physics step at full input: 0.045 during setup, then the table speed
    /// after OnInit or a level-up, plus 0.03 while Flash is active.
    /// </summary>
    [SerializeField] float m_speed;

    /// <summary>
    /// Blocks joystick movement; set by StunByBomb and cleared when its five-second fill tween
    /// completes.
    /// </summary>
    bool isStun;

    [SerializeField] Animator animHoleEating;
    [SerializeField] Transform TF_Skin;
    [SerializeField] UIRender uiRender;

    bool isGameStarted;
    GameControllerOn gameControllerOn;

    /// <summary>
    /// True from a collision enter with another hole until a collision exit with one.
    /// </summary>
    public bool isCollisingWithHole;

    private void OnEnable()
    {
        // Clears any stun, so a re-enabled hole can move again.
        isStun = false;

        VFX_EndGame.gameObject.SetActive(false);
    }
    /// <summary>
    /// Used by SendSkinRotationServerRpc to find which room's players receive the rotation.
    /// </summary>
    public string roomId;

    Coroutine waitSceneLoad;
    /// <summary>
    /// Stops any pending setup run before starting a new one, so only one coroutine is waiting at a
    /// time.
    /// </summary>
    public void Start()
    {
        if (waitSceneLoad != null)
        {
            StopCoroutine(waitSceneLoad);
            waitSceneLoad = null;
        }

        waitSceneLoad = StartCoroutine(WaitToGameSceneLoad());
    }

    /// <summary>
    /// Only the owner continues past this point. Waiting for OnlineMode matters because
    /// FindFirstObjectByType can find the joystick and UIRender only once that scene is loaded.
    /// </summary>
    private IEnumerator WaitToGameSceneLoad()
    {
        if (!IsOwner)
        {
            yield break;
        }
        yield return new WaitUntil(() =>
        {
            var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName("OnlineMode");
            return scene.IsValid() && scene.isLoaded;
        });
        if (!floatingJoystick)
        {
            floatingJoystick = FindFirstObjectByType<FloatingJoystick>();
        }
        if (uiRender == null)
        {
            uiRender = FindFirstObjectByType<UIRender>();
        }

        if (!rgHole)
        {
            rgHole = GetComponent<Rigidbody>();
        }
        m_speed = 0.045f;
        // Only the local owner's hole takes the camera, so other players' holes never move the
        // view.
        if (CameraController.Instance != null && CameraController.Instance.GetVirtualCam() != null && Owner.IsLocalClient)
            CameraController.Instance.GetVirtualCam().Follow = transform;
        
        sliderLevel.value = 0f;

        NetworkManager.ClientManager.OnClientConnectionState -= HandleClientConnectionState; // a restart runs this again
        NetworkManager.ClientManager.OnClientConnectionState += HandleClientConnectionState;
        // Movement goes through Rigidbody.MovePosition, which needs a non-kinematic body here.
        rgHole.isKinematic = false;
        
        arrow.SetActive(IsOwner);
        
        yield return new WaitForSeconds(0.5f);

        // OnInit is a ServerRpc that requires ownership, which matches the early exit for
        // non-owners above.
        OnInit();
        // FixedUpdate returns until this is set, so a hole stays still until setup finishes.
        gameControllerOn = GameControllerOn.Instance;
    }

    /// <summary>
    /// Unsubscribes when the network stops, mirroring the subscription made during setup.
    /// </summary>
    public override void OnStopNetwork()
    {
        base.OnStopNetwork();
        NetworkManager.ClientManager.OnClientConnectionState -= HandleClientConnectionState;

    }
    void HandleClientConnectionState(FishNet.Transporting.ClientConnectionStateArgs args)
    {
        // Only the Stopped state leads to DisConnect; the other connection states are ignored.
        if (args.ConnectionState == FishNet.Transporting.LocalConnectionState.Stopped)
        {
            DisConnect();
        }
    }

    /// <summary>
    /// Called after a server teleport. It re-runs setup, which calls OnInit again, so size and exp
    /// go back to zero.
    /// </summary>
    void RestartGame()
    {
        if (waitSceneLoad != null)
        {
            StopCoroutine(waitSceneLoad);
            waitSceneLoad = null;
        }

        waitSceneLoad = StartCoroutine(WaitToGameSceneLoad());
    }
    /// <summary>
    /// Only zeroes the score display, and only if a UIRender was found.
    /// </summary>
    void DisConnect()
    {
        if (uiRender)
        {
            uiRender.UpdateScore(0, 0);
        }
    }
    private void FixedUpdate()
    {

        // Movement is gated on the cached GameControllerOn's started flag, not on this class's own
        // isGameStarted.
        if (gameControllerOn == null || !gameControllerOn.isGameStarted) return;

        if (floatingJoystick == null) return;
        if (IsOwner)
        {
            if (!isStun)
            {
                //Move           
                // Update the current direction with smoothing
                Vector3 targetDirection = new Vector3(floatingJoystick.Direction.x, 0, floatingJoystick.Direction.y);
                currentDirection = Vector3.SmoothDamp(currentDirection, targetDirection, ref directionVelocity, directionSmoothTime);
                // Rotate the model
                if (currentDirection != Vector3.zero)
                {
                    
                    Quaternion lookRotation = Quaternion.LookRotation(currentDirection, Vector3.up);
                    // Smoothly rotate the skin
                    TF_Skin.rotation = Quaternion.RotateTowards(TF_Skin.rotation, lookRotation, 360f * Time.fixedDeltaTime);

                    // Sends a rotation to the server only when it has drifted more than one degree
                    // from the last one sent, which limits RPC traffic.
                    if (Quaternion.Angle(lastSentRotation, TF_Skin.rotation) > 1f) // threshold
                    {
                        lastSentRotation = TF_Skin.rotation;
                        SendSkinRotationServerRpc(TF_Skin.rotation);
                    }
                    // Calculate the target position
                    Vector3 targetPosition = transform.position + currentDirection * m_speed;

                    // Move the hole
                    rgHole.MovePosition(targetPosition);
                }
            }
        }
        }

    /// <summary>
    /// Runs on the server and relays the owner's skin rotation to every other player in the room,
    /// one TargetRpc per connection.
    /// </summary>
    [ServerRpc]
    void SendSkinRotationServerRpc(Quaternion rotation)
    {
        var players = RoomManager.Instance.GetRoomById(roomId).Players;
        foreach (var player in players)
        {
            if (player != Owner)
            {
                SendSkinRotationTargetRpc(player, rotation);
            }
        }
    }

    [TargetRpc]
    void SendSkinRotationTargetRpc(NetworkConnection conn, Quaternion rotation)
    {
        TF_Skin.rotation = rotation;
    }
    /// <summary>
    /// Teleports this client's copy and then restarts setup; SetPositionLocal teleports without
    /// reinitialising.
    /// </summary>
    [TargetRpc]
    public void SetPositionClient(NetworkConnection conn, Vector3 pos)
    {
        transform.position = pos;
        RestartGame();
    }
    /// <summary>
    /// Shows the start notice, and reinitialises right away if the game scene is already loaded.
    /// </summary>
    [TargetRpc]
    public void ClientStartGame(NetworkConnection ownerConn)
    {
        Debug.Log("GameStart ->true!");
        isGameStarted = true;
        
        if (uiRender == null)
        {
            uiRender = FindFirstObjectByType<UIRender>();
        }

        if (uiRender)
        {
            uiRender.ShowGameStartNotification();
            
        }
        
        var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName("OnlineMode");
        if (scene.IsValid() && scene.isLoaded)
        {
            OnInit();
        }
    }
    [TargetRpc]
    public void SetPositionLocal(NetworkConnection owner, Vector3 pos)
    {
        
        transform.position = pos;
    }
    [TargetRpc]
    public void ClientWaitGame(NetworkConnection ownerConn)
    {
        // Ignores the call unless this is the owner's copy and the target connection is its owner.
        if (!IsOwner || ownerConn != Owner)
        {
            return;
        }
        Debug.Log("GameStart ->false!");
        isGameStarted = false;
        if (uiRender == null)
        {
            uiRender = FindFirstObjectByType<UIRender>();
        }

        if (uiRender)
        {
            uiRender.ShowWaitNotification();
        }
       

    }
    /// <summary>
    /// Animates the slider to the current exp and asks the server to level up once the table
    /// threshold is reached; the server rechecks with its own value.
    /// </summary>
    public void CheckSize()
    {
        tweenSlider?.Kill();
        tweenSlider = DOTween.To(() => sliderLevel.value, x => sliderLevel.value = x, m_currentExp, 0.3f);
        if (m_currentExp >= GameData.Instance.cSVHoleDatas[m_currentSize].ExpToUpSize)
        {
            ServerUpSize();
        }
    }

    /// <summary>
    /// Recomputes m_scale from the table, adding 0.5 while UpSize is active; for example, a table
    /// scale of 1.0 becomes 1.5.
    /// </summary>
    void CheckUseBoosterSize()
    {
        if (isUpSize)
        {
            m_scale = GameData.Instance.cSVHoleDatas[m_currentSize].Scale + 0.5f;
        }
        else
        {
            m_scale = GameData.Instance.cSVHoleDatas[m_currentSize].Scale;
        }
    }
    public void AddTime()
    {
        VFX_AddTime.Clear();
        VFX_AddTime.Play();
    }
    /// <summary>
    /// Each booster compares its time left with zero. When one expires, its flag is cleared and its
    /// progress bar is hidden: index 0 is UpSize, 1 Indicator, 2 Magnet and 3 Freeze. Durations are
    /// 8 s for Magnet, 10 s for Freeze and UpSize, and 15 s for Indicator and Flash.
    /// </summary>
    void CheckBooster()
    {
        if (isMagnet)
        {
           
            // The pull radius grows with the hole; m_scale 1.5 gives a radius of 3.
            float radius = 2 * m_scale;
            float forceMagnet = 3;
            float minDistance = 1;
           
            if (TimeUntilReset(dateTimeStart_Magnet, 8) > TimeSpan.Zero)
            {
                Singleton<MainCanvas>.Instance.popupGameplay.UpdateSlider(2, TimeUntilReset(dateTimeStart_Magnet, 8));
                // With a cast distance of zero, the query covers only the sphere at the hole's
                // position, filtered to the item layer.
                RaycastHit[] hits = Physics.SphereCastAll(transform.position, radius, Vector3.forward, 0f, layerItem);

                foreach (RaycastHit hit in hits)
                {
                    Transform itemtf = hit.transform;
                    Rigidbody rb = itemtf.GetComponent<Rigidbody>();

                    if (rb == null) continue;

                    // Items within one unit of the hole centre are left alone.
                    if (Vector3.Distance(itemtf.position, tf_Hole.position) > minDistance)
                    {
                        Vector3 direction = (tf_Hole.position - itemtf.position).normalized;

                        // Ignore downward vertical force
                        if (direction.y < 0)
                        {
                            direction.y = 0;
                        }

                        // Zeroing y keeps items from being pulled into the ground, and
                        // renormalising restores unit length; for example, (0.6, -0.8, 0) becomes
                        // (0.6, 0, 0) and then (1, 0, 0).
                        direction.Normalize();

                        // Pulls at 3 units per second, which is 0.06 per step at a 0.02 s fixed
                        // step.
                        Vector3 targetPosition = itemtf.position + direction * forceMagnet * Time.fixedDeltaTime;
                       
                        rb.MovePosition(targetPosition);
                    }
                }
            }
            else
            {
                isMagnet = false;
                Singleton<MainCanvas>.Instance.popupGameplay.ListProgressBooster[2].gameObject.SetActive(false);
                VFX_BoosterMagnet.gameObject.SetActive(false);
            }
        }
        if (isFreeze)
        {
           
            Singleton<MainCanvas>.Instance.popupGameplay.UpdateSlider(3, TimeUntilReset(dateTimeStart_Freeze, 10));

            if (TimeUntilReset(dateTimeStart_Freeze, 10) <= TimeSpan.Zero)
            {
                VFX_BoosterFreeze.gameObject.SetActive(false);
                isFreeze = false;
                foreach (var item in Singleton<MainCanvas>.Instance.popupGameplay.listImgIce)
                {
                    item.DOFade(0, 0.5f).From(1).OnComplete(() => item.gameObject.SetActive(false));

                }
                Singleton<MainCanvas>.Instance.popupGameplay.ListProgressBooster[3].gameObject.SetActive(false);
                // Expiry restarts the GameController countdown that Booster_Freeze paused.
                Singleton<GameController>.Instance.isCountingTime = true;
                Singleton<GameController>.Instance.OnResume();
            }
        }
        if (isUpSize)
        {
            Singleton<MainCanvas>.Instance.popupGameplay.UpdateSlider(0, TimeUntilReset(dateTimeStart_UpSize, 10));

            if (TimeUntilReset(dateTimeStart_UpSize, 10) <= TimeSpan.Zero)
            {

                isUpSize = false;
                // The flag is cleared first so CheckUseBoosterSize returns the base scale, and the
                // hole then shrinks to it over 1.5 s.
                CheckUseBoosterSize();
                transform.DOScale(new Vector3(m_scale, 1, m_scale), 1.5f);
                CameraController.Instance.SetOrthorSizeCamera(m_scale);
                Singleton<MainCanvas>.Instance.popupGameplay.ListProgressBooster[0].gameObject.SetActive(false);
            }
        }

        if (isIndicator)
        {
            Singleton<MainCanvas>.Instance.popupGameplay.UpdateSlider(1, TimeUntilReset(dateTimeStart_Indicator, 15));
            if (TimeUntilReset(dateTimeStart_Indicator, 15) <= TimeSpan.Zero)
            {
                isIndicator = false;
                Singleton<MainCanvas>.Instance.popupGameplay.ListProgressBooster[1].gameObject.SetActive(false);
                Singleton<MainCanvas>.Instance.popupGameplay.OffInidicator();
            }
        }

        if (isFlash)
        {
            if (TimeUntilReset(dateTimeStart_Flash, 15) > TimeSpan.Zero)
            {
                // Recomputed from the table on every call, so a level-up during Flash keeps the
                // extra 0.03.
                m_speed = GameData.Instance.cSVHoleDatas[m_currentSize].Speed + 0.03f;
            }
            else
            {
                isFlash = false;
                VFX_Flash.gameObject.SetActive(false);
                m_speed = GameData.Instance.cSVHoleDatas[m_currentSize].Speed;
            }
        }
    }

    public void Flash()
    {
        // Unlike the other boosters, Flash has no guard, so calling it while active restarts its
        // 15-second window.
        dateTimeStart_Flash = DateTime.Now;
        isFlash = true;
        VFX_Flash.gameObject.SetActive(true);
        VFX_Flash.Clear();
        VFX_Flash.Play();
    }

    /// <summary>
    /// Returns start plus time seconds minus now, which goes negative after expiry; a booster
    /// started 5 s ago with 8 s gives 3 s.
    /// </summary>
    TimeSpan TimeUntilReset(DateTime dateTimeStart, float time)
    {
        DateTime currentTime = DateTime.Now;
        DateTime nextReset = dateTimeStart.AddSeconds(time);
        return nextReset - currentTime;
    }

    public void Booster_UpSize()
    {
        
        // Calling it while already active neither extends nor restarts the booster.
        if (!isUpSize)
        {
            isUpSize = true;
            CheckUseBoosterSize();
            transform.DOScale(new Vector3(m_scale, 1, m_scale), 1.5f);
            CameraController.Instance.SetOrthorSizeCamera(m_scale);
            dateTimeStart_UpSize = DateTime.Now;
        }
    }
    public void Booster_Freeze()
    {
       
        if (!isFreeze)
        {
            
            VFX_BoosterFreeze.gameObject.SetActive(true);
            VFX_BoosterFreeze.Clear();
            VFX_BoosterFreeze.Play();
            dateTimeStart_Freeze = DateTime.Now;
            isFreeze = true;
            // Pauses the GameController countdown until the Freeze booster expires in
            // CheckBooster.
            Singleton<GameController>.Instance.isCountingTime = false;
        }
    }

    public void Booster_Magnet()
    {
        if (!isMagnet)
        {
            VFX_BoosterMagnet.gameObject.SetActive(true);
            VFX_BoosterMagnet.Clear();
            VFX_BoosterMagnet.Play();
            dateTimeStart_Magnet = DateTime.Now;
            isMagnet = true;
        }
    }

    public void Booster_Indicator()
    {
        if (!isIndicator)
        {
            dateTimeStart_Indicator = DateTime.Now;
            
            isIndicator = true;
        }
    }

    /// <summary>
    /// Moves each active booster's start time later by the given seconds, adding that much time; a
    /// negative value shortens it. Flash is not extended.
    /// </summary>
    public void ReturnTimeBooster(float time)
    {
        if (isFreeze)
        {
            dateTimeStart_Freeze = dateTimeStart_Freeze.AddSeconds(time);
        }

        if (isIndicator)
        {
            dateTimeStart_Indicator = dateTimeStart_Indicator.AddSeconds(time);
        }

        if (isMagnet)
        {
            dateTimeStart_Magnet = dateTimeStart_Magnet.AddSeconds(time);
        }
        if (isUpSize)
        {
            dateTimeStart_UpSize = dateTimeStart_UpSize.AddSeconds(time);
        }
    }

    public void StunByBomb()
    {
        ObjectPoolingManager.Instance.SpawnPooling("VFX_Bomb", new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z));
        imgSliderStun.gameObject.SetActive(true);
        VFX_StunByBomb.gameObject.SetActive(true);
        imgSliderStun.fillAmount = 1;
        VFX_StunByBomb.Clear();
        VFX_StunByBomb.Play();
        isStun = true;
        // Movement stays blocked until the stun bar drains over five seconds.
        imgSliderStun.DOFillAmount(0, 5).OnComplete(() =>
        {
            imgSliderStun.gameObject.SetActive(false);
            VFX_StunByBomb.gameObject.SetActive(false);
            isStun = false;
        });
    }

    public void EndGame()
    {
        VFX_EndGame.gameObject.SetActive(true);
        VFX_EndGame.Clear();
        VFX_EndGame.Play();
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.FireWork);
    }

    /// <summary>
    /// Runs on the server and resets to size 0 from table row 0. It pushes the values to every
    /// client through ClientUpSize, which also plays the level-up effect, and updates the other
    /// clients' UI.
    /// </summary>
    [ServerRpc(RequireOwnership = true)]
    public void OnInit()
    {
        m_currentExp = 0;
        m_currentSize = 0;
        m_scale = GameData.Instance.cSVHoleDatas[m_currentSize].Scale;
        m_speed = GameData.Instance.cSVHoleDatas[m_currentSize].Speed;
        ClientUpSize(Owner, m_currentSize, m_scale, m_currentExp, m_speed);
        ObserversUpdateUI(m_currentSize, m_currentExp, GameData.Instance.cSVHoleDatas[m_currentSize].ExpToUpSize);
    }


    /// <summary>
    /// Rechecks the threshold with the server's own exp. The cost is subtracted so extra exp
    /// carries over: exp 130 with a cost of 100 gives the next size with 30 exp. Only one size is
    /// gained per call.
    /// </summary>
    [ServerRpc(RequireOwnership = true)]
    public void ServerUpSize()
    {
        if (m_currentExp < GameData.Instance.cSVHoleDatas[m_currentSize].ExpToUpSize)
        {
            return;
        }
        m_currentExp -= GameData.Instance.cSVHoleDatas[m_currentSize].ExpToUpSize;
        m_currentSize += 1;
        m_scale = GameData.Instance.cSVHoleDatas[m_currentSize].Scale;
        m_speed = GameData.Instance.cSVHoleDatas[m_currentSize].Speed;
        ClientUpSize(Owner, m_currentSize, m_scale, m_currentExp, m_speed);
        ObserversUpdateUI(m_currentSize, m_currentExp, GameData.Instance.cSVHoleDatas[m_currentSize].ExpToUpSize);

    }

    /// <summary>
    /// Runs on every client, copying the server's values and updating the slider and label. The
    /// camera changes only for the owner. The scale bounces after 0.4 s to 1.2 times in 0.2 s,
    /// settles back in 0.1 s, then snaps to the exact value.
    /// </summary>
    [ObserversRpc]
    private void ClientUpSize(NetworkConnection ownerConn,int newSize, float newScale, int exp,float speed)
    {
        VFX_LevelUp.Clear();
        VFX_LevelUp.Play();
        m_currentSize = newSize;
        m_currentExp = exp;
        m_speed = speed;
        m_scale = newScale;
        sliderLevel.maxValue = GameData.Instance.cSVHoleDatas[newSize].ExpToUpSize;
        tweenSlider?.Kill();
        tweenSlider = DOTween.To(() => sliderLevel.value, x => sliderLevel.value = x, m_currentExp, 0.3f);
        txtSize.text = "Size " + newSize.ToString();
       
        if(IsOwner)CameraController.Instance.SetOrthorSizeCamera(newScale);
        DOVirtual.DelayedCall(0.4f,() =>
        {
            
        transform.DOScale(new Vector3(newScale * 1.2f, 1, newScale * 1.2f), 0.2f).OnComplete(() =>
            {
                transform.DOScale(new Vector3(newScale, 1, newScale), 0.1f).OnComplete(()=>
                {
                    transform.localScale = new Vector3(newScale, 1, newScale);
                });
            }); ;
        });
    }

    /// <summary>
    /// Rejects any object other than this hole. It adds exp on the server, sends the new total to
    /// the owner, adds to the score, spawns floating text for everyone, and refreshes the other
    /// clients' bars.
    /// </summary>
    [ServerRpc(RequireOwnership = true)]
    public void ServerClaimExp(NetworkObject playerIdentity, int expBonus, float scale)
    {
        
        HoleControllerOn hole = playerIdentity.GetComponent<HoleControllerOn>();
        if (hole == null || hole != this) // only the calling player's own hole: ownership of this one is required
        {
            return;
        }

        hole.m_currentExp += expBonus;
        hole.ClientUpdateExp(hole.Owner, hole.m_currentExp);
        GameControllerOn.Instance.UpdatePlayerScore(hole.Owner,expBonus);
        
        ObserversSpawnTextExp(playerIdentity, expBonus, scale);
        ObserversUpdateUI(m_currentSize, m_currentExp, GameData.Instance.cSVHoleDatas[m_currentSize].ExpToUpSize);

    }
    [TargetRpc]
    public void ClientShowWaitNotification(NetworkConnection ownerConn)
    {
        if (!IsOwner || ownerConn != Owner)
        {
           return;
        }

        if (uiRender != null)
        {
          uiRender.ShowWaitNotification();
        }
    }

    [ObserversRpc]
    void ObserversSpawnTextExp(NetworkObject playerIdentity, int expValue,float scale)
    {
        if (playerIdentity != null && playerIdentity.gameObject != null)
        {
            Vector3 targetPosition = playerIdentity.gameObject.transform.position;
            Quaternion targetRotation = Quaternion.Euler(65,0,0);
            ObjectPoolingManager.Instance.SpawnPooling("TxtExp", targetPosition,targetRotation).GetComponent<TxtBonusExp>().Spawn(expValue,scale);

        }

        else
        {
            Debug.LogWarning("PlayerIdentity not found or GameObject is null!");
        }

    }

    [ObserversRpc]
    void ObserversUpdateUI(int newSize, float newExp, float maxExp)
    {
        // The owner's slider is driven by CheckSize and ClientUpSize instead, so the owner skips
        // this update.
        if (IsOwner) return;
        txtSize.text = "Size " + newSize.ToString();
        sliderLevel.maxValue = maxExp;
        tweenSlider?.Kill();
        tweenSlider = DOTween.To(() => sliderLevel.value, x => sliderLevel.value = x, newExp, 0.3f);
        
    }

    /// <summary>
    /// On the owner, checks for a level-up and snaps the local scale to m_scale.
    /// </summary>
    [TargetRpc]
    public void ClientClaimExp(NetworkConnection ownerConn)
    {
        if (!IsOwner || ownerConn != Owner)
        {
            return;
        }
        CheckSize();
       transform.localScale = new Vector3(m_scale, 1, m_scale);

    }
    /// <summary>
    /// Sends the call back to the owner so that CheckSize runs on the client that holds the slider.
    /// </summary>
    [ServerRpc(RequireOwnership =true)]
    public void ServerClaimExp()
    {
        ClientClaimExp(Owner);
    }

    [TargetRpc]
    void ClientUpdateExp(NetworkConnection ownerConn,int currentExp)
    {
        if (!IsOwner || ownerConn != Owner)
        {
            return;
        }
        // Keeps the owner's exp in step with the server before CheckSize compares it with the
        // threshold.
        m_currentExp = currentExp;
    }
    [ObserversRpc]
    public void ClientSetScale(NetworkConnection ownerConn,float scale)
    {
      
        m_scale = scale;
    }

    private void OnTriggerEnter(Collider other)
    {
        ItemControllerOn item = other.GetComponent<ItemControllerOn>();
        // Only the owner handles pickups. The bonus is read before ClaimAndDestroy, and the server
        // then gets the exp claim followed by the level-up round trip.
        if (!IsOwner || item == null) return;
        int exp = item.m_expBonus;
        item.ClaimAndDestroy();
        ServerClaimExp(NetworkObject, exp, m_scale);
        ServerClaimExp();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.GetComponent<HoleControllerOn>())
            isCollisingWithHole = true;
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.transform.GetComponent<HoleControllerOn>())
            isCollisingWithHole = false;
    }
    /// <summary>
    /// The last skin rotation sent to the server, compared against in FixedUpdate.
    /// </summary>
    private Quaternion lastSentRotation;
    [TargetRpc]
    public void ClientUpdateRoomID(NetworkConnection ownerConn, string roomId)
    {
        if (!IsOwner || ownerConn != Owner)
        {
            return;
        }
        // Stored only on the owner's copy that passes the guard above.
        this.roomId = roomId;
    }
}
