/*
 * Holds four colour arrays that are edited in the inspector, each indexed by player ID and sized
 * for four players.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class PlayerColourData : MonoBehaviour
{
    private static int _playerCount = 4;
    
    [Header("Background")]
    [SerializeField] public Color[] backgroundColours = new Color[_playerCount];
    
    [Header("Cattery Background")]
    [SerializeField] public Color[] catteryBackgroundColours = new Color[_playerCount];
    
    [Header("Cattery Top Panel")]
    [SerializeField] public Color[] catteryTopPanelColours = new Color[_playerCount];
    
    [Header("Cattery Bottom Panel")]
    [SerializeField] public Color[] catteryBottomPanelColours = new Color[_playerCount];
}
