using UnityEngine;

/// <summary>
/// The one asset of type T, loaded from Resources by the type's name on first use.
/// </summary>
public class SingleScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    static T _Instance;
    public static T Instance
    {
        get
        {
            if (!_Instance)
                _Instance = Resources.Load<T>(typeof(T).Name);
            return _Instance;
        }
    }
}
