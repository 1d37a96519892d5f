/*
 * Makes a drawn line clickable: Start builds a 2D edge collider from the LineRenderer's points,
 * hovering thickens and recolors the line, leaving restores the width and color saved in Start,
 * and clicking loads the scene named by LevelName.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GenericPathController : MonoBehaviour
{

    public string PathName;
    public string LevelName;
    public Color HighlightColor;
    public float HighlightWidth = 0.2f;

    private LineRenderer lr;

    private Color NormalColor;
    private float NormalWidth;

    // Start is called before the first frame update
    void Start()
    {
        lr = GetComponent<LineRenderer>();
        NormalColor = lr.startColor;
        NormalWidth = lr.startWidth;

        Vector3[] linePoints = new Vector3[lr.positionCount];
        lr.GetPositions(linePoints);
        float lineWidth = lr.startWidth;

        EdgeCollider2D lineCollider = GetComponent<EdgeCollider2D>();
        if (lineCollider == null)
        {
            //Add an Edge Collider 2D if there is none attached already
            lineCollider = gameObject.AddComponent<EdgeCollider2D>();
        }
        // Points become 2D by dropping their z value.
        lineCollider.points = Array.ConvertAll(linePoints, ConvertV3ToV2);
        // Radius is 1.5 times the line width, e.g. 0.2 gives 0.3, so the pick area is wider than
        // the drawn line.
        lineCollider.edgeRadius = lineWidth + lineWidth / 2;
    }

    void OnMouseOver()
    {
        lr.startWidth = lr.endWidth = HighlightWidth;
        lr.startColor = lr.endColor = HighlightColor;
    }

    void OnMouseDown()
    {
        SceneManager.LoadScene(LevelName);
    }

    void OnMouseExit()
    {
        // Both ends get the start values saved in Start, so a different original end width or
        // color is not restored.
        lr.startWidth = lr.endWidth = NormalWidth;
        lr.startColor = lr.endColor = NormalColor;
    }

    private static Vector2 ConvertV3ToV2(Vector3 v)
    {
        return v;
    }
}
