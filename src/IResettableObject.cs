/// <summary>
/// Declares one method, SetupCachedSourceOrientation, with no arguments and no result.
/// </summary>
public interface IResettableObject
{
    void SetupCachedSourceOrientation();
}
