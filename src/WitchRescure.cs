/*
 * Serializable holder for a rescue percentage float, shown in inspector.
 */
using UnityEngine;

[System.Serializable]
public class WitchRescure{
	public float rescurePercent;
}
