/*
 * Layers a skeleton's part sprites every frame from the object's screen height, so lower objects
 * draw in front and the parts keep a fixed order around the body.
 */
using UnityEngine;

public class SkeletonSpr : MonoBehaviour
{
    public SpriteRenderer head;

    public SpriteRenderer headAlive;

    public SpriteRenderer body;

    public SpriteRenderer handL;

    public SpriteRenderer sheild;

    public SpriteRenderer handR;

    public SpriteRenderer sword;

    public SpriteRenderer legL;

    public SpriteRenderer rightL;

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        // At screen y 200 the head is -200, the body -203, the right hand -205 and the sword -204.
        head.sortingOrder = -(int)Camera.main.WorldToScreenPoint(transform.position).y;
        headAlive.sortingOrder = head.sortingOrder + 1;
        body.sortingOrder = head.sortingOrder - 3;
        handR.sortingOrder = body.sortingOrder - 2;
        sword.sortingOrder = handR.sortingOrder + 1;
        handL.sortingOrder = body.sortingOrder + 1;
        sheild.sortingOrder = handL.sortingOrder + 1;
        legL.sortingOrder = body.sortingOrder - 1;
        rightL.sortingOrder = body.sortingOrder - 1;
    }
}
