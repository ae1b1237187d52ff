/*
 * Removes a thrown ball when it touches a character with canGetHitTag, notifying that character,
 * or anything on the Ground layer.
 */
using UnityEngine;

public class SnowBallHit : MonoBehaviour {
	public string canGetHitTag;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision){
		if (collision.gameObject.tag == canGetHitTag){
			Object.Destroy(this.gameObject);
			CharacterScript character = (CharacterScript)collision.gameObject.GetComponent(typeof(CharacterScript));
			character.gotHit();
		}
		// The bit test is true only when the hit object's layer is the Ground layer.
		if (( (1<<collision.gameObject.layer) & (1 << LayerMask.NameToLayer("Ground"))) > 0)
			Object.Destroy(this.gameObject);		
	}
}
