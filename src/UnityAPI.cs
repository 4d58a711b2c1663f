using UnityEngine;

/// <summary>
/// Device calls of the game.
/// </summary>
public static class UnityAPI
{
    /// <summary>
    /// The engine's vibration has no length; ms is what the game asks for.
    /// </summary>
    public static void Vibrate(int ms)
    {
        Handheld.Vibrate();
    }
}
