/*
 * A stage button on the map. SetStageNo shows the one-based stage number and styles the node by
 * isReleased, and SetStar fills in the earned star images. OnClick stores the stage in
 * MapStageController.selectedStageNo and loads the game. Clicks are ignored during the first
 * second after Start and on locked stages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageNode : MonoBehaviour {
    MapStageController map;
    int stageNo;

    public bool enabledButton;
    public Text stageNoText;
    public bool isReleased = false;
    public Sprite getStarSp;
    public Image[] starImg;
    public Image btnImage;
    

	// Use this for initialization
	void Start () {
        map = FindObjectOfType<MapStageController>();
        StartCoroutine(EnabledButton());
        
	}

    //連続押し防止
    private IEnumerator EnabledButton()
    {
        yield return new WaitForSeconds(1.0f);
        enabledButton = true;
    }

	// Update is called once per frame
	void Update () {
		
	}

    public void SetStageNo(int no, Sprite img)
    {
        this.stageNo = no;
        // stageNo is zero-based, so stage 0 is shown as "1".
        stageNoText.text = (stageNo + 1).ToString();

        // isReleased must be set before this call, because only this call applies it to the star
        // images and the text colour.
        if (isReleased)
        {
            for(int c = 0; c < starImg.Length; c++)
            {
                starImg[c].gameObject.SetActive(true);
            }

            stageNoText.color = new Color(10.0f/255, 0, 97.0f/255);
        }
        else
        {
            stageNoText.color = Color.gray;
        }

        btnImage.sprite = img;

    }

    public void SetStar(int count)
    {
        // count must not be more than starImg.Length.
        for(int c = 0; c < count; c++)
        {
            starImg[c].sprite = getStarSp;
        }        
    }

    public void OnClick()
    {
        if (!enabledButton)
        {
            return;
        }

        if (!isReleased)
        {
            return;
        }
       
        MapStageController.selectedStageNo = stageNo;
        map.LoadGame();
    }


    
}
