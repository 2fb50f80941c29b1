using UnityEngine;

/// <summary>
/// 指定のSEを鳴らす
/// </summary>
public class SeController : MonoBehaviour {

  /// <summary>
  /// audioSourceによる音の管理
  /// </summary>
  AudioSource audioS;

  /// <summary>
  /// AudioSourceに設定する音源(配置SE)
  /// </summary>
  public AudioClip putSe;

  /// <summary>
  /// AudioSourceに設定する音源(消去SE)
  /// </summary>
  public AudioClip eraseSe;

  /// <summary>
  /// AudioSourceに設定する音源(消去予告SE)
  /// </summary>
  public AudioClip preEraseSe;

  /// <summary>
  /// AudioSourceに設定する音源(大量消去SE)
  /// </summary>
  public AudioClip allEraseSe;

  /// <summary>
  /// AudioSourceに設定する音源(色変更SE)
  /// </summary>
  public AudioClip changeSe;

  /// <summary>
  /// AudioSourceに設定する音源(移動SE)
  /// </summary>
  public AudioClip moveSe;

  /// <summary>
  /// AudioSourceに設定する音源(落下SE)
  /// </summary>
  public AudioClip fallSe;

  /// <summary>
  /// AudioSourceに設定する音源(入れ替えSE)
  /// </summary>
  public AudioClip exchangeSe;

  /// <summary>
  /// AudioSourceに設定する音源(星獲得SE)
  /// </summary>
  public AudioClip starSe;

  /// <summary>
  /// AudioSourceに設定する音源(失敗SE)
  /// </summary>
  public AudioClip failSe;

  /// <summary>
  /// AudioSourceに設定する音源(ダメージSE)
  /// </summary>
  public AudioClip damageSe;

  /// <summary>
  /// AudioSourceに設定する音源(ステージクリアSE)
  /// </summary>
  public AudioClip finishSe;

  /// <summary>
  /// AudioSourceに設定する音源(障害物破壊SE)
  /// </summary>
  public AudioClip breakobstSe;

  /// <summary>
  /// AudioSourceに設定する音源(ダイナマイトSE)
  /// </summary>
  public AudioClip dynamiteSe;

  /// <summary>
  /// Shared by every copy of this class, so only the first copy whose Awake runs is kept; it is
  /// never reset here.
  /// </summary>
  private static bool isInstance = false;

  void Awake()
  {
    // 既に存在するのならば自身を削除
    if (!isInstance)
    {
      // Keeps the one player alive across scene loads so sounds aren't cut off and the clip
      // settings are kept.
      DontDestroyOnLoad (this.gameObject);
      isInstance = true;
    }
    else
    {
      // A copy placed in a later scene finds the flag already set and removes itself, leaving the
      // first player in charge.
      Destroy (this.gameObject);
      return;
    }
  }

  /// <summary>
  /// オーディオソースの取得処理
  /// </summary>
  void Start() {
    // AudoSourceコンポーネントを取得しメンバに追加
    this.audioS = GetComponent<AudioSource>();
  }

  /// <summary>
  /// 更新処理
  /// </summary>
  void Update() {
  }

  /// <summary>
  /// 配置SEの再生
  /// </summary>
  public void PlayPutSe() {
    // audioS is only set in Start, so these methods must not be called before then, and the object
    // needs an AudioSource. PlayOneShot layers each clip over sounds already playing instead of
    // replacing them.
    audioS.PlayOneShot(putSe);
  }

  /// <summary>
  /// 消去SEの再生
  /// </summary>
  public void PlayEraseSe() {
    audioS.PlayOneShot(eraseSe);
  }

  /// <summary>
  /// 消去予告SEの再生
  /// </summary>
  public void PlayPreEraseSe() {
    audioS.PlayOneShot(preEraseSe);
  }

  /// <summary>
  /// 大量消去SEの再生
  /// </summary>
  public void PlayAllEraseSe() {
    audioS.PlayOneShot(allEraseSe);
  }

  /// <summary>
  /// 色変更SEの再生
  /// </summary>
  public void PlayChangeSe() {
    audioS.PlayOneShot(changeSe);
  }

  /// <summary>
  /// 移動SEの再生
  /// </summary>
  public void PlayMoveSe() {
    audioS.PlayOneShot(moveSe);
  }

  /// <summary>
  /// 落下SEの再生
  /// </summary>
  public void PlayFallSe() {
    audioS.PlayOneShot(fallSe);
  }

  /// <summary>
  /// 入れ替えSEの再生
  /// </summary>
  public void PlayExchangeSe() {
    audioS.PlayOneShot(exchangeSe);
  }

  /// <summary>
  /// 星獲得SEの再生
  /// </summary>
  public void PlayStarSe() {
    audioS.PlayOneShot(starSe);
  }

  /// <summary>
  /// 失敗SEの再生
  /// </summary>
  public void PlayFailSe() {
    audioS.PlayOneShot(failSe);
  }

  /// <summary>
  /// ダメージSEの再生
  /// </summary>
  public void PlayDamageSe() {
    audioS.PlayOneShot(damageSe);
  }

  /// <summary>
  /// ステージクリアSEの再生
  /// </summary>
  public void PlayFinishSe() {
    audioS.PlayOneShot(finishSe);
  }

  /// <summary>
  /// 障害物破壊SEの再生
  /// </summary>
  public void PlayBreakobstSe() {
    audioS.PlayOneShot(breakobstSe);

  }

  /// <summary>
  /// ダイナマイトSE再生
  /// </summary>
  public void PlayDynamiteSe() {
    audioS.PlayOneShot(dynamiteSe);

  }

}
