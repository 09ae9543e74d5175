/*
 * Copies three inspector flags onto a generated obstacle after the base installer runs: the burst
 * ability on the ball obstacle, and the random skin and random rotation switches on its
 * initialiser.
 */
using UnityEngine;

public class BallObstacleParamInstaller : ParametersInstaller
{
    public bool m_canBurst;
    public bool m_isRandomSkinWhenGeneration;
    public bool m_isRandomRotationWhenGeneration;

    public override void InstallParameters(LocationObject locationObject)
    {
        base.InstallParameters(locationObject);
        var ballObstacle = locationObject as BallObstacle;
        ballObstacle.m_canBurst = m_canBurst;
        ballObstacle.Initialiser.m_isRandomSkinWhenGeneration = m_isRandomSkinWhenGeneration;
        ballObstacle.Initialiser.m_isRandomRotationWhenGeneration = m_isRandomRotationWhenGeneration;
    }
}
