/*
 * ChangeLanguage only plays the clip of this object's AudioSource once, as a one-shot.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LanguageController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void ChangeLanguage()
    {
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
    }
}
