/*
 * Receives drag events and does nothing with them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchInput2 : MonoBehaviour, IDragHandler {

	public GameObject box;

	public void OnDrag(PointerEventData data){
	}

}
