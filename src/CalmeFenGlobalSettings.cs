/*
 * Global switches for music and sound effects, plus a remote key prefix.
 */
using UnityEngine;

public class CalmeFenGlobalSettings {
    public static readonly string RemotePrefix = "CalmeFen_";
    public static bool EnableMusic = true;
    public static bool EnableSFX = true;
}
