using CatGame.Scripts.Logic;
using Shared.Scripts.Achievements;

/// <summary>
/// base class for game events
/// </summary>
public class GameEvent
{
}

/// <summary>
/// container class for keeping track of event handlers
/// </summary>
public static class GameEventHandler
{
    /// <summary>
    /// event handler delegate for sending messages between systems
    /// </summary>
    public delegate void OnGameEvent(GameEvent gameEvent);
    
    /// <summary>
    /// all event handlers that are listenig for events
    /// </summary>
    public static OnGameEvent eventHandlers;

    /// <summary>
    /// Quickly projects an Event to all subscribers of said Event.
    /// </summary>
    public static void TriggerEvent(GameEvent gameEvent)
    {
        // The null-conditional means firing an event with no subscribers does nothing. Subscribers
        // are added and removed by combining delegates on this static field, and it outlives
        // scenes.
        eventHandlers?.Invoke(gameEvent);
    }
}

/// <summary>
/// event when a grid deck draws it's cards to begin the game
/// </summary>
public class CardsDrawnEvent : GameEvent
{
    public GameCard[] cards;
}

/// <summary>
/// event when a cat is fed
/// </summary>
public class CatFedEvent : GameEvent
{
    public GameCatteryCard cat;
}

/// <summary>
/// changing player cattery
/// </summary>
public class CatterySwitchedEvent : GameEvent
{
    public int playerIndex = 0;
}

/// <summary>
/// view needs to respond by enabling the game end screen
/// </summary>
public class EndGameEvent : GameEvent
{
}

/// <summary>
/// view responds by enabling the game end screen
/// </summary>
public class ScoringCompleteEvent : GameEvent
{
    public PlayerResultData[] results;
}

/// <summary>
/// request the cattery ui to be toggled closed or open
/// </summary>
public class ToggleCatteryGameEvent : GameEvent
{
    public bool isOpen = false;
}

/// <summary>
/// respond to previewing a cattery card by opening the preview ui
/// </summary>
public class ToggleCatteryPreviewEvent : GameEvent
{
    public GameCatteryCard catteryCard = null;
    public bool isOpen = false;
}

/// <summary>
/// respond to previewing a grid card by opening the preview ui
/// </summary>
public class ToggleGridPreviewEvent : GameEvent
{
    public CatCardData card;
    public bool isOpen = false;
}

/// <summary>
/// event for telling any listening UI that an achievement has been earned
/// </summary>
public class AchievementEarnedEvent : GameEvent
{
    public Achievement earnedAchievement;
    public AchievementService achievementService;
}
