/*
 * Bubbles a message up through ancestors only, never the sender; it stops at the first ancestor
 * with a handler returning true, or else warns at the root and returns false.
 */
using System.Linq;
using UnityEngine;

public static class GameMessage
{
    public static bool SendMsgUp(this GameObject obj, IGameMessage msg)
    {
        var parentGo = obj;
        while (parentGo.transform.parent != null)
        {
            parentGo = parentGo.transform.parent.gameObject;
            var handlers = parentGo.GetComponents<IGameMessageHandler>();
            if (handlers.Any(handler => handler.HandleMessage(msg)))
            {
                return true;
            }
        }

        Debug.LogWarning("Failed to find handler for message: " + msg.GetType().Name);
        return false;
    }
}
