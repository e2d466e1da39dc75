/*
 * Holds the store ids of one product, one for Apple's store and one for Google Play.
 */
using UnityEngine;

[System.Serializable]
public class ProductPurchase
{
	public string productNameApple;
	public string productNameGooglePlay;
}
