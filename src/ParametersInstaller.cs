/*
 * A base hook for applying holder-specific settings to a generated object; it does nothing itself.
 */
using UnityEngine;

public class ParametersInstaller : MonoBehaviour
{
    public virtual void InstallParameters(LocationObject locationObject)
    {


    }
}
