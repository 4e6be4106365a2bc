/*
 * Named, editable list of card data; cards are appended in order and duplicates are allowed.
 */
using System.Collections.Generic;

using UnityEngine;

public class CatCardCollection : MonoBehaviour
{
    public string Name;
    public List<CatCardData> Cards = new List<CatCardData>();

    public void AddCard(CatCardData newCat)
    {
        Cards.Add(newCat);
    }

    public void Clear()
    {
        Cards.Clear();
    }
}
