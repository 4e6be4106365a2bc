/// <summary>
/// Message naming the grid card on which a pointer was released.
/// </summary>
public class GridCardPointerUp : IGameMessage
{
    public CatGridCard Card;
}
