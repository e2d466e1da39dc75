using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandeler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    //card being dragged
    public static GameObject itemBeingDragged;
    //sprite name of the card being dragged
    public static string unit1;
    Vector3 startPosition;
    Transform startParent;

    public void OnBeginDrag(PointerEventData eventData)
    {
        itemBeingDragged = gameObject;
        unit1 = GetComponent<UnityEngine.UI.Image>().sprite.name;
        //save card and level of the unit to spawn
        Mediate.mediateOject = gameObject;
        Mediate.mediateUnitLevel = GetComponent<UnitManager>().unitLevel;
        startPosition = transform.position;
        startParent = transform.parent;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        itemBeingDragged = null;
        //go back when no drop gave a new parent
        if (transform.parent == startParent)
        {
            transform.position = startPosition;
        }
    }
}
