using UnityEngine;

/// <summary>
/// Keeps StarSystem.totalComets equal to the number of live comets.
/// </summary>
public class Comet : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StarSystem.totalComets++;
    }

    void OnDestroy()
    {
        StarSystem.totalComets--;
    }
}
