using System;

namespace LannovanRandomUtils
{
    /// <summary>
    /// Marks a method that an inspector shows as a button and invokes by reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class InspectorButtonAttribute : Attribute
    {
    }
}
