using UnityEngine;

public class Rotate : MonoBehaviour {

	public float speed = 5f;

	public float clockwise = 1;

	public Vector3 axis = new Vector3(0, 0, 1);
	
	// Update is called once per frame
	void Update () {
		// clockwise is a multiplier: 1 or -1 sets the direction, and other values scale the speed.
		this.gameObject.transform.Rotate(axis, speed * Time.deltaTime * clockwise);
	}
}
