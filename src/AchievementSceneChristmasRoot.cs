/// <summary>
/// Adds nothing to AchievementSceneRoot and inherits all its behaviour unchanged.
/// </summary>
public class AchievementSceneChristmasRoot : AchievementSceneRoot
{
}
