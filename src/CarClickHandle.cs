using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shakes the car models on each tap and turns sustained tapping into an earnings bonus, checked
/// every half second.
/// </summary>
public class CarClickHandle : MonoBehaviour
{

	public GameObject[] objectsToMove;
	public float BonusStartTime;
	//pamieta wielkosc wstrzasniecia
	private Vector3 rotationVector;
	private Vector3 moveVector;
	private bool animationShowing=false;

	private float tappingTime=0;
	private float waitTime = 0.5f;

	private bool canClick=true;


	private Vector3[] startPositions;
	private Quaternion[] startRotations;

	//ile clickniec na maszyne
	private int clicks=0;
	private float bonus = 1;

	void Start(){
		//listener na cyk myszki lub dotkniecie
		TouchControl.Instance.OnTouchStart += OnTouchStart;
		//listeners na zmiany czesci w samochodzie
		CarModelController.Instance.OnPartChangeStart += OnPartChangeStart;
		CarModelController.Instance.OnPartShown += OnPartShown;
		//zapisz aktualne pozycje modeli samochodu
		startPositions = new Vector3[objectsToMove.Length];
		startRotations = new Quaternion[objectsToMove.Length];
		for(int i=0;i<objectsToMove.Length;i++){
			startPositions[i] = objectsToMove[i].transform.position;
			startRotations[i] = objectsToMove[i].transform.rotation;
		}

		//uruchom wykrywanie czy bonus aktywny
		StartCoroutine (CheckTaps ());
	}
	private void OnPartChangeStart(){
		canClick = false;
	}

	private void OnPartShown(){
		canClick = true;
	}
	//ktos kliknal albo dotknal albo przeciagnal - w zaleznosci od uzytych metod
	void OnTouchStart(GameObject g,Vector2 coordinates){
		if (g == gameObject && CameraMoveController.Instance.IsCameraDown && canClick&&TutorialController.Instance.canClickCar) {
			//clicznal w auto, nowy klik
			clicks++;
			UIController.Instance.ShowPlusText(coordinates,bonus);
			SoundsController.Instance.PlayClickSound ();
			StatsController.Instance.Stats.RPEarnedFromTapping+=MoneyController.Instance.rppt;
			//nowa wielkosc shaka
			rotationVector = new Vector3(Random.value,Random.value,Random.value)/2;
			moveVector = new Vector3(0,0,Random.value)/1.3f;
			// The coroutine is started by reference, so stopping it by name does not end a running
			// shake; overlapping shakes are still reset by the snap at the end.
			StopCoroutine("ShakeAndSqueeze");
			StartCoroutine(ShakeAndSqueeze());
		}
	}

	/// <summary>
	/// Moves forward for the first half of 0.1 s and back for the second, then snaps every object
	/// to its saved pose so frame-time drift never accumulates.
	/// </summary>
	IEnumerator ShakeAndSqueeze(){
		float total=0.1f;
		float current=0;
		while(total > current){
			current+=Time.deltaTime;

			foreach(GameObject g in objectsToMove){
				g.transform.Translate(moveVector*(current<total/2?1:-1));
				g.transform.Rotate(rotationVector*(current<total/2?1:-1));
			}
				
			yield return null;
		}
		for(int i=0;i<objectsToMove.Length;i++){
			objectsToMove[i].transform.position = startPositions[i];
			objectsToMove[i].transform.rotation = startRotations[i];
		}
	}

	private void SetStartPosition(){
		for(int i=0;i<objectsToMove.Length;i++){
			objectsToMove [i].transform.position = startPositions [i];
			objectsToMove[i].transform.rotation = startRotations[i];
		}
	}

	//sprawdz dzien cykniecia, gdy wieksze niz ustalone odczekaj i uaktiwnij bonus
	IEnumerator CheckTaps(){
		while(true){
			// A single half-second window without a tap resets tappingTime to zero and ends the
			// bonus.
			if(clicks>0)
				tappingTime+=waitTime;
			else
				tappingTime = 0;
			if(tappingTime>BonusStartTime){
				// The flag makes the animation toggle fire only on a change of state, not on every
				// check.
				if(!animationShowing)
					AnimationController.Instance.SetBonusAnimationValue(false,true);
				animationShowing=true;
				//bonus odpowiednio wieksze za wieksze click-times
				bonus = 1.1f + (int)(tappingTime/BonusStartTime)/10f;
				UIController.Instance.bonusText.text = string.Format("x{0:0.#}",bonus);
			}else{
				if(animationShowing)
					AnimationController.Instance.SetBonusAnimationValue(true,true);
				animationShowing=false;
				bonus = 1;
			}
			// Clicks are counted per window; clearing here makes the next check see only new taps.
			clicks=0;
			yield return new WaitForSeconds(waitTime);
		}
	}
}
