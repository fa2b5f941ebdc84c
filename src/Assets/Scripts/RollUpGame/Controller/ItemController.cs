/*
 * Pooled pickup that a hole swallows: OnEnable readies it for reuse, and Init sets its transform,
 * exp and mission slot. ClaimAndDestroy applies the reward matching its type string, then returns
 * it to the pool.
 */
using UnityEngine;

public class ItemController : MonoBehaviour
{
    public string m_id;
    public int m_index;
    public int m_expBonus;
    public int m_coinBonus;
    public bool isMission;
    public Collider coll;
    public Rigidbody rgItem;
    public string type;

    /// <summary>
    /// OnEnable runs before Start on first activation, which is why OnEnable checks these fields
    /// for null.
    /// </summary>
    protected virtual void Start()
    {
        coll = GetComponent<Collider>();
        rgItem = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Each reuse from the pool turns the collider back on, locks rotation again and puts the
    /// object back on the "Item" layer.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (coll != null)
        {
            this.coll.enabled = true;
        }
        if (rgItem != null)
        {
            this.rgItem.freezeRotation = true;
        }
        gameObject.layer = LayerMask.NameToLayer("Item");
    }

    public virtual void UnFreezeRot()
    {
        if (rgItem != null)
        {
            this.rgItem.freezeRotation = false;
        }
    }

    /// <summary>
    /// index defaults to -1, the value HoleController treats as not a mission target.
    /// </summary>
    public virtual void Init(Vector3 scl, int exp, Vector3 eulers, int index = -1)
    {
        transform.localScale = scl;
        transform.rotation = Quaternion.Euler(eulers);

        this.m_expBonus = exp;

        this.m_index = index;
    }

    /// <summary>
    /// Every branch ends with the item back in the pool; a type matching no branch is only
    /// despawned.
    /// </summary>
    public virtual void ClaimAndDestroy()
    {

        if (type == "")
        {
            this.coll.enabled = false;
            Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Eating_1);

            Singleton<VibrationManager>.Instance.LightVibration();

        }
        else if (type == "Bomb")
        {
            Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Bomb);
            // The stun goes to the hole held by GameController.
            Singleton<GameController>.Instance.holeController.StunByBomb();

            Singleton<VibrationManager>.Instance.HeavyVibration();
        }
        else if (type == "Event")
        {
            Singleton<MainCanvas>.Instance.popupGameplay.m_EventClaim++;
            Singleton<MainCanvas>.Instance.popupGameplay.UpdateClaimEvent();
            DataSaveManager.SaveDailyRewardData();

            Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Eating_1);
            Singleton<VibrationManager>.Instance.LightVibration();

        }
        else if (type == "Coin")
        {
            Singleton<MainCanvas>.Instance.popupGameplay.m_CoinClaim += m_coinBonus;
            Singleton<MainCanvas>.Instance.popupGameplay.UpdateClaimEvent();
            // The popup count grows by the bonus while saved coins grow by three times it: a bonus
            // of 5 shows 5 and saves 15.
            DataSaveManager.playerSaveData.m_coin += m_coinBonus * 3;
            DataSaveManager.SavePlayerData();

        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Eating_1);

            Singleton<VibrationManager>.Instance.LightVibration();
        }
        else if (type == "AddTime")
        {
            // Resumes the game first; the hole's AddTime then calls Revive.
            Singleton<GameController>.Instance.OnResume();
            Singleton<GameController>.Instance.holeController.AddTime();

            Singleton<VibrationManager>.Instance.LightVibration();
        }

        ObjectPoolingManager.Instance.DespawnPool(this.gameObject);
    }
}
