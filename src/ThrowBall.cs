/*
 * Charges, shows and launches snowballs for one character. incSpeed raises the charge or
 * setRandomSpeed picks one, and then throwOneBall spawns a copy of ballInstance, sets its velocity
 * from the charge and resets the charge to minSpeed. setSpeed alone clamps the speed and sizes the
 * force indicator, and Update makes the indicator blink while the charge sits at maxSpeed.
 */
using UnityEngine;

public class ThrowBall : MonoBehaviour {
	public Rigidbody ballInstance;
	public Transform forceIndicator;
	public float forceIndicatorMaxScale = 0.4f;
	public float maxSpeed = 150;
	public float minSpeed = 50;
	public float upspeedTime = 1;
	public float angle = 20;
	public bool throwToLeft = true;

	public AudioClip throwSound;

	public Transform throwMarker;

	float currentSpeed;
	Color forceIndicatorStartColor;

	public float forceIndicatorBlinkTime = 1;

	float timer = 0;

	protected Animator currentAnimator;

	// Use this for initialization
	void Start () {
		// Inverted limits are handled by replacing minSpeed with 5; the charge then starts at
		// minSpeed.
		if (minSpeed>maxSpeed) minSpeed = 5;
		currentSpeed = minSpeed;
		if (forceIndicator){
			forceIndicatorStartColor = forceIndicator.renderer.material.color;
		}
		currentAnimator = GetComponent<Animator>();

	}
	
	// Update is called once per frame
	void Update () {
		if (currentSpeed==maxSpeed && forceIndicator){
			// Color.Lerp clamps its factor to 1; with forceIndicatorBlinkTime 1 the indicator
			// fades to white over one second and then snaps back.
			timer += Time.deltaTime * forceIndicatorBlinkTime;
			forceIndicator.renderer.material.color = Color.Lerp(forceIndicatorStartColor, Color.white, timer);
			if (timer >= forceIndicatorBlinkTime){
				timer = 0;
				forceIndicator.renderer.material.color = forceIndicatorStartColor;
			}
		}
	}

	public void throwOneBall(){
		if (currentAnimator){
			currentAnimator.SetBool("IsReadyToThrow",false);
			currentAnimator.SetBool("IsThrow", true);
		}

		Rigidbody ball;
		if(throwMarker){
			ball = Instantiate(ballInstance, throwMarker.position, transform.rotation) as Rigidbody;
		}else{
			ball = Instantiate(ballInstance, transform.position, transform.rotation) as Rigidbody;
		}
		// Launch is along world Z only. The vertical speed is the angle field used directly
		// as a velocity.
		float direction = 1;
		if (throwToLeft) direction = -1;
		ball.velocity = new Vector3(0, angle, currentSpeed * direction);
		// The ball ignores every character sharing the thrower's tag, so it cannot hit its own
		// side.
		Globals.Instance.setIgnorCollisionByTag(ball.collider, this.tag);
		setSpeed (minSpeed);
		if (forceIndicator){
			forceIndicator.renderer.material.color = forceIndicatorStartColor;
		}
		if (throwSound && Globals.Instance.IsSoundOn)
			this.audio.PlayOneShot(throwSound);
	}

	public void incSpeed(float deltaTime){
		// Fills the whole range in upspeedTime seconds: with min 50, max 150, upspeedTime 1 and
		// deltaTime 0.02, each call adds 2, so full charge takes 50 frames.
		float deltaSpeed = deltaTime * (maxSpeed - minSpeed)/upspeedTime;
		setSpeed(Mathf.Min( maxSpeed, currentSpeed + deltaSpeed ));
		if (currentAnimator){
			currentAnimator.SetBool("IsReadyToThrow", true);
			currentAnimator.SetBool("IsThrow", false);
		}

	}

	public void setSpeed(float pSpeed){
		currentSpeed = Mathf.Min( maxSpeed, pSpeed);
		currentSpeed = Mathf.Max( minSpeed, currentSpeed);
		if (forceIndicator){
			if (currentSpeed > minSpeed){
				forceIndicator.gameObject.SetActive(true);
				// The indicator size is the charge fraction: speed 100 in 50 to 150 gives 0.5, so
				// x and z are 0.2 with the default max scale.
				float scale = (currentSpeed - minSpeed)/(maxSpeed - minSpeed);
				forceIndicator.localScale = new Vector3(forceIndicatorMaxScale * scale, 1, forceIndicatorMaxScale * scale);
			}else{
				forceIndicator.gameObject.SetActive(false);
			}
		}

	}

	public void setRandomSpeed(){
		setSpeed(Random.Range(minSpeed, maxSpeed));
		Debug.Log("Random speed = " + currentSpeed);
	}

}
