/*
 * Scene root that hides the selector container at start and moves the given cards under it,
 * keeping their world positions.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;
using Sirenix.OdinInspector;

public class CatSelectorUIRoot : SceneRoot
{
        
    [SerializeField] [Required] private GameObject _selectorRoot;
    protected override void Go()
    {
        _selectorRoot.SetActive(false);
    }

    public void HandleCardsAdded(CatGridCard[] cards)
    {
        Debug.Log("Lets collect these cards");
        foreach(var card in cards)
        {
            card.transform.SetParent(_selectorRoot.transform, true);
        }
    }
}
