/*
 * Drives an enemy character each frame through a small cycle of standing, moving, throwing and
 * dodging, built on the base class's Update, hit and shock handling. updateState acts only while
 * updatingAction is clear and sets it while choosing. Each branch, or a finishing method such as
 * endThrow, endCreeping or endShock, clears it again so a later frame can choose. From Stay a
 * weighted roll picks a throw or a move. A snowball entering the trigger may start a dodge that
 * turns the collider off until endCreeping.
 */
using UnityEngine;

public class AI : CharacterScript
{
	public float speed = 10.0f;
	public float maxMoveDistance = 5.0f;
	public float minThrowDelay = 0.5f;
	public float maxThrowDelay = 2.0f;
	public float afterHitShockDelay = 1.0f; // задержка после получения попадания
	
	/// <summary>
	/// Relative weights rather than percentages: the roll in tryToMove ranges over their sum.
	/// </summary>
	public int chanceToMoveDiagonal = 10;
	public int chanceToMoveLinear = 90;
	/// <summary>
	/// Also relative weights; updateState rolls over chanceToMove plus chanceToThrow.
	/// </summary>
	public int chanceToMove = 30;
	public int chanceToThrow = 70;

	/// <summary>
	/// Out of 100: with 25, rolls 0..24 start a dodge.
	/// </summary>
	public int chanceToCreep = 25;

	/// <summary>
	/// Seconds left in the current wind-up; zero or below means tryToThrow may start a new wind-up
	/// or release the throw.
	/// </summary>
	private float currentThrowDelay;
	private float lastThrowTime;

	private Vector3 targetPosition;

	/// <summary>
	/// Re-entry guard for OnTriggerEnter, set at its start and cleared at its end.
	/// </summary>
	private bool updateCreepTrigger;
	
	private void Start()
	{
		currentThrowDelay = 0;
		currentAction = actions.Stay;
		targetPosition = transform.parent.position;
		
		updatingAction = false;
		updateCreepTrigger = false;
		currentAnimator = GetComponent<Animator>();
	}
	
	private void OnTriggerEnter(Collider otherObject)
	{
		if (CurrentState == states.Dead)
			return;

		// A shocked or dodging character ignores new triggers.
		if (currentAction == actions.Shock || currentAction == actions.Creep)
			return;
			
		if (updateCreepTrigger)
			return;
		updateCreepTrigger = true;
		
		if (otherObject.gameObject.tag == "Snowball")
		{
			Debug.Log("Enter trigger!");
			if (Random.Range(0, 100) < chanceToCreep)
			{
				currentAction = actions.Creep;
				// With the collider off, no further triggers arrive until endCreeping turns it
				// back on.
				collider.enabled = false;

				Debug.Log("Try to creep!");
				if (currentAnimator)
				{
					currentAnimator.SetTrigger("DoCreep");		
				}
			}
		}
		
		updateCreepTrigger = false;
	}
	
	// инициализация процесса увёртывателя
	private void doCreeping()
	{
		// Keeps updateState blocked for the whole dodge and clears every other animator flag so
		// only the dodge plays.
		updatingAction = true;
		if (currentAnimator)
		{
			currentAnimator.SetBool("IsReadyToThrow", false);
			currentAnimator.SetBool("IsThrow", false);
			currentAnimator.SetBool("IsShock", false);
			currentAnimator.SetBool("IsWin", false);
			currentAnimator.SetInteger("MoveTo", 0);
		}
		Debug.Log("Creep!");
	}
	
	// событие окончания анимации увёртывателя
	private void endCreeping()
	{
		Debug.Log("End creep!");
		collider.enabled = true;
		currentAction = actions.Stay;
		updatingAction = false;
	}
	
	protected override void updateState()
	{
		// While an action is still running the frame is skipped; whatever finishes that action
		// clears the flag.
		if (updatingAction)
			return;
			
		updatingAction = true;
		switch(currentAction)
		{
		case CharacterScript.actions.Stay:
			{
				// r runs from 0 to the sum minus one. With 30 and 70, values 30..99 throw (70 in 100)
				// and 0..29 move.
				int r = Random.Range(0, chanceToMove + chanceToThrow);
				if (r >= chanceToMove)
					tryToThrow();
				else 
					tryToMove();
				break;
			}
		case CharacterScript.actions.Move:
			{
				tryToMove();
				break;
			}
		case CharacterScript.actions.Throw:
			{		
				tryToThrow();
				break;
			}
		case CharacterScript.actions.Creep:
			{
				// вне события (опция) заканчиваем анимацию приседания
				currentAction = actions.Stay;
				updatingAction = false;
				break;
			}
		}
	}
	
	public override void endThrow()
	{
		// Only a finished throw returns to Stay; the snowball is hidden either way.
		if (currentAction == actions.Throw)
		{
			currentAction = actions.Stay;
			updatingAction = false;
		}
		hideSnowball();
	}
	
	public override void endShock()
	{
		if (currentAction == actions.Shock)
		{
			// With the countdown at zero, the next tryToThrow after the shock starts a fresh
			// wind-up.
			currentThrowDelay = 0.0f;
		}
		
		base.endShock();
	}
	
	protected void tryToThrow()
	{
		// Returns without clearing updatingAction; endShock clears it.
		if (currentAction == actions.Shock)
			return;
			
		// если время броска наступило
		if (currentThrowDelay <= 0)
		{
			// стартовая подготовка
			if (currentAction != actions.Throw)
			{
				// First call with the delay at zero starts a wind-up; later frames count it down,
				// and the first call after it reaches zero with the action still Throw releases
				// the ball. With min 0.5 and max 2, a roll of 1.2 waits about 1.2 seconds.
				currentAction = actions.Throw;
				
				// устанавливаем его задержку
				currentThrowDelay = Random.Range(minThrowDelay, maxThrowDelay);
				
				// устанавливаем переход на анимацию
				if (currentAnimator)
				{
					currentAnimator.SetBool("IsReadyToThrow", true);
					currentAnimator.SetBool("IsThrow", false);
				}
				
				updatingAction = false;
			}
			else
			{	// бросок
				
				if (currentAnimator)
				{
					// обнуляем переход на бросок
					currentAnimator.SetBool("IsReadyToThrow", false);
				}
				
				// запускаем процесс броска
				currentThrowDelay = 0.0f;
				
				// updatingAction is left set here, so updateState stays blocked until endThrow
				// returns to Stay. A ThrowBall component must be on the same object.
				ThrowBall throwController = (ThrowBall)GetComponent(typeof(ThrowBall));
				throwController.setRandomSpeed();
				throwController.throwOneBall();
			}
		}
		else
		{
			currentThrowDelay -= Time.deltaTime;
			updatingAction = false;
		}
	}
	
	protected void tryToMove()
	{
		if (currentAction == actions.Shock)
			return;
			
		// From Stay the target equals the current position, so the branch below picks a fresh
		// target and switches to Move.
		if (currentAction == actions.Stay)
		{
			targetPosition = transform.parent.position;
		}
		
		if (transform.parent.position != targetPosition)
		{
			// At speed 10 and a 0.02 s frame the parent steps at most 0.2 units, never past the
			// target.
			float progress = speed * Time.deltaTime;
			
			transform.parent.position =	Vector3.MoveTowards(transform.parent.position, 
										targetPosition,
										progress);
		}
		else 
		{
			// Arrival ends a move and returns to Stay.
			if (currentAction == actions.Move)
			{
				currentAction = actions.Stay;
				if (currentAnimator)
				{
					currentAnimator.SetInteger("MoveTo", 0);
				}
			}
			else 
			{
				currentAction = actions.Move;
				
				int r = Random.Range(0, chanceToMoveDiagonal + chanceToMoveLinear);
				Vector3 shift = new Vector3(0.0f,0.0f,0.0f);
				// A sideways shift is added only when r reaches chanceToMoveLinear: with 10 and
				// 90, values 90..99, 10 in 100.
				if (r >= chanceToMoveLinear) 
				{
					shift = Vector3.left * Random.Range(0.0f, maxMoveDistance);
					// Left or right with even odds; the right roll replaces the left one.
					if (Random.value > 0.5f)
					{
						shift = Vector3.right * Random.Range(0.0f, maxMoveDistance);
					}					
				}
				
				targetPosition = transform.parent.position + 
								Vector3.forward * Random.Range(0.0f, maxMoveDistance) + 
								shift;
				// Forward or back with even odds, keeping the same sideways shift.
				if (Random.value > 0.5f)
				{
					targetPosition = transform.parent.position + 
									Vector3.back * Random.Range(0.0f, maxMoveDistance) +
									shift;
				}
				// Height is kept, then x and z are clamped to the Globals bounds.
				targetPosition.y = transform.parent.position.y;
				targetPosition.x = Mathf.Max( Mathf.Min(targetPosition.x, Globals.maxX), Globals.minX);
				targetPosition.z = Mathf.Max( Mathf.Min(targetPosition.z, Globals.ZLimit), Globals.minZ);


				if (currentAnimator)
				{
					// MoveTo is 1 when the target lies further along z than this object, otherwise
					// -1, including when equal.
					if (targetPosition.z > transform.position.z)
					{
						currentAnimator.SetInteger("MoveTo", 1);
					}
					else 
					{
						currentAnimator.SetInteger("MoveTo", -1);
					}
				}
				
			}
		}
		
		// Every path past the shock check clears the flag, so movement never blocks the next
		// frame.
		updatingAction = false;
	}
}
