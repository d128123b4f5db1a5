using System;
using System.Collections.Generic;

namespace BriveNex.UI
{
    public static class UIUtilities
    {
        private static Dictionary<string, Type> _types = new Dictionary<string, Type>();

        // The canvas and controller enums name classes by their simple name; the classes live in any loaded assembly.
        public static Type GetType(string typeName)
        {
            if (_types.TryGetValue(typeName, out var type))
                return type;

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var candidate in assembly.GetTypes())
                {
                    if (candidate.Name == typeName)
                    {
                        _types[typeName] = candidate;
                        return candidate;
                    }
                }
            }

            return default;
        }
    }
}
