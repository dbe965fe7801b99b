using UnityEngine;

/// <summary>
/// Draws the lines of the links between ability nodes and the helper line of a right-button drag.
/// The pointer's screen position is taken as the nodes' anchoredPosition space.
/// </summary>
public class LineControl : MonoBehaviour
{
    public static LineControl Instance;
    public LineRenderer helperLine;

    private void Awake()
    {
        Instance = this;
    }

    // Shows the helper line from the node to the pointer while the right button is held, and
    // returns the pointer's position.
    public Vector2 HelperLine(RectTransform from)
    {
        Vector2 pointer = Input.mousePosition;
        helperLine.gameObject.SetActive(Input.GetMouseButton(1));
        helperLine.positionCount = 2;
        helperLine.SetPosition(0, from.anchoredPosition);
        helperLine.SetPosition(1, pointer);
        return pointer;
    }

    // Point 0 stands at from, point 1 at to.
    public LineRenderer CreateLine(AbilityContainer from, AbilityContainer to)
    {
        var line = new GameObject("Line").AddComponent<LineRenderer>();
        line.transform.parent = transform;
        line.positionCount = 2;
        line.SetPosition(0, from.rectTransform.anchoredPosition);
        line.SetPosition(1, to.rectTransform.anchoredPosition);
        return line;
    }

    public void DeleteLine(LineRenderer line)
    {
        Destroy(line.gameObject);
    }
}
