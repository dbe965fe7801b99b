/*
 * Loads ability prefabs, spawns them on request, and judges the link graph the player built. Final
 * snapshots every link in the AbilityContainer registry as a pair of names and sorts them. It then
 * compares the pairs position by position with each recipe's pair list and invokes the UnityEvent
 * of the CraftAction named like the first matching recipe. When nothing matches, a clue object is
 * shown for three seconds. Recipes are sorted only inside CreateAbility, so the ordered comparison
 * needs that to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AbilityController : MonoBehaviour
{
    public GameObject[] abilitesPrefabs;
    public Transform abilitesParent;
    public List<SerializableVars.StringPair> currentGraph = new List<SerializableVars.StringPair>();
    public AbilityCraft[] abilityCrafts;
    public CraftAction[] craftActions;
    public GameObject onOutOffClue;

    Coroutine clueCoroutine;

    private void Awake()
    {
        // CreateAbility's id indexes this array, so ids follow the order in which Resources
        // returns the assets.
        abilitesPrefabs = Resources.LoadAll<GameObject>("Prefabs/Abilites");
    }

    public void CreateAbility(int id)
    {
        Instantiate(abilitesPrefabs[id], abilitesParent);

        foreach (AbilityCraft ac in abilityCrafts)
        {
            // Sorts each recipe in place on every call; the result is the same each time.
            SortGraph(ac.craftStruct);
        }


    }

    public void GetCurrentGraph()
    {
        // With no nodes, currentGraph stays as it was, and Final has just emptied it.
        if (AbilityContainer.abilityContainers.Count == 0)
            return;
        
        foreach (var ac in AbilityContainer.abilityContainers)
        {
            foreach (var cd in ac.connectionDatas)
            {
                // Each link is visited from both ends, so an A–B link yields both (A,B) and (B,A),
                // and recipes have to list both directions.
                currentGraph.Add(new SerializableVars.StringPair(ac.abilityName, cd.pair.abilityName));
            }
        }

        SortGraph(currentGraph);

    }
    public void SortGraph(List<SerializableVars.StringPair> pairs)
    {
        // Ordinal ordering by key, then by value, gives two lists with the same pairs the same
        // sequence whatever order they were added in. Duplicates are kept.
        pairs.Sort(
        delegate (SerializableVars.StringPair a, SerializableVars.StringPair b) {
            int diff = string.Compare(a.key, b.key, System.StringComparison.Ordinal);
            if (diff != 0)
                return diff;
            return string.Compare(a.value, b.value, System.StringComparison.Ordinal);
        });
    }

    public string CheckCrafts()
    {
        foreach (var ac in abilityCrafts)
        {
            var same = true;
            // A recipe is compared only when its pair count matches. The first full match wins,
            // and no match gives an empty string.
            if (ac.craftStruct.Count == currentGraph.Count)
            {
                for (int i = 0; i < currentGraph.Count; i++)
                {
                    if (ac.craftStruct[i] != currentGraph[i])
                    {
                        same = false;
                        break;
                    }
                }

                if (same)
                    return ac.craftName;
            }
        }

        return string.Empty;
    }

    public void Final(bool trueFinal)
    {
        currentGraph = new List<SerializableVars.StringPair>();
        GetCurrentGraph();

        var crafts = CheckCrafts();
        Debug.Log(crafts);
        if (crafts == string.Empty)
        {
            RestartOutOffClue();
        }

        else
        {
            // A recipe name with no matching action also falls through to the clue.
            foreach (var ca in craftActions)
            {
                if (crafts == ca.craftName)
                {
                    ca.onCraft.Invoke();
                    return;
                }
            }

            RestartOutOffClue();
        }
    }

    void RestartOutOffClue()
    {
        // Stopping the previous coroutine restarts the three-second timer, so an earlier run
        // cannot hide the clue early.
        if (clueCoroutine != null)
            StopCoroutine(clueCoroutine);
        clueCoroutine = StartCoroutine(ShowOutOffClue());
    }

    public IEnumerator ShowOutOffClue()
    {
        onOutOffClue.SetActive(true);

        yield return new WaitForSeconds(3);

        onOutOffClue.SetActive(false);
    }

    [System.Serializable]
    public class AbilityCraft
    {
        public string craftName;
        public List<SerializableVars.StringPair> craftStruct;
    }

    [System.Serializable]
    public class CraftAction
    {
        public string craftName;
        public UnityEvent onCraft;
    }
}
