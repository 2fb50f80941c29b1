/*
 * Drives one number tile. The tile slides between squares, can be dragged onto an empty square,
 * and lights a frame over the square under the raised pointer. Dropping hands the tile to that
 * square and to GameMaster and locks dragging, and a coroutine then starts the turn.
 * SquareController calls SetSquare, which sets up the slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class NumberController : MonoBehaviour
{
	public enum NUMBER_STATUS
	{
		NONE,
		MOVING,
		CHANGING
	}

	public enum NUMBER_TYPE
	{
		NUMBER,
		OBSTACLE,
		DYNAMITE
	}

	public TextMeshPro numberText;
	private Sprite[] sprites;
	protected int number;
	private SquareController sc;
	private SquareController preSc;
	protected SpriteRenderer sr;
	public GameObject frameObj;
	protected GameMaster gm;
	protected bool isTarget;

	public GameObject targetIcon;

	public NUMBER_STATUS status;

	public bool movingToSc;
	private float moveTimer;
	/// <summary>
	/// This is the duration in seconds of one square-to-square slide.
	/// </summary>
	private float moveSpeed = 0.3f;
	private SeController SeC;
	/// <summary>
	/// Squares added through SetMovePath. CheckPath reports whether a square is absent from this
	/// list.
	/// </summary>
	List<SquareController> movePathScs = new List<SquareController>();

	public int X { get; set; }
	public int Y { get; set; }
	bool IsDragging { get; set; }
	public bool IsDraggable { get; set; }
	public bool IsSum { get; set; }
	public NUMBER_TYPE Type { get; set; }
	public bool CheckedXInAllCheck { get; set; }
	public bool CheckedYInAllCheck { get; set; }
	void Start()
	{
		if (frameObj)
		{
			frameObj.SetActive(false);
		}
		gm = FindObjectOfType<GameMaster>();
		SeC = FindObjectOfType<SeController>();
		IsDraggable = true;
		numberText.GetComponent<MeshRenderer>().sortingOrder = 2;
		numberText.GetComponent<MeshRenderer>().sortingLayerName = "Number";
	}


	/// <summary>
	/// The held tile sits one world unit above the pointer, and drag hit tests use that raised
	/// point too.
	/// </summary>
	float pickupOffset = 1;
	void Update()
	{
		// A slide runs only when the previous square is on the board (Y >= 0) and differs from the
		// current square. At moveTimer 0.15 of 0.3, the tile sits halfway.
		if (preSc && preSc.Y >= 0 && sc && sc != preSc)
		{
			moveTimer += Time.deltaTime;
			if (moveTimer >= moveSpeed)
			{
				moveTimer = moveSpeed;
				movingToSc = false;
			}
			transform.position =
				Vector2.Lerp(
					preSc.transform.position,
					sc.transform.position,
					moveTimer / moveSpeed
				);
			// When the slide ends, the previous square becomes the current one, so sliding stops
			// until SetSquare changes sc.
			if (moveTimer == moveSpeed)
			{
				preSc = sc;
				moveTimer = 0;
			}
		}

		// Input is ignored while play is paused or the tile is locked. If the game finishes
		// mid-drag, the lift effect is undone and the tile snaps back to its square.
		if (!gm.isPlaying || !IsDraggable)
		{
			if (gm.isFinished)
			{
				if (IsDragging)
				{
					DropOff();
					IsDragging = false;

					transform.localPosition = Vector2.zero;
					frameObj.SetActive(false);
				}
			}
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			// クリックの判定
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// マウスがあったらnullじゃない
			Collider2D col2d = Physics2D.OverlapPoint(point);
			// OverlapPoint returns a single collider, so a pick-up needs that collider to be this
			// tile.
			if (col2d &&
				col2d.gameObject == gameObject)
			{
				PickUp();
				IsDragging = true;
			}
		}
		else if (Input.GetMouseButton(0))
		{
			// ドラッグ中の座標更新
			if (IsDragging)
			{
				Vector3 oneFrontPoint =
					Camera.main.ScreenToWorldPoint(Input.mousePosition);
				oneFrontPoint.y += pickupOffset;
				Collider2D[] cols = Physics2D.OverlapPointAll(oneFrontPoint);
				foreach (Collider2D col in cols)
				{
					// The frame moves to the first empty square under the raised point, and hides
					// if an occupied square is met first.
					if (col && col.tag == "Square" && !col.GetComponent<SquareController>().GetNumber())
					{
						if (!frameObj.activeSelf || frameObj.transform.parent != col.transform)
						{
							frameObj.transform.SetParent(col.transform, false);
							frameObj.transform.localPosition = Vector2.zero;
							frameObj.SetActive(true);
							break;
						}
					}
					else if (col && col.tag == "Square" && col.GetComponent<SquareController>().GetNumber())
					{
						frameObj.SetActive(false);
						break;
					}
				}
				if (cols.Length == 0)
				{
					frameObj.SetActive(false);
				}
				Vector2 point =
					Camera.main.ScreenToWorldPoint(Input.mousePosition);
				point.y += pickupOffset;
				transform.position = point;
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			// クリック終了そして変数初期化
			if (IsDragging)
			{
				// While a turn is running, releasing returns the tile to its square instead of
				// placing it.
				if (gm.turnStatus != GameMaster.TURN_STATUS.NONE)
				{
					DropOff();
					IsDragging = false;

					transform.localPosition = Vector2.zero;
					frameObj.SetActive(false);
					return;
				}
				DropOff();
				IsDragging = false;
				Vector3 oneFrontPoint =
					Camera.main.ScreenToWorldPoint(Input.mousePosition);
				oneFrontPoint.y += pickupOffset;
				Collider2D[] cols = Physics2D.OverlapPointAll(oneFrontPoint);
				bool isPut = false;
				// The tile is placed on the first empty square under the raised point. Otherwise
				// it snaps back.
				foreach (Collider2D col in cols)
				{
					if (col && col.tag == "Square" && !col.GetComponent<SquareController>().GetNumber())
					{
						SquareController c = col.GetComponent<SquareController>();
						DropOffOnSc(c);
						isPut = true;
						break;
					}
				}
				if (!isPut)
				{
					transform.localPosition = Vector2.zero;
					frameObj.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// PickUp and DropOff are exact inverses: alpha 0.8 versus 1, scale times or divided by 1.5,
	/// and sorting order 2 to 20 and back to 2. Both use sr, which SetNumber fills.
	/// </summary>
	public void PickUp()
	{
		var color = sr.color;
		color.a = 0.8f;
		sr.color = color;
		// 持ち上げたときのscale変更
		Vector2 scale = transform.localScale;
		scale *= 1.5f;
		transform.localScale = scale;
		// With its own collider off, the raised-point hit tests during a drag do not find the tile
		// itself.
		GetComponent<BoxCollider2D>().enabled = false;
		// 手で持ち上げたとき数値が隠れないように順番を変える
		sr.sortingOrder *= 10;
		numberText.GetComponent<MeshRenderer>()
					.sortingOrder *= 10;
	}

	public void DropOff()
	{
		var color = sr.color;
		color.a = 1;
		sr.color = color;
		// 持ち上げ効果を解除
		Vector2 scale = transform.localScale;
		scale /= 1.5f;
		transform.localScale = scale;
		GetComponent<BoxCollider2D>().enabled = true;
		sr.sortingOrder /= 10;
		numberText.GetComponent<MeshRenderer>()
					.sortingOrder /= 10;
	}

	/// <summary>
	/// When userDrop is false, the turn coroutine and sound are skipped and the square is told the
	/// placement came from a bulk creation. In every case the old square is cleared, the tile is
	/// registered and dragging is locked.
	/// </summary>
	public void DropOffOnSc(SquareController onSc, bool userDrop = true)
	{
		if (userDrop)
		{
			StartCoroutine(TurnStart());
			SeC.PlayPutSe();
		}
		if (sc)
		{
			sc.SetNumber(null);
		}

		// ドロップが終わったらコライダをオフにする
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<Animator>().SetTrigger("DropOff");

		onSc.SetNumber(this, !userDrop);

		// gm can be unset if this runs before Start.
		if (gm)
		{
			gm.AddNumber(this, userDrop);
		}
		else
		{
			gm = FindObjectOfType<GameMaster>();
			gm.AddNumber(this, userDrop);
		}
		Destroy(frameObj);

		IsDraggable = false;
	}

	private IEnumerator TurnStart()
	{
		// After waiting one frame, the turn starts only if none is running, and the status is
		// checked again after the 0.4 s wait before it is set to START.
		yield return null;
		if (gm & gm.turnStatus != GameMaster.TURN_STATUS.NONE)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.4f);
		if (gm && gm.turnStatus == GameMaster.TURN_STATUS.NONE)
		{
			gm.turnStatus = GameMaster.TURN_STATUS.START;
		}
	}

	public virtual void SetNumber(int num)
	{
		number = num;
		numberText.text = number.ToString();
		// The random sprite from the number design set is chosen only on the first call, when sr
		// is still unset.
		if (!sr)
		{
			sr = GetComponent<SpriteRenderer>();

			if (Type == NUMBER_TYPE.NUMBER)
			{
				if (sprites == null || sprites.Length == 0)
					sprites = FindObjectOfType<NumberDesignMaster>().GetNumberSprites();
				sr.sprite = sprites[Random.Range(0, sprites.Length)];
			}
		}

		// Three-digit values get the smaller font, so 128 uses 100 and 45 uses 200.
		if (num >= 100)
		{
			numberText.fontSize = 100f;
		}
		else
		{
			numberText.fontSize = 200f;
		}
	}

	public void SetSquare(SquareController s)
	{
		sc = s;
		if (s)
		{
			X = sc.X;
			Y = sc.Y;
		}
		// On the first call, or when the previous square is off-board (Y < 0, as at spawn), the
		// tile takes the new square without sliding. Otherwise it starts at the old square's
		// position, and Update slides it across.
		if (!preSc)
		{
			preSc = sc;
		}
		else if (preSc.Y >= 0)
		{
			// 生成時でないときは移動させる
			transform.position = preSc.transform.position;
		}
		else
		{
			preSc = sc;
		}
	}

	public SquareController GetSquare()
	{
		return sc;
	}

	public int GetNumber()
	{
		return number;
	}

	public void SetTarget(bool isTarget)
	{
		this.isTarget = isTarget;
		if (!targetIcon)
		{
			return;
		}
		if (isTarget)
		{
			targetIcon.SetActive(true);
		}
		else
		{
			targetIcon.SetActive(false);
		}
	}

	public bool GetTarget()
	{
		return isTarget;
	}

	public void SetMovePath(SquareController ssc)
	{
		movePathScs.Add(ssc);
	}

	public void ClearMovePath()
	{
		movePathScs.Clear();
	}

	public bool HasMovePath()
	{
		return movePathScs.Count > 0;
	}

	public bool CheckPath(SquareController sc)
	{
		// Find returns null when sc is absent, so the result is true only for squares not yet on
		// the path.
		return !movePathScs
			.Find(c => c == sc);
	}
}
