/*
 * Runs a mission stage on top of GameMaster. Awake picks the stage definition from the selected
 * map and stage number, Start draws its conditions and star bar, and CreateBoard adds the stage's
 * preset numbers and gimmick squares. The overridden turn hooks add target counting, delete-count
 * icons, move and fall squares, and neighbour swaps. Judge sets isClear from the stage's clear
 * type and returns false once the stage is cleared or the turns run out; JudgeFinish then shows
 * either the clear panel or the game-over panel. On a clear, a coroutine turns leftover turns into
 * points, then saves stars and the clear number to PlayerPrefs as JSON and grants coins, while
 * preStarCount keeps star coins from being paid twice.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// ゲーム進行を司るマスタークラス(ミッションステージ用)
/// </summary>
public class StageGameMaster : GameMaster
{
    /// <summary>ミッションクリアパネル</summary>
    public GameObject clearPanel;
    /**<summary>ゲームオーバーパネル</summary>*/
    public GameObject gameOverPanel;
    /**<summary>ランダムチェンジパネル</summary>*/
    public GameObject randomChangeSquare;
    /**<summary>移動パネル</summary>*/
    public GameObject moveSquare;
    /**<summary>スワップパネル</summary>*/
    public GameObject exchangeSquare;
    /**<summary>落下パネル</summary>*/
    public GameObject fallSquare;
    /**<summary>ダイナマイト</summary>*/
    public GameObject dynamite;

    /// <summary>ゴールの数値を表示するテキスト</summary>
    public Text goalText;

    /// <summary>スコアによって変化する星のバー</summary>
    public Image starBar;
    /// <summary>変化させる星の画像</summary>
    public Sprite starSprite;
    /// <summary>星３のイメージ</summary>
    public Image[] starSrs;
    /// <summary>星のポジション</summary>
    public GameObject[] starPos;

    /// <summary>ステージ番号のテキスト</summary>
    public Text stageNoText;

    /// <summary>ミッションのステージ番号のテキスト</summary>
    public Text missionStageNoText;
    /// <summary>ミッションの手数のテキスト</summary>
    public Text missionMovesText;
    /// <summary>ミッションの目標本数</summary>
    private int missionTargetNumber;

    /// <summary>クリアパネルの星</summary>
    public Image[] RStars;

    /// <summary>獲得した星の数を保存する変数</summary>
    private int starCount;

    /// <summary>クリアパネルの背景のボールのオブジェクト</summary>
    public GameObject clearBall;

    /// <summary>消した敵のカウント</summary>
    private int targetCount;

    /// <summary>消した敵のカウントを表示させるテキスト</summary>
    public Text targetCountText;

    /// <summary>敵の数</summary>
    private int target;

    /// <summary>削除数を管理するアイコン</summary>
    public GameObject deleteCountIcon;

    /// <summary>削除数を管理するアイコンが生成されるコンテンツ</summary>
    public Transform deleteCountContent;

    /// <summary>カウント分の削除数を管理するアイコンたち</summary>
    private List<GameObject> deleteCountIcons = new List<GameObject>();

    /// <summary>カウントされた時に変化させるスプライト</summary>
    public Sprite deleteCountSprite;

    /// <summary>ステージのクリア報酬</summary>
    private int clearReward = 10;

    /// <summary>残り手数を表示するテキスト</summary>
    public Text turnLimitTxt;

    /// <summary>残り手数でクリアが確定された時に流すエフェクト</summary>
    public GameObject turnLimitEffect;

    /// <summary>ボーナス加算中か</summary>
    private bool isBonusCounting;
    /// <summary>ボーナス加算をスキップするか</summary>
    private bool skipBonusCounting;

    /// <summary>
    /// チュートリアルパネル
    /// </summary>
    public GameObject tutorialPanel;

    /// <summary>
    /// Stage definition chosen in Awake; its conditions drive the clear type, turn limit, star
    /// thresholds, icon count and preset squares.
    /// </summary>
    private NormalMapStage stage;
    /// <summary>
    /// Set by Judge or MakeNumber. Only the STONE_BREAK case recomputes it, so for every other type
    /// it stays true once set; JudgeFinish reads it to choose between clear and game over.
    /// </summary>
    private bool isClear;
    /// <summary>
    /// Highest star count already paid for. SetStarCount pays coins only when starCount rises above
    /// it.
    /// </summary>
    private int preStarCount;

    private void Awake()
    {
        // Fixes the board width and mode for mission stages; this runs in Awake, which comes
        // before the base Start.
        colCount = 5;
        mode = 0;

        MapList maps = new MapList();

        // Only fills the stage count when none is stored yet, taking the length of the first map's
        // stage array.
        if (MapStageController.stageLength <= 0)
        {//ステージ数を保存していないなら保存する
            MapStageController.stageLength = maps.maps[0].stages.Length;
        }
        // Requires that a map with MapStageController.mapId exists, that selectedStageNo is a
        // valid index into its stages, and that the entry is a NormalMapStage, because the cast
        // throws otherwise.
        stage = (NormalMapStage)Array.Find(
            maps.maps, c => c.mapId == MapStageController.mapId
            ).stages[MapStageController.selectedStageNo];

        clearBall.SetActive(false);
        clearPanel.SetActive(false);
        gameOverPanel.SetActive(false);
        tutorialPanel.SetActive(false);
        seC = FindObjectOfType<SeController>();
    }

    protected override void Start()
    {
        // Draws the goal, star markers, delete-count icons and turn limit from the stage before
        // the base start-up runs.
        DispCondition();

        // Stars already earned are read before a resumed save is applied, so they are not paid again.
        preStarCount = GetPreStarCount();

        base.Start();

        //自然クリアのレベル調整
        if (stage.conditions.type == Conditions.CLEAR_TYPE.MAKE_NUMBER)
        {
            // Starts the level five below the number to make; e.g. a goal of 12 starts at level 7.
            level = stage.conditions.value - 5;
            SetLevel(false);
        }
        //削除数調整
        else if (stage.conditions.type == Conditions.CLEAR_TYPE.DELETE_COUNT)
        {
            // Kept for the delete-count mission; Judge itself compares deleteCount with
            // stage.conditions.value directly.
            missionTargetNumber = stage.conditions.value;
        }

        // Works out the stars for the starting score. Coins follow only if this beats
        // preStarCount.
        SetStarCount();
        DispStar();
    }

    /// <summary>
    /// 今まで獲得した星の数
    /// </summary>
    /// <returns></returns>
    private int GetPreStarCount()
    {
        // Returns 0 when there is no saved list, no entry for this map, the stage is beyond the
        // recorded clear number, or no star record exists for the stage.
        MapStageClearList clearList = LoadStageClearList();
        if (clearList == null)
        {
            return 0;
        }

        MapStageClear mapStageClear = clearList.mapStageClear.Find(
            c => c.mapStageId == MapStageController.mapId);

        if (clearList.mapStageClear.Count == 0 || mapStageClear == null)
        {
            return 0;
        }
        else
        {
            // A stage beyond the recorded clear number counts as not yet cleared; e.g. clearNo 3
            // with selected stage 5 gives 0.
            if (mapStageClear.clearNo < MapStageController.selectedStageNo)
            {//ステージクリアできていなければ星ゼロ
                return 0;
            }
            else
            {//記録されているステージの星を取得
                StageStar star = mapStageClear.GetStar(MapStageController.selectedStageNo);
                if (star != null)
                {
                    return star.starCount;
                }
            }
        }
        return 0;
    }

    //チュートリアルの次に呼ばれるメソッド
    public void StartGameAfterTutorial()
    {
        // Called by TutorialContents once the first tutorial is dismissed. In that branch
        // StartGame never calls base.StartGame, so play is switched on here instead.
        isPlaying = true;
    }

    /// <summary>
    /// ゲームを開始する
    /// </summary>
    protected override IEnumerator StartGame()
    {
        //最初以外チュートリアル開始無し
        if (PlayerPrefs.HasKey(Const.prefTutorial))
        {
            // The tutorial key is written by TutorialContents, so every run after the first goes
            // straight to the base start.
            yield return base.StartGame();
        }
        else
        {
            // On the first run it waits 1.5 s and then shows the tutorial panel; play begins only
            // when StartGameAfterTutorial is called.
            yield return new WaitForSeconds(1.5f);
            tutorialPanel.SetActive(true);
        }
    }

    //ミッション条件を表示する
    private void DispCondition()
    {
        goalText.text = "Level " + stage.conditions.value;

        // Places the first two star markers along the bar in proportion to their thresholds
        // against the third. For example, a width of 300 with thresholds 100, 200 and 400 puts
        // them at 300*100/400+2 = 77 and 152; the float width keeps the division fractional.
        float maxStarBarWid = starBar.GetComponent<RectTransform>().sizeDelta.x;
        starPos[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(
            maxStarBarWid * stage.conditions.starPoints[0] / stage.conditions.starPoints[2] + 2, 0);
        starPos[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(
            maxStarBarWid * stage.conditions.starPoints[1] / stage.conditions.starPoints[2] + 2, 0);
        // Stage numbers are shown one-based, while selectedStageNo is zero-based.
        stageNoText.text = (MapStageController.selectedStageNo + 1).ToString();
        missionMovesText.text = stage.conditions.turnLimit.ToString();
        missionStageNoText.text = (MapStageController.selectedStageNo + 1).ToString();

        // The icon count comes from conditions.value whatever the clear type is.
        InitializeDeleteIcons();
        DispTurnLimit();
    }

    /// <summary>
    /// Destroys the old icons first, so repeated calls from DispCondition and SetAll rebuild the
    /// row instead of stacking a second one.
    /// </summary>
    private void InitializeDeleteIcons()
    {
        foreach (GameObject dci in deleteCountIcons)
        {
            Destroy(dci);
        }
        deleteCountIcons.Clear();

        //値の分だけアイコン生成
        for (int i = 0; i < stage.conditions.value; i++)
        {
            GameObject dci = Instantiate(deleteCountIcon);
            dci.transform.SetParent(deleteCountContent, false);
            deleteCountIcons.Add(dci);
        }
    }

    /// <summary>
    /// パネルを作る
    /// </summary>
    protected override void CreateBoard()
    {
        // The base grid must exist first, because the preset entries look up squares and replace
        // some of them.
        base.CreateBoard();
        CreateDefaultSquares();
    }

    /// <summary>
    /// 初期配置を作る
    /// </summary>
    private void CreateDefaultSquares()
    {
        // Entries are applied in list order; a type without a case below is skipped.
        foreach (DefaultSquare defSqu in stage.conditions.defaultSquares)
        {
            switch (defSqu.type)
            {
                // Plain numbers and stones show no gimmick tutorial.
                case DefaultSquare.SQUARE_TYPE.NORMAL_NUMBER:
                    CreateNumber(defSqu.value, GetSquare(defSqu.X, defSqu.Y), defSqu.isTarget);
                    break;
                case DefaultSquare.SQUARE_TYPE.STONE:
                    CreateObstacle(defSqu.value,
                        GetSquare(defSqu.X, defSqu.Y), NumberController.NUMBER_TYPE.OBSTACLE, defSqu.isTarget);
                    break;
                case DefaultSquare.SQUARE_TYPE.NOT_BREAK_STONE:
                    // The key joins the prefix with the enum name and is set before the tutorial
                    // is shown, so each gimmick type's tutorial appears only the first time that
                    // type is met on any stage.
                    if (!PlayerPrefs.HasKey(Const.prefGimmickTutorial + defSqu.type.ToString()))
                    {
                        PlayerPrefs.SetInt(Const.prefGimmickTutorial + defSqu.type.ToString(), 1);
                        DispGimmickTutorial(defSqu.type);
                    }
                    // Uses the fixed number 99 instead of defSqu.value, with the same obstacle
                    // type as STONE.
                    CreateObstacle(99, GetSquare(defSqu.X, defSqu.Y),
                        NumberController.NUMBER_TYPE.OBSTACLE, defSqu.isTarget);
                    break;
                case DefaultSquare.SQUARE_TYPE.RANDOM_CHANGE:
                    if (!PlayerPrefs.HasKey(Const.prefGimmickTutorial + defSqu.type.ToString()))
                    {
                        PlayerPrefs.SetInt(Const.prefGimmickTutorial + defSqu.type.ToString(), 1);
                        DispGimmickTutorial(defSqu.type);
                    }
                    CreateRandomChangeSquare(GetSquare(defSqu.X, defSqu.Y));
                    break;
                case DefaultSquare.SQUARE_TYPE.MOVE:
                    if (!PlayerPrefs.HasKey(Const.prefGimmickTutorial + defSqu.type.ToString()))
                    {
                        PlayerPrefs.SetInt(Const.prefGimmickTutorial + defSqu.type.ToString(), 1);
                        DispGimmickTutorial(defSqu.type);
                    }
                    // The entry's value is passed as the move square's direction.
                    CreateMoveSquare(defSqu.value, GetSquare(defSqu.X, defSqu.Y));
                    break;
                case DefaultSquare.SQUARE_TYPE.EXCHANGE:
                    if (!PlayerPrefs.HasKey(Const.prefGimmickTutorial + defSqu.type.ToString()))
                    {
                        PlayerPrefs.SetInt(Const.prefGimmickTutorial + defSqu.type.ToString(), 1);
                        DispGimmickTutorial(defSqu.type);
                    }
                    CreateExchangeSquare(GetSquare(defSqu.X, defSqu.Y));
                    break;
                case DefaultSquare.SQUARE_TYPE.FALL:
                    if (!PlayerPrefs.HasKey(Const.prefGimmickTutorial + defSqu.type.ToString()))
                    {
                        PlayerPrefs.SetInt(Const.prefGimmickTutorial + defSqu.type.ToString(), 1);
                        DispGimmickTutorial(defSqu.type);
                    }
                    CreateFallSquare(GetSquare(defSqu.X, defSqu.Y));
                    break;
                case DefaultSquare.SQUARE_TYPE.DYNAMITE:
                    if (!PlayerPrefs.HasKey(Const.prefGimmickTutorial + defSqu.type.ToString()))
                    {
                        PlayerPrefs.SetInt(Const.prefGimmickTutorial + defSqu.type.ToString(), 1);
                        DispGimmickTutorial(defSqu.type);
                    }
                    // Goes through the two-argument CreateDynamite, which sets no target flag even
                    // when defSqu.isTarget is true.
                    CreateDynamite(defSqu.value, GetSquare(defSqu.X, defSqu.Y));
                    break;
            }

        }
    }

    protected override NumberController CreateObstacle(int num,
        SquareController sc, NumberController.NUMBER_TYPE type, bool isTarget)
    {
        // Dynamite requests are sent to the dynamite prefab; every other obstacle type uses the
        // base creation.
        if (type == NumberController.NUMBER_TYPE.DYNAMITE)
        {
            return CreateDynamite(num, sc, type, isTarget);
        }
        return base.CreateObstacle(num, sc, type, isTarget);
    }

    private NumberController CreateDynamite(int num, SquareController sc,
        NumberController.NUMBER_TYPE type,bool isTarget)
    {
        // The prefab becomes a child of the square, with its collider off and IsDraggable false.
        GameObject newObj = Instantiate(dynamite);
        newObj.transform.SetParent(sc.transform, false);
        newObj.transform.localScale = Vector2.one;
        newObj.GetComponent<BoxCollider2D>().enabled = false;
        NumberController nc = newObj.GetComponent<NumberController>();
        nc.IsDraggable = false;
        nc.Type = type;
        nc.SetNumber(num);
        nc.X = sc.X;
        nc.Y = sc.Y;
        nc.SetTarget(isTarget);
        // Registered in numbersInBoard, so board-wide scans such as the STONE_BREAK check and
        // ClearStartSc include it.
        numbersInBoard.Add(nc);
        sc.SetNumber(nc, false,true);
        return nc;
    }

    /// <summary>
    /// ゲーム終了判定（ミッションＶｅｒ)
    /// </summary>
    protected override bool Judge()
    {
        //クリアなら
        switch (stage.conditions.type)
        {
            case Conditions.CLEAR_TYPE.LEVEL:
                //レベルがクリア条件の数値になったら
                if (level >= stage.conditions.value)
                {
                    isClear = true;
                }
                break;
            // MAKE_NUMBER clears are set in MakeNumber, not here.
            case Conditions.CLEAR_TYPE.MAKE_NUMBER:
                break;
            // Cleared only when no number on the board still carries a target flag; RenderLine
            // removes that flag as targets are counted.
            case Conditions.CLEAR_TYPE.STONE_BREAK:
                isClear = true;
                foreach (NumberController nc in numbersInBoard)
                {
                    if (nc.GetTarget())
                    {
                        isClear = false;
                        break;
                    }
                }
                break;
            case Conditions.CLEAR_TYPE.TARGET:
                //消したターゲット数がクリア条件の数値になったら
                if (targetCount >= stage.conditions.value)
                {
                    isClear = true;
                }
                break;
            case Conditions.CLEAR_TYPE.DELETE_COUNT:
                //削除数がクリア条件の数値になったら
                if (deleteCount >= stage.conditions.value)
                {
                    isClear = true;
                }
                break;
        }
        // True only while base.Judge() holds, the mission is not cleared and turns remain; e.g.
        // with a limit of 20 and turnCount 20 it returns false.
        return base.Judge() && !isClear && stage.conditions.turnLimit > turnCount;
    }

    /// <summary>
    /// ポイント追加
    /// </summary>
    /// <param name="point"></param>
    public override void GetPoint(int point)
    {
        // Any point gain can cross a star threshold, so stars are re-evaluated after each one.
        base.GetPoint(point);
        SetStarCount();
        DispStar();
    }

    /// <summary>
    /// ハイスコアを保存、表示しない
    /// </summary>
    protected override void DispHighScore()
    {
    }

    /// <summary>
    /// 星の数を表示させるメソッド
    /// </summary>
    private void DispStar()
    {
        // Gives the earned sprite to the first starCount images and never reverts any; e.g. 2
        // stars changes starSrs[0] and starSrs[1].
        for (int i = 0; i < starCount; i++)
        {
            starSrs[i].sprite = starSprite;
        }
        // Fill is score over the third threshold, e.g. 150 / 400 = 0.375. The float cast avoids
        // integer division, and Image.fillAmount clamps values above 1.
        starBar.fillAmount = (float)score / stage.conditions.starPoints[2];
    }

    /// <summary>
    /// 星の数を設定するメソッド
    /// </summary>
    private void SetStarCount()
    {
        // Thresholds are checked in ascending order, so the highest one reached wins. A score
        // below all of them leaves starCount unchanged.
        if (score >= stage.conditions.starPoints[0])
        {
            starCount = 1;
        }
        if (score >= stage.conditions.starPoints[1])
        {
            starCount = 2;
        }
        if (score >= stage.conditions.starPoints[2])
        {
            starCount = 3;
        }

        // Pays coins for the new total rather than the difference: going from 1 to 2 stars pays
        // 10, and jumping from 0 to 3 pays 20.
        if (preStarCount < starCount)
        {
            seC.PlayStarSe();
            GetCoin(GetStarCoin(starCount));
            preStarCount = starCount;
        }
    }

    /// <summary>
    /// 指定の数字を作ったかどうか
    /// </summary>
    /// <param name="num"></param>
    protected override void MakeNumber(int num)
    {
        // Only an exact match with the goal value counts.
        if (stage.conditions.type == Conditions.CLEAR_TYPE.MAKE_NUMBER &&
            num == stage.conditions.value)
        {
            isClear = true;
        }
    }

    /// <summary>
    /// 終了時の処理
    /// </summary>
    protected override void JudgeFinish()
    {
        // The finish panel is shown for both outcomes before branching.
        finishPanel.SetActive(true);

        //ログ送信
        GAManager ga = FindObjectOfType<GAManager>();
        ga.GaPlayStageLog(isClear);

        if (isClear)
        {//ゲームクリア
            // Only the panel is shown here; the bonus, saving and AfterFinish run later in
            // LeftTurnCountBonus.
            Clear();
        }
        else
        {//ゲームオーバー
            GameOver();
        }
    }

    /// <summary>
    /// ゲームクリア処理
    /// </summary>
    private void Clear()
    {
        DispClearPanel();
    }

    protected override void Update()
    {
        // Holding the button during the bonus count sets the skip flag. It is never reset, so the
        // rest of the count runs without per-frame waits.
        if (isBonusCounting && Input.GetMouseButton(0))
        {
            skipBonusCounting = true;
        }
        base.Update();
    }

    public void PlayLeftTurnBonus(Animator clearPanel)
    {
        // Public entry point that starts the bonus coroutine for the given clear-panel Animator.
        StartCoroutine(LeftTurnCountBonus(clearPanel));
    }

    /// <summary>
    /// 残り手数ボーナス加算演出
    /// </summary>
    /// <param name="clearPanel"></param>
    /// <returns></returns>
    private IEnumerator LeftTurnCountBonus(Animator clearPanel) 
    {
        int point = 0;
        AudioSource pointSe = GetComponent<AudioSource>();
        pointSe.Play();
        // One pass per remaining turn, each adding 10 points in total.
        for (int i = 0; i < stage.conditions.turnLimit - turnCount; i++)
        {
            isBonusCounting = true;

            //残り手数減らす
            turnLimitTxt.text = (stage.conditions.turnLimit - turnCount - i - 1).ToString();

            //加算するポイント
            point = 10; 
            //整数部分のポイント
            int p = Mathf.FloorToInt(point * Time.deltaTime * 3) + 1; 
            // 割り切れなかった端数
            int f = point % p; 
            for (int j = 0; j < point / p; j++)
            {
                // When skipping, every chunk is added in the same frame.
                if (!skipBonusCounting)
                {
                    yield return null;
                }
                // Goes through GetPoint, so bonus points can still earn stars and their coins.
                GetPoint(p);
            }
            GetPoint(f);
        }
        pointSe.Stop();
        yield return new WaitForSeconds(0.5f);
        // Only after counting is the final starCount known; it is handed to the effect before the
        // "Clear" trigger, then the result is saved and AfterFinish runs.
        clearPanel.GetComponent<StageClearEffect>().starCount = starCount;
        // Tints the finish panel back to a partly transparent black after DispClearPanel made it
        // fully transparent.
        finishPanel.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.20392157f);
        clearPanel.SetTrigger("Clear");
        seC.PlayFinishSe();
        SaveStageClearNo();
        AfterFinish();
    }

    private void DispClearPanel()
    {
        // Fully transparent while the clear panel first appears.
        finishPanel.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        clearPanel.SetActive(true);
        clearBall.SetActive(true);
    }

    protected override void DispGameOverPanel()
    {
        gameOverPanel.SetActive(true);
        seC.PlayFailSe();
        gameOverPanel.GetComponent<Animator>().SetTrigger("Failed");
    }

    /// <summary>
    /// クリアした時の星の数でもらえるコインの数を決める
    /// </summary>
    /// <param name="starCnt"></param>
    /// <returns></returns>
    private int GetStarCoin(int starCnt)
    {
        // Maps 1, 2 and 3 stars to 5, 10 and 20 coins; any other count gives 0.
        switch (starCnt)
        {
            case 1:
                return 5;
            case 2:
                return 10;
            case 3:
                return 20;
        }
        return 0;
    }

    /// <summary>
    /// ステージのクリア番号を保存する
    /// </summary>
    private void SaveStageClearNo()
    {
        // Without a saved list, a new one is started and written back at the end.
        MapStageClearList clearList = LoadStageClearList();
        if (clearList == null)
        {
            clearList = new MapStageClearList();
        }

        MapStageClear mapStageClear = clearList.mapStageClear.Find(
            c => c.mapStageId == MapStageController.mapId);

        // With no entry for this map, one is created with this stage as its clear number and its
        // stars, and clearReward is paid.
        if (clearList.mapStageClear.Count == 0 || mapStageClear == null)
        {
            MapStageClear newClear = new MapStageClear(
                MapStageController.mapId, MapStageController.selectedStageNo, MapStageController.selectedStageNo);
            newClear.SetStar(MapStageController.selectedStageNo, starCount);
            clearList.mapStageClear.Add(newClear);
            GetCoin(clearReward);
        }
        else
        {
            // The reward is paid only when the clear number advances; e.g. clearNo 3 and clearing
            // stage 4 sets 4 and pays 10, while replaying stage 2 pays nothing.
            if (mapStageClear.clearNo < MapStageController.selectedStageNo)
            {
                mapStageClear.clearNo = MapStageController.selectedStageNo;
                GetCoin(clearReward);
            }

            StageStar star = mapStageClear.GetStar(MapStageController.selectedStageNo);

            // Stars are written only when there is no record or the new count is higher, so a
            // weaker replay keeps the best result.
            if (star == null)
            {//記録がない場合
                mapStageClear.SetStar(MapStageController.selectedStageNo, starCount);
            }
            else if (star.starCount < starCount)
            {//記録より高い場合
                mapStageClear.SetStar(MapStageController.selectedStageNo, starCount);
            }
        }

        // Writes the whole list back under the key that LoadStageClearList and DispStarController
        // read.
        string jsonStr = JsonUtility.ToJson(clearList);
        PlayerPrefs.SetString(Const.prefMapStageClear, jsonStr);
    }

    /// <summary>
    /// ステージ記録を読み込み
    /// </summary>
    /// <returns></returns>
    private MapStageClearList LoadStageClearList()
    {
        MapStageClearList mapStageClearList = null;
        string serializeString = PlayerPrefs.GetString(
            Const.prefMapStageClear, System.String.Empty);
        // The empty default means nothing has been saved, so null is returned.
        if (serializeString != System.String.Empty)
        {
            mapStageClearList = JsonUtility.FromJson
                <MapStageClearList>(serializeString);
        }
        return mapStageClearList;
    }

    /// <summary>
    /// 次に生成する数字を決める
    /// チュートリアル用に作らせる数列を出力できるようにする
    /// </summary>
    public override int GetSetNum()
    {
        // On the first stage a fixed sequence is served first: the first eight calls return the
        // array in order, and the ninth falls through to base.GetSetNum.
        if (MapStageController.selectedStageNo == 0)
        {
            if (firstStageNowNumber < firstStageNumbers.Length)
            {
                firstStageNowNumber++;
                return firstStageNumbers[firstStageNowNumber - 1];
            }
            else
            {
                return base.GetSetNum();
            }
        }
        else
        {
            return base.GetSetNum();
        }
    }

    /// <summary>
    /// Fixed spawn sequence for stage 0 and its read position; the shown code never resets the
    /// position.
    /// </summary>
    private int[] firstStageNumbers = new int[] { 3, 3, 2, 2, 3, 2, 2, 4 };
    private int firstStageNowNumber = 0;

    /// <summary>
    /// Fixed norm values for the first three slots on stage 0, with their own counter.
    /// </summary>
    private int[] firstStageNormaNumbers = new int[] { 6, 7, 8 };
    private int firstStageNowNorma = 0;

    /// <summary>
    /// 最初のノルマはチュートリアル用に作らせる数字にする
    /// </summary>
    protected override void SetFirstNormas()
    {
        if (MapStageController.selectedStageNo == 0)
        {
            // True on a fresh start, because the counter begins at 0 and the check allows up to
            // the array length.
            if (firstStageNowNumber <= firstStageNumbers.Length)
            {
                for (int i = 0; i < normas.Length; i++)
                {
                    //チュートリアル番号
                    if (i < firstStageNormaNumbers.Length)
                    {
                        // The first three slots get 6, 7 and 8. Later slots get level plus
                        // Random.Range(5, 11), which yields 5 to 10 because the int overload
                        // excludes the upper bound.
                        firstStageNowNorma++;
                        normas[i] = firstStageNormaNumbers[firstStageNowNorma - 1];
                    }
                    else
                    {
                        normas[i] = level + UnityEngine.Random.Range(5, 11);
                    }
                }
            }
            else
            {
                base.SetFirstNormas();
            }
        }
        else
        {
            base.SetFirstNormas();
        }
    }

    /// <summary>
    /// レコード記録しない
    /// </summary>
    protected override void RecordHighScore()
    {
    }

    protected override void SaveHeader(Save s)
    {
        // Adds the stage number and map id to the save header.
        base.SaveHeader(s);

        s.selectedStageNo = MapStageController.selectedStageNo;
        s.selectedMapId = MapStageController.mapId;
    }

    protected override void SetAll(Save s)
    {
        base.SetAll(s);
        InitializeDeleteIcons();
        DispDeleteCountAllCount();
        // The restored coins already hold the star coins of the restored score.
        preStarCount = Math.Max(GetPreStarCount(), Array.FindLastIndex(stage.conditions.starPoints, p => score >= p) + 1);
        // Because preStarCount now matches, this call pays nothing for the restored score.
        SetStarCount();
        DispStar();
        DispTurnLimit();
    }

    /// <summary>
    /// ランダムチェンジを生成する
    /// </summary>
    /// <param name="sc"></param>
    private void CreateRandomChangeSquare(SquareController sc)
    {
        // Copies position, scale, name, grid coordinates and collider size from the base square
        // onto the gimmick prefab before swapping it into the grid.
        GameObject newObj = Instantiate(randomChangeSquare);
        newObj.transform.SetParent(board.transform, false);
        newObj.transform.localScale = sc.transform.localScale;
        newObj.transform.localPosition = sc.transform.localPosition;
        newObj.name = sc.name;
        newObj.GetComponent<SquareController>().X = sc.X;
        newObj.GetComponent<SquareController>().Y = sc.Y;
        newObj.GetComponent<BoxCollider2D>().size = sc.GetComponent<BoxCollider2D>().size;

        // squares[x, y] must point at the new controller, because CheckExchange and
        // CheckMovableNumber test these entries by exact type.
        squares[sc.X, sc.Y] = newObj.GetComponent<RandomChangeSquareController>();
        // Unity destroys the old square at the end of the frame.
        Destroy(sc.gameObject);
    }

    /// <summary>
    /// 移動パネルを生成する
    /// </summary>
    /// <param name="direct"></param>
    /// <param name="sc"></param>
    private void CreateMoveSquare(int direct, SquareController sc)
    {
        GameObject newObj = Instantiate(moveSquare);
        newObj.transform.SetParent(board.transform, false);
        newObj.transform.localScale = sc.transform.localScale;
        newObj.transform.localPosition = sc.transform.localPosition;
        newObj.name = sc.name;
        newObj.GetComponent<SquareController>().X = sc.X;
        newObj.GetComponent<SquareController>().Y = sc.Y;
        newObj.GetComponent<BoxCollider2D>().size = sc.GetComponent<BoxCollider2D>().size;

        // The direction comes from the preset entry's value.
        newObj.GetComponent<MoveSquareController>().SetDirect(direct);

        squares[sc.X, sc.Y] = newObj.GetComponent<MoveSquareController>();
        Destroy(sc.gameObject);
    }

    /// <summary>
    /// スワップパネルを生成する
    /// </summary>
    /// <param name="sc"></param>
    private void CreateExchangeSquare(SquareController sc)
    {
        GameObject newObj = Instantiate(exchangeSquare);
        newObj.transform.SetParent(board.transform, false);
        newObj.transform.localScale = sc.transform.localScale;
        newObj.transform.localPosition = sc.transform.localPosition;
        newObj.name = sc.name;
        newObj.GetComponent<SquareController>().X = sc.X;
        newObj.GetComponent<SquareController>().Y = sc.Y;
        newObj.GetComponent<BoxCollider2D>().size = sc.GetComponent<BoxCollider2D>().size;

        squares[sc.X, sc.Y] = newObj.GetComponent<ExchangeWithNeighborSquareController>();
        Destroy(sc.gameObject);
    }

    /// <summary>
    /// 落下パネルを生成する
    /// </summary>
    /// <param name="sc"></param>
    private void CreateFallSquare(SquareController sc)
    {
        GameObject newObj = Instantiate(fallSquare);
        newObj.transform.SetParent(board.transform, false);
        newObj.transform.localScale = sc.transform.localScale;
        newObj.transform.localPosition = sc.transform.localPosition;
        newObj.name = sc.name;
        newObj.GetComponent<SquareController>().X = sc.X;
        newObj.GetComponent<SquareController>().Y = sc.Y;
        newObj.GetComponent<BoxCollider2D>().size = sc.GetComponent<BoxCollider2D>().size;

        squares[sc.X, sc.Y] = newObj.GetComponent<FallSquareController>();
        Destroy(sc.gameObject);
    }

    /// <summary>
    /// Same as the four-argument version, but the type is fixed to DYNAMITE and no target flag is
    /// set.
    /// </summary>
    private void CreateDynamite(int num, SquareController sc)
    {
        GameObject newObj = Instantiate(dynamite);
        newObj.transform.SetParent(sc.transform, false);
        newObj.transform.localScale = Vector2.one;
        newObj.GetComponent<BoxCollider2D>().enabled = false;
        NumberController nc = newObj.GetComponent<NumberController>();
        nc.IsDraggable = false;
        nc.Type = NumberController.NUMBER_TYPE.DYNAMITE;
        nc.SetNumber(num);
        nc.X = sc.X;
        nc.Y = sc.Y;
        numbersInBoard.Add(nc);
        sc.SetNumber(nc, false,true);
    }

    /// <summary>
    /// 手札の数値を作ってパネルに追加する
    /// </summary>
    /// <param name="nc"></param>
    public override void AddNumber(NumberController nc, bool move = true)
    {
        // The base always receives true; move only decides whether the swap check runs.
        base.AddNumber(nc, true);
        if (!move)
        {
            return;
        }
        CheckExchange(nc);
    }

    /// <summary>
    /// 数値をスワップパネルに乗せたかどうか
    /// </summary>
    /// <param name="nc"></param>
    /// <returns></returns>
    private bool CheckExchange(NumberController nc)
    {
        bool result = false;
        // The four orthogonal neighbours. The `neighbor &&` check below skips null or destroyed
        // ones.
        SquareController[] neighbors = new SquareController[]
        {
            GetSquare(nc.X + 1,nc.Y),
            GetSquare(nc.X - 1,nc.Y),
            GetSquare(nc.X,nc.Y + 1),
            GetSquare(nc.X,nc.Y - 1)
        };
        foreach (SquareController neighbor in neighbors)
        {
            // Exact type match, so subclasses of the exchange square are not treated as exchange
            // squares.
            if (neighbor && neighbor.GetType() == typeof(ExchangeWithNeighborSquareController))
            {
                ExchangeWithNeighborSquareController et = (ExchangeWithNeighborSquareController)neighbor;
                // Stops at the first successful swap.
                if (et.ExchangeNumber(nc))
                {
                    result = true;
                    break;
                }
            }
        }
        // Second pass: if the placed number sits on an exchange square itself, tries to swap with
        // each neighbouring number.
        if (!result && nc.GetSquare().GetType() == typeof(ExchangeWithNeighborSquareController))
        {
            // The same four coordinates as the first pass.
            neighbors = new SquareController[]
{
            GetSquare(nc.X + 1,nc.Y),
            GetSquare(nc.X - 1,nc.Y),
            GetSquare(nc.X,nc.Y + 1),
            GetSquare(nc.X,nc.Y - 1)
};
            foreach (SquareController neighbor in neighbors)
            {
                if (neighbor && neighbor.GetNumber())
                {
                    ExchangeWithNeighborSquareController et = (ExchangeWithNeighborSquareController)nc.GetSquare();
                    if (et.ExchangeNumber(neighbor.GetNumber()))
                    {
                        result = true;
                        break;
                    }
                }
            }
        }
        return result;
    }

    protected override void GetPointAllCheck(int point)
    {
        base.GetPointAllCheck(point);

        // Every scoring check starts a DeleteCountUp pass to refresh the icons.
        StartCoroutine(DeleteCountUp());
    }

    /// <summary>
    /// ターン終わり処理
    /// </summary>
    protected override void EndCalclate()
    {
        // While any move or fall square can still move a number, the turn status is set to moving
        // and the base end-of-turn is skipped. base.EndCalclate runs only on a call where nothing
        // can move.
        if (CheckMovableNumber())
        {
            turnStatus = TURN_STATUS.MOVEING_NUMBER;
            return;
        }

        base.EndCalclate();
    }

    private bool CheckMovableNumber()
    {
        bool result = false;

        // Scans the whole grid without stopping early, so every movable number is marked in the
        // same call.
        int xLen = squares.GetLength(0);
        int yLen = squares.GetLength(1);
        SquareController sc;
        for (int x = 0; x < xLen; x++)
        {
            for (int y = 0; y < yLen; y++)
            {
                sc = squares[x, y];
                if (sc.GetType() == typeof(MoveSquareController))
                {
                    MoveSquareController msc = (MoveSquareController)sc;
                    // Needs a number on the square, a destination, and a clear path to it.
                    if (msc.GetNumber() && msc.GetDistination() && msc.GetNumber().CheckPath(msc.GetDistination()))
                    {
                        msc.GetNumber().status = NumberController.NUMBER_STATUS.MOVING;
                        result = true;
                    }
                }
                else if (sc.GetType() == typeof(FallSquareController))
                {
                    FallSquareController fsc = (FallSquareController)sc;
                    if (fsc.GetNumber() && fsc.GetDistination() && fsc.GetNumber().CheckPath(fsc.GetDistination()))
                    {
                        fsc.GetNumber().status = NumberController.NUMBER_STATUS.MOVING;
                        result = true;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 削除される場合の挙動
    /// </summary>
    /// <param name="squareLine"></param>
    /// <param name="isX"></param>
    protected override void RenderLine(List<SquareController> squareLine, bool isX)
    {
        foreach (SquareController sc in squareLine)
        {
            // Counts targets before base.RenderLine, and clears each flag so a number is never
            // counted twice. Every square in the line must hold a number.
            if (sc.GetNumber().GetTarget())
            {
                targetCount++;
                sc.GetNumber().SetTarget(false);
                targetCountText.text = targetCount.ToString();
            }
        }
        base.RenderLine(squareLine, isX);
    }

    private void ClearStartSc()
    {
        // Drops leftover move paths from every number on the board.
        foreach (NumberController nc in numbersInBoard)
        {
            if (nc.HasMovePath())
            {
                nc.ClearMovePath();
            }
        }
    }

    /// <summary>
    /// ターン終了時処理
    /// </summary>
    public override void TurnEnd()
    {
        // Paths are cleared before the base turn end, and the limit is redrawn after it.
        ClearStartSc();
        base.TurnEnd();
        DispTurnLimit();
    }

    /// <summary>
    /// 残り手数を表示する
    /// </summary>
    private void DispTurnLimit()
    {
        turnLimitTxt.text = (stage.conditions.turnLimit - turnCount).ToString();

        // With 5 or fewer turns left the effect is shown, e.g. limit 20 and turnCount 15. The
        // activeSelf check skips redundant SetActive calls.
        if (stage.conditions.turnLimit - turnCount <= 5)
        {
            turnLimitEffect.SetActive(true);
        }
        else
        {
            if (turnLimitEffect.activeSelf)
            {
                turnLimitEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 削除数を一個ずつ反映させる
    /// </summary>
    private void DispDeleteCountAllCount()
    {
        StartCoroutine(DeleteCountUp());
    }

    private IEnumerator DeleteCountUp()
    {
        // Takes the count once, then marks icons from the last to the first, one per frame. With 3
        // icons and a deleteCount of 5 it marks indices 2, 1 and 0 and then stops; icons already
        // marked are left unchanged.
        int count = deleteCount;
        for (int i = 0; i < count; i++)
        {
            if (i > deleteCountIcons.Count - 1)
            {
                break;
            }
            yield return null;
            Image img = deleteCountIcons[deleteCountIcons.Count - 1 - i].GetComponent<Image>();
            if (img.sprite != deleteCountSprite)
            {
                img.sprite = deleteCountSprite;
            }
        }
    }
}
