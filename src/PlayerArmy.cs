/*
 * Lets the player drag units with the mouse: a press raycasts for a unit, the arrow marker follows
 * the cursor while the button is held, and on release the unit either merges into a matching unit
 * under the marker or walks there through iTween. The press result is kept in hit across frames,
 * so the drag and release code both act on the unit picked at press. Merging levels up the target
 * and doubles its root health; walking sets beingMoved until the MoveComplete callback clears it.
 */
using UnityEngine;

public class PlayerArmy : MonoBehaviour {
	/// <summary>
	/// Set only on button press and read on later frames until the next press.
	/// </summary>
	private RaycastHit2D hit;
	/// <summary>
	/// True from press to release; the arrow follows the cursor only while this is set and a unit
	/// was hit.
	/// </summary>
	private bool canMove;
	private Collider2D[] hitCol;
	private GameObject obj;
	public GameObject selectedArrow;
	public float speed;
	public ParticleSystem effect;
	void Update () {
		// The raycast uses a zero direction, so it returns whatever collider lies under the cursor
		// point.
		if(Input.GetMouseButtonDown(0)){
			hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, Mathf.Infinity, LayerMask.GetMask("Archer"));
			if(hit.collider!=null && hit.collider.gameObject.layer==9){
				if(hit.collider.gameObject.layer == 9){
					// The picked unit sits on layer 0 for the drag; the release code puts it back
					// on layer 9.
					hit.collider.gameObject.layer = 0;
				}
			}
			canMove = true;
		}
		if(Input.GetMouseButtonUp(0)){
			if(hit.collider!=null){
				canMove = false;
				selectedArrow.SetActive(false);
				// Looks for another unit within 0.5 world units of where the arrow was dropped.
				obj = GetUnit(selectedArrow.transform.position,0.5f);
				if(obj!=null && obj.GetComponent<PlayerController>()!=null && hit.collider.gameObject.GetComponent<PlayerController>()!=null){
							// A drop on a unit of a different index falls through, and only the
							// layer is restored.
							if(obj.GetComponent<PlayerController>().index == hit.collider.gameObject.GetComponent<PlayerController>().index){
								// Merging needs equal level below 2: two level-1 units become one
								// level-2 unit, root health 100 becoming 200 and current health
								// refilled to 200.
								if(obj.GetComponent<PlayerController>().unitLevel == hit.collider.gameObject.GetComponent<PlayerController>().unitLevel && obj.GetComponent<PlayerController>().unitLevel<2){
									hit.collider.gameObject.SetActive(false);
									obj.GetComponent<PlayerController>().unitLevel += 1;
									obj.GetComponent<PlayerController>().rootHealth = obj.GetComponent<PlayerController>().rootHealth*2;
									obj.GetComponent<PlayerController>().currentHealth = obj.GetComponent<PlayerController>().rootHealth;
									switch(obj.GetComponent<PlayerController>().index){
				                        case 0:
											obj.GetComponent<PlayerController>().anim.Play("archer"+obj.GetComponent<PlayerController>().unitLevel.ToString()+"idle");
				                            break;
				                        case 1:
											obj.GetComponent<PlayerController>().anim.Play("sword"+obj.GetComponent<PlayerController>().unitLevel.ToString()+"idle");
				                            break;
				                        case 2:
											obj.GetComponent<PlayerController>().anim.Play("witch"+obj.GetComponent<PlayerController>().unitLevel.ToString()+"idle");
				                            break;
				                    }
									// The effect is parented to the merged unit so it follows it;
									// the check at the end of Update takes it back once it stops.
									effect.gameObject.transform.position = obj.transform.position;
									effect.gameObject.transform.SetParent(obj.transform);
									effect.gameObject.SetActive(true);
									// One unit left the field through the merge, so the count and
									// its UI display drop by one.
									GameManager.instance.unitInBattle-=1;
									UIManager.instance.SetUnitInBattle(GameManager.instance.unitInBattle);
								}else{
									hit.collider.gameObject.GetComponent<PlayerController>().beingMoved = true;
									// Facing is set by the sign of the x scale; indices 3 and 4
									// use the opposite sign from the rest, and index 5 is drawn at
									// 0.4 instead of 0.3.
									if(hit.collider.gameObject.transform.position.x<selectedArrow.transform.position.x){
										if(hit.collider.gameObject.GetComponent<PlayerController>().index == 3 || hit.collider.gameObject.GetComponent<PlayerController>().index == 4){
											hit.collider.gameObject.transform.localScale = new Vector3(-0.3f,0.3f,0);
										}else if(hit.collider.gameObject.GetComponent<PlayerController>().index == 5){
				                            hit.collider.gameObject.transform.localScale = new Vector3(-0.4f,0.4f,0);
				                        }else{
											hit.collider.gameObject.transform.localScale = new Vector3(0.3f,0.3f,0);
										}
									}else{
										if(hit.collider.gameObject.GetComponent<PlayerController>().index == 3 || hit.collider.gameObject.GetComponent<PlayerController>().index == 4){
											hit.collider.gameObject.transform.localScale = new Vector3(0.3f,0.3f,0);
										}else if(hit.collider.gameObject.GetComponent<PlayerController>().index == 5){
				                            hit.collider.gameObject.transform.localScale = new Vector3(0.4f,0.4f,0);
				                        }else{
											hit.collider.gameObject.transform.localScale = new Vector3(-0.3f,0.3f,0);
										}
									}
									hit.collider.gameObject.GetComponent<PlayerController>().anim.Play(MoveState(hit.collider.gameObject.GetComponent<PlayerController>()));
									// Time is distance over speed, giving a constant pace: 3 units
									// at speed 1.5 takes 2 seconds; MoveComplete gets the unit as
									// its parameter.
									iTween.MoveTo(hit.collider.gameObject,iTween.Hash("position",selectedArrow.transform.position,"time",Vector3.Distance(hit.collider.gameObject.transform.position,selectedArrow.transform.position)/speed,"easeType",iTween.EaseType.linear,"oncompletetarget",gameObject,"oncomplete","MoveComplete","oncompleteparams",hit.collider.gameObject));
								}
							}
				}else{
					// Reached when nothing is under the drop point or either unit lacks a
					// PlayerController; the unit then just walks to the arrow.
					if(hit.collider.gameObject.GetComponent<PlayerController>()!=null){
						if(hit.collider.gameObject.transform.position.x<selectedArrow.transform.position.x){
							// Units tagged castle keep their scale but still move.
							if(hit.collider.gameObject.tag!="castle"){
								if(hit.collider.gameObject.GetComponent<PlayerController>().index == 3 || hit.collider.gameObject.GetComponent<PlayerController>().index == 4){
									hit.collider.gameObject.transform.localScale = new Vector3(-0.3f,0.3f,0);
								}else if(hit.collider.gameObject.GetComponent<PlayerController>().index == 5){
			                        hit.collider.gameObject.transform.localScale = new Vector3(-0.4f,0.4f,0);
			                    }else{
									hit.collider.gameObject.transform.localScale = new Vector3(0.3f,0.3f,0);
								}
							}
						}else{
							if(hit.collider.gameObject.tag!="castle"){
								if(hit.collider.gameObject.GetComponent<PlayerController>().index == 3 || hit.collider.gameObject.GetComponent<PlayerController>().index == 4){
									hit.collider.gameObject.transform.localScale = new Vector3(0.3f,0.3f,0);
								}else if(hit.collider.gameObject.GetComponent<PlayerController>().index == 5){
			                        hit.collider.gameObject.transform.localScale = new Vector3(0.4f,0.4f,0);
			                    }else{
									hit.collider.gameObject.transform.localScale = new Vector3(-0.3f,0.3f,0);
								}
							}
						}
						if(hit.collider.gameObject.GetComponent<PlayerController>()!=null){
							hit.collider.gameObject.GetComponent<PlayerController>().beingMoved = true;
							hit.collider.gameObject.GetComponent<PlayerController>().anim.Play(MoveState(hit.collider.gameObject.GetComponent<PlayerController>()));
							iTween.MoveTo(hit.collider.gameObject,iTween.Hash("position",selectedArrow.transform.position,"time",Vector3.Distance(hit.collider.gameObject.transform.position,selectedArrow.transform.position)/speed,"easeType",iTween.EaseType.linear,"oncompletetarget",gameObject,"oncomplete","MoveComplete","oncompleteparams",hit.collider.gameObject));
						}
					}
				}
				// Restores the layer removed at press.
				if(hit.collider.gameObject.layer == 0){
					hit.collider.gameObject.layer = 9;
				}
			}
		}
		if(canMove && hit.collider!=null){
			if(!selectedArrow.activeInHierarchy){
				selectedArrow.SetActive(true);
			}
			// Z is forced to 0 so the arrow stays on the 2D plane.
			selectedArrow.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y,0);
		}
		// Once the merge effect finishes it is hidden and reattached to this object, ready for the
		// next merge.
		if(!effect.isPlaying){
			effect.gameObject.SetActive(false);
			effect.gameObject.transform.SetParent(transform);
		}
	}
	/// <summary>
	/// Gathers Archer-layer colliders in a circle; returns null when the circle holds none.
	/// </summary>
	GameObject GetUnit(Vector3 center, float radius){
		hitCol = Physics2D.OverlapCircleAll(center,radius,LayerMask.GetMask("Archer"));
		if(hitCol.Length != 0){
			int distID=0;
			float distance = Vector3.Distance(transform.position,hitCol[0].transform.position);
			for (int i = 0; i < hitCol.Length; i++)
			{
				if(Vector3.Distance(transform.position,hitCol[i].transform.position)<distance){
					distance = Vector3.Distance(transform.position,hitCol[i].transform.position);
					distID = i;
					return hitCol[distID].gameObject;
				}
				return hitCol[0].gameObject;
			}
		}
		return null;
	}
	/// <summary>
	/// iTween callback at the end of a walk; clears beingMoved so the unit is no longer treated as
	/// moving.
	/// </summary>
	void MoveComplete(GameObject unit){
		if(unit!=null){
			if(unit.GetComponent<PlayerController>()!=null){
				unit.GetComponent<PlayerController>().beingMoved = false;
			}
		}
	}
	/// <summary>
	/// Builds the walk animation name from type and level, e.g. index 1 at level 2 gives
	/// sword2move; other indices fall back to walk.
	/// </summary>
	string MoveState(PlayerController unit){
		switch(unit.index){
			case 0:
				return "archer"+unit.unitLevel.ToString()+"move";
			case 1:
				return "sword"+unit.unitLevel.ToString()+"move";
			case 2:
				return "witch"+unit.unitLevel.ToString()+"move";
		}
		return "walk";
	}
}
