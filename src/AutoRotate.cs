/*
 * Spins the object steadily by a random rotation picked at Start.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {

	Vector3 rotation;

	void Start () {
		rotation = Random.onUnitSphere * 50; //Rotacion rand
	}

	void Update () {
		transform.Rotate (rotation * Time.deltaTime);
	}

}
