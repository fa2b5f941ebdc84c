using UnityEngine;

/// <summary>
/// Stops the looping effect once, effectDuration seconds after each enable.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
    public float effectDuration = 2.5f;

    float timeLeft;

    void OnEnable()
    {
        timeLeft = effectDuration;
    }

    void Update()
    {
        // Once timeLeft reaches zero this block is skipped until OnEnable resets it, so Stop runs
        // only once per enable.
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0)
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
