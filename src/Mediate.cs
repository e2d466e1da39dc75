using UnityEngine;

public class Mediate : MonoBehaviour {
	public static int mediateUnitLevel;
	//save object
	public static GameObject mediateOject;
	//save angle
	public static float angles;

}
