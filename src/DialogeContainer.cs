/*
 * A dialogue asset, made from the asset menu, holding an ordered list of branches. Each branch
 * carries a phrase key, speaker, how it leads on, answer keys paired with integers, branch
 * indices, a time, voice clip, two sprites, and key strings. It holds data only.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Dialog", menuName = "Dialogs")]
public class DialogeContainer : ScriptableObject
{
    public List<DialogeBranch> dialogeBranches;
    public string dialogeFileName;

    [System.Serializable]
    public class DialogeBranch
    {
        public string mainPhraseKey;
        public string author;

        public BranchLinkType linkType;

        public List<SerializableVars.StringIntPair> answersKeys;
        public int nextBranch;
        public int branchOnBlock;
        public float time;

        public AudioClip voice;

        public Sprite char1;
        public Sprite char2;
        public bool side;

        public string key;
        public string blockKey;
        public string unlockKey;
        public float xDistance;

        /// <summary>
        /// Gives a branch created in code empty strings and an empty answer list rather than nulls.
        /// </summary>
        public DialogeBranch()
        {
            mainPhraseKey = string.Empty;
            linkType = BranchLinkType.itsEnd;
            answersKeys = new List<SerializableVars.StringIntPair>();
            // The index fields default to -1 rather than 0, the first entry in the list.
            nextBranch = -1;
            branchOnBlock = -1;
            time = 0;
            voice = null;
            char1 = null;
            char2 = null;
            side = false;

            key = string.Empty;
            blockKey = string.Empty;
            unlockKey = string.Empty;
            xDistance = 0;
        }
    }

    /// <summary>
    /// Unity saves these fields as integers, so reordering or inserting members changes what
    /// existing assets mean.
    /// </summary>
    public enum BranchLinkType
    {
        itsEnd,
        unskipableEnd,
        toNext,
        awaitTime,
        unskipableTime,
        afterAnswer,
        answerWithTimer
    }
}
