/*
 * Animates a LineRenderer that grows from one point to another. SetLine must run first: it stores
 * both ends, fetches the renderer and collapses the line onto the start point. Update then
 * stretches the line over lineTime seconds, and the end marker follows the tip.
 */
using UnityEngine;

public class LineController : MonoBehaviour
{
    private float lineTime = 0.3f;
    bool isExtend = true;
    Vector2 linePos1, linePos2;
    LineRenderer lr;
    float lineTimer;
    public GameObject startPoint;
    public GameObject endPoint;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (isExtend)
        {
            lineTimer += Time.deltaTime;
            // The rate is elapsed time over 0.3 s, so after 0.15 s the tip sits halfway along.
            ExtendLine(lineTimer / lineTime);
        }
    }

    private void ExtendLine(float rate)
    {
        Vector2 dir = linePos2 - linePos1;
        // Clamping keeps the tip from overshooting linePos2.
        if (rate >= 1)
        {
            rate = 1;
            isExtend = true;
        }
        lr.SetPosition(1, linePos1 + (dir) * rate);
        endPoint.transform.position = linePos1 + (dir) * rate;
        // The end marker is turned -90 degrees when the line is not vertical, and kept upright
        // when it is.
        if(lr.GetPosition(0).x != lr.GetPosition(1).x)
        {
            endPoint.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
        }
        else
        {
            endPoint.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
    }

    public void SetLine(Vector2 pos1,Vector2 pos2)
    {
        linePos1 = pos1;
        linePos2 = pos2;
        lr = GetComponent<LineRenderer>();
        lr.SetPosition(0,pos1);
        lr.SetPosition(1, pos1);
        startPoint.transform.position = pos1;
        endPoint.transform.position = pos1;
    }
}
