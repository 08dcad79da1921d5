using UnityEngine;

/// <summary>
/// An enemy's health; its death is reported to the GameManager by name.
/// </summary>
public class Status : MonoBehaviour
{
	public float health=100f;

	public void ApplyDamage(float damage, Vector3 direction, int part, bool shootState)
	{
		if(health<=0) return;
		health-=damage;
		if(health<=0)
		{
			health=0;
			GlobalInfo.DeadEnemyResult deadRes=new GlobalInfo.DeadEnemyResult(gameObject.name, shootState);
			GameObject.Find("GameManager").SendMessage("DeadResult", deadRes, SendMessageOptions.DontRequireReceiver);
		}
	}
}
