using UnityEngine;

/// <summary>
/// Opens and closes panels: an open panel is at full scale, a closed one is scaled to zero, so
/// a scale under 0.5 reads as closed.
/// </summary>
public static class MyExtension
{
    public static void Open(this MonoBehaviour panel)
    {
        panel.gameObject.SetActive(true);
        panel.transform.localScale = Vector3.one;
    }

    public static void Close(this MonoBehaviour panel)
    {
        panel.transform.localScale = Vector3.zero;
    }
}
