using UnityEngine;

/// <summary>
/// Drag the boy to move and aim, hold to charge, release to throw. Sits beside CharacterScript and
/// ThrowBall, and is turned off while the character is shocked or dead.
/// </summary>
public class DragableObject : MonoBehaviour {
	private CharacterScript character;
	private ThrowBall throwController;

	void Start () {
		character = GetComponent<CharacterScript>();
		throwController = GetComponent<ThrowBall>();
	}

	void OnMouseDown () {
		if (Globals.Instance.DragEnabled && character.canBeDragged()){
			Globals.Instance.globalDragedObject = transform;
			gameObject.layer = 0;
		}
	}

	// While held, the character follows the pointer inside the players' half and charges.
	void Update () {
		if (Globals.Instance.globalDragedObject != transform)
			return;
		Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		point.x = Mathf.Max( Mathf.Min(point.x, Globals.maxX), Globals.minX);
		point.z = Mathf.Max( Mathf.Min(point.z, Globals.maxZ), Globals.ZLimit);
		point.y = Globals.currentY;
		transform.parent.position = point;
		throwController.incSpeed(Time.deltaTime);
	}

	// A character hit while held is turned off, and lets go without throwing.
	void OnMouseUp () {
		if (Globals.Instance.globalDragedObject != transform)
			return;
		if (enabled)
			throwController.throwOneBall();
		Globals.Instance.globalDragedObject = null;
	}
}
