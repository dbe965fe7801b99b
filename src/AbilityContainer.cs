/*
 * A draggable UI node for linking abilities. Left-drag moves the node, and the lines attached to
 * it follow. Right-drag draws a helper line and highlights the nearest other node within 120
 * units. Releasing the right-drag toggles a link with that node through MakeConnection. Every node
 * is kept in a static registry that GetNearest searches, and each link is stored on both of its
 * ends, which share one line. The static mousePosition is written by the node being dragged and
 * read by every node's Update, so any node the pointer leaves stops shining.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AbilityContainer : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Registry of every node: added in Awake, removed in OnDestroy.
    /// </summary>
    public static List<AbilityContainer> abilityContainers = new List<AbilityContainer>();
    /// <summary>
    /// AbilityController.GetCurrentGraph uses this name to record each link as a name pair, so it
    /// has to match the names used in recipes.
    /// </summary>
    public string abilityName;
    public SerializableDicitionary stats;
    public Outline shineObj;
    /// <summary>
    /// MakeConnection refuses a new link once either end has this many entries, so 0 blocks every
    /// new link to this node, but removing a link is never limited.
    /// </summary>
    public int maxConnection;
    [HideInInspector] public RectTransform rectTransform;
    /// <summary>
    /// This position is shared by all nodes: the right-dragged node writes the helper line's end
    /// here, and every node's Update measures its distance from it.
    /// </summary>
    public static Vector2 mousePosition = Vector2.zero;
    /// <summary>
    /// Each link appears once here and once in the partner's list, and both entries hold the same
    /// LineRenderer.
    /// </summary>
    public List<ConnectionData> connectionDatas = new List<ConnectionData>();
    public GameObject tip;

    /// <summary>
    /// Set only during a right-drag, so OnEndDrag can tell finishing a connection apart from
    /// finishing a move.
    /// </summary>
    bool tryToMakeConnect = false;

    public class ConnectionData
    {
        public AbilityContainer pair;
        public LineRenderer line;
        /// <summary>
        /// True on the node that called MakeConnection. MoveAllLines uses it to choose line point 0
        /// for that node and point 1 for its partner.
        /// </summary>
        public bool start;

        public ConnectionData(AbilityContainer abilityContainer, LineRenderer lineRenderer, bool endOrStart)
        {
            pair = abilityContainer;
            line = lineRenderer;
            start = endOrStart;
        }
    }

    private void Awake()
    {
        abilityContainers.Add(this);
        rectTransform = GetComponent<RectTransform>();
    }

    private void OnDestroy()
    {
        abilityContainers.Remove(this);
    }

    private void Update()
    {
        //если слишком далеко отвели линию - шой выключается
        if (!Input.GetMouseButton(1) || Vector2.Distance(mousePosition, rectTransform.anchoredPosition) > 120f)
        {
            StopShine();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        //перемещение узла
        if (Input.GetMouseButton(0))
        {
            rectTransform.anchoredPosition += eventData.delta;
            // Only this node's ends of its lines are updated; partners keep their own points.
            MoveAllLines();
        }
        //создание связи между узлами, не делает готовое соединение (только визуальная часть)
        else if (Input.GetMouseButton(1))
        {
            tryToMakeConnect = true;

            mousePosition = LineControl.Instance.HelperLine(rectTransform);
            // This is the same 120 radius as Update, so the node lit here is not switched off
            // again on the next frame.
            var nearAbilityContainer = GetNearest(mousePosition, 120f);

            if (nearAbilityContainer != null)
            {
                nearAbilityContainer.Shine();
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Left-drags never set the flag, so ending a move makes no connection.
        if (tryToMakeConnect)
        {
            tryToMakeConnect = false;

            // The end point is taken again from the helper line rather than from mousePosition, so
            // the link goes to the node under the final position.
            var endPosition = LineControl.Instance.HelperLine(rectTransform);
            var nearAbilityContainer = GetNearest(endPosition, 120f);
            if (nearAbilityContainer != null)
                MakeConnection(nearAbilityContainer);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        tip.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tip.SetActive(false);
    }

    //формирует настоящую связь
    public void MakeConnection(AbilityContainer nearAbilityContainer)
    {   
        Debug.Log(nearAbilityContainer);
        if (nearAbilityContainer == null)
            return;

        // This acts as a toggle. For example, if A and B are unlinked and both are under
        // maxConnection, one line is created: A gets an entry with start true and B gets one with
        // start false. Repeating the drag finds the entry and removes it from both sides.
        if (CheckConnectivity(nearAbilityContainer) == null && nearAbilityContainer.CheckConnectivity(this) == null)
        {
            // The capacity check applies only when adding; an existing link can always be broken
            // even when both nodes are full.
            if (connectionDatas.Count >= maxConnection || nearAbilityContainer.connectionDatas.Count >= nearAbilityContainer.maxConnection)
                return;

            var line = LineControl.Instance.CreateLine(this, nearAbilityContainer);
            connectionDatas.Add(new ConnectionData(nearAbilityContainer, line, true));
            nearAbilityContainer.connectionDatas.Add(new ConnectionData(this, line, false));
        }
        else
        {
            DestroyConnection(nearAbilityContainer);
            nearAbilityContainer.DestroyConnection(this);
        }
    }

    //разрывает связь
    public void DestroyConnection(AbilityContainer pair)
    {        
        for (int i = 0; i < connectionDatas.Count; i++)
        {
            if (connectionDatas[i].pair == pair)
            {
                // The shared line may already be gone from the partner's removal, so a missing
                // line is skipped but the entry is still removed.
                if (connectionDatas[i].line != null)
                    LineControl.Instance.DeleteLine(connectionDatas[i].line);

                // Only the first matching entry is removed. MakeConnection never adds a second
                // link between the same pair.
                connectionDatas.RemoveAt(i);
                return;
            }
        }
    }

    public void MoveAllLines()
    {
        foreach (var cd in connectionDatas)
        {
            if (cd.start)   //если начальная точка товгенка линии
                cd.line.SetPosition(0, rectTransform.anchoredPosition);
            else    //если конечная точка то генга линии
                cd.line.SetPosition(1, rectTransform.anchoredPosition);
        }
    }

    /// <summary>
    /// Nearest other node to position, or null if none is within maxDistance. A distance equal to
    /// maxDistance still counts.
    /// </summary>
    public AbilityContainer GetNearest(Vector2 position, float maxDistance)
    {
        // The start value is far above any real distance, so the first candidate always replaces
        // it.
        float mindistance = 1e10f;
        AbilityContainer nearestAbilityContainer = null;

        for (int i = 0; i < abilityContainers.Count; i++)
        {
            // Self is skipped before the null test, so this node is never returned.
            if (abilityContainers[i] == this)
                continue;

            // Unity's == treats destroyed objects as null, so such entries are pruned here, and i
            // is stepped back so the element shifted into slot i is still checked.
            if (abilityContainers[i] == null)
            {
                abilityContainers.RemoveAt(i);
                i--;
            }
            else
            {
                float dist = Vector2.Distance(abilityContainers[i].rectTransform.anchoredPosition, position);
                if (dist < mindistance)
                {
                    mindistance = dist;
                    nearestAbilityContainer = abilityContainers[i];
                }
            }
        }

        // For example, if the closest node is 130 away and maxDistance is 120, the result is null.
        if (mindistance > maxDistance)
            return null;


        return nearestAbilityContainer;
    }

    /// <summary>
    /// Returns the entry itself; callers use null to mean that no link exists.
    /// </summary>
    public ConnectionData CheckConnectivity(AbilityContainer abilityContainer)
    {
        foreach (var cd in connectionDatas)
        {
            if (cd.pair == abilityContainer)
                return cd;
        }

        return null;
    }

    public void Shine()
    {
        shineObj.enabled = true;
    }

    public void StopShine()
    {
        shineObj.enabled = false;
    }
}
