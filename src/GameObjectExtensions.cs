/*
 * GetInParent wraps GetComponentInParent, which checks the object itself first, and throws a
 * private exception naming the type when none is found; GetActive returns activeInHierarchy.
 */
using System;
using UnityEngine;

public static class GameObjectExtensions
{
    private class ComponentNotFound : Exception
    {
        public ComponentNotFound(string name) : base("Component not found in ancestors: "+name) { }
    }
    
    public static T GetInParent<T>(this GameObject self) where T : MonoBehaviour
    {
        var component = self.GetComponentInParent<T>();
        if (component == null)
            throw new ComponentNotFound(typeof(T).Name);
        return component;
    }
    
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;  
    }
}
