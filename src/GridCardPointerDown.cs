/// <summary>
/// Message naming the grid card on which a pointer was pressed.
/// </summary>
public class GridCardPointerDown : IGameMessage
{
    public CatGridCard Card;
}
