/// <summary>
/// Declares an empty class with no members, so instances carry no settings.
/// </summary>
public class FadingCurtainParams
{
    
}
