/// <summary>
/// Message classes for the cattery screen, sent through GameMessage; they hold only public fields,
/// and SelectPlayer sets its player index in its constructor.
/// </summary>
public class CatFedMsg : IGameMessage
{
	public CatCardData cardData;
	public CatCardFoodData.FoodType foodType;
}

public class ToggleCattery : IGameMessage
{
}

public class SelectPlayer : IGameMessage
{
	public int PlayerIndex;

	public SelectPlayer(int i_playerIndex)
	{
		PlayerIndex = i_playerIndex;
	}
}

public class CatteryCardPointerDown : IGameMessage
{
	public CatteryCat Card;
}

public class CatteryCardPointerUp : IGameMessage
{
	public CatteryCat Card;
}

public class CatteryCardLongPress : IGameMessage
{
	public CatteryCat Card;
}

public class CatterySprayPressed : IGameMessage
{
}
