/// <summary>
/// Serializable min/max pair of floats that Unity can show and save.
/// </summary>
[System.Serializable]
public struct RangeFloat
{
    public float min;
    public float max;
}
