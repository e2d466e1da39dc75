/*
 * Turns a dropped unit icon into a merge, a spawned unit, or both. A non-background slot compares
 * the dragged name, DragHandeler.unit1, with its second child's sprite name. A match raises that
 * child's level and sprite and rerolls the Mediate object's type, and a mismatch ends the drop. If
 * the pointer is inside the battlefield and the limits allow, a pooled unit of the matching kind
 * is placed at the pointer, counters and mana fall, and Mediate is reset. An empty slot then
 * adopts the dragged item.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Slot : MonoBehaviour, IDropHandler
{
    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            Vector3 ManaLine = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3((Screen.width) * 0.125f, 0, 0)).x, 0f);
        }
    }

    /// <summary>
    /// Returns the slot's first child as its item, or null when the slot has no children; OnDrop
    /// uses this to tell an empty slot.
    /// </summary>
    public GameObject item //lay ra doi tuong con cua slot
    {
        get
        {
            if(transform.childCount > 0)
            {
            return transform.GetChild(0).gameObject;
            }
        return null;
        }
    }
    public void OnDrop(PointerEventData eventData)
    {
        if(gameObject.name != "Background") // neu ko phai background
        {
            // Only an exact match between the dragged unit name and the sprite name of child index
            // 1 counts, so the slot needs at least two children here.
            if(DragHandeler.unit1 == transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Image>().sprite.name)
            {
                // The new level is used straight away as an index, so going from level 0 to 1
                // shows archerSprite[1]; each sprite array needs an entry for every level a unit
                // can reach.
                transform.GetChild(1).gameObject.GetComponent<UnitManager>().unitLevel ++;

                // Kinds are told apart by substrings, checked in this order; a name holding none
                // of them still gains a level but keeps its old sprite.
                if(DragHandeler.unit1.Contains("cher"))
                {
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Image>().sprite =
                    UnitManager.instance.archerSprite[transform.GetChild(1).gameObject.GetComponent<UnitManager>().unitLevel];
                }
                else if(DragHandeler.unit1.Contains("word"))
                {
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Image>().sprite =
                    UnitManager.instance.swordSprite[transform.GetChild(1).gameObject.GetComponent<UnitManager>().unitLevel];
                }
                else if(DragHandeler.unit1.Contains("witch"))
                {
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Image>().sprite =
                    UnitManager.instance.witchSprite[transform.GetChild(1).gameObject.GetComponent<UnitManager>().unitLevel];
                }

                Mediate.mediateOject.GetComponent<UnitManager>().ChangeUnitType();                                          
            }
            
            else
            {
                // A mismatch returns before the spawn check and before any re-parenting, while the
                // Background and a successful merge both continue below.
                return;
            }
        }
 
        // length cua man hinh la tu 0.125 den 1, height cua man hinh la tu 0.1625 den 0.85
        if(Camera.main.ScreenToWorldPoint(Input.mousePosition).x > Camera.main.ScreenToWorldPoint(new Vector3((Screen.width) * 0.125f, 0f, 0f)).x)
        {
            // Edges are converted to world space before comparing; on a 1920x1080 screen the
            // pointer must be right of pixel x 240 and between pixel y 175.5 and 918.
            if(Camera.main.ScreenToWorldPoint(Input.mousePosition).x < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f)).x )
            {
                if(Camera.main.ScreenToWorldPoint(Input.mousePosition).y > Camera.main.ScreenToWorldPoint(new Vector3(0f ,(Screen.height) * 0.1625f, 0f)).y)
                {
                    if(Camera.main.ScreenToWorldPoint(Input.mousePosition).y < Camera.main.ScreenToWorldPoint(new Vector3(0f, (Screen.height) * 0.85f, 0f)).y)
                    {
                        // Spawning needs room on the field, meaning fewer units than this level's
                        // unitPerLevel, and at least one unit left in reserve; when both limits
                        // are hit at once, none of the branches below runs and no warning plays.
                        if(GameManager.instance.unitInBattle < GameManager.instance.levels[Menu.level].unitPerLevel && GameManager.instance.totalUnit > 0)
                        {
                            if(DragHandeler.unit1.Contains("cher")) // tat ca ten cua mediate chua chu cher thi se ban ra archer
                            {
                                ObjectPooling.instance.GetAcher().transform.position = new Vector3
                                    (Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y , 0);
                                ObjectPooling.instance.GetAcher().GetComponent<PlayerController>().unitLevel = Mediate.mediateUnitLevel;
                                ObjectPooling.instance.GetAcher().SetActive(true);
                            }

                            else if (DragHandeler.unit1.Contains("word")) // tat ca ten cua mediate chua chu word thi se ban ra sword
                            {
                                ObjectPooling.instance.GetSword().transform.position = new Vector3
                                    (Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y , 0);
                                ObjectPooling.instance.GetSword().GetComponent<PlayerController>().unitLevel = Mediate.mediateUnitLevel;
                                ObjectPooling.instance.GetSword().SetActive(true);
                            }

                            else if(DragHandeler.unit1.Contains("witch"))// tat ca ten cua mediate chua chu witch thi se ban ra witch
                            {
                                ObjectPooling.instance.GetWitch().transform.position = new Vector3
                                    (Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y , 0);
                                ObjectPooling.instance.GetWitch().GetComponent<PlayerController>().unitLevel = Mediate.mediateUnitLevel;
                                ObjectPooling.instance.GetWitch().SetActive(true);
                            }

                            // Each spawn moves one unit from the reserve to the field and
                            // refreshes both counters on screen.
                            GameManager.instance.unitInBattle ++;
                            UIManager.instance.SetUnitInBattle(GameManager.instance.unitInBattle);
                            GameManager.instance.totalUnit --;
                            UIManager.instance.SetTotalUnit(GameManager.instance.totalUnit);
                            // Mediate is reset to level 0 and rerolled, so the next drag starts
                            // from a base unit of a random type.
                            Mediate.mediateOject.GetComponent<UnitManager>().unitLevel = 0;
                            Mediate.mediateOject.GetComponent<UnityEngine.UI.Image>().sprite = UnitManager.instance.archerSprite[0];
                            Mediate.mediateOject.GetComponent<UnitManager>().ChangeUnitType();
                            // The mana cost comes from fillMinused at the saved mana level; with
                            // fillAmount 0.8 and a cost of 0.3, the bar drops to 0.5.
                            UIManager.instance.manaStatus.fillAmount -= GameManager.instance.fillMinused[UIManager.instance.fillSpeedIndex];  
                        }

                        // neu so unit tren man hinh tran
                        else if(GameManager.instance.unitInBattle >= GameManager.instance.levels[Menu.level].unitPerLevel && GameManager.instance.totalUnit > 0)
                        {
                            GameManager.instance.waveAnim.Play("unitlimit");
                        }

                        // neu so unit trong bo nho da can
                        else if(GameManager.instance.unitInBattle < GameManager.instance.levels[Menu.level].unitPerLevel && GameManager.instance.totalUnit <= 0)
                        {
                            GameManager.instance.totalAnim.Play("totallimit");
                        }
                    }
                }
            }
        }        
        
        // Only an empty slot takes the dropped item; an occupied slot does not re-parent it here.
        if(!item) // neu ko co item thi se luon gan slot o goc
        {
            DragHandeler.itemBeingDragged.transform.SetParent(transform);
        }
    }
}
