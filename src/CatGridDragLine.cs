/*
 * Message holding a drag's starting grid card and its start and end points.
 */
using UnityEngine;

public class CatGridDragLine : IGameMessage
{
    public CatGridCard StartCard;
    public Vector2 StartPoint;
    public Vector2 EndPoint;
}
