using UnityEngine;

/// <summary>
/// Adds no behaviour beyond Star.
/// </summary>
public class MainSequenceStar : Star
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
