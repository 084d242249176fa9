using UnityEngine;

/// <summary>
/// A shell or missile: flies to its target role (following it) or to a tower point, deals its
/// damage there and is destroyed. targetType is the side it hits.
/// </summary>
public class Weapon : MonoBehaviour {

	public RoleType targetType;
	private float speed = 8;
	private Role target;
	private Vector3 targetPos;
	private bool totower;
	private int att;

	public void Init(int order, Role target, int att, Role owner)
	{
		Init(order, target.transform.position + Vector3.up * 0.3f, att, owner);
		this.target = target;
		totower = false;
	}

	public void Init(int order, Vector3 targetPos, int att, Role owner)
	{
		GetComponent<SpriteRenderer>().sortingOrder = order;
		this.targetPos = targetPos;
		this.att = att;
		totower = true;
		// Castle shells have no owner and get targetType from the castle.
		if(owner)
			targetType = owner.type==RoleType.HERO?RoleType.MONSTER:RoleType.HERO;
	}

	void Update () {
		// A target destroyed in flight leaves the shell flying to its last position.
		if(target)
			targetPos = target.transform.position + Vector3.up * 0.3f;
		float step = speed * Time.deltaTime;
		if(Vector2.Distance(transform.position, targetPos) > step)
		{
			transform.position += (targetPos - transform.position).normalized * step;
			return;
		}
		if(totower)
		{
			// The attacker's side is the one opposite the side it hits.
			Battle.GetInstance().LoseHp(att, targetType==RoleType.HERO?RoleType.MONSTER:RoleType.HERO, targetPos);
		}
		else if(target)
		{
			target.Damage(att);
		}
		Destroy(gameObject);
	}
}
