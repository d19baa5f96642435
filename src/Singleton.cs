using UnityEngine;

/// <summary>
/// Base class of the lobby and table panels.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
}
