/*
 * Serializable holder for a health float, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class HealthLevel{
	public float health;
}
