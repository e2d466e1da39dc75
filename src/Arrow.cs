using UnityEngine;

public class Arrow : MonoBehaviour
{
	//level of the archer that shot it
	public int arrowLevel;
	//archer that shot it
	public GameObject parent;

	void OnEnable()
	{
		//face the angle of the shot
		transform.eulerAngles = new Vector3(0, 0, Mediate.angles);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.GetComponent<EnemyController>() != null)
		{
			col.GetComponent<EnemyController>().curretnHealth -= GameManager.instance.archerDame[parent.GetComponent<PlayerController>().archerDameLevel];
			gameObject.SetActive(false);
		}
	}
}
