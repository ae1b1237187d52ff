/*
 * Base for snowball-fight characters: holds health as a three-step state, runs the subclass's
 * updateState each frame until death, and handles being hit. gotHit switches off the collider and
 * dragging, plays the hit sound and splash, then either drops full health to half and starts a
 * shock, or drops half health to Dead, hiding the aim and force indicator. endShock undoes the
 * shock's lockouts and returns to Stay. Subclasses share updatingAction and currentAction to gate
 * their per-frame choices.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CharacterScript : MonoBehaviour
{
	public enum states
	{
		FullHealth,
		HalfHealth,
		Dead
	}
	
	protected enum actions
	{
		Stay,
		Move,
		Throw,
		Shock,
		Win,
		Creep
	};
	
	private states currentState;
	public states CurrentState
	{
    	get { return currentState; }
	}
	public AudioClip deathSound;
	public AudioClip hitSound;
	
	public Transform snowSplashMarker;
	public Transform snowSplash;
	public Transform snowballObject;

	protected Animator currentAnimator;

	/// <summary>
	/// True while an action is in progress; subclasses skip their per-frame choice while it is set.
	/// </summary>
	protected bool updatingAction;
	protected actions currentAction;
	
	public void showSnowball()
	{
		snowballObject.gameObject.SetActive(true);
	}
	
	public void hideSnowball()
	{
		snowballObject.gameObject.SetActive(false);
	}
	
	private void Start()
	{
		currentState = states.FullHealth;
		currentAnimator = GetComponent<Animator>();
	}
	
	private void Update()
	{
		if (currentState != states.Dead)
		{
			updateState();
		}
	}
	
	public bool canBeDragged()
	{
		// Dead and shocked characters cannot be dragged.
		if (currentState == states.Dead || currentAction == actions.Shock)
			return false;
		else 
			return true;
	}
	
	protected virtual void updateState()
	{
	}
	
	public virtual void endThrow() 
	{
		hideSnowball();
	}

	public virtual void endShock() 
	{
		// Acts only during a shock, so calls at other times do nothing.
		if (currentAction == actions.Shock)
		{
			collider.enabled = true;

			if (currentAnimator)
			{
				currentAnimator.SetBool("IsShock", false);
			}
			
			DragableObject dragObject = (DragableObject)GetComponent(typeof(DragableObject));
			if (dragObject)
				dragObject.enabled = true;
				
			currentAction = actions.Stay;
			updatingAction = false;
		}
	}
	
	public void gotWin()
	{
		currentAction = actions.Win;
		if (currentAnimator)
		{
			currentAnimator.SetBool("IsWin", true);
		}
	}
	
	public void gotHit()
	{
		// A dodging character takes no hit at all.
		if (currentAction == actions.Creep)
			return;
			
		updatingAction = true;
		// The collider stays off after a hit: endShock turns it back on, death leaves it off.
		collider.enabled = false;

		if (hitSound && Globals.Instance.IsSoundOn)
		{
			audio.PlayOneShot(hitSound);
		}
		
		// эффект попадания
		if (snowSplashMarker && snowSplash)
		{
			Instantiate(snowSplash, snowSplashMarker.position, transform.rotation);
		}
			
		DragableObject dragObject = (DragableObject)GetComponent(typeof(DragableObject));
		if (dragObject)
			dragObject.enabled = false;
			
		// Two hits kill: FullHealth becomes HalfHealth with a shock, HalfHealth becomes Dead.
		switch (currentState)
		{
			case states.FullHealth:
			{
				currentState = states.HalfHealth;
                if (currentAnimator)
                {
                    currentAnimator.SetBool("IsReadyToThrow", false);
                    currentAnimator.SetBool("IsThrow", false);
					currentAnimator.SetInteger("MoveTo", 0);

					currentAnimator.SetBool("IsShock", true);
				}
				// updatingAction stays set until endShock clears it.
				currentAction = actions.Shock;
				break;
			}
			case states.HalfHealth:
			{
				currentState = states.Dead;
				if (deathSound && Globals.Instance.IsSoundOn)
				{
					audio.PlayOneShot(deathSound);
				}
				
                if (currentAnimator)
                {
                    currentAnimator.SetBool("IsReadyToThrow", false);
                    currentAnimator.SetBool("IsThrow", false);
                	currentAnimator.SetInteger("MoveTo", 0);

					currentAnimator.SetBool("IsDead", true);
				}
				
				Transform child = transform.FindChild("Aim");
				if (child)
				{
					child.gameObject.SetActive(false);
				}
				
				child = transform.FindChild("ForceIndicator");
				if (child)
				{
					child.gameObject.SetActive(false);
				}
				
	            // Only objects tagged Enemy add to the defeated count.
	            if (tag == "Enemy")
				{
	            	Globals.Instance.enemyDefeated++;
				}
				
                // Update stops calling updateState once Dead, so this flag no longer gates
                // anything.
                updatingAction = false;
				break;
			}
		}
	}
}
