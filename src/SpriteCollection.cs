/*
 * Finds a sprite by case-insensitive substring match and returns the first hit in array order, or
 * null with a warning; for example "cat" matches a sprite named "BlackCat_01".
 */
using UnityEngine;

public class SpriteCollection : MonoBehaviour
{
    [SerializeField] private Sprite[] _sprites;

    public Sprite GetSprite(string name) {
        var lowerName = name.ToLower();
        foreach(var sprite in _sprites) {
            if(sprite.name.ToLower().Contains(lowerName)) {
                return sprite;
            }
        }
        
        Debug.LogWarning("Cannot find sprite: "+name);
        return null;
    }
}
