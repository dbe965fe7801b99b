/// <summary>
/// Pairs that the inspector shows and saves.
/// </summary>
public static class SerializableVars
{
    /// <summary>
    /// Two pairs are equal when their keys and values are, so a recipe matches a graph built anew.
    /// </summary>
    [System.Serializable]
    public class StringPair
    {
        public string key;
        public string value;

        public StringPair(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        public static bool operator ==(StringPair a, StringPair b)
        {
            if (a is null || b is null)
                return a is null && b is null;
            return a.key == b.key && a.value == b.value;
        }

        public static bool operator !=(StringPair a, StringPair b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj as StringPair;
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(key, value);
        }
    }

    [System.Serializable]
    public class StringIntPair
    {
        public string key;
        public int value;
    }
}
