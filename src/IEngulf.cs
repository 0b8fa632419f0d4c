/// <summary>
/// Told by Absorbable before this body swallows another, while both masses are still the old ones.
/// </summary>
public interface IEngulf
{
    void OnEngulf(Absorbable absorbed);
}
