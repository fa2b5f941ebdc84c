/*
 * Networked pickup item. On each enable it resets its physics and starts a one-second delay, after
 * which it stops being kinematic. ClaimAndDestroy applies a type-specific effect on the local
 * client and then asks the server to despawn the item. Start caches the collider, Rigidbody and
 * NetworkObject, so the effects that use them depend on Start having run.
 */
using System.Collections;
using FishNet;
using FishNet.Object;
using UnityEngine;

public class ItemControllerOn : NetworkBehaviour
{
	public string m_id;
	public int m_index;
	public int m_expBonus;
	public int m_coinBonus;
	public bool isMission;
	public Collider coll;
	public Rigidbody rgItem;
	public string type;
	public string roomId;
	/// <summary>
	/// Holds the running delay coroutine so that Start, OnEnable and OnDisable can stop it before
	/// another one starts.
	/// </summary>
	private Coroutine turnOffKinematic;
	private NetworkObject nwObject;

	/// <summary>
	/// OnEnable runs before Start, so on first activation its physics reset only happens if the
	/// fields were assigned in the inspector.
	/// </summary>
	protected virtual void Start()
	{
		coll = GetComponent<Collider>();
		rgItem = GetComponent<Rigidbody>();
		if (turnOffKinematic != null)
		{
			StopCoroutine(turnOffKinematic);
			turnOffKinematic = null;
		}

		// A kinematic body gets the one-second delay; a non-kinematic body is left as it is.
		if (rgItem.isKinematic)
		{
			turnOffKinematic = StartCoroutine(TurnOffKinematic());
		}

		nwObject = GetComponent<NetworkObject>();
	}

	protected virtual void OnEnable()
	{
		if (coll != null)
		{
			coll.enabled = true;
		}

		if (rgItem != null)
		{
			// Rotation stays frozen until UnFreezeRot is called.
			rgItem.freezeRotation = true;
			rgItem.linearVelocity = Vector3.zero;
			rgItem.angularVelocity = Vector3.zero;

			if (turnOffKinematic != null)
			{
				StopCoroutine(turnOffKinematic);
				turnOffKinematic = null;
			}

			turnOffKinematic = StartCoroutine(TurnOffKinematic());
		}

		gameObject.layer = LayerMask.NameToLayer("Item");
	}

	public virtual void UnFreezeRot()
	{
		if (rgItem != null)
		{
			rgItem.freezeRotation = false;
		}
	}

	public virtual void Init(Vector3 scl, int exp, Vector3 eulers, int index = -1, string roomName = "")
	{
		transform.localScale = scl;
		transform.rotation = Quaternion.Euler(eulers);
		m_expBonus = exp;
		m_index = index;
		roomId = roomName;
	}

	void OnDisable()
	{
		if (turnOffKinematic != null)
		{
			StopCoroutine(turnOffKinematic);
			turnOffKinematic = null;
		}

		if (rgItem) rgItem.linearVelocity = Vector3.zero;
	}

	public virtual void ClaimAndDestroy()
	{
		// Only the empty type disables the collider. Typed items keep their collider until they
		// are despawned, and an unknown type plays no effect but is still despawned.
		if (type == "")
		{
			coll.enabled = false;
			Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Eating_1);
			Singleton<VibrationManager>.Instance.LightVibration();
		}
		else
		{
			if (type == "Bomb")
			{
				Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Bomb);
				Singleton<GameController>.Instance.holeController.StunByBomb();
				Singleton<VibrationManager>.Instance.HeavyVibration();
			}
			else if (type == "Event")
			{
				Singleton<MainCanvas>.Instance.popupGameplay.m_EventClaim += 1;
				Singleton<MainCanvas>.Instance.popupGameplay.UpdateClaimEvent();
				DataSaveManager.SaveDailyRewardData();
				Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Eating_1);
				Singleton<VibrationManager>.Instance.LightVibration();
			}
			else if (type == "Coin")
			{
				Singleton<MainCanvas>.Instance.popupGameplay.m_CoinClaim += m_coinBonus;
				Singleton<MainCanvas>.Instance.popupGameplay.UpdateClaimEvent();
				// With m_coinBonus 5, the displayed claim rises by 5 and the saved coins rise by
				// 15.
				DataSaveManager.playerSaveData.m_coin += m_coinBonus * 3;
				DataSaveManager.SavePlayerData();
				Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Eating_1);
				Singleton<VibrationManager>.Instance.LightVibration();
			}
			else if(type == "AddTime")
			{
				Singleton<GameController>.Instance.OnResume();
				Singleton<GameController>.Instance.holeController.AddTime();
				Singleton<VibrationManager>.Instance.LightVibration();
			}
		}

		RequestDespawnServerRpc();
	}

	/// <summary>
	/// RequireOwnership false lets any client send this request, and the server does nothing if no
	/// GameControllerOn instance exists.
	/// </summary>
	[ServerRpc(RequireOwnership = false)]
	public void RequestDespawnServerRpc()
	{
		if (GameControllerOn.Instance != null)
		{
			GameControllerOn.Instance.DespawnItem(this);
		}
	}

	private IEnumerator TurnOffKinematic()
	{
		if (rgItem == null)
			yield break;

		// The wait ends early if the object is disabled, because OnDisable stops this coroutine.
		yield return new WaitForSeconds(1f);
		rgItem.isKinematic = false;
	}
}
