/*
 * Every frame, compares its condition keys with DialogeController.conditions and, when the chosen
 * check passes, applies unLock to the target. The target is made interactable or not if it has a
 * Button; otherwise it is shown or hidden. The state is applied again on every frame the check
 * holds and is not reversed when it fails. The blocker destroys itself once the target is gone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConditionBlocker : MonoBehaviour
{
    public GameObject targetObject;

    [SerializeField] List<string> conditions;
    [SerializeField] CheckType checkType;

    public enum CheckType
    {
        All,
        Any,
        Non
    }

    public bool unLock;

    private void Update()
    {
        if(targetObject == null)
        {
            Destroy(gameObject);
            return;
        }
        int sum = 0;
        // Stays true only when none of the listed keys are present.
        bool isNone = true;
        foreach(var x in conditions)
        {
            if (DialogeController.conditions.Contains(x))
            {
                isNone = false;
                break;
            }
        }
        foreach(var x in conditions)
        {
            if (DialogeController.conditions.Contains(x))
            {
                // Counts how many listed keys are present.
                sum++;
            }
        }

        switch (checkType)
        {
            case CheckType.All:
                // With an empty list, sum and Count are both 0, so All passes; Any never passes
                // and Non always does.
                if (sum == conditions.Count)
                {
                    ChangeState();
                }
                break;
            case CheckType.Any:
                if (!isNone)
                {
                    ChangeState();
                }
                break;
            case CheckType.Non:
                if (isNone)
                {
                    ChangeState();
                }
                break;
        }
    }

    public void ChangeState()
    {
        if (targetObject == null)
        {
            Destroy(gameObject);
            return;
        }

        // A Button takes precedence: the object stays active and only its interactable flag
        // changes.
        if (targetObject.TryGetComponent(out Button b))
        {
            b.interactable = unLock;
            return;
        }

        targetObject.SetActive(unLock);
    }
}
