/*
 * Applies a given scale and Euler rotation to a placed grid model.
 */
using UnityEngine;

public class ItemGridController : MonoBehaviour
{
    public string id; // ten model

    public void Init(Vector3 scl, Vector3 eulers)
    {
        transform.localScale = scl;
        transform.rotation = Quaternion.Euler(eulers);

    }
}
