/// <summary>
/// Told by Absorbable after this body has swallowed another, once the new mass is set.
/// </summary>
public interface IEngulfed
{
    void OnEngulfed();
}
