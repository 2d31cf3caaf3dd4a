using UnityEngine;
using System;

public class PlayerController : MonoBehaviour
{
	//scale of global space to world space
	[SerializeField] private float blockSize = 5;

	//speed of rotation
	[SerializeField] private float rotSpeed = 1f;
	[SerializeField] private float moveSpeed = 1f;
	[SerializeField] private float fallSpeed = 3f;
	[SerializeField] private float lookSpeed = 0.2f;

	[SerializeField] private Transform camPivot;

	private Cat cat;
	[SerializeField] private CombatManager cm;

	public BagController bag;
	public BookControler book;
	public int lookDir = 1; //0 left, 1 forward, 2 right
	private int lastLookDir = 1;

	//target angles of camera pivot
	private Vector3[] lookAngles = new Vector3[3] {new Vector3(60, -80, 0), new Vector3(0, 0, 0), new Vector3(50, 60, 0) };

	//target vars
	public float targetRotation;
	public Vector3 targetPos;

	//now target needed for other controls
	[HideInInspector] public Vector3 lastTargetPos;

	private int rotateDir;

	//loked controls
	private bool moveing;
	private bool falling;
	private bool rotating;
	private bool looking;

	[HideInInspector] public bool fighting;

	private float fallDis; //in blocks

	private bool lookLock;

	//for movment
	private LayerMask mask;

	//timers
	private float rotT;
	private float moveT;
	private float fallT;
	private float lookT;

	//events
	public event EventHandler OnMoveEnd;
	public event EventHandler OnFallEnd;
	public event EventHandler OnLookLock;
	public event EventHandler OnLookUnlock;

	void Start()
	{
		// Grid coordinates are world position divided by blockSize. A half step in y marks a slope
		// tile, so y is rounded to half units.
		targetPos = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y * 2) / 2, Mathf.Round(transform.position.z)) / blockSize;
		lastTargetPos = targetPos;
		// Rotation is stored as a quarter-turn index from 0 to 3. Rounding 360° gives 4, which is
		// wrapped to 0.
		targetRotation = Mathf.Round(transform.rotation.eulerAngles.y / 90);

		if(targetRotation == 4) targetRotation = 0;

		//for layer masks
		mask = LayerMask.GetMask("Default", "Chest");

		//find obj
		cat = FindObjectOfType<Cat>();
	}
	void Update()
	{
		//if no movment or rotation is allready happening 
		//and there is no enemy near by and camera is ontop
		//and no combat animation is plaing
		//and not in dialog
		//and the game is not paused
		if (Input.GetKey(KeyCode.D) && CanI())
		{
			// targetRotation changes before rotating is set. Rotate animates from targetRotation -
			// rotateDir, so the two must stay in step.
			targetRotation += 1;
			//if rotating ower 360 go back to 0
			if (targetRotation > 3)
				targetRotation = 0;
			//if rotatiing under 0 got ot 3
			else if (targetRotation < 0)
				targetRotation = 3;

			rotateDir = 1;
			rotating = true;

			// The cat is nudged in the opposite direction to the turn.
			HitCat(-1);
		}
		else if (Input.GetKey(KeyCode.A) && CanI())
		{

			targetRotation -= 1;

			//if rotating ower 360 go back to 0
			if (targetRotation > 3)
				targetRotation = 0;
			//if rotatiing under 0 got ot 3
			else if (targetRotation < 0)
				targetRotation = 3;

			rotateDir = -1;
			rotating = true;

			HitCat(1);

		}

		if (rotating){
			Rotate();
		}

		//the same but for the position
		if (Input.GetKey(KeyCode.W) && CanI())
		{
			TryMove(1);
		}
		else if (Input.GetKey(KeyCode.S) && CanI())
		{
			TryMove(-1);
		}

		//run gunctoins in order of importance
		if (falling)
		{
			Fall();
		} else if (moveing) {
			Move();
		}



		//inputs
		//also something is open dont allow to close

		//bag
		if ((Input.GetKeyDown(KeyCode.Q) || (Input.GetKeyDown(KeyCode.E) && lookDir == 2) || (Input.GetKeyDown(KeyCode.W) && lookDir == 2)) && !looking && !CombatManager.stopped && lookDir > 0 && (lookDir == 2 || bag.pickedUp))
		{
			SetLook(-1);
		}

		//book
		if ((Input.GetKeyDown(KeyCode.E) || (Input.GetKeyDown(KeyCode.Q) && lookDir == 0) || (Input.GetKeyDown(KeyCode.W) && lookDir == 0)) && !looking && !CombatManager.stopped && (lookDir == 0 || book.pickedUp))
		{
			SetLook(1);
		}

		if (looking)
		{
			Look();
		}
	}

	public void ClickedQ()
	{
		if ( !looking && !CombatManager.stopped && lookDir > 0 && (lookDir == 2 || bag.pickedUp))
		{
			SetLook(-1);
		}
		// The condition already requires lookDir == 0, so this only ever steps back to centre from
		// the bag view.
		if (lookDir == 0 && !looking && !CombatManager.stopped && (lookDir == 0 || book.pickedUp))
		{
			SetLook(1);
		}
	}
	public void ClickedE()
	{
		if (lookDir == 2 && !looking && !CombatManager.stopped && (lookDir == 2 || bag.pickedUp))
		{
			SetLook(-1);
		}
		if ( !looking && !CombatManager.stopped &&  (lookDir == 0 || book.pickedUp))
		{
			SetLook(1);
		}
	}


	//move function

	void TryMove(float dir)
	{
		//forward raycast
		Ray forward =
		new Ray(
				transform.position + Vector3.up * 3,
				transform.rotation * Vector3.forward * dir
				);

		RaycastHit forwardHit;

		// The forward probe starts 3 units up and reaches one block, so low geometry does not
		// block movement.
		bool didHitForward = Physics.SphereCast(forward, 0.1f, out forwardHit, blockSize, mask);

		//on sloaps dont move
		if (didHitForward && (Mathf.Abs(forwardHit.normal.y)) > 0.1)
		{
			didHitForward = false;
		}

		// Walking into a closed chest starts opening it. The chest still counts as a wall, so the
		// player does not move.
		if (didHitForward && forwardHit.collider.GetComponent<Chest>() && !forwardHit.collider.GetComponent<Chest>().oppening)
		{
			forwardHit.collider.GetComponent<Chest>().UnlockChest();
		}


		//test for enemy

		if (didHitForward && forwardHit.collider.tag == "Enemy")
		{
			FaceEnemy(forwardHit.collider.transform);
			cm.EnterCombat(forwardHit.collider.GetComponent<Enemy>(), false);
		}



		//going ower platorm
		Ray f = new Ray(transform.position + Vector3.up * 0.7f * blockSize + transform.rotation * Vector3.forward * blockSize * dir , Vector3.down);
		RaycastHit fDownHit;
		bool didHitFDown = Physics.SphereCast(f, 0.1f, out fDownHit, 1.5f * blockSize, mask);

		//if we are on sloap
		if (OnSlope(lastTargetPos.y) && !didHitFDown)
		{
			f = new Ray(transform.position + Vector3.up * 1.2f * blockSize + transform.rotation * Vector3.forward * blockSize * dir, Vector3.down);
			didHitFDown = Physics.SphereCast(f, 0.1f, out fDownHit, 3 * blockSize, mask);
		}

		//smooth out the sloap
		float yMove = 0;
		// Each step changes y by half a block up or down. A difference of 0.1 or less counts as
		// flat.
		yMove = Mathf.Sign(fDownHit.point.y - transform.position.y);

		//because the raycast movment is buggy (NEW RAYCAST USED)
		if (Mathf.Abs(fDownHit.point.y + 100 - (transform.position.y + 100) ) <= 0.1f){
			yMove = 0;
		}
		
		//if were starting on sloap and ending on sloap
		if (OnSlope(lastTargetPos.y) && OnSlope(fDownHit.point.y))
		{
			yMove *= 2; //go flater up
		}

		if (!didHitForward)
		{
			if (didHitFDown)
			{//if theres something in front and under (DONT FALL)
				targetPos += transform.rotation * Vector3.forward * dir + Vector3.up * 0.5f * yMove;
				moveing = true;
			}
			else
			{
				//falling raycast
				RaycastHit fallRay;
				// With no floor within 1.5 blocks, a fall is planned, fallDis blocks deep.
				Physics.SphereCast(f, 0.1f, out fallRay, 10 * blockSize, mask);

				float dist = transform.position.y - fallRay.point.y;
				fallDis = Mathf.Round(dist / blockSize);

				targetPos += transform.rotation * Vector3.forward * dir + Vector3.down * fallDis;

				falling = true;

			}
		}

	}

	public void FaceEnemy(Transform enemyTransform)
	{
		//face the enemy
		Vector3 enemyDirection = enemyTransform.position - transform.position;

		enemyDirection.y = 0;

		enemyDirection.Normalize();

		float targetAngle = Vector3.SignedAngle(Vector3.forward, enemyDirection, Vector3.up);

		// Adding 40, a multiple of 4, keeps the modulo positive for negative angles. For example,
		// -90° gives (-1 + 40) % 4 = 3.
		targetRotation = (Mathf.Round(targetAngle / 90) + 40) % 4; //+40 is  a fix for negative numbers

		// The turn runs on the shorter side, taken from the sign of the angle between the current
		// facing and the enemy.
		rotateDir = (int)Mathf.Sign(Vector3.SignedAngle(transform.forward, enemyDirection, Vector3.up));

		if (targetRotation != ((Mathf.Round(transform.rotation.eulerAngles.y / 90)) + 40) % 4)
		{
			rotating = true;
		}
	}


	//hit the cat
	void HitCat(float dir)
	{
		if (cat != null)
			cat.HitCat(dir);
	}

	private bool CanI()
	{
		//test
		if (moveing || rotating || looking || lookDir != 1 || falling || cm.enemy != null || cm.dc.inDialog || CombatManager.stopped || GameEnd.atGameEnd)
		{
			return false;
		}
		else
		{
			return true;
		}
	}


	//animation funcs

	private void Rotate()
	{
		//add time
		rotT += Time.deltaTime;

		//settle the whole rot
		Quaternion anim = Quaternion.Lerp(Quaternion.Euler(0, (targetRotation - rotateDir) * 90, 0), Quaternion.Euler(0, (targetRotation) * 90, 0), Mathf.Clamp01(rotT / rotSpeed));

		//apply
		transform.rotation = anim;

		//if anim is done
		if (rotT >= rotSpeed)
		{
			//finish
			rotT = 0;
			rotating = false;
		}
	}

	private void Move()
	{
		//add time
		moveT += Time.deltaTime;
		//animte the postion
		Vector3 anim = Vector3.Lerp(lastTargetPos , targetPos , Mathf.Clamp01(moveT / moveSpeed));


		//y movment based on position
		anim.y = Mathf.Lerp(lastTargetPos.y , targetPos.y , getYT());

		// The position is stored in grid units and scaled to world units only when applied.
		transform.position = anim * blockSize;

		//if anim is done
		if (moveT > moveSpeed)
		{
			//end the movment
			moveing = false;
			moveT = 0;
			lastTargetPos = targetPos;

			//call event
			OnMoveEnd?.Invoke(this,EventArgs.Empty);
		}
	}

	private void Fall()
	{
		//add time
		moveT += Time.deltaTime;
		fallT += Time.deltaTime;

		//animte the postion
		Vector3 anim = Vector3.Lerp(lastTargetPos, targetPos, Mathf.Clamp01(moveT / moveSpeed));

		//y falling equasion
		anim.y = Mathf.Lerp(lastTargetPos.y, targetPos.y, Mathf.Clamp01(Mathf.Round(moveT / moveSpeed)) * MathF.Pow(fallT / fallSpeed - 0.5f, 2) / fallDis);

		transform.position = anim * blockSize;

		//if anim is done
		if (transform.position.y <= targetPos.y * blockSize)
		{
			//end the movment and falling
			moveing = false;
			falling = false;
			fallT = 0;
			moveT = 0;
			//set final position
			transform.position = targetPos * blockSize;
			lastTargetPos = targetPos;
			//call events
			OnMoveEnd?.Invoke(this,EventArgs.Empty);
			OnFallEnd?.Invoke(this,EventArgs.Empty);
		}
	}

	//returs value of transform.position for position animation
	//treats zig zag movment on specific position
	private float getYT()
	{
		//easy way to convert to decimals
		float yDec = Mathf.Abs(lastTargetPos.y);

		//make a sloap on it a sloap
		if (OnSlope(lastTargetPos.y) && OnSlope(targetPos.y))
			return Mathf.Clamp01(moveT / moveSpeed);

		//we are going from sloap to normal 
		if (((Mathf.Floor(yDec) - yDec) * 2) > -0.5f)
			return Mathf.Clamp01((moveT / moveSpeed - 0.5f) * 2);

		//we are going from normal to sloap
		return Mathf.Clamp01(moveT / moveSpeed * 2);
	}


	private void SetLook(int dir)
	{

		if (lookLock)
		{

			return;
		}

		lookDir += dir;

		// The view stays between the bag (0), forward (1) and the book (2).
		lookDir = Mathf.Clamp(lookDir, 0, 2);

		looking = true;

		// Changes the bag visuals to match the new view, even though the animation has only just
		// started.
		bag.HideVisuals(lookDir);
	}

	public void LockLookAt(int setLookDir)
	{
		// The direction is set directly before SetLook(0), so the clamp and animation still apply;
		// the lock is set after it, since SetLook does nothing while locked.
		lookDir = setLookDir;

		SetLook(0);

		lookLock = true;

		OnLookLock?.Invoke(this, EventArgs.Empty);
	}
	public void UnlockLook()
	{
		lookLock = false;

		OnLookUnlock?.Invoke(this, EventArgs.Empty);
	}



	void Look()
	{
		//add time
		lookT += Time.deltaTime;

		//settle the whole rot
		Quaternion anim = Quaternion.Lerp(Quaternion.Euler(lookAngles[lastLookDir]), Quaternion.Euler(lookAngles[lookDir]), Mathf.Clamp01(lookT / lookSpeed));

		//apply
		camPivot.rotation = transform.rotation * anim;

		//if anim is done
		if (lookT >= lookSpeed)
		{
			//finish
			lookT = 0;
			lastLookDir = lookDir;
			looking = false;
		}
	}

	private bool OnSlope(float x)
	{
		// A fractional part between 0.1 and 0.9 means a slope tile. Values near whole numbers
		// count as flat.
		float dec = x - Mathf.Floor(x);

		if (dec > 0.1 && dec < 0.9)
		{
			return true;
		}
		return false;
	}



}
