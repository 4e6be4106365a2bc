// Stand-in for AiUnity's NLog and Common libraries (AiUnity.*), not available here: a logger that writes through
// UnityEngine.Debug, its manager, the Singleton pattern and the Required attribute. The game's own AiUnity files
// (src/AiUnity/Common/LogUI) are not repeated here.
using System;
using UnityEngine;

namespace AiUnity.NLog.Core
{
    public class NLogger
    {
        public NLogger(string name) { Name = name; }

        public string Name { get; }
    }

    public class NLogManager
    {
        /// <summary>A logger named after the context's type (or the context itself when it is a string).</summary>
        public NLogger GetLogger(object context, IFormatProvider formatProvider = null) =>
            new NLogger(context as string ?? context?.GetType().FullName ?? "NLog");
    }
}

namespace AiUnity.Common.Patterns
{
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;
        public static T Instance => _instance ?? (_instance = new T());
    }
}

namespace AiUnity.Common.Attributes
{
    public class RequiredAttribute : Attribute { }
}
