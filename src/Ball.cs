using UnityEngine;

/// <summary>
/// Sits on the ball prefab: a segment of its own colour catches it, any other ends the round.
/// </summary>
public class Ball : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other){ //Cuando el ball toca otro collider
		if(other.gameObject.tag != GlobalVariables.TAG_COLOR) return; //Solo cuentan los segmentos de color

		if(other.GetComponent<SpriteRenderer>().color == GetComponent<SpriteRenderer>().color){ //Sí el segmento es del mismo color...
			GlobalVariables.ScoreUp(); //Sumo un punto
			Instantiate(Resources.Load(GlobalVariables.RESOURCE_PARTICLE_SCORE), transform.position, Quaternion.identity); //Creo la explosion de puntaje
			Destroy(gameObject); //Destruyo el ball
		} else{
			FindObjectOfType<GameObjective>().GameOver(); //Color equivocado, fin del juego
		}
	}

}
