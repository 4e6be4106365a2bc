/*
 * Component tagging an item card with one of three item types.
 */
using UnityEngine;

public class CatCardItemData : MonoBehaviour
{
    public enum ItemType
    {
        catnip,
        lostCat,
        sprayBottle,

        noof
    }

    public ItemType Type;
}
