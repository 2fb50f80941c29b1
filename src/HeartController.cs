/*
 * Shows a life count as a row of heart images. Start caches each heart object's Image, and
 * SetHeart starts a coroutine by name that waits one frame before swapping sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeartController : MonoBehaviour
{
    Image[] heartLists;
    public Sprite[] heartSprites;
    public GameObject[] heartObjs;
    // Start is called before the first frame update
    void Start()
    {
        heartLists = new Image[heartObjs.Length];
        for (int i = 0; i < heartObjs.Length; i++)
        {
            heartLists[i] = heartObjs[i].GetComponent<Image>();
        }
    }

    public void SetHeart(int life)
    {
        StartCoroutine("SetHP", life);
    }

    private IEnumerator SetHP(int life)
    {
        yield return null;
        for(int i=0;i<heartLists.Length;i++)
        {
            // Hearts at index life and above get sprite 1 and lower ones get sprite 0, so with
            // three hearts and life 2, indices 0 and 1 get sprite 0 and index 2 gets sprite 1.
            if (life <= i)
            {
                heartLists[i].sprite = heartSprites[1];
            }
            else
            {
                heartLists[i].sprite = heartSprites[0];
            }
        }
    }
}
