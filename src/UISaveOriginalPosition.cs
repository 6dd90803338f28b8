using UnityEngine;

public class UISaveOriginalPosition : MonoBehaviour {

	public Vector3 OriginalPosition;

	// Use this for initialization
	void Awake () {
		// Captured once in Awake as a world position, so restoring it ignores any parent movement
		// since then.
		OriginalPosition = gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void BackToOriginalPosition()
	{
		gameObject.transform.position = OriginalPosition;
	}
}
