using UnityEngine;

/// <summary>
/// チュートリアルパネルで呼び出すクラス
/// </summary>
public class TutorialPanel : MonoBehaviour
{
    /// <summary>
    /// チュートリアル開始時音を鳴らす
    /// </summary>
    private void PlayTutorialSe()
    {
        // Plays the component's own clip as a one-shot.
        AudioSource audio = GetComponent<AudioSource>();
        audio.PlayOneShot(audio.clip);
    }
}
