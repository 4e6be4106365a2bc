/// <summary>
/// Message with no fields, so its type alone carries the meaning to handlers.
/// </summary>
public class CatGridLineComplete : IGameMessage
{
	
}
