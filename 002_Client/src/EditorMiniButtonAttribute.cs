using System;

/// <summary>
/// Marks a method the editor shows as a small button on the component.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class EditorMiniButtonAttribute : Attribute
{
}
