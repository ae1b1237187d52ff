using UnityEngine;

/// <summary>
/// Puts this object back on grabOnlyLayer once it is no longer the dragged object, but only if its
/// layer is 0.
/// </summary>
public class ResetLayer : MonoBehaviour {
	public int grabOnlyLayer;

	// Update is called once per frame
	void Update () {
		if ((Globals.Instance.globalDragedObject != this.transform) && (this.gameObject.layer == 0)){
				this.gameObject.layer = grabOnlyLayer;
		}
	}
}
