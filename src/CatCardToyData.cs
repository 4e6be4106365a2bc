/*
 * Component tagging a toy card with one of five toy types.
 */
using UnityEngine;

public class CatCardToyData : MonoBehaviour
{
    public enum ToyType
    {
        catTower,
        featherWand,
        mouse,
        scratchPost,
        yarnBall,

        noof
    }

    public ToyType Type;
}
