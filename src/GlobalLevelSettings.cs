/*
 * Holds a single shared, read-only level value used across scenes.
 */
using UnityEngine;

public static class GlobalLevelSettings
{
	public static readonly float honorPointsLifetime = 3;
}
