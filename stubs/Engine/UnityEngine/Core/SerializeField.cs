// Stand-in for UnityEngine's SerializeField attribute (engine not available here): marks a non-public field as
// serialized (Instantiate copies it, the prefab loader and JsonUtility fill it).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
