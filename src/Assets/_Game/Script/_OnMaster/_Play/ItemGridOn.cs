/*
 * Networked grid item whose Init sets its scale and Euler rotation.
 */
using FishNet.Object;
using UnityEngine;

public class ItemGridControllerOn : NetworkBehaviour
{
	public string id;

	public void Init(Vector3 scl, Vector3 eulers)
	{
		transform.localScale = scl;
		transform.rotation = Quaternion.Euler(eulers);
	}
}
