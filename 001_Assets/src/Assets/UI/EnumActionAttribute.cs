/*
 * Attribute for methods, derived from Unity's PropertyAttribute, that keeps the Type given to its
 * constructor in enumType.
 */
using System;
using UnityEngine;

namespace BriveNex.UI
{
    [AttributeUsage(AttributeTargets.Method)]
    public class EnumActionAttribute : PropertyAttribute
    {
        public Type enumType;
        public EnumActionAttribute(Type enumType)
        {
            this.enumType = enumType;
        }
    }
}
