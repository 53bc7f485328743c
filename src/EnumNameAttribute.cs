using UnityEngine;

/// <summary>
/// Inspector label for a field; only the editor reads it.
/// </summary>
public class EnumNameAttribute : PropertyAttribute
{
    public EnumNameAttribute(string name)
    {
    }
}
