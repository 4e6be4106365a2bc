/// <summary>
/// Adds no members, so it acts just as its SceneRoot base does.
/// </summary>
public class ForceUpdateRoot : SceneRoot
{
}
