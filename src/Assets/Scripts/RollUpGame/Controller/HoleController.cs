/*
 * Drives one hole, steered either by the on-screen joystick or, when isBot is set, by a
 * NavMeshAgent that picks items according to a saved difficulty. FixedUpdate runs only while
 * GameController reports play without pause; it smooths the wanted direction, turns the skin
 * toward it and moves the body, then lets the player's hole tick its timed boosters. Swallowed
 * items arrive through OnTriggerEnter, which adds exp and score through ClaimExp and CheckSize.
 * UpSize then raises the size index that picks scale, speed and the next exp threshold from
 * GameData.cSVHoleDatas. Booster timers compare wall-clock start times with DateTime.Now, and
 * ReturnTimeBooster shifts those start times to extend them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Lofelt.NiceVibrations;

public class HoleController : MonoBehaviour
{
    [Header("Move")]
    private FloatingJoystick floatingJoystick;
    private Rigidbody rgHole;
    /// <summary>
    /// Scales only the bot's NavMeshAgent speed, since the joystick path moves by m_speed alone;
    /// ConfigureBotDifficulty sets it.
    /// </summary>
    private float multiplierSpeed = 1.0f;

    [Header("Is Bot?")]
    public bool isBot;

    [Header("Level Upgrade")]
    [SerializeField] private Slider sliderLevel;
    /// <summary>
    /// Index into GameData.cSVHoleDatas; each UpSize moves it one row on, so the table needs a row
    /// for every size the hole can reach.
    /// </summary>
    private int m_currentSize;
    /// <summary>
    /// Exp gathered toward the current row's ExpToUpSize; UpSize sets it back to 0.
    /// </summary>
    public int m_currentExp;
    Tween tweenSlider;
    [SerializeField] private ParticleSystem VFX_Flash;
    [SerializeField] private ParticleSystem VFX_AddTime;
    [SerializeField] private ParticleSystem VFX_LevelUp;
    [SerializeField] private ParticleSystem VFX_BoosterMagnet;
    [SerializeField] private ParticleSystem VFX_BoosterFreeze;
    [SerializeField] private ParticleSystem VFX_StunByBomb;
    [SerializeField] private TMPro.TextMeshPro txtSize;
    [SerializeField] private Image imgSliderStun;
    [SerializeField] private LayerMask layerItem;
    [SerializeField] private ParticleSystem VFX_EndGame;

    /// <summary>
    /// Horizontal scale applied to x and z while y stays 1; taken from the size row's Scale, plus
    /// 0.5 while the size booster runs.
    /// </summary>
    public float m_scale;

    public bool isMagnet;
    [SerializeField] private Transform tf_Hole;
    /// <summary>
    /// Wall-clock start of the magnet booster; the other dateTimeStart fields below work the same
    /// way for their boosters and are each read through TimeUntilReset.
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
    /// Distance per physics step divided by Time.fixedDeltaTime, so it reads as units per second.
    /// It is private and set only by UpSize and the Flash branch of CheckBooster, so it stays 0
    /// until one of them runs. Example: Speed 0.1 with a 0.02 s step gives 5.
    /// </summary>
    private float m_speed;
    /// <summary>
    /// While true, FixedUpdate skips all steering and movement; StunByBomb sets it and clears it
    /// when its 5 s fill tween ends.
    /// </summary>
    private bool isStun;

    [SerializeField] private Animator animHoleEating;
    [SerializeField] private Transform TF_Skin;

    // bot
    [SerializeField] private Transform target;
    [SerializeField] private NavMeshAgent agent;
    /// <summary>
    /// Set on touching any other HoleController and cleared on leaving one.
    /// </summary>
    public bool isCollisingWithHole = false;
    public BotDifficulty botDifficulty;

    /// <summary>
    /// Items the bot may choose as targets; filled by SetTargetListForBot and shrunk through
    /// RemoveItemFromList whenever any hole swallows an item.
    /// </summary>
    [SerializeField] private List<Transform> listItemTF = new List<Transform>();

    private void Start()
    {
        if (!isBot)
        {
            floatingJoystick = FindFirstObjectByType<FloatingJoystick>();
        }

        rgHole = GetComponent<Rigidbody>();

        // Looks up the saved skin id in the skin table; the id is expected to be present, since
        // the found index is used directly.
        int indexSkin = Array.FindIndex(
            Singleton<GameData>.Instance.cSVSkinHoles,
            x => x.ID == DataSaveManager.playerSaveData.idChosen_skinhole
        );
        GameObject instantiatedSkin = Instantiate(
            Resources.Load<GameObject>(Singleton<GameData>.Instance.cSVSkinHoles[indexSkin].URL_Prefab),
            transform
        ).gameObject;
        // The skin is created under this hole and then moved under TF_Skin at its origin with unit
        // scale, so the rotation FixedUpdate applies to TF_Skin turns the visual.
        instantiatedSkin.transform.SetParent(TF_Skin);
        instantiatedSkin.transform.localPosition = Vector3.zero;
        instantiatedSkin.transform.localScale = Vector3.one;

        if (isBot)
        {
            // lấy NavMeshAgent từng có (không cần [SerializeField])
            agent = GetComponent<NavMeshAgent>();
            // The agent may not rotate the object; facing comes from the smoothed direction
            // applied to TF_Skin.
            agent.updateRotation = false;
            if (agent && target)
            {
                agent.SetDestination(target.position);
            }
             // Difficulty is read from PlayerPrefs; when absent, Easy is used and written back so
             // later bots read the same value.
             if (PlayerPrefs.HasKey("BotDifficulty"))
            {
                botDifficulty = (BotDifficulty)PlayerPrefs.GetInt("BotDifficulty");
            }
            else
            {
                botDifficulty = BotDifficulty.Easy; // Giá trị mặc định
                PlayerPrefs.SetInt("BotDifficulty", (int)botDifficulty);
            }

            // Must run after botDifficulty is known, because it overwrites multiplierSpeed and
            // directionSmoothTime.
            ConfigureBotDifficulty();
        }
    }

    // Cấu hình logic dựa trên độ khó
    private void ConfigureBotDifficulty()
    {
        // A lower directionSmoothTime lets SmoothDamp reach the agent's direction sooner.
        switch (botDifficulty)
        {
            case BotDifficulty.Easy:
                multiplierSpeed = 0.9f; // Giảm tốc độ 10%
                directionSmoothTime = 0.5f; // Phản ứng chậm hơn
                break;

            case BotDifficulty.Medium:
                multiplierSpeed = 1f; // Tốc độ bình thường
                directionSmoothTime = 0.3f; // Phản ứng trung bình
                break;

            case BotDifficulty.Hard:
                multiplierSpeed = 1.2f; // Tăng tốc độ 20%
                directionSmoothTime = 0.1f; // Phản ứng nhanh
                break;
        }
    }

    /// <summary>
    /// Runs on every enable, putting the size back at row 0 and lifting any stun.
    /// </summary>
    private void OnEnable()
    {
        m_currentSize = 0;
        isStun = false;
        VFX_EndGame.gameObject.SetActive(false);
    }

    /// <summary>
    /// Steering goes through the smoothed currentDirection: the player feeds it the joystick vector
    /// on the XZ plane, a bot feeds it its agent's normalized velocity.
    /// </summary>
    void FixedUpdate()
    {
        if (Singleton<GameController>.Instance.isPlaying && !Singleton<GameController>.Instance.isPausing)
        {
            if (!isStun)
            {
                Vector3 joystickDirection = Vector3.zero;
                if (!isBot)
                    joystickDirection = new Vector3(floatingJoystick.Direction.x, 0, floatingJoystick.Direction.y);
                else
                {
                    if (agent)
                    {
                        // lệnh di chuyển 
                        agent.isStopped = false;

                        UpdateBotTarget();
                        // Without a path the wanted direction stays zero, so the smoothed vector
                        // eases back toward zero.
                        if (agent.hasPath)
                        {
                            joystickDirection = new Vector3(
                            agent.velocity.normalized.x,
                            0,
                            agent.velocity.normalized.z
                        );
                        }

                    }
                }

                // Eases from the previous direction toward the new one over about
                // directionSmoothTime seconds; directionVelocity carries SmoothDamp's rate between
                // steps.
                currentDirection = Vector3.SmoothDamp(
                    currentDirection,
                    joystickDirection,
                    ref directionVelocity,
                    directionSmoothTime
                );

                // Turning and movement happen only while the smoothed direction is non-zero.
                if (currentDirection != Vector3.zero)
                {
                    Quaternion targetRotation = Quaternion.LookRotation(currentDirection);
                    // Turns at most 360 degrees per second, so a half turn takes about 0.5 s.
                    TF_Skin.rotation = Quaternion.RotateTowards(
                        TF_Skin.rotation,
                        targetRotation,
                        360f * Time.fixedDeltaTime
                    );

                    if (!isBot)
                    {
                        // Step length is m_speed * fixedDeltaTime, the row's Speed, times the
                        // smoothed vector's length. Example: Speed 0.1 and a unit-length vector
                        // move 0.1 units per step.
                        Vector3 newPosition = transform.position + currentDirection * m_speed * Time.fixedDeltaTime;
                        rgHole.MovePosition(newPosition);
                    }
                    else
                    {
                        // The bot's position follows the agent's simulated next position; the
                        // smoothed direction only orients the skin.
                        transform.position = agent.nextPosition;
                    }
                }

            }
            else
            {
                // A stunned bot halts its agent; a stunned player simply does not move.
                if (isBot && agent)
                {
                    agent.isStopped = true;
                }
            }
            // Timed boosters are ticked only for the player's hole.
            if (!isBot)
                CheckBooster();
        }
        else
        {
            // stop  
            if (isBot && agent && agent.isOnNavMesh)
            {
                // The isOnNavMesh check guards setting the stop flag, which an agent accepts only
                // when placed on a NavMesh.
                agent.isStopped = true;
            }
        }
    }
#region Bot

    /// <summary>
    /// Replaces the candidate list with a new one holding only items that are non-null and active
    /// at call time; a null or empty argument keeps the current list.
    /// </summary>
    public void SetTargetListForBot(List<Transform> listItem)
    {
        if (listItem == null || listItem.Count == 0)
            return;

        listItemTF = new List<Transform>();

        foreach (var item in listItem)
        {
            if (item != null && item.gameObject.activeSelf)
            {
                listItemTF.Add(item);
            }
        }
    }

    /// <summary>
    /// Update target logic
    /// </summary>
    private void UpdateBotTarget()
    {
        // Returns at once for a non-bot, a missing agent or an empty candidate list, leaving the
        // current destination in place.
        if (!isBot || !agent || listItemTF == null || listItemTF.Count == 0)
            return;

        if (target != null && target.gameObject.activeSelf)
        {
            // Keeps the current target while its path is ready and the agent is still beyond its
            // stopping distance, re-sending the destination at height 0 each step so a moving item
            // is followed. A pending path or an arrival falls through to a new pick.
            if (!agent.pathPending && agent.remainingDistance > agent.stoppingDistance)
            {
                agent.SetDestination(new Vector3(target.position.x, 0, target.position.z));
                return;
            }
        }

        // Nếu chưa có target hoặc target đã đến → chọn target mới
        target = null;

        // Candidates deactivated since the list was built are skipped here, not removed.
        List<Transform> activeItems = listItemTF.FindAll(item => item != null && item.gameObject.activeSelf);

        // With nothing left to chase, the agent's speed is set to 0.
        if (activeItems.Count == 0)
        {
            agent.speed = 0f;
            return;
        }

        switch (botDifficulty)
        {
            // Easy: each time a new target is needed there is a 15% chance to halt with no target.
            // Speed returns after 1 s as m_speed * multiplierSpeed, and a later step picks again.
            case BotDifficulty.Easy:
                // 🎲 15% chance stop đột ngột trong chính frame này
                if (UnityEngine.Random.value < 0.15f)
                {
                    agent.speed = 0f;

                    // Sau 1s mới iếp tục chạy lại
                    DOVirtual.DelayedCall(1f, () =>
                    {
                        agent.speed = m_speed * multiplierSpeed;
                    });
                    return;
                }

                // 🎯 Chọn item KHÔNG có entity đi chung trong bán kính 5
                Transform easyTarget = null;
                // Among items within 10 units of the bot, picks the one with the fewest other
                // active items within 5 units of it; ties keep the earlier item. Example: A with 2
                // neighbours and B with 0 gives B.
                int minGroupCount = int.MaxValue;
                float range = 10f;

                foreach (var item in activeItems)
                {
                    if (Vector3.Distance(transform.position, item.position) < range)
                    {
                        int groupCount = activeItems.Count(i => i != item && Vector3.Distance(i.position, item.position) < 5f);
                        if (groupCount < minGroupCount)
                        {
                            minGroupCount = groupCount;
                            easyTarget = item;
                        }
                    }
                }

                // When no item lies within 10 units, a random active item is taken.
                if (easyTarget == null)
                {
                    easyTarget = activeItems[UnityEngine.Random.Range(0, activeItems.Count)];
                }

                target = easyTarget;
                break;

            case BotDifficulty.Medium:
                // One pass tracks the nearest and second-nearest items, because a new nearest
                // pushes the old one to second: distances 3, 1, 2 end with nearest 1 and second 2.
                Transform closest = null;
                Transform secondClosest = null;
                float minDist = float.PositiveInfinity;
                float secondMinDist = float.PositiveInfinity;

                foreach (var item in activeItems)
                {
                    float dist = Vector3.Distance(transform.position, item.position);
                    if (dist < minDist)
                    {
                        secondMinDist = minDist;
                        secondClosest = closest;
                        minDist = dist;
                        closest = item;
                    }
                    else if (dist < secondMinDist)
                    {
                        secondMinDist = dist;
                        secondClosest = item;
                    }
                }

                // 20% of picks go to the second-nearest item when there is one.
                if (UnityEngine.Random.value < 0.2f && secondClosest != null)
                {
                    target = secondClosest;
                }
                else
                {
                    target = closest;
                }
                break;

            // Hard: the lowest score wins. Score is the bot's distance to the item, plus 10 if the
            // item is within 3 units of the hole held by GameController, minus 2 for each active
            // item within 5 units, itself included. Example: an item 4 away in a group of 4 scores
            // -4 and beats a lone item 1 away scoring -1.
            case BotDifficulty.Hard:
                Vector3 playerHolePos = Singleton<GameController>.Instance.holeController.transform.position;
                Transform bestItemTarget = null;
                float bestScore = float.PositiveInfinity;

                foreach (var item in activeItems)
                {
                    float distBot = Vector3.Distance(transform.position, item.position);
                    float distHole = Vector3.Distance(playerHolePos, item.position);

                    float score = distBot;
                    if (distHole < 3f) score += 10f;

                    int groupCount = activeItems.Count(i => Vector3.Distance(i.position, item.position) < 5f);
                    score -= groupCount * 2f;

                    if (score < bestScore)
                    {
                        bestScore = score;
                        bestItemTarget = item;
                    }
                }

                target = bestItemTarget;
                break;
        }

        if (target != null)
        {
            // The destination is flattened to height 0; when no target came out of the pick, the
            // agent's speed is set to 0.
            agent.SetDestination(new Vector3(target.position.x, 0, target.position.z));
        }
        else
        {
            agent.speed = 0f;
        }
    }



#endregion

#region level//

    /// <summary>
    /// Kills any running slider tween, animates the slider to the new exp over 0.3 s, and levels up
    /// once when exp reaches the current row's ExpToUpSize.
    /// </summary>
    private void CheckSize()
    {
        tweenSlider.Kill();
        tweenSlider = sliderLevel.DOValue(m_currentExp, 0.3f);

        if (m_currentExp >= Singleton<GameData>.Instance.cSVHoleDatas[m_currentSize].ExpToUpSize)
        {
            UpSize();
        }
    }

    private void CheckUseBoosterSize() // calculator to upsize by booster or not //
    {
        if (isUpSize)
        {
            // The size booster adds a flat 0.5 to the row's scale, so 2 becomes 2.5.
            m_scale = Singleton<GameData>.Instance.cSVHoleDatas[m_currentSize].Scale + 0.5f;
        }
        else
        {
            m_scale = Singleton<GameData>.Instance.cSVHoleDatas[m_currentSize].Scale;
        }
    }

    /// <summary>
    /// Moves up one row: the scale is recomputed, exp returns to 0, the slider range becomes the
    /// next threshold, and speed is updated for both the hole and a bot's agent. The camera, the
    /// label and a delayed pop of the transform follow.
    /// </summary>
    public void UpSize()
    {
        // effect
        VFX_LevelUp.Clear();
        VFX_LevelUp.Play();

        m_currentSize++;
        CheckUseBoosterSize();
        m_currentExp = 0;

        this.tweenSlider.Kill();
        this.sliderLevel.maxValue = Singleton<GameData>.Instance.cSVHoleDatas[m_currentSize].ExpToUpSize;

        // Dividing by the physics step turns the per-step Speed into units per second, the unit
        // the agent's speed uses.
        this.m_speed = Singleton<GameData>.Instance.cSVHoleDatas[m_currentSize].Speed / Time.fixedDeltaTime;

        // Cập nhật tốc độ nếu là bot
        if (isBot && agent)
        {
            agent.speed = m_speed * multiplierSpeed;
        }

        // The camera is sized from the row's Scale without the 0.5 booster bonus.
        Singleton<CameraController>.Instance.SetOrthorSizeCamera(Singleton<GameData>.Instance.cSVHoleDatas[m_currentSize].Scale);

        this.txtSize.text = "Size " + m_currentSize;
        // After 0.4 s, x and z grow to 1.2 times m_scale over 0.2 s, then settle over 0.1 s; with
        // m_scale 2 they go to 2.4, then back to 2.
        DOVirtual.DelayedCall(0.4f, () =>
        {
            transform.DOScale(new Vector3(m_scale * 1.2f, 1f, m_scale * 1.2f), 0.2f).OnComplete(() =>
            {
                transform.DOScale(new Vector3(m_scale, 1f, m_scale), 0.1f);
            });
        });
    }


    /// <summary>
    /// Snaps the transform to m_scale, then adds a flat 10 points to the player's or the bot's
    /// score, whatever the item's exp. GameController then checks for the end, and the level slider
    /// is updated last.
    /// </summary>
    public void ClaimExp()
    {
        transform.localScale = new Vector3(m_scale, 1f, m_scale);

        if (isBot == false)
        {
            Singleton<GameController>.Instance.currentScore += 10;
            Singleton<MainCanvas>.Instance.popupGameplay.UpdatePlayerScore(Singleton<GameController>.Instance.currentScore);
        }
        else
        {
            Singleton<GameController>.Instance.botScore += 10;
            Singleton<MainCanvas>.Instance.popupGameplay.UpdateBotScore(Singleton<GameController>.Instance.botScore);
        }

        Singleton<GameController>.Instance.CheckScoreEndGame();

        CheckSize();
    }

    public void AddTime()
    {
        // Calls Revive on GameController before the effect plays.
        Singleton<GameController>.Instance.Revive();
        VFX_AddTime.Clear();
        VFX_AddTime.Play();
    }

#endregion

#region booster//
    /// <summary>
    /// Runs once per physics step for the player's hole. Each active booster shows its remaining
    /// time on its own slider index (0 size, 1 indicator, 2 magnet, 3 freeze) and undoes its effect
    /// once TimeUntilReset reaches zero; Flash has no slider.
    /// </summary>
    private void CheckBooster()
    {
        if (isMagnet)
        {
            // The magnet's radius grows with the hole as 2 * m_scale; items move at 3 units per
            // second and are no longer pulled within 1 unit of tf_Hole.
            float radius = 2 * m_scale;
            float speed = 3;
            float range = 1;

            if (TimeUntilReset(dateTimeStart_Magnet, 8) > TimeSpan.Zero)
            {
                Singleton<MainCanvas>.Instance.popupGameplay.UpdateSlider(2, TimeUntilReset(dateTimeStart_Magnet, 8));

                // A zero-length sphere cast, used here to collect item-layer colliders overlapping
                // the sphere around the hole.
                RaycastHit[] listHit = Physics.SphereCastAll(transform.position, radius, Vector3.forward, 0f, layerItem);
                foreach (RaycastHit hit in listHit)
                {
                    Transform hitTransform = hit.transform;
                    Rigidbody rbItem = hitTransform.GetComponent<Rigidbody>();
                    // Items without a Rigidbody can't be moved by MovePosition and are skipped.
                    if (rbItem == null) continue;

                    if (Vector3.Distance(hitTransform.position, tf_Hole.position) > range)
                    {
                        Vector3 direction = (tf_Hole.position - hitTransform.position).normalized;
                        // Any downward part of the pull is dropped, so items are drawn sideways or
                        // upward. The vector is then renormalized so the step stays speed *
                        // fixedDeltaTime.
                        if (direction.y < 0)
                        {
                            direction.y = 0;
                        }
                        direction.Normalize();
                        Vector3 newPosition = hitTransform.position + direction * speed * Time.fixedDeltaTime;
                        rbItem.MovePosition(newPosition);
                    }
                }
            }
            else
            {
                // After 8 s the magnet turns off and its slider and effect are hidden.
                isMagnet = false;
                Singleton<MainCanvas>.Instance.popupGameplay.ListProgressBooster[2].gameObject.SetActive(false);
                VFX_BoosterMagnet.gameObject.SetActive(false);
            }
        }

        if (isFreeze)
        {
            Singleton<MainCanvas>.Instance.popupGameplay.UpdateSlider(3, TimeUntilReset(dateTimeStart_Freeze, 10));
            // After 10 s the freeze ends: the ice overlays fade from 1 to 0 over 0.5 s and are
            // then deactivated, the game timer counts again and GameController resumes.
            if (TimeUntilReset(dateTimeStart_Freeze, 10) <= TimeSpan.Zero)
            {
                VFX_BoosterFreeze.gameObject.SetActive(false);
                isFreeze = false;
                foreach (Image item in Singleton<MainCanvas>.Instance.popupGameplay.listImgIce)
                {
                    item.DOFade(0, 0.5f).From(1).OnComplete(() =>
                  {
                      item.gameObject.SetActive(false);
                  });
                }
                Singleton<MainCanvas>.Instance.popupGameplay.ListProgressBooster[3].gameObject.SetActive(false);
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
                // isUpSize is cleared first so that CheckUseBoosterSize returns the plain row
                // scale; the hole shrinks to it over 1.5 s.
                CheckUseBoosterSize();
                transform.DOScale(new Vector3(m_scale, 1f, m_scale), 1.5f);
                Singleton<CameraController>.Instance.SetOrthorSizeCamera(m_scale);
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
                // During its 15 s, Flash adds 0.03 to the row's per-step Speed and reapplies it
                // each step, so a level-up in between is boosted too. On expiry the plain speed
                // returns.
                this.m_speed = (Singleton<GameData>.Instance.cSVHoleDatas[m_currentSize].Speed + 0.03f) / Time.fixedDeltaTime;
            }
            else
            {
                isFlash = false;
                this.VFX_Flash.gameObject.SetActive(false);
                this.m_speed = Singleton<GameData>.Instance.cSVHoleDatas[m_currentSize].Speed / Time.fixedDeltaTime;
            }
        }
    }

    /// <summary>
    /// Restarts the Flash timer even when it is already running, while the other booster starters
    /// ignore a second call.
    /// </summary>
    public void Flash()
    {
        dateTimeStart_Flash = DateTime.Now;
        isFlash = true;
        VFX_Flash.gameObject.SetActive(true);
        VFX_Flash.Clear();
        VFX_Flash.Play();
    }
    /// <summary>
    /// Remaining time of a booster that began at dateTimeStart and lasts time seconds, negative
    /// once over; one started 5 s ago with 8 s gives 3 s. It runs on the wall clock, so a game
    /// pause doesn't stop it.
    /// </summary>
    TimeSpan TimeUntilReset(DateTime dateTimeStart, float time)
    {
        DateTime now = DateTime.Now;
        return dateTimeStart.AddSeconds(time) - now;
    }

    public void Booster_UpSize()
    {
        // A second use while running neither stacks the 0.5 bonus nor extends the time.
        if (!isUpSize)
        {
            isUpSize = true;
            CheckUseBoosterSize();
            transform.DOScale(new Vector3(m_scale, 1f, m_scale), 1.5f);
            Singleton<CameraController>.Instance.SetOrthorSizeCamera(m_scale);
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
            // The game timer stops counting until CheckBooster ends the freeze.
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
    /// Pushes the start of each running timed booster later by time seconds, adding that much
    /// remaining time; 3 s left plus 5 gives 8 s.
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

    public void StunByBomb() // spin
    {
        // Spawns a pooled bomb effect 0.5 units above the hole, blocks movement and shows a stun
        // bar that drains from full over 5 s. When the bar empties, it and the effect are hidden
        // and the stun lifts.
        ObjectPoolingManager.Instance.SpawnPooling("VFX_Bomb", new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z));

        imgSliderStun.gameObject.SetActive(true);
        VFX_StunByBomb.gameObject.SetActive(true);
        imgSliderStun.fillAmount = 1;

        VFX_StunByBomb.Clear();
        VFX_StunByBomb.Play();

        isStun = true;
        imgSliderStun.DOFillAmount(0, 5).OnComplete(() =>
        {
            imgSliderStun.gameObject.SetActive(false);
            VFX_StunByBomb.gameObject.SetActive(false);
            isStun = false;
        });
    }
#endregion

    public void EndGame()
    {
        VFX_EndGame.gameObject.SetActive(true);
        VFX_EndGame.Clear();
        VFX_EndGame.Play();

        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.FireWork);
    }

#region Collider
    /// <summary>
    /// Reads the item's mission index before the item is despawned or claimed.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        ItemController item = other.GetComponent<ItemController>();
        if (!item || !item.gameObject.activeSelf) return;
        int index = item.m_index;
        // Exp is added whether a bot or the player eats the item.
        m_currentExp += item.m_expBonus;
        if (isBot && item.type != "") // what the bot swallows acts on the bot: a bomb stuns it, the rest only leaves the map
        {
            if (item.type == "Bomb") StunByBomb();
            // The item goes straight back to the pool, skipping ClaimAndDestroy; the player's
            // items and a bot's untyped ones go through ClaimAndDestroy.
            ObjectPoolingManager.Instance.DespawnPool(item.gameObject);
        }
        else item.ClaimAndDestroy();
        ClaimExp();
        PopupGameplay popupGameplay = Singleton<MainCanvas>.Instance.popupGameplay;
        // An index of -1 means the item is not a mission target; otherwise the target slot
        // animates the claim, then checks mission progress.
        if (index != -1) popupGameplay.itemTargets[index].ClaimItem(item.transform, () => popupGameplay.CheckClaim(index));
        // Drops the item from every hole's candidate list, so no bot keeps chasing it.
        foreach (HoleController hole in FindObjectsOfType<HoleController>()) hole.RemoveItemFromList(item.transform);
    }

    private void OnCollisionEnter(Collision collision)
    {
        HoleController holeController = collision.transform.GetComponent<HoleController>();
        if (holeController)
        {
            isCollisingWithHole = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        HoleController holeController = collision.transform.GetComponent<HoleController>();
        if (holeController)
        {
            isCollisingWithHole = false;
        }
    }
#endregion

    /// <summary>
    /// Removes the transform if present; an absent one leaves the list unchanged.
    /// </summary>
    public void RemoveItemFromList(Transform itemTrans)
    {
        if(listItemTF.Contains(itemTrans))
        {
            listItemTF.Remove(itemTrans);
        }   
    }

    
    /// <summary>
    /// Smoothed steering direction that FixedUpdate eases toward the joystick or agent direction.
    /// </summary>
    private Vector3 currentDirection = Vector3.zero;
    /// <summary>
    /// Smoothing time for the player; ConfigureBotDifficulty sets it to 0.5, 0.3 or 0.1 for bots.
    /// </summary>
    public float directionSmoothTime = 0.8f;
    /// <summary>
    /// SmoothDamp's rate state, written only through its ref argument.
    /// </summary>
    private Vector3 directionVelocity = Vector3.zero;
}
