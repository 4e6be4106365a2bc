/// <summary>
/// A message type with no data, sent when achievement info closes.
/// </summary>
public class AchievementInfoClosedMsg : IGameMessage {}
