using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Drives a round: spawns balls that home in on the player, ramps speed per difficulty, tracks
/// score and per-difficulty best scores, and swaps the palette once at a score mark.
/// </summary>
public class GameObjective : MonoBehaviour {

	GameObject ball;
	GameObject player;

	public GameObject dialogGameOver; //Dialogo de Gameover
	public GameObject MUI; //Menu principal
	public GameObject nario; //Objeto Nario del menu.

	public RawImage nextColor; //Proximo color a seleccionar
	public SpriteRenderer nextColor2;
	public GameObject recordIcon; //Icono pequeño del record actual
	public GameObject tutorial; //Texto de tutorial

	GameObject[] narioObjects; //Objetos que son hijos del Nario
	/// <summary>
	/// Balls spawned since start; destroyed ones stay as null entries and are skipped in Update.
	/// </summary>
	List<GameObject> spawnedBalls = new List<GameObject>(); //Lista con los objetos que se han mandado a instanciar.

	float moveSpeed = 4f; //Velocidad inicial de movimiento de los objetos <---
	float instanceSpeed = 2.5f; //Velocidad inicial de instancia de los objetos <---

	public GameObject top; //Objeto del top.
	public GameObject left; //Objeto del left.
	public GameObject right; //Objeto del right.
	public GameObject bottom; //Objeto del bottom.

	Text scoreText; //GameObject del TextField del puntaje.
	public Text modeText;

	/// <summary>
	/// Captured in Awake so the difficulty ramp has a floor or ceiling to clamp to and GameOver can
	/// restore the start values.
	/// </summary>
	float default_MoveSpeed; //Copia de la velocidad inicial de movimiento de los objetos
	float default_InstanceSpeed; //Copia de la velocidad inicial de instancia de los objetos

	Color32 targetColor; //Siguiente color a seleccionar
	Vector3 pos; //Posicion de movimiento para animar el nario del menú.

	/// <summary>
	/// Obscured so the in-memory score is harder to edit; compares and converts like a plain int.
	/// </summary>
	ObscuredInt score = 0; //Puntaje actual del jugador

	bool pause = true; //Variable booleana para pausar el juego.
	string difficult = "Normal"; //Variable tipo string para la dificultad.

	public Sprite bombSprite; //Referencia a la textura del bomb.
	public AudioSource music; //Referencia al Audiosource de la musica de fondo del juego.
	bool sound = true; //Variable booleana para cambiar el estado de sonido del juego..
	bool isBestScore; //Variable para verificar si se ha logrado un nuevo record.
	bool alreadyExecutedTutorial; //Variable para verificar si ya se ha ejecutado el tutorial o no.
	bool isMuted; //Variable booleana para guardar el estado de muteo de la musica del juego.

	Color32[] matrix32; //Matriz para guardar los colores.
	bool alreadyChangedMatrix32; //Variable booleana para verificar si ya se ha cambiado la matriz.

	void Awake(){
		matrix32 = GlobalVariables.ARRAY_COLOR32_COLORS; //Default matriz color

		default_MoveSpeed = moveSpeed; //Copió de la velocidad de movimiento inicial.
		default_InstanceSpeed = instanceSpeed; //Copió de la velocidad de instancia inicial.
	}

	void Start(){
		ball = Resources.Load(GlobalVariables.RESOURCE_BALL) as GameObject; //Cargó el objeto a instanciar y lo guardó en una variable tipo GameObject.
		player = GameObject.FindGameObjectWithTag(GlobalVariables.TAG_PLAYER); //Busco al objeto jugador (Player)
		scoreText = GameObject.Find(GlobalVariables.NAME_TEXT_SCORE).GetComponent<Text>(); //Cargo el componenete de tipo text.
		MUI = GameObject.Find(GlobalVariables.NAME_MUI); //Busco el objeto principal de UI

		pos = nario.transform.position; //Obtengo la posicion del nario
		// Target for the menu animation; Update later overwrites its Y each frame.
		pos.y = -6.29f; //Asigno en el eje Y la posicion para que el nario se ponga al nivel del piso

		List<GameObject> comps = new List<GameObject>(); //Declaro e instancio una nueva lista temporal de los objetos hijos del nario
		for(int i = 0, max = nario.transform.childCount; i < max; i++)
		{
			comps.Add(nario.transform.GetChild(i).gameObject); //Agrego cada objeto hijo a la lista temporal
		}
		narioObjects = comps.ToArray(); //Asigno los contenidos de la lista temporal a un array de la clase

		StartCoroutine(SpawnBall()); //Inicio la corutina del Spawn de los Balls

		// Child index 1 of the main UI is assumed to be the best-score Text; reordering its
		// children breaks this and SetBestScoreText and MainMenu.
		MUI.transform.GetChild(1).GetComponent<Text>().text = Language.English.STRING_BEST + GetBestScore().ToString(); //Asigno el texto del BestScore
	}

	void Update(){
		// Each frame moves 3.5 * deltaTime of the remaining way, so at 60 fps about 6% of the gap
		// closes per frame and the color eases rather than snapping.
		Color32 lerpColor = Color32.Lerp(nextColor.color, targetColor, Time.deltaTime * 3.5f); //Realizo un lerp con el color actual mas el siguiente color a seleccionar (MenuUI)
		nextColor.color = lerpColor; //Asigno el resultado del lerpColor a la imagen del next color a mostrar en el MenuUI
		nextColor2.color = lerpColor; //Asigno el resultado del lerdColor al SpriteRenderer del next color a mostrar en el TutorialUI
		nario.transform.position = Vector3.MoveTowards(nario.transform.position, pos, Time.deltaTime * 3f); //Muevo el nario

		// finalPos keeps the target before it is moved to -10.14; the first frame aims at -6.29,
		// every later frame at -10.14.
		Vector3 finalPos = pos; //Asigno la posicion final del nario, la cual hace que comienze a caer al vacío, para animar el efecto
		pos.y = -10.14f; 
		// Once the nario reaches the target it jumps to +6.29, so it keeps falling and restarting
		// in a loop.
		if(nario.transform.position == finalPos){ //Sí el nario ya se acabo de mover, entonces...
			Vector3 posi = nario.transform.position;
			posi.y = 6.29f;
			nario.transform.position = posi; //Cambio la posicion del nario en el eje Y para volver a quedar en su lugar original
		}

		foreach(GameObject go in narioObjects){ //Recorro cada uno de los objetos hijos del nario
			go.GetComponent<SpriteRenderer>().color = lerpColor; //Asigno el color lerp actual
		}

		// Equality means it fires only when the score lands exactly on 40; the flag stops it
		// re-firing while the score stays there.
		if(score == 40 && alreadyChangedMatrix32 == false){
			ChangeMatrix32();
		}

		if(pause == false){
			// Iterates a copy so the list can grow while this loop runs.
			foreach(GameObject ballInstance in spawnedBalls.ToArray()){ //Recorro todos los objetos que estan en la lista de instanciaciones

				if(ballInstance == null) continue; //Check si el objeto existe, sino directamente continua

				// Speed is in units per second; moveSpeed grows with each spawn.
				ballInstance.transform.position = Vector3.MoveTowards(ballInstance.transform.position, player.transform.position, Time.deltaTime * moveSpeed); //Muevo el objeto donde el vector target es la posicion del jugador
			}
		}
	}

	/// <summary>
	/// Clears the field, recolors the wheel and holds play for two seconds so balls of the old
	/// palette cannot be caught against new colors.
	/// </summary>
	void ChangeMatrix32(){ //Cambia la matriz de colores de los intancer
		pause = true;
		GameObject[] objs = GameObject.FindGameObjectsWithTag(GlobalVariables.TAG_BALL);
		foreach(GameObject go in objs){
			GameObject.Destroy(go);
		}
		matrix32 = GlobalVariables.ARRAY_COLOR32_COLORS2;
		// The last child of the player is excluded from recoloring; colors map by child index, so
		// the palette needs at least childCount - 1 entries.
		for(int i = 0; i < player.transform.childCount - 1; i++){
			GameObject go = player.transform.GetChild(i).gameObject;
			go.GetComponent<SpriteRenderer>().color = matrix32[i];
		}
		StartCoroutine(Unpause());
		alreadyChangedMatrix32 = true;
	}

	/// <summary>
	/// Restores the first palette and re-arms the score-40 switch for the next round.
	/// </summary>
	void DefaultMatrix32(){
		alreadyChangedMatrix32 = false;
		GameObject[] objs = GameObject.FindGameObjectsWithTag(GlobalVariables.TAG_BALL);
		foreach(GameObject go in objs){
			GameObject.Destroy(go);
		}
		matrix32 = GlobalVariables.ARRAY_COLOR32_COLORS;
		for(int i = 0; i < player.transform.childCount - 1; i++){
			GameObject go = player.transform.GetChild(i).gameObject;
			go.GetComponent<SpriteRenderer>().color = matrix32[i];
		}
	}

	IEnumerator Unpause(){
		yield return new WaitForSeconds(2f);
		pause = false;
	}

	IEnumerator SpawnBall(){ //Corutina para crear un objeto instancia en cierto tiempo (Spawn de los Balls)
		// The wait is read when the coroutine starts, so a changed instanceSpeed takes effect from
		// the next spawn.
		yield return new WaitForSeconds (instanceSpeed); //Espero la velocidad de spawn para continuar con la ejecucion del código.

		if(pause == false){

			GameObject go = Instantiate (ball, ball.transform.position, ball.transform.rotation); //Instancio el objeto Ball

			// Not used below; every ball spawns from the top object.
			int cantBoxes = Random.Range (0, 4); //Guardo un valor entero al azar
			Vector3 posField = top.transform.position; //Instancia desde el top
			posField.x += Random.Range (-5f, 5f);

			Color32 color = matrix32[Random.Range(0, matrix32.Length)]; //Selecciono un color al azar

			go.GetComponent<SpriteRenderer>().color = color; //Asigno el color al Ball 

			// The menu and tutorial swatches show the color of the most recent spawn.
			targetColor = color; //Le asigno de una vez el siguiente color a seleccionar en los menú.

			go.transform.position = posField;

			spawnedBalls.Add(go); //Se añade el objeto a la cola de objetos a mover.

			//Aumento de dificultad
			if(difficult.Equals("Normal") == true){
				moveSpeed += 0.06f; //Se aumenta la velocidad de movimiento
				instanceSpeed -= 0.06f; //Se disminuye el tiempo en intanciar un nuevo objeto.

				// Normal example: 4 + 0.06 per spawn reaches the 5.6 cap after about 27 spawns;
				// spawn delay drops from 2.5 to its 1.2 floor after about 22.
				moveSpeed = Mathf.Clamp(moveSpeed, default_MoveSpeed, 5.6f); //Se retorna la velocidad a un valor estable
				instanceSpeed = Mathf.Clamp(instanceSpeed, 1.2f, default_InstanceSpeed); //Se retorna el tiempo de spawn a un valor estable 
			}

			if(difficult.Equals("Hard") == true){
				moveSpeed += 0.3f;
				instanceSpeed -= 0.3f;

				moveSpeed = Mathf.Clamp(moveSpeed, default_MoveSpeed, 6f);
				instanceSpeed = Mathf.Clamp(instanceSpeed, 1.2f, default_InstanceSpeed);
			}

			if(difficult.Equals("Expert") == true){
				moveSpeed += 0.5f;
				instanceSpeed -= 0.5f;

				moveSpeed = Mathf.Clamp(moveSpeed, default_MoveSpeed, 7f);
				// Expert allows a shorter floor of 1 second; Impossible goes down to 0.75.
				instanceSpeed = Mathf.Clamp(instanceSpeed, 1f, default_InstanceSpeed);
			}

			if(difficult.Equals("Impossible") == true){
				moveSpeed += 0.8f;
				instanceSpeed -= 0.8f;

				moveSpeed = Mathf.Clamp(moveSpeed, default_MoveSpeed, 7.5f);
				instanceSpeed = Mathf.Clamp(instanceSpeed, 0.75f, default_InstanceSpeed);
			}

			Debug.Log("Speed: " + moveSpeed + "  Instance: " + instanceSpeed);

		}

		// Restarts itself once per wait even while paused, so spawning resumes as soon as pause
		// clears.
		StartCoroutine (SpawnBall ()); //Reinicio la corutina al final.
	}

	/// <summary>
	/// Write-only: 0 to 3 choose Normal to Impossible; any other value changes nothing.
	/// </summary>
	public int SetDifficult{ //Establece la dificultad actual
		set{
			switch(value){
				case 0: //Normal
					difficult = "Normal";
					SetBestScoreText();
					Debug.Log(difficult);
					break;
				case 1: //Dificil
					difficult = "Hard";
					SetBestScoreText();
					Debug.Log(difficult);
					break;
				case 2: //Muy dificil
					difficult = "Expert";
					SetBestScoreText();
					Debug.Log(difficult);
					break;
				case 3: //Imposible
					difficult = "Impossible";
					SetBestScoreText();
					Debug.Log(difficult);
					break;
			}
		}
	}

	void SetBestScoreText(){ //Cambia el texto del bestscore, dependiendo de la dificultad
		MUI.transform.GetChild(1).GetComponent<Text>().text = Language.English.STRING_BEST + GetBestScore().ToString();
		modeText.text = difficult;
	}

	public void GameOver(){ //Muestra el dialogo de GameOver.

		// Resetting the palette first also deletes balls tagged as such before the dialog appears.
		DefaultMatrix32(); //Asigno los colores predeterminados.

		if(isMuted == false){ //Sí no esta muteado el volumen, entonces lo bajo a un 35%
			music.volume = 0.35f;
		}

		pause = true; //Pausó el juego

		dialogGameOver.SetActive(true); //Muestro el dialogo
		dialogGameOver.GetComponent<Animator>().SetTrigger("Show"); //Ejecuto la animacion

		// The score resets here, but the best was already stored in ScoreUp whenever it was
		// exceeded.
		score = 0; //Reinicio el puntaje

		instanceSpeed = default_InstanceSpeed; //Reinicio el valor inicial de instancia de los objetos
		moveSpeed = default_MoveSpeed; //Reinicio el valor inicial de movimiento de los objetos

		dialogGameOver.transform.GetChild(0).GetComponent<Text>().text = Language.English.STRING_BESTSCORE + GetBestScore(); //Asigno el texto del bestscore del dialogo de gameover
		GameObject[] objs = GameObject.FindGameObjectsWithTag(GlobalVariables.TAG_BALL);
		foreach(GameObject go in objs){
			GameObject.Destroy(go);
		}
		if(isBestScore == true){ //Sí se ha logrado un nuevo record en esta partida...
			recordIcon.SetActive(true); //Muestro el icono de nuevo record
			isBestScore = false;
		}
	}

	public void ResetOrStart(){
		Animator anim = dialogGameOver.GetComponent<Animator>();
		// Rebind returns the dialog Animator to its default state so the next "Show" trigger plays
		// from the start.
		anim.Rebind(); //Reinicio la animacion

		if(isMuted == false){ //Sí el sonido no esta muteado...
			music.volume = 1; //Pongo el volumen al 100%
		}

		pause = false; //Se despausa el juego

		scoreText.text = "0"; //Reinicio el texto del score en pantalla
		score = 0; //Reinicio el score

		MUI.SetActive(false); //Escondo el UI Principal
		dialogGameOver.SetActive(false); //Escondo el dialogo de gameover
		recordIcon.SetActive(false); //Escondo el icono de nuevo record

		// The tutorial shows only on the first start in this session; the flag is not stored.
		if(alreadyExecutedTutorial == false){ //Sí el tutorial no se ha ejecutado sñi...
			tutorial.SetActive(true); //Muestro el tutorial
			StartCoroutine(TurnOffTutorial()); //Ejecuto la courutina para apagar el tutorial
			alreadyExecutedTutorial = true; //Marco como que el tutorial a sido mostrado.
		}

	}

	IEnumerator TurnOffTutorial(){ //Corutina para esconder el tutorial
		yield return new WaitForSeconds(2.5f);
		tutorial.SetActive(false); //Apago el tutorial
	}

	public void ScoreUp(int quantity){ //Le suma cierto puntaje al jugador.
		score += quantity;

		// The best is rewritten on every point above the old record, not just at game over.
		if (score > GetBestScore())
		{ //Sí logra un record nuevo...
			SetBestScore(score); //Establece el nuevo record
			isBestScore = true; //Se pone como es un nuevo record
		}
		scoreText.text = score.ToString();
		scoreText.GetComponent<Animator>().SetTrigger("Up"); //Ejecuto la animacion del puntaje.
	}

	/// <summary>
	/// Every difficulty has its own key; an unknown difficulty string falls back to the Normal key.
	/// </summary>
	int GetBestScore(){ //Retorna el record de la actual dificultad.
		if(difficult == GlobalVariables.DIFFICULT_NORMAL){
			return ObscuredPrefs.GetInt(GlobalVariables.PREFERENCE_KEY_BESTSCORE, 0);
		}
		if(difficult == GlobalVariables.DIFFICULT_HARD){
			return ObscuredPrefs.GetInt(GlobalVariables.PREFERENCE_KEY_BESTHARD, 0);
		}
		if(difficult == GlobalVariables.DIFFICULT_EXPERT){
			return ObscuredPrefs.GetInt(GlobalVariables.PREFERENCE_KEY_BESTEXPERT, 0);
		}
		if(difficult == GlobalVariables.DIFFICULT_IMPOSSIBLE){
			return ObscuredPrefs.GetInt(GlobalVariables.PREFERENCE_KEY_BESTIMPOSSIBLE, 0);
		}
		return ObscuredPrefs.GetInt(GlobalVariables.PREFERENCE_KEY_BESTSCORE, 0); //Retorna el valor del bestscore.
	}

	/// <summary>
	/// An unknown difficulty string writes nothing, unlike GetBestScore's Normal fallback.
	/// </summary>
	void SetBestScore(int quantity){ //Establece un nuevo record
		if(difficult == GlobalVariables.DIFFICULT_NORMAL){
			ObscuredPrefs.SetInt(GlobalVariables.PREFERENCE_KEY_BESTSCORE, quantity);
		}
		if(difficult == GlobalVariables.DIFFICULT_HARD){
			ObscuredPrefs.SetInt(GlobalVariables.PREFERENCE_KEY_BESTHARD, quantity);
		}
		if(difficult == GlobalVariables.DIFFICULT_EXPERT){
			ObscuredPrefs.SetInt(GlobalVariables.PREFERENCE_KEY_BESTEXPERT, quantity);
		}
		if(difficult == GlobalVariables.DIFFICULT_IMPOSSIBLE){
			ObscuredPrefs.SetInt(GlobalVariables.PREFERENCE_KEY_BESTIMPOSSIBLE, quantity);
		}
	}

	public void SwitchSound(){ //Cambia el estado de la musica.
		// Looked up by name on every call; this throws if no object named DisableSound is active.
		GameObject go = GameObject.Find("DisableSound");
		// sound and isMuted always flip together; isMuted keeps GameOver and ResetOrStart from
		// raising the volume while muted.
		if(sound == true){ //Si esta encendido
			music.volume = 0; //Bajo el volumen

			go.transform.GetChild(0).gameObject.SetActive(true); //Muestro el texto 
			go.GetComponent<Animator>().SetTrigger("d"); //Ejecuto la animacion

			sound = false; //Marco el sonido como off
			isMuted = true; //Marco el volumen como mute
		} else{
			sound = true; //Marco el sonido como on
			isMuted = false; //Marco el volumen como unmute

			go.transform.GetChild(0).gameObject.SetActive(false); //Escondo el texto

			music.volume = 1; //Subo el volumen
		}
	}

	public void WhatsApp(){ //Abre el link del grupo de whatsapp con mis cuates
		Application.OpenURL("https://chat.whatsapp.com/EXAMPLE_INVITE");
	}

	public void Discord(){ //Abre el link del servidor de discord con mis cuates
		Application.OpenURL("https://discord.gg/EXAMPLE_INVITE");
	}

	public void MainMenu(){ //Muestra nuevamente el UI Principal y el record
		dialogGameOver.SetActive(false);
		recordIcon.SetActive(false);
		MUI.SetActive(true);
		MUI.transform.GetChild(1).GetComponent<Text>().text = Language.English.STRING_BEST + GetBestScore().ToString();
	}

}
