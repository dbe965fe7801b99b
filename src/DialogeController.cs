using System.Collections.Generic;
using UnityEngine;

public class DialogeController : MonoBehaviour
{
    // Condition keys that the dialogue has reached.
    public static List<string> conditions = new List<string>();
}
