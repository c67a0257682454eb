/*
 * Turns the tagged player about Z by half the horizontal drag in pixels, and shows a cleared trail
 * while the pointer is down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchInput : MonoBehaviour, IDragHandler {

	GameObject player;

	public GameObject trail;

	float sensibilityModifier = 2f;

	void Start(){
		player = GameObject.FindGameObjectWithTag(GlobalVariables.TAG_PLAYER);
	}

	public void OnDrag(PointerEventData data){
		player.transform.Rotate(new Vector3(0, 0, 1), data.delta.x / sensibilityModifier);
	}

	public void OnPointerUp(PointerEventData data){
		// Clearing first stops the trail from joining old and new strokes.
		trail.GetComponent<TrailRenderer>().Clear();
		trail.SetActive(false);
	}

	public void OnPointerDown(PointerEventData data){
		trail.GetComponent<TrailRenderer>().Clear();
		trail.SetActive(true);
	}

}
