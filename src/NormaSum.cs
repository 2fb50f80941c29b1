/*
 * Forwards to GameMaster to show the next target sum, and plays the next-number sound.
 */
using UnityEngine;

public class NormaSum : MonoBehaviour
{
    public AudioSource audioS;
    public AudioClip nextNumSe;
    public void SetNextSum()
    {
        FindObjectOfType<GameMaster>().DispNorma();
    }

    public void PlayNextNumSe()
    {
        audioS.PlayOneShot(nextNumSe);
    }
}
