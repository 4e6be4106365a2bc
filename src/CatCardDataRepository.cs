/*
 * Looks up card data by id across three inspector-assigned groups of card collections and exposes
 * the grid and stray groups to callers. GetCardData searches the main collections, then grid
 * cards, then stray cats, and returns the first match.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CatCardDataRepository : MonoBehaviour
{
    [SerializeField, Required]
    CatCardCollection[] _cardCollections;
    [SerializeField]
    CatCardCollection[] _gridCards;
    [SerializeField]
    CatCardCollection[] _strayCats;

    public CatCardCollection[] GridCards => _gridCards;
    public CatCardCollection[] StrayCats => _strayCats;

    /// <summary>
    /// Linear scan that returns the first card whose Id equals the given id, or null when none
    /// match.
    /// </summary>
    CatCardData FindInCollection(CatCardCollection[] collections, CardDataId id)
    {
        foreach (var collection in collections)
        {
            foreach(var item in collection.Cards)
            {
                if (item.Id == id)
                    return item;
            }
        }
        return null;
    }

    /// <summary>
    /// The main collections are searched first, so an id present in several groups resolves to the
    /// main collection's card; callers must handle null when no group has the id.
    /// </summary>
    public CatCardData GetCardData(CardDataId id)
    {
        //search through each collection
        var collectionCard = FindInCollection(_cardCollections, id);
        if (collectionCard != null)
            return collectionCard;

        var gridCard = FindInCollection(_gridCards, id);
        if (gridCard != null)
            return gridCard;

        var strayCat = FindInCollection(_strayCats, id);
        if (strayCat != null)
            return strayCat;

        Debug.Log("Could not find: " + id.Id);
        return null;
    }
}
