using UnityEngine;
using System.Collections;

/// <summary>
/// The room's finishing effect: its particle system, played after a delay.
/// </summary>
public class EffectCOM : MonoBehaviour
{
    public void Play(float delay)
    {
        StartCoroutine(CorPlay(delay));
    }

    IEnumerator CorPlay(float delay)
    {
        yield return new WaitForSeconds(delay);
        GetComponent<ParticleSystem>().Play();
    }
}
