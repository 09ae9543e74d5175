/// <summary>
/// A LocationObject that adds one public flag, m_canBurst.
/// </summary>
public class BallObstacle : LocationObject
{
    public bool m_canBurst;
}
