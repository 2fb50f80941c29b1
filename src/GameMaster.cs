/*
 * Runs one round of a grid number puzzle. It builds a colCount by colCount board of squares and
 * fills reserve squares with numbers the player places on it. Any unbroken horizontal or vertical
 * run of numbers whose sum equals the current target (the head of the normas queue) scores and
 * breaks. Update drives a turn state machine: START runs AllCheck, which scores, breaks and
 * rechecks until nothing matches, then ANIMATION plays combo and cross bonuses and END refills the
 * reserve, checks for a free square and saves. In mode 1 a countdown costs a heart when it runs
 * out. Snapshots are kept as JSON in PlayerPrefs (at most two) for resuming and turning back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Most members are protected or virtual, so a subclass can change how the board is built, how
/// lines are rendered, what a match creates and how data is saved.
/// </summary>
public class GameMaster : MonoBehaviour
{

    /// <summary>
    /// Prefabs and the board: square is cloned once per cell, number for placeable numbers,
    /// obstacle for obstacle pieces, and the board sprite's width sizes the whole grid.
    /// </summary>
    public GameObject square;
    public GameObject board;
    public GameObject number;
    public GameObject obstacle;

    /// <summary>
    /// In mode 1 each turn lasts limitTime seconds; timer counts down from it and only the first
    /// turn gets firstAddTime on top.
    /// </summary>
    protected float limitTime = 5f;
    protected float timer;
    protected float firstAddTime = 0.8f;
    protected float autoMoveTimer;

    /// <summary>
    /// Number and destination chosen by AutoMove and consumed by AutoMovingNumber.
    /// </summary>
    protected NumberController autoMovingNum;
    protected SquareController autoMoveToSc;

    public Image timerBar;

    /// <summary>
    /// Indexed [X, Y], that is [column, row], and filled by CreateBoard.
    /// </summary>
    protected SquareController[,] squares;
    /// <summary>
    /// Static, so a value set before this scene loads carries in; it also forms part of the
    /// high-score key and is stored in saves.
    /// </summary>
    public static int mode = 0;

    // 0 通常 1 スピード

    public static int colCount = 5;

    /// <summary>
    /// Every number and obstacle registered on the grid. Reserve numbers created here are not
    /// added; AddNumber and the obstacle creators add entries.
    /// </summary>
    protected List<NumberController> numbersInBoard = new List<NumberController>();
    /// <summary>
    /// isPlaying gates the play-time clock, the mode-1 countdown and CalcLine; isFinished is set
    /// once by Finish.
    /// </summary>
    public bool isPlaying = true;
    public bool isFinished = false;
    protected int score = 0;
    protected int coin = 0;
    /// <summary>
    /// Runs cleared during the current turn's checks; TurnEnd resets it to 0.
    /// </summary>
    protected int comboCount = 0;
    public Text[] normaTexts;
    public Text coinText;
    public Text scoreText;
    public Text highScoreText;
    /// <summary>
    /// Set once the score reaches the stored best; saved and restored with the game.
    /// </summary>
    protected bool isHighScore = false;
    /// <summary>
    /// Gap between cells in world units; CreateBoard lowers it to 0.03 for a 7-column board.
    /// </summary>
    protected float squareOffset = 0.2f;
    protected int deleteCount = 0;
    /// <summary>
    /// Queue of five targets; normas[0] is the active one and the rest are shown ahead in
    /// normaTexts.
    /// </summary>
    protected int[] normas = new int[5];
    /// <summary>
    /// Bonus points per combo counted in ComboAnim; crossBonus plays the same role for crosses.
    /// </summary>
    protected int comboBonus = 10;
    /// <summary>
    /// levelUpCountDown counts target advances and LevelUp fires when it reaches levelUpCount.
    /// </summary>
    protected int levelUpCount = 3;
    protected int levelUpCountDown = 0;
    protected int level = 1;
    /// <summary>
    /// Delay in seconds between a match and the scoring, breaking and recheck that follow it.
    /// </summary>
    protected float breakNumberTime = 0.3f;
    protected int crossBonus = 7;

    // 予約待機するスクエア
    public SquareController[] reserveSquare;

    // ゲームオーバーUI
    public GameObject finishPanel;
    public Animator finishAnim;
    public Text resultScoreText;
    public Text resultBestText;

    // プレイ時間
    protected float playTime = 0;
    protected float totalTime = 0;

    /// <summary>
    /// Squares shared by a horizontal and a vertical match in the same check; each one pays
    /// crossBonus at turn end.
    /// </summary>
    protected int crossCount = 0;

    /// <summary>
    /// Update dispatches on these states; NONE is the only state in which the mode-1 countdown
    /// runs.
    /// </summary>
    public enum TURN_STATUS
    {
        NONE, // なにも
        START, //入力待ち
        END, // 終了
        ANIMATION, // 演出中
        CALCLATING, // 計算中
        MOVEING_NUMBER, // 数字が動いている
    }

    public TURN_STATUS turnStatus = TURN_STATUS.NONE;

    // コンボアニメーション
    bool combo = false;
    /// <summary>
    /// True while combo or cross animations are queued, so ComboAnim, called every frame in
    /// ANIMATION, does not start them again.
    /// </summary>
    bool animating = false;
    public Animator comboAnim;
    public Text comboCountText;
    public Animator crossAnim;
    public Text crossCountText;

    // アニメーションコンボ用
    bool isGetPoint = false;

    public Animator normaAnim;

    // スピードモード
    int speedHitPoint = 0;
    /// <summary>
    /// Heart display for mode 1; hidden in other modes.
    /// </summary>
    public HeartController lifeSpeedControler;

    /// <summary>
    /// saveCount mirrors the number of stored snapshots after the latest save or load.
    /// </summary>
    protected int turnCount = 0;
    int saveCount = 0;

    //　SE
    protected SeController seC;

    // Start is called before the first frame update
    protected virtual void Start()
    {
        // The board stays hidden until DispBoard shows it half a second later.
        board.SetActive(false);

        seC = FindObjectOfType<SeController>();


        finishPanel.SetActive(false);

        int highScore = 0;

        // The grid must exist before CreateAll or CreateNumbers, since loading looks squares up by
        // coordinates.
        CreateBoard(); // ボードを作る

        // Input and the play clock stay off until StartGame turns them on.
        isPlaying = false;

        // Adds nothing; it only writes the current coin count to coinText.
        GetCoin(0);

        // A stored save resumes its newest snapshot; otherwise a new round starts and the play
        // count rises.
        if (PlayerPrefs.HasKey(Const.prefSave))
        {
            CreateAll();
            
        }
        else
        {
            // The key joins mode and column count, so each mode and board size keeps its own best.
            highScore = PlayerPrefs.GetInt(Const.prefHighScore + mode + "_" + colCount , 0);

            CreateNumbers(); // 数字を作る

            PlayerPrefs.SetInt(Const.prefPlayCount, PlayerPrefs.GetInt(Const.prefPlayCount, 0) + 1);
            highScoreText.text = highScore.ToString();

            if(resultBestText) resultBestText.text = highScore.ToString("#,##0");

            SetFirstNormas();
            DispNorma();
            // A new round starts with three hearts; a resumed one takes its hearts from the save.
            speedHitPoint = 3;
        }
        scoreText.text = score.ToString();

        // スピードモード用タイマー時間リセット
        if (mode == 1) 
        { 
            // With the defaults the first turn lasts 5 + 0.8 = 5.8 seconds.
            timer = limitTime + firstAddTime;
            lifeSpeedControler.gameObject.SetActive(true);
            lifeSpeedControler.SetHeart(speedHitPoint);
        }else{
            // スピードモード以外タイマー消す
            timerBar.transform.parent.gameObject.SetActive(false);
        }

        // トータルプレイ時間ロード
        totalTime = PlayerPrefs.GetFloat(Const.prefTotalPlayTime, 0f);
        

    
        // Both coroutines wait 0.5 seconds, so the board appears at the same moment play starts.
        StartCoroutine(DispBoard());
        StartCoroutine(StartGame());
    }

    private IEnumerator DispBoard()
    {
        yield return new WaitForSeconds(0.5f);
        board.SetActive(true);
    }

    protected virtual IEnumerator StartGame()
    {
        yield return new WaitForSeconds(0.5f);
        isPlaying = true;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Play time only accrues while isPlaying.
        if(isPlaying) playTime += Time.deltaTime;
        switch (turnStatus)
        {
            case TURN_STATUS.NONE:

                // The countdown only ticks in NONE, so time spent on checks and animations is not
                // charged.
                if (mode == 1 && isPlaying)
                {
                    // スピード計算
                    timer -= Time.deltaTime;

                    // Bar fraction of the full turn; 2.5 s left of 5 fills half.
                    timerBar.fillAmount = timer / limitTime;
                    // 残り時間ないなったらNone
                    if (timer < 0)
                    {
                        speedHitPoint--;

                        lifeSpeedControler.SetHeart(speedHitPoint);

                        seC.PlayDamageSe();

                        ShakeBoard();

                        // Losing the last heart ends the round. Otherwise the latest snapshot is
                        // overwritten rather than a new one added, so a lost heart is not a
                        // separate turn-back step.
                        if (speedHitPoint <= 0)
                        {
                            Finish();
                        }else{ SaveData(true); }

                        
                        // The countdown restarts whether or not a heart was lost.
                        timer = limitTime;
                    }  
                }

                break;

            case TURN_STATUS.END:

                TurnEnd();

                break;

            // Called every frame; the animating flag keeps the bonuses from starting twice.
            case TURN_STATUS.ANIMATION:

                ComboAnim();

                break;

            // AllCheck sets CALCLATING at once, so it runs only once per entry into START.
            case TURN_STATUS.START:

                AllCheck();

                break;
            case TURN_STATUS.MOVEING_NUMBER:

                // Assume every number has settled, then stay in MOVEING_NUMBER if any number's
                // status is still not NONE.
                turnStatus = TURN_STATUS.START;

                foreach (NumberController nc in numbersInBoard)
                {
                    if (nc.status != NumberController.NUMBER_STATUS.NONE)
                    {
                        turnStatus = TURN_STATUS.MOVEING_NUMBER;
                        break;
                    }
                }

                break;
        }
    }

    public void ShakeBoard()
    {
        // Plays the board Animator's Shake trigger; used when a heart is lost.
        board.GetComponent<Animator>().SetTrigger("Shake");
    }


    // オートで動く
    private void AutoMove()
    {
        // 待機場所のスクエア
        var waitSquars = Array.FindAll(reserveSquare, c => c.GetNumber() != null);

        // 使う待機場所
        int no = UnityEngine.Random.Range(0, waitSquars.Length);

        // 動かす数字をセット
        autoMovingNum = waitSquars[no].GetNumber();

        // 空いているスクエア
        var emptySquares = Array.FindAll(squares.Cast<SquareController>().ToArray(), c => c.GetNumber() == null);
        // 使う空きスクエアを決める
        int targetSCNumber = UnityEngine.Random.Range(0, emptySquares.Length);

        // 移動先スクエアをセット
        autoMoveToSc = emptySquares[targetSCNumber];
        // Picks a random filled reserve square and a random empty grid square, then animates the
        // move.
        StartCoroutine(AutoMovingNumber());

    }

    private IEnumerator AutoMovingNumber()
    {

        // START is set right away, so the next Update runs AllCheck while this number is still
        // gliding.
        turnStatus = TURN_STATUS.START;

        autoMoveTimer = 0;
        autoMovingNum.PickUp();

        Vector2 startPos = autoMovingNum.transform.position;

        while (true)
        {
            yield return null; // フレームまつ
            autoMoveTimer += Time.deltaTime;

            // Past 0.5 s the number lands on its target; before that it is lerped by autoMoveTimer
            // / 0.5, so at 0.25 s it is halfway.
            if (autoMoveTimer > 0.5f)
            {
                autoMovingNum.DropOff();
                autoMovingNum.DropOffOnSc(autoMoveToSc, true);
                yield break;
            }

            autoMovingNum.transform.position = Vector2.Lerp(startPos, autoMoveToSc.transform.position, autoMoveTimer / 0.5f);
        }
    }

    /// <summary>
    /// Refills every reserve square only when all are empty; while any still holds a number,
    /// nothing is created.
    /// </summary>
    private void CreateNumbers()
    {
        SquareController[] filledSquares = Array.FindAll(reserveSquare, c => c.GetNumber() != null);
        if (filledSquares.Length > 0) return;

        for (int i = 0; i < reserveSquare.Length; i++)
        {
            var go = Instantiate(number);
            go.transform.SetParent(reserveSquare[i].transform, false);
            go.transform.localScale = Vector2.one;

            var nc = go.GetComponent<NumberController>();
            // The value range comes from GetSetNum and so from the current target.
            nc.SetNumber(GetSetNum()); // 数字をセット
            nc.X = reserveSquare[i].X;
            nc.Y = reserveSquare[i].Y;
            nc.Type = NumberController.NUMBER_TYPE.NUMBER;
            reserveSquare[i].SetNumber(nc);
            // Hook for subclasses to decorate each new reserve number.
            CreateNumberOption(nc); // 数字の模様 Override用
        }
    }

    /// <summary>
    /// Empty in this class.
    /// </summary>
    protected virtual void CreateNumberOption(NumberController nc){}


    private IEnumerator CreateObstacle()
    {
        // With the default the wait is 0.3 + 0.3 = 0.6 s, so the broken numbers are gone before a
        // free square is picked.
        yield return new WaitForSeconds(breakNumberTime + 0.3f); // 消えるのを待って

        // Only empty squares whose runtime type is exactly SquareController qualify; squares of
        // derived types are skipped.
        var emptySquares = Array.FindAll(squares.Cast<SquareController>().ToArray(), c => c.GetNumber() == null && c.GetType().Equals(typeof(SquareController)));

        if (emptySquares.Length == 0) yield break;


        int no = UnityEngine.Random.Range(0, emptySquares.Length);

        GameObject obs = Instantiate(obstacle);
        obs.transform.SetParent(emptySquares[no].transform, false);
        obs.transform.localScale = Vector2.one;

        // With its collider off the obstacle cannot be clicked or dragged.
        obs.GetComponent<BoxCollider2D>().enabled = false;

        var nc = obs.GetComponent<NumberController>();

        // The obstacle value is between max(val - 1, 1) and val. For example, level 3 gives val 4
        // and a value of 3 or 4, and level 1 gives val 1 and a value of 1.
        int val = Mathf.FloorToInt(level * 1.5f);

        int obsNumMin = val - 1;

        if (obsNumMin <= 0) obsNumMin = 1;

        nc.IsDraggable = false;
        nc.Type = NumberController.NUMBER_TYPE.OBSTACLE;
        nc.SetNumber(UnityEngine.Random.Range(obsNumMin, val + 1)); // 数字をセット
        nc.X = emptySquares[no].X;
        nc.Y = emptySquares[no].Y;

        numbersInBoard.Add(nc);
        emptySquares[no].SetNumber(nc);

        // The stone tutorial is shown once ever, marked by a PlayerPrefs flag, and never after the
        // round has finished.
        if (!PlayerPrefs.HasKey(Const.prefGimmickTutorial + DefaultSquare.SQUARE_TYPE.STONE.ToString()) && !isFinished)
        {
            PlayerPrefs.SetInt(Const.prefGimmickTutorial + DefaultSquare.SQUARE_TYPE.STONE.ToString(),1);
            DispGimmickTutorial(DefaultSquare.SQUARE_TYPE.STONE);
        }
        
    }


    /// <summary>
    /// The active target is always the head of the queue.
    /// </summary>
    public int GetNorma()
    {
        return normas[0];
    }

    /// <summary>
    /// The first target is always 6. The others are level + 5 to 10, because Random.Range with int
    /// bounds excludes the upper one.
    /// </summary>
    protected virtual void SetFirstNormas()
    {
        for (int i = 0; i < normas.Length; i++)
        {
            if (i == 0)
            {
                normas[i] = 6;
            }
            else
            {
                normas[i] = level + UnityEngine.Random.Range(5, 11);
            }
        }

    }

    /// <summary>
    /// Shifts the queue left and appends a new target. At level 2, [6, 9, 12, 8, 10] becomes [9,
    /// 12, 8, 10, x] with x from 7 to 12.
    /// </summary>
    private void SetNextNorma()
    {

        for (int i = 0; i < normas.Length - 1; i++)
        {

            normas[i] = normas[i + 1];

        }
        normas[normas.Length - 1] = level + UnityEngine.Random.Range(5, 11);

        // ここでアニメーション演出


        normaAnim.SetTrigger("Next");


    }

    /// <summary>
    /// Pairs normaTexts[i] with normas[i] in order.
    /// </summary>
    public void DispNorma()
    {
        int i = 0;
        foreach (Text t in normaTexts)
        {
            t.text = normas[i].ToString();
            i++;
        }
    }

    /// <summary>
    /// Returns true as soon as a square has no number. A full board returns false, and TurnEnd then
    /// ends the round.
    /// </summary>
    protected virtual bool Judge()
    {

        int width = squares.GetLength(0);
        int height = squares.GetLength(1);
        SquareController sc;
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {


                sc = squares[x, y];
                if (!sc.GetNumber()) return true;
            }
        }

        return false;

    }



    /// <summary>
    /// Here it only registers the number; the move argument is not read in this class.
    /// </summary>
    public virtual void AddNumber(NumberController nc, bool move = true)
    {
        numbersInBoard.Add(nc);
    }

    /// <summary>
    /// Checks only the runs through sc: its contiguous row and its contiguous column of NUMBER
    /// pieces.
    /// </summary>
    public virtual void CalcLine(SquareController sc)
    {
        if (!isPlaying)
            return;

        // The local combo records a horizontal match, so the vertical branch can see a cross; the
        // field this.combo records any match.
        bool combo = false;

        int sum = 0;

        this.combo = false;

        int point = 0;

        // つながっているスクエア取得
        var connect = GetConnectSquare(sc);

        List<SquareController> destroySquares = new List<SquareController>();

        // マスが破壊可能か？ 破壊可能だった場合計算して数字を置く
        var toX = connect.FindAll(c => c.Y == sc.Y);
        foreach (SquareController sq in toX)
        {

            sum += sq.GetNumber().GetNumber();
        }


        if (sum == GetNorma())
        {
            point += GetNorma();
            MakeNumber(GetNorma()); // ここで数字を作る

            destroySquares.AddRange(toX);

            combo = true;
            this.combo = true;
            RenderLine(toX, true);
        }

        // Y軸
        var toY = connect.FindAll(c => c.X == sc.X);
        sum = 0;
        foreach (SquareController sq in toY)
        {
            sum += sq.GetNumber().GetNumber();
        }

        if (sum == GetNorma())
        {
            point += GetNorma();
            RenderLine(toY, false);
            MakeNumber(GetNorma());

            // When both lines match, sc lies in both, so it counts as one cross and is dropped
            // from the vertical list to be broken only once.
            if (combo)
            {
                crossCount++;
                toY.Remove(sc);
            }

            destroySquares.AddRange(toY);


            this.combo = true;

        }

        // Obstacles are damaged before the break, because the damage is the value of each broken
        // number, read from its square.
        if (destroySquares.Count > 0)
        {
            DamageNextObstract(destroySquares);
            BreakNumber(destroySquares);
        }

        // A match here restarts the combo count, so only the runs found by the AllCheck cascade
        // that follows count as combos.
        if (this.combo) comboCount = 0;

        // A score waits breakNumberTime, then adds the points and starts AllCheck; no match goes
        // straight to the bonus stage.
        if (point > 0)
        {
            StartCoroutine(AfterBreakNumber(point));
        }
        else
        {
            this.turnStatus = TURN_STATUS.ANIMATION;
        }


    }

    private IEnumerator AfterBreakNumber(int point)
    {
        yield return new WaitForSeconds(breakNumberTime);
        GetPoint(point);
        AllCheck();
    }

    // どうアニメーションを再生するか
    protected virtual void RenderLine(List<SquareController> squareLine, bool isX)
    {
        // Here it only plays the staggered growing animation; subclasses can render lines
        // differently.
        StartCoroutine(GrowingNumber(squareLine));
    }

    private IEnumerator GrowingNumber(List<SquareController> squareLine)
    {

        // The numbers are read before the first yield, because the body runs at once up to there
        // and BreakNumber clears the squares right after.
        var nums = new List<NumberController>();


        foreach (SquareController sc in squareLine)
        {
            nums.Add(sc.GetNumber());

        }

        for (int i = 0; i < nums.Count; i++)
        {
            // Triggers are 0.05 s apart, so a run of five finishes starting in 0.2 s, well within
            // the removal delay.
            nums[i].GetComponent<Animator>().SetTrigger("Growing");

            yield return new WaitForSeconds(0.05f);

        }

    }

    protected void DispGimmickTutorial(DefaultSquare.SQUARE_TYPE type)
    {
        // Needs a GimmickTutorial component on this same GameObject.
        GetComponent<GimmickTutorial>().DispTutorial(type);
    }

    private List<SquareController> CheckX(SquareController sc)
    {
        // A square already covered by a horizontal run this pass is not used as a starting point
        // again.
        if (sc.GetNumber().CheckedXInAllCheck) return null;

        List<SquareController> line = new List<SquareController>();
        line.Add(sc);
        int originX = sc.X;

        var col = colCount;

        // X軸右側チェック
        for (int x = originX + 1; x < col; ++x)
        {
            var next = GetNextSquare(x, sc.Y);
            // The run stops at an empty square, an obstacle or the board edge (colCount).
            if (next.GetNumber() && next.GetNumber().Type == NumberController.NUMBER_TYPE.NUMBER)
            {
                line.Add(next);
            }
            else
            {
                break;
            }

        }

        // つながっているのを足していく
        int sum = 0;
        foreach (SquareController sqr in line)
        {
            sum += sqr.GetNumber().GetNumber();
            // Every square in the run is marked even when the sum misses, so only the run from its
            // leftmost unchecked square is tested.
            sqr.GetNumber().CheckedXInAllCheck = true;
        }

        if (sum == GetNorma())
        {
            // Only an exact sum matches; a lone square equal to the target returns a one-square
            // run.
            return line;
        }

        return null;
    }


    private List<SquareController> CheckY(SquareController sc)
    {
        // Same as CheckX but going up in Y, with its own flag.
        if (sc.GetNumber().CheckedYInAllCheck) return null;

        List<SquareController> line = new List<SquareController>();
        line.Add(sc);
        int originY = sc.Y;
        var col = colCount;

        //Y軸右側チェック
        for (int y = originY + 1; y < col; ++y)
        {
            var next = GetNextSquare(sc.X, y);
            if (next.GetNumber() && next.GetNumber().Type == NumberController.NUMBER_TYPE.NUMBER)
            {
                line.Add(next);
            }
            else
            {
                break;
            }

        }

        // つながっているのを足していく
        int sum = 0;
        foreach (SquareController sqr in line)
        {
            sum += sqr.GetNumber().GetNumber();
            // チェック済の目印
            sqr.GetNumber().CheckedYInAllCheck = true;
        }

        if (sum == GetNorma())
        {
            return line;
        }

        return null;
    }

    /// <summary>
    /// Scans the whole board for matching runs, scores and breaks them, then either schedules
    /// another pass or ends the calculation.
    /// </summary>
    private void AllCheck()
    {
        turnStatus = TURN_STATUS.CALCLATING;

        List<SquareController> listX = new List<SquareController>();
        List<SquareController> listY = new List<SquareController>();
        List<SquareController> destroySquares = new List<SquareController>();

        int point = 0;


        int width = squares.GetLength(0);
        int height = squares.GetLength(1);
        SquareController square;
        // Clears both check flags on every piece, so each pass judges every run afresh.
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {

                square = squares[x, y];
                if (square.GetNumber())
                {
                    square.GetNumber().CheckedXInAllCheck = false;
                    square.GetNumber().CheckedYInAllCheck = false;
                }
            }
        }


        /* 端から判定していく*/
        for (int col = 0; col < colCount; col++)
        {

            for (int row = 0; row < colCount; row++)
            {
                // Columns go left to right and rows bottom to top, and only NUMBER pieces start a
                // run.
                if (squares[col, row].GetNumber() && squares[col, row].GetNumber().Type == NumberController.NUMBER_TYPE.NUMBER)
                {
                    if (!listX.Exists(c => c == squares[col, row]))
                    {

                        var line = CheckX(squares[col, row]);
                        // チェク終わり後数字が繋がってたら加える
                        if (line != null)
                        {
                            RenderLine(line, true);
                            point += GetNorma();
                            listX.AddRange(line);
                            MakeNumber(GetNorma()); // ここで数字を作る
                            deleteCount++;
                            comboCount++;
                        }
                    }

                    if (!listY.Exists(c => c == squares[col, row]))
                    {
                        var line = CheckY(squares[col, row]);
                        // A vertical run needs two or more squares, so a single square equal to
                        // the target is counted once, through CheckX.
                        if (line != null && line.Count != 1)
                        {
                            RenderLine(line, false);
                            point += GetNorma();
                            listY.AddRange(line);
                            MakeNumber(GetNorma()); // ここで数字を作る
                            deleteCount++;
                            comboCount++;
                        }
                    }

                }
            }
        }

        /* X Y一致チェックのListを足しておいて被りを検査する */
        foreach (var sc in listX)
        {
            // A square in both lists leaves the vertical list, counts as a cross and takes back
            // one combo. Two crossing runs give comboCount 2 - 1 = 1 and crossCount 1.
            if (listY.Exists(c => c == sc))
            {
                listY.Remove(sc);
                crossCount++;
                comboCount--;
            }
        }

        destroySquares.AddRange(listX);
        destroySquares.AddRange(listY);


        if (destroySquares.Count > 0)
        {
            DamageNextObstract(destroySquares);
            // 列を消す
            BreakNumber(destroySquares);
        }


        // A score schedules points and another pass after the delay, so clearing cascades until a
        // pass finds nothing. Only then does EndCalclate run, provided the status is still
        // CALCLATING.
        if (point > 0)
        {
            GetPointAllCheck(point);
        }
        else if (turnStatus == TURN_STATUS.CALCLATING)
        {
            EndCalclate();
        }
    }

    /// <summary>
    /// If the finished cascade scored, the target advances, one step counts toward a level-up and
    /// the board is rechecked, since the new target may already match. Otherwise the bonus stage
    /// starts, and once the count has reached levelUpCount the level rises and an obstacle is
    /// dropped.
    /// </summary>
    protected virtual void EndCalclate()
    {
        if (isGetPoint)
        {
            levelUpCountDown++;

            SetNextNorma();
            isGetPoint = false;

            StartCoroutine(NextNormaCheck());
        }
        else
        {
            this.turnStatus = TURN_STATUS.ANIMATION;

            if (levelUpCountDown >= levelUpCount)
            {
                LevelUp();
                StartCoroutine(CreateObstacle());
            }
        }
    }

    private IEnumerator NextNormaCheck()
    {
        // Waits breakNumberTime so the target animation runs before the recheck.
        yield return new WaitForSeconds(breakNumberTime);
        AllCheck();
    }

    protected virtual void GetPointAllCheck(int point)
    {
        StartCoroutine(AllCheckGetPoint(point));
        // Marks the cascade as scoring, which EndCalclate reads later.
        isGetPoint = true;
    }

    private IEnumerator AllCheckGetPoint(int point)
    {
        // Same timing as AfterBreakNumber: points land only after the broken numbers start
        // disappearing.
        yield return new WaitForSeconds(breakNumberTime);
        GetPoint(point);
        AllCheck();
    }


    private void LevelUp()
    {
        level++;
        // Each level starts counting target advances from zero again.
        levelUpCountDown = 0;
        SetLevel();
    }

    protected void SetLevel(bool all = false)
    {
        // Integer division: level 12 needs 3 + 2 = 5 advances, and level 20 or higher hits the cap
        // of 7.
        levelUpCount = 3 + level / 5;
        if (levelUpCount > 7) levelUpCount = 7;
    }

    private void DamageNextObstract(List<SquareController> scs)
    {
        // For each broken square, every side neighbour holding a non-NUMBER piece takes damage
        // equal to the broken number. An obstacle touching two broken squares is hit twice.
        foreach (var sc in scs)
        {

            var next = GetNextSquare(sc);
            foreach (var s in next)
            {
                if (s.GetNumber() && s.GetNumber().Type != NumberController.NUMBER_TYPE.NUMBER)
                {
                    // Expects every non-NUMBER piece on the board to carry an ObstacleController.
                    ObstacleController oc = (ObstacleController)s.GetNumber();

                    oc.Damage(sc.GetNumber().GetNumber());
                }
            }

        }
    }

    private List<SquareController> GetNextSquare(SquareController sc)
    {
        var next = new List<SquareController>();

        // Each neighbour is found by a linear search over all squares; neighbours off the board
        // are simply absent from the result.
        var uSc = Array.Find(squares.Cast<SquareController>().ToArray(), c => (c.X == sc.X) && (c.Y == sc.Y + 1));
        if (uSc) next.Add(uSc);
        var bSc = Array.Find(squares.Cast<SquareController>().ToArray(), c => (c.X == sc.X) && (c.Y == sc.Y - 1));
        if (bSc) next.Add(bSc);
        var lSc = Array.Find(squares.Cast<SquareController>().ToArray(), c => (c.X == sc.X - 1) && (c.Y == sc.Y));
        if (lSc) next.Add(lSc);
        var rSc = Array.Find(squares.Cast<SquareController>().ToArray(), c => (c.X == sc.X + 1) && (c.Y == sc.Y));
        if (rSc) next.Add(rSc);

        return next;
    }

    private List<SquareController> GetConnectSquare(SquareController sc)
    {
        // sc comes first, followed by the right, left, up and down runs, each stopping at the
        // first empty square or obstacle.
        var connect = new List<SquareController>();

        connect.Add(sc);

        int originX = sc.X;
        var col = colCount;
        // X軸右側チェック
        for (int x = originX + 1; x < col; ++x)
        {
            var next = GetNextSquare(x, sc.Y);
            if (next.GetNumber() && next.GetNumber().Type == NumberController.NUMBER_TYPE.NUMBER)
            {
                connect.Add(next);
            }
            else
            {
                break;
            }

        }

        //X軸左側チェック
        for (int x = originX - 1; x >= 0; --x)
        {
            var next = GetNextSquare(x, sc.Y);
            if (next.GetNumber() && next.GetNumber().Type == NumberController.NUMBER_TYPE.NUMBER)
            {
                connect.Add(next);
            }
            else
            {
                break;
            }
        }

        int originY = sc.Y;


        //Y軸右側チェック
        for (int y = originY + 1; y < col; ++y)
        {
            var next = GetNextSquare(sc.X, y);
            if (next.GetNumber() && next.GetNumber().Type == NumberController.NUMBER_TYPE.NUMBER)
            {
                connect.Add(next);
            }
            else
            {
                break;
            }

        }

        //Y軸左側チェック
        for (int y = originY - 1; y >= 0; --y)
        {
            var next = GetNextSquare(sc.X, y);
            if (next.GetNumber() && next.GetNumber().Type == NumberController.NUMBER_TYPE.NUMBER)
            {
                connect.Add(next);
            }
            else
            {
                break;
            }

        }


        return connect;
    }

    private SquareController GetNextSquare(int nextX, int nextY)
    {
        // Linear search by coordinates; returns null when no square has them.
        return Array.Find(squares.Cast<SquareController>().ToArray(), c => (c.X == nextX) && (c.Y == nextY));
    }

    // 得点を計算
    public virtual void GetPoint(int point)
    {

        // Both the in-game and the result score texts are refreshed, then the stored best is
        // checked.
        score += point;

        scoreText.text = score.ToString("#,##0");

        resultScoreText.text = score.ToString("#,##0");

        DispHighScore();
    }

    protected virtual void DispHighScore()
    {
        // Uses <= so a tie also counts. The stored best is written while playing, so it follows
        // the score up.
        int highS = PlayerPrefs.GetInt(Const.prefHighScore + mode + "_" + colCount, 0);
        if (highS <= score)
        {
            PlayerPrefs.SetInt(Const.prefHighScore + mode + "_" + colCount, score);
            highScoreText.text = score.ToString("#,##0");
            if (resultBestText) resultBestText.text = score.ToString("#,##0");
            isHighScore = true;
        }
    }

    public void GetCoin(int count)
    {
        // Adds to the round's coins; they go to CoinMaster only at the end of the round.
        coin += count;
        coinText.text = coin.ToString("#,##0");
    }

    // 数字を消す
    private void BreakNumber(List<SquareController> scs)
    {

        // Squares already emptied, for example by an earlier entry, are skipped.
        foreach (SquareController value in scs)
        {
            if (value.GetNumber())
            {
                DestroyNumber(value.GetNumber());
            }
        }
    }

    /// <summary>
    /// The piece leaves its square and numbersInBoard at once, so checks and saves stop seeing it;
    /// only the visual removal is delayed.
    /// </summary>
    public void DestroyNumber(NumberController nc, bool immediately = false)
    {
        seC.PlayPreEraseSe();

        nc.GetSquare().SetNumber(null);
        numbersInBoard.Remove(nc);
        if (immediately)
        {
            DropNumberExec(nc.gameObject);
        }
        else
        {
            StartCoroutine(DropNumber(nc.gameObject));
        }

    }

    private void DropNumberExec(GameObject numObj)
    {
        // NUMBER pieces play Explode and other pieces run BreakObstacle; either way the object is
        // destroyed 0.5 s later to leave time for the effect.
        if (numObj.GetComponent<NumberController>().Type == NumberController.NUMBER_TYPE.NUMBER)
        {
            numObj.GetComponent<Animator>().SetTrigger("Explode");
        }
        else
        {
            numObj.GetComponent<ObstacleController>().BreakObstacle();
        }

        Destroy(numObj, 0.5f);
    }

    private IEnumerator DropNumber(GameObject numObj)
    {

        // 時間をまつ
        yield return new WaitForSeconds(breakNumberTime);
        DropNumberExec(numObj);

        seC.PlayEraseSe();

    }

    /// <summary>
    /// Lays out the grid of squares to fit the board sprite and records each square's column and
    /// row.
    /// </summary>
    protected virtual void CreateBoard()
    {
        if (colCount == 7) squareOffset = 0.03f;

        squares = new SquareController[colCount, colCount];

        // The board is treated as square: its width sizes both axes.
        float boardWidth = board.GetComponent<SpriteRenderer>().bounds.size.x;

        // マスひとつの大きさ
        float oneSquare = (boardWidth - squareOffset * 2) / colCount - squareOffset;
        float eachSquares = (boardWidth - squareOffset * 2) / colCount;

        // スケール計算  
        float scale = oneSquare / square.GetComponent<SpriteRenderer>().bounds.size.x;

        // マスのトータルサイズ
        float totalSize = oneSquare * colCount + squareOffset * (colCount - 1);

        // 原点ポジション
        Vector2 originSquPos = new Vector2(board.transform.position.x - boardWidth / 2 + (boardWidth - totalSize) / 2 + oneSquare / 2, board.transform.position.y - boardWidth / 2 + (boardWidth - totalSize) / 2 + oneSquare / 2);

        for (int row = 0; row < colCount; row++)
        {
            for (int col = 0; col < colCount; col++)
            {
                GameObject newSq = Instantiate(square);
                // スクエアの大きさ取得
                Vector2 sqareSize = newSq.GetComponent<BoxCollider2D>().size;
                newSq.transform.localScale = new Vector2(scale, scale); // スケールを変える
                // ポジション算出
                Vector2 pos = originSquPos;

                pos.x += (oneSquare + squareOffset) * col;
                pos.y += (oneSquare + squareOffset) * row;

                // With no parent yet, localPosition is a world position; SetParent then keeps that
                // world position.
                newSq.transform.localPosition = pos;
                newSq.name = "Square_" + col + "_" + row;

                newSq.transform.SetParent(board.transform);

                newSq.GetComponent<SquareController>().X = col;
                newSq.GetComponent<SquareController>().Y = row;


                // The collider covers the full 0.92 pitch in the square's own scale, so clicks in
                // the gaps still hit a cell.
                sqareSize.x = eachSquares / scale;
                sqareSize.y = eachSquares / scale;
                newSq.GetComponent<BoxCollider2D>().size = sqareSize;

                // 配列にStorage入れる
                squares[col, row] = newSq.GetComponent<SquareController>();

            }
        }
    }

    private void Finish()
    {
        // Stops input and the clock before the subclass hook decides how the round ends.
        isPlaying = false;
        isFinished = true;
        JudgeFinish();
    }

    protected virtual void JudgeFinish()
    {
        // Here finishing always means game over.
        GameOver();
    }

    public void GameOver()
    {

        // Order: show the panel, log analytics and leaderboard, then bank coins, delete the save
        // and store play time.
        DispGameOverPanel();
        RecordHighScore();
        AfterFinish();
    }

    protected void AfterFinish()
    {
        FindObjectOfType<CoinMaster>().AddCoin(coin);

        if (PlayerPrefs.HasKey(Const.prefSave))
        {
            // Removing the save keeps a finished round from being resumed.
            PlayerPrefs.DeleteKey(Const.prefSave);
        }

        SaveTotalPlayTime();
    }

    protected virtual void RecordHighScore()
    {
        GAManager manager = FindObjectOfType<GAManager>();
        // Play time goes in whole minutes, rounded down: 150 s logs as 2.
        manager.GaPlayLog(score, level, Mathf.FloorToInt(playTime / 60f));
        if (isHighScore)
        {
            manager.GaHighScoreLog(level);
            WriteLeaderBoard(score);
        }
    }


    protected virtual void DispGameOverPanel()
    {
        // The result texts were already kept up to date by GetPoint and DispHighScore.
        finishPanel.SetActive(true);
        finishAnim.SetTrigger("Finish");
        seC.PlayFinishSe();
    }


    private void WriteLeaderBoard(int newScore)
    {
        // The ID depends on platform, board size and mode. Other sizes fall back to the 5-column
        // endless board, and on other platforms the ID stays empty.
        string id = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            switch (colCount)
            {
                case 4:
                    if (mode == 0)
                    {
                        id = "LEADERBOARD_ENDLESS4_ID";
                    }
                    else
                    {
                        id = "LEADERBOARD_SPEED4_ID";
                    }
                    break;
                case 5:
                    if (mode == 0)
                    {
                        id = "LEADERBOARD_ENDLESS5_ID";
                    }
                    else
                    {
                        id = "LEADERBOARD_SPEED5_ID";
                    }
                    break;
                case 7:
                    if (mode == 0)
                    {
                        id = "LEADERBOARD_ENDLESS7_ID";
                    }
                    else
                    {
                        id = "LEADERBOARD_SPEED7_ID";
                    }
                    break;

                default:
                    id = "LEADERBOARD_ENDLESS5_ID";
                    break;
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            switch (colCount)
            {
                case 4:
                    if (mode == 0)
                    {
                        id = Const.iosEndless4LeaderBoardId;
                    }
                    else
                    {
                        id = Const.iosSpeed4LeaderBoardId;
                    }
                    break;
                case 5:
                    if (mode == 0)
                    {
                        id = Const.iosEndless5LeaderBoardId;
                    }
                    else
                    {
                        id = Const.iosSpeed5LeaderBoardId;
                    }
                    break;
                case 7:
                    if (mode == 0)
                    {
                        id = Const.iosEndless7LeaderBoardId;
                    }
                    else
                    {
                        id = Const.iosSpeed7LeaderBoardId;
                    }
                    break;

                default:
                    id = Const.iosEndless5LeaderBoardId;
                    break;
            }
        }

        if (Social.localUser.authenticated)
        {
            // A score is only reported by a signed-in user with a score above 0, and the result
            // callback ignores success.
            if (newScore > 0) Social.ReportScore(newScore, id, (bool success) => { });
        }
    }


    public List<NumberController> GetNumbers()
    {
        // Returns the live list itself, not a copy.
        return numbersInBoard;
    }

    public List<NumberController> GetNumbers(NumberController.NUMBER_TYPE type)
    {
        // Returns a new filtered list.
        return numbersInBoard.FindAll(c => c.Type == type);
    }

    /// <summary>
    /// Called once per matched run with the target; empty in this class.
    /// </summary>
    protected virtual void MakeNumber(int num)
    {

    }

    public void ResetTimer()
    {
        timer = limitTime;
    }

    public int GetLevel()
    {
        return level;
    }
    public float GetPlayTime()
    {
        return playTime;
    }

    public int GetScore()
    {
        return score;
    }

    public void SaveTotalPlayTime(){
        // Adds this round's play time to the stored total; called from AfterFinish.
        PlayerPrefs.SetFloat(Const.prefTotalPlayTime,PlayerPrefs.GetFloat(Const.prefTotalPlayTime, 0f) +  playTime);
    }

    private void ComboAnim()
    {
        // Combo needs comboCount above 1 and crosses need crossCount above 0. The first animation
        // starts at 0.01 s and a second one 1.5 s later. For example, comboCount 3 pays 30 points
        // and 3 coins, crossCount 1 then pays 7 points at 1.51 s, and END follows at 3.01 s.
        if (animating) return; // コンボ再生中は抜ける

        float time = 0.01f;

        if (comboCount > 1)
        {
            animating = true;

            comboCountText.text = comboCount.ToString() + "X"; // コンボ数をセット

            StartCoroutine(StartAnimation(comboAnim, "combo", time, comboBonus * comboCount,comboCount));

            time += 1.5f;
        }

        // クロスクロスム
        if (crossCount > 0)
        {
            animating = true;

            crossCountText.text = crossCount.ToString() + "X"; // クロス数をセット

            StartCoroutine(StartAnimation(crossAnim, "cross", time, crossBonus * crossCount,crossCount));
            time += 1.5f;
        }

        if (animating)
        {
            StartCoroutine(ChangeStatus(time));
        }
        else
        {
            // With nothing to show, the turn ends on the next frame.
            this.turnStatus = TURN_STATUS.END;
        }



    }

    private IEnumerator StartAnimation(Animator anim, string trigger, float t, int point,int coinCount)
    {
        // Each bonus pays its points and coins only when its animation fires.
        yield return new WaitForSeconds(t);
        anim.SetTrigger(trigger);
        GetPoint(point);
        GetCoin(coinCount);
    }

    private IEnumerator ChangeStatus(float t)
    {

        yield return new WaitForSeconds(t);
        // Frees ComboAnim and ends the turn once every queued bonus has played.
        animating = false;
        this.turnStatus = TURN_STATUS.END;
    }

    public virtual void TurnEnd()
    {

        // Per-turn counters reset here, before the reserve is refilled.
        turnCount++;

        combo = false;
        comboCount = 0;
        crossCount = 0;

        CreateNumbers();

        if (mode == 1)
        {
            // 数字作った後に新しいリミットを設定する
            timer = limitTime;
        }



        this.turnStatus = TURN_STATUS.NONE;

        // A full board ends the round. Otherwise a new snapshot is appended, which TurnsBack can
        // later return to.
        if (!Judge())
        {
            Finish();
        }
        else
        {
            SaveData();
        }
    }

    // 以下セーブロードの処理

    // ゲームヘッダー情報のセーブ
    protected virtual void SaveHeader(Save s)
    {
        // Header fields saved beside the pieces; SetAll reads back the same fields.
        s.sceneName = SceneManager.GetActiveScene().name;
        s.colCount = colCount;
        s.mode = mode;
        s.score = score;
        s.normas = normas;
        s.isHighScore = isHighScore;
        s.deleteCount = deleteCount;
        s.levelUpCountDown = levelUpCountDown;
        s.level = level;
        s.turnCount = turnCount;
        s.coin = coin;
        s.playTime = playTime;
        s.hitpoint = speedHitPoint;

    }

    // スクエアにのっている数字をセーブ
    protected virtual void SaveNumbers(Save s)
    {

        // Board pieces are saved with coordinates, type and target flag; reserve numbers are saved
        // in the slot matching their reserve index.
        foreach (NumberController nc in numbersInBoard)
        {
            s.numbersInBoard.Add(new SaveNumber(nc.X, nc.Y, nc.GetNumber(), nc.Type, nc.GetTarget()));
        }

        // 予約場所の数字
        for (int i = 0; i < reserveSquare.Length; i++)
        {
            if (reserveSquare[i].GetNumber())
            {
                var nc = reserveSquare[i].GetNumber();
                s.numbersInReserveSc[i] = new SaveNumber(nc.X, nc.Y, nc.GetNumber(), nc.Type, nc.GetTarget());
            }
        }
    }

    // ボードにのった数字を削除 リセット
    private void InitializeBoard()
    {

        // Clears only the grid; reserve numbers are not in numbersInBoard and are left alone.
        foreach (NumberController nc in numbersInBoard)
        {
            nc.GetSquare().SetNumber(null);
            Destroy(nc.gameObject);

        }

        numbersInBoard.Clear();

    }

    public void CreateReserveNumber(SquareController sc)
    {
         // Gives a reserve square a new random value within GetSetNum's range.
         CreateReserveNumber(GetSetNum(),sc);
    }

    // 保留スクエアに数字を作る
    private void CreateReserveNumber(int num,SquareController sc)
    {
        // Not added to numbersInBoard; reserve numbers stay outside the board list.
        var go = Instantiate(number);
        go.transform.SetParent(sc.transform, false);
        go.transform.localScale = Vector2.one;

        var nc = go.GetComponent<NumberController>();


        nc.SetNumber(num); // 数字をセット
        nc.X = sc.X;
        nc.Y = sc.Y;
        nc.Type = NumberController.NUMBER_TYPE.NUMBER;

        sc.SetNumber(nc, true);
    }

    public virtual int GetSetNum()
    {
        // Upper bound: target / 2 for targets of 9 or more, otherwise target - 3, and never below
        // 3. Target 6 gives 1 to 3, target 9 gives 1 to 4, and target 14 gives 1 to 7.
        int norma = 10;
        if (GetNorma() >= 9)
        {
            norma = GetNorma() / 2;
        }
        else
        {
            norma = GetNorma() - 3;
        }

        if (norma < 3) norma = 3;

        return UnityEngine.Random.Range(1, norma + 1);

    }

    protected void CreateNumber(int num, SquareController sc, bool isTarget)
    {

        // Used when restoring saves; DropOffOnSc puts the number on its square rather than
        // parenting it here.
        GameObject go = Instantiate(number);

        go.transform.localScale = Vector2.one;

        NumberController nc = go.GetComponent<NumberController>();


        nc.SetNumber(num); // 数字をセット
        nc.Type = NumberController.NUMBER_TYPE.NUMBER;

        nc.DropOffOnSc(sc, false);

        nc.SetTarget(isTarget);
    }


    protected virtual NumberController CreateObstacle(int num, SquareController sc, NumberController.NUMBER_TYPE type, bool isTarget)
    {

        // Rebuilds a saved obstacle of any non-NUMBER type, locked in place and registered on the
        // board.
        GameObject go = Instantiate(obstacle);
        go.transform.SetParent(sc.transform, false);
        go.transform.localScale = Vector2.one;

        go.GetComponent<BoxCollider2D>().enabled = false;

        NumberController nc = go.GetComponent<NumberController>();

        nc.IsDraggable = false;
        nc.Type = type;

        nc.SetNumber(num); // 数字をセット
        nc.X = sc.X;
        nc.Y = sc.Y;
        nc.SetTarget(isTarget);

        numbersInBoard.Add(nc);
        sc.SetNumber(nc);

        return nc;
    }

    public SquareController GetSquare(int X, int Y)
    {
        // Linear search; returns null for coordinates outside the board.
        return Array.Find(squares.Cast<SquareController>().ToArray(), c => (c.X == X && c.Y == Y));
    }

    public void DeleteSave()
    {
        // Deletes every stored snapshot at once.
        if (PlayerPrefs.HasKey(Const.prefSave))
        {
            PlayerPrefs.DeleteKey(Const.prefSave);
        }
    }

    protected virtual Save CreateSaveData()
    {

        // Header first, then the pieces; a subclass can add fields by overriding either step.
        var save = new Save();

        SaveHeader(save);
        SaveNumbers(save);

        return save;

    }

    public virtual void SaveData(bool overwrite = false)
    {

        // overwrite replaces the newest snapshot instead of appending one.
        SaveGroupData(CreateSaveData(), overwrite);
    }

    public virtual void SaveGroupData(Save s, bool overwrite)
    {

        //前回データまで取得
        SaveGroup sg = LoadGroupData();

        // With nothing stored yet, a new group is started.
        if (sg == null)
        {
            sg = new SaveGroup();
        }

        //上書き保存時は削除して保存
        if (!overwrite || sg.saves.Count == 0)
        {
            sg.saves.Add(s);
        }
        else
        {
            sg.saves[sg.saves.Count - 1] = s;
        }

        //バックアップは２つまで
        if (sg.saves.Count > 2)
        {
            int count = sg.saves.Count - 2;
            for (int i = 0; i < count; i++)
            {
                sg.saves.RemoveAt(0);
            }
        }

        saveCount = sg.saves.Count;

        SaveGroupData(sg);
    }

    protected virtual void SaveGroupData(SaveGroup sg)
    {

        // Stored as one JSON string and flushed to disk right away.
        string sd = JsonUtility.ToJson(sg);
        PlayerPrefs.SetString(Const.prefSave, sd);
        PlayerPrefs.Save();
    }

    public void TurnsBack(int count)
    {

        // Rebuilds the game from the snapshot count steps back, then drops the newer snapshots so
        // it becomes the latest. With [B, C] and count 1, B is loaded and the store is left as
        // [B].
        Initialize(); // 初期化
        CreateAll(count); // まとめて作成

        //セーブのバック
        SaveGroup sg = LoadGroupData();
        for (int i = 0; i < count; i++)
        {
            sg.saves.RemoveAt(sg.saves.Count - 1);
        }
        saveCount = sg.saves.Count;
        SaveGroupData(sg);
    }

    // ゲーム情報初期化
    private void Initialize()
    {
        // Resets the values that SetAll builds on by adding, such as coin via GetCoin, and clears
        // both the board and the reserve.
        score = 0;
        coin = 0;
        isHighScore = false;
        playTime = 0;
        InitializeBoard();

        foreach (var sc in reserveSquare)
        {
            if (sc.GetNumber())
            {
                Destroy(sc.GetNumber().gameObject);
                sc.SetNumber(null);
            }
        }
    }

    protected Save LoadData(int preCount)
    {
        SaveGroup sg = LoadGroupData();

        // preCount 0 means the newest snapshot; too large a value is clamped to the oldest. With
        // two snapshots, preCount 5 loads index 0.
        if (sg != null && sg.saves.Count != 0 && preCount >= sg.saves.Count)
        {
            preCount = sg.saves.Count - 1;
        }
        saveCount = sg.saves.Count;
        return sg.saves[sg.saves.Count - 1 - preCount];

    }

    protected virtual SaveGroup LoadGroupData()
    {

        SaveGroup sg = null;
        // Returns null when nothing is stored.
        string sd = PlayerPrefs.GetString(Const.prefSave, string.Empty);
        if (sd != string.Empty)
        {
            sg = JsonUtility.FromJson<SaveGroup>(sd);
        }
        return sg;

    }

    protected void CreateAll()
    {
        // Loads the newest snapshot.
        CreateAll(0);
    }

    // 保存されているものをすべて作る
    protected virtual void SetAll(Save s)
    {

        // The static board size and mode are restored too, so the high-score key matches the saved
        // round.
        colCount = s.colCount;
        mode = s.mode;
        score = s.score;
        scoreText.text = score.ToString("#,##0");
        isHighScore = s.isHighScore;

        int highScore = 0;
        // A round already flagged as a high score shows its own score as the best.
        if (isHighScore)
        {
            highScore = score;
        }
        else
        {
            highScore = PlayerPrefs.GetInt(Const.prefHighScore + mode + "_" + colCount, 0);
        }
        highScoreText.text = highScore.ToString("#,##0");
        if (resultBestText) resultBestText.text = highScore.ToString("#,##0");
        resultScoreText.text = score.ToString("#,##0");

        deleteCount = s.deleteCount;

        GetCoin(s.coin);

        turnCount = s.turnCount;
        levelUpCountDown = s.levelUpCountDown;
        level = s.level;
        // Recomputes levelUpCount from the restored level.
        SetLevel(true);
        normas = s.normas;
        DispNorma();

        playTime = s.playTime;

        speedHitPoint = s.hitpoint;

        // Clears any current pieces before the saved ones are rebuilt by type.
        InitializeBoard();

        foreach (SaveNumber sn in s.numbersInBoard)
        {
            if (sn.Type == NumberController.NUMBER_TYPE.NUMBER)
            {
                // 数字作るよ
                CreateNumber(sn.number, GetSquare(sn.X, sn.Y), sn.isTarget);
            }
            else
            {
                CreateObstacle(sn.number, GetSquare(sn.X, sn.Y), sn.Type, sn.isTarget);
                // オブジェクト数字
            }
        }

        // 保留場所の数字を作る
        foreach (SaveNumber sn in s.numbersInReserveSc)
        {
            // 保留場所に数字作る
            if (sn.number != 0)
            {
                CreateReserveNumber(sn.number, reserveSquare[sn.X]);
            }
        }

    }

    protected virtual void CreateAll(int backCount)
    {
        // backCount 0 restores the newest snapshot.
        Save s = LoadData(backCount);

        SetAll(s);
    }

    public int GetTurnCount()
    {
        return turnCount;
    }
    public int GetSaveCount()
    {
        // Number of snapshots as of the last save or load; this tells how far a turn-back can go.
        return saveCount;
    }
}
