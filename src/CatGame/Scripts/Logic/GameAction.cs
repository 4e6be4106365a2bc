/*
 * Declares an empty class with no members or behaviour of its own.
 */
using UnityEngine;

namespace CatGame.Scripts.Logic
{
    public class GameAction
    {
    }
}
