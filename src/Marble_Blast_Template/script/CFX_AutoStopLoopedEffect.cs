using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
    public float effectDuration = 2.5f;

    float d;

    void OnEnable()
    {
        d = effectDuration;
    }

    void Update()
    {
        if (d > 0)
        {
            d -= Time.deltaTime;
            if (d <= 0)
            {
                GetComponent<ParticleSystem>().Stop(true); //stop the effect, let it fade out
                var trans = gameObject.GetComponent<CFX_Demo_Translate>();//and disable translator if there is one
                if (trans != null)
                {
                    trans.enabled = false;
                }
            }
        }
    }
}
