/*
 * Serializable record of a hero's health, attack, armor, speed and price.
 */
using UnityEngine;

[System.Serializable]
public class Hero
{
    public float health;
    public float attack;
    public float armor;
    public float speed;
    public int price;
}
