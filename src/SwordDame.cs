/*
 * Serializable holder for a sword damage float, shown in inspector.
 */
using UnityEngine;

[System.Serializable]
public class SwordDame{
	public float swordDame;
}
