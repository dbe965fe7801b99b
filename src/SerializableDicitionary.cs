/// <summary>
/// An empty serializable class: it declares no fields or methods.
/// </summary>
[System.Serializable]
public class SerializableDicitionary
{
}
