/*
 * Spawns ten small, randomly coloured particles as children at this object's position, each easing
 * toward its own random point within 30 units. After five seconds it destroys the whole object,
 * which removes the child particles with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleScore : MonoBehaviour {

	List<GameObject> particles = new List<GameObject>();
	List<Vector2> targets = new List<Vector2>();

	float radius = 30f;

	// Use this for initialization
	void Start () {
		GameObject particle = Resources.Load(GlobalVariables.RESOURCE_SPRITEBALL) as GameObject;
		for(int i = 0; i < 10; i++){
			GameObject go = GameObject.Instantiate(particle, this.gameObject.transform);
			go.transform.position = this.gameObject.transform.position;
			go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			go.GetComponent<SpriteRenderer>().color = GlobalVariables.RandomColor32();
			particles.Add(go);
			targets.Add(((Vector2)this.gameObject.transform.position) + Random.insideUnitCircle*radius);
		}
		StartCoroutine(DestroySelf());
	}
	
	// Update is called once per frame
	void Update () {
		GameObject[] gos = particles.ToArray();
		Vector2[] vectors = targets.ToArray();
		for(int i = 0; i < gos.Length; i++){
			GameObject go = gos[i];
			// Lerp by deltaTime covers that fraction of the remaining gap each frame, so particles
			// slow as they near their targets and never quite arrive.
			go.transform.position = Vector2.Lerp(go.transform.position, vectors[i], Time.deltaTime);
		}
	}

	IEnumerator DestroySelf(){
		yield return new WaitForSeconds(5f);
		Destroy(this.gameObject); //Destruyo este objeto
	}
}
