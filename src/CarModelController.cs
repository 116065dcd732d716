/*
 * Keeps a car model, built as an R set and an L set of part objects, in step with the part choices
 * in StateController by loading meshes and materials from Resources through numbered paths. Start
 * and SetPaintJob apply the aerodynamics, front wing and rear wing choices at once and repaint the
 * garage pieces. ChangeModel either applies a part at once or starts the ShowNewPart coroutine.
 * That coroutine hides the upgrades panel, moves the camera to a preset view, spreads the R parts
 * apart with DOTween, swaps the part, reassembles the car and returns the camera. The changingPart
 * flag and the two events bracket that sequence.
 */
using UnityEngine;
using DG.Tweening;

public class CarModelController : MonoBehaviour
{
	// Object to use as the right part of the car to model
	public GameObject BodyModelR,
						FrontRightSuspensionModelR,
						FrontLeftSuspensionModelR,
						RearRightSuspensionModelR,
						RearLeftSuspensionModelR,
						FrontRightTiresModelR,
						FrontLeftTiresModelR,
						RearRightTiresModelR,
						RearLeftTiresModelR,
						FrontWingModelR,
						RearWingModelR,
						FWing1R,
						FWing1L,
						FWing6R,
						FWing6L;

	/// <summary>
	/// Every entry gets the same garage material in SetGaragePartsMaterials, so each one needs a
	/// MeshRenderer.
	/// </summary>
	public GameObject[] GarageParts;

	/// <summary>
	/// This is the length of each DOTween move in movePart and movePartOnChange, and ShowNewPart
	/// waits the same time between steps, so each wait lasts as long as the move before it.
	/// </summary>
	public float partMoveTime = 0.3f;

	// Object to use as the left part of the car to model
	public GameObject BodyModelL,
						FrontRightSuspensionModelL,
						FrontLeftSuspensionModelL,
						RearRightSuspensionModelL,
						RearLeftSuspensionModelL,
						FrontRightTiresModelL,
						FrontLeftTiresModelL,
						RearRightTiresModelL,
						RearLeftTiresModelL,
						FrontWingModelL,
						RearWingModelL;

	/// <summary>
	/// Each pair is a position and an Euler rotation that ShowNewPart passes to
	/// CameraMoveController.SetCameraPosition for one part type.
	/// </summary>
	public Vector3 FTiresCameraPos, FTiresCameraRot;
	public Vector3 FSusCameraPos, FSusCameraRot;
	public Vector3 FWingCameraPos, FWingCameraRot;
	public Vector3 RTiresCameraPos, RTiresCameraRot;
	public Vector3 RSusCameraPos, RSusCameraRot;
	public Vector3 RWingCameraPos, RWingCameraRot;
	public Vector3 AeroCameraPos, AeroCameraRot;

	/// <summary>
	/// This is set to true only while ShowNewPart runs its animated branch, and reset after the
	/// camera has come back.
	/// </summary>
	public bool changingPart = false;

	/// <summary>
	/// OnPartChangeStart is raised at the start of every ShowNewPart run, and OnPartShown at its
	/// end, even for a part type that has no animation.
	/// </summary>
	public delegate void OnCarPartChangeEvent();
	public event OnCarPartChangeEvent OnPartChangeStart;
	public event OnCarPartChangeEvent OnPartShown;

	// Local singleton instance of the controller
	static CarModelController _instance;
	// Public singelton accessor property
	public static CarModelController Instance {
		get {
			// The Unity null check also treats a destroyed instance as missing, so the scene is
			// searched again only in that case or on first use.
			if(!_instance) {
				_instance = FindObjectOfType<CarModelController>();
			}
			return _instance;
		}
	}

	private void Start()
	{
		// With custom set to true, the stored parts are applied at once, without the animated
		// ShowNewPart sequence.
		SetPaintJob(true);
	}

	public void SetPaintJob(bool custom = false)
	{
        // Only Aerodynamics is checked before FWing and RWing are also passed on. If custom is
        // false, each of the three goes through ChangeModel's animated branch instead.
        if (StateController.Instance.Aerodynamics != null)
        {
			ChangeModel(StateController.Instance.Aerodynamics, custom);
			ChangeModel(StateController.Instance.FWing, custom);
			ChangeModel(StateController.Instance.RWing, custom);

			SetGaragePartsMaterials();
		}
    }

	/// <summary>
	/// The switch picks a setter and a camera pose for the part type. An unknown type gets a no-op
	/// setter and skips straight to OnPartShown.
	/// </summary>
	private System.Collections.IEnumerator ShowNewPart(Part part)
	{
		OnPartChangeStart();

		System.Action<Part, bool> changeAction;
		Vector3 camPos = Vector3.zero;
		Vector3 camRot = Vector3.zero;
		bool doChange = true;
		switch (part.Type)
		{
			case Parts.FrontTires:
				changeAction = SetFrontTiresModel;
				camPos = FTiresCameraPos;
				camRot = FTiresCameraRot;
				break;
			case Parts.FrontSuspension:
				changeAction = SetFrontSuspensionModel;
				camPos = FSusCameraPos;
				camRot = FSusCameraRot;
				break;
			case Parts.RearSuspension:
				changeAction = SetRearSuspensionModel;
				camPos = RSusCameraPos;
				camRot = RSusCameraRot;
				break;
			case Parts.RearTires:
				changeAction = SetRearTiresModel;
				camPos = RTiresCameraPos;
				camRot = RTiresCameraRot;
				break;
			case Parts.FrontWing:
				changeAction = SetFrontWingModel;
				camPos = FWingCameraPos;
				camRot = FWingCameraRot;
				break;
			case Parts.RearWing:
				changeAction = SetRearWingModel;
				camPos = RWingCameraPos;
				camRot = RWingCameraRot;
				break;
			case Parts.Aerodynamics:
				changeAction = SetBodyModel;
				camPos = AeroCameraPos;
				camRot = AeroCameraRot;
				break;
			default:
				changeAction = (p, b) => {};
				doChange = false;
				break;
		}

		if (doChange)
		{
			changingPart = true;
			// The starting camera pose is stored so that the camera can be moved back to it after
			// the swap.
			Vector3 initialCameraPos = Camera.main.transform.position;
			Vector3 initialCameraRot = Camera.main.transform.rotation.eulerAngles;

			// The panel is toggled again at the end of the sequence, so it ends in the state it
			// started in.
			AnimationController.Instance.ToggleCarUpgradesPanel();
			yield return new WaitForSeconds(partMoveTime);
			// The camera tween lasts 0.5 s. The sound plays 0.4 s in, and then the loop waits
			// frame by frame until CameraMoveController reports that the tween has ended.
			CameraMoveController.Instance.SetCameraPosition(camPos, camRot, false, false, true, 0.5f);
			yield return new WaitForSeconds(0.4f);
			SoundsController.Instance.PlayPartChangeSound();
			while (CameraMoveController.Instance.playingTween) {
				yield return null;
			}

			// First every R part is lifted and spread apart. Then, after one partMoveTime, the
			// changed part is pushed further out, and after another partMoveTime it is swapped.
			scrapCar(true);
			yield return new WaitForSeconds(partMoveTime);
			movePartOnChange(part.Type, true);
			yield return new WaitForSeconds(partMoveTime);

			// The swap happens while the part is out of place, and prevMod is false, so the
			// current model number is loaded. The part then moves back at once, and the rest of
			// the car follows 0.5 s later; with the default partMoveTime of 0.3 s, the part is
			// back before that.
			changeAction(part, false);
			movePartOnChange(part.Type, false);
			yield return new WaitForSeconds(0.5f);
			scrapCar(false);

			CameraMoveController.Instance.SetCameraPosition(initialCameraPos, initialCameraRot, false, false, true, 0.5f);
			while (CameraMoveController.Instance.playingTween) {
				yield return null;
			}
			AnimationController.Instance.ToggleCarUpgradesPanel();

			changingPart = false;
		}

		OnPartShown();
	}

	/// <summary>
	/// With custom set to true, the part is applied at once, and types outside the seven known ones
	/// are ignored. Otherwise the change is animated only when part.IsThreshold(-1) is true; if
	/// not, nothing changes.
	/// </summary>
	public void ChangeModel(Part part, bool custom = false)
	{
		if (custom)
		{
			switch (part.Type)
			{
				case Parts.FrontSuspension:
					SetFrontSuspensionModel(part);
					break;

				case Parts.RearSuspension:
					SetRearSuspensionModel(part);
					break;

				case Parts.FrontTires:
					SetFrontTiresModel(part);
					break;

				case Parts.RearTires:
					SetRearTiresModel(part);
					break;

				case Parts.FrontWing:
					SetFrontWingModel(part);
					break;

				case Parts.RearWing:
					SetRearWingModel(part);
					break;

				case Parts.Aerodynamics:
					SetBodyModel(part);
					break;

				default:
					break;
			}
		} else {
			// Show the new part being used
			if (part.IsThreshold(-1))
			{
				StartCoroutine(ShowNewPart(part));
			}
		}
	}

	/// <summary>
	/// Each R part moves by the same height of 5 on y. Tires are spread by 6 and suspensions by 3
	/// on x, wings by 3 on z, and the body only rises. Passing false applies the negated offsets,
	/// which puts the parts back only if the earlier away call came first.
	/// </summary>
	void scrapCar(bool away)
	{


		#region Models Changing pos
		int height = 5;
		movePart(FrontLeftTiresModelR, new Vector3(-6, height), away );
		movePart(FrontRightTiresModelR, new Vector3(6, height), away );

		movePart(FrontLeftSuspensionModelR, new Vector3(-3, height), away );
		movePart(FrontRightSuspensionModelR, new Vector3(3, height), away );

		movePart(FrontWingModelR, new Vector3(0, height, 3), away );

		movePart(BodyModelR, new Vector3(0, height, 0), away );

		movePart(RearWingModelR, new Vector3(0, height, -3), away );

		movePart(RearRightSuspensionModelR, new Vector3(3, height), away );
		movePart(RearLeftSuspensionModelR, new Vector3(-3, height), away );

		movePart(RearRightTiresModelR, new Vector3(6, height), away );
		movePart(RearLeftTiresModelR, new Vector3(-6, height), away );
		#endregion
	}

	void movePart(GameObject go, Vector3 move, bool away)
	{
		// The offset is relative to the current position, so every move with away=true must be
		// undone by one with away=false, or the part drifts from its seat.
		go.transform.DOMove(go.transform.position + (away ? move : -move), partMoveTime);
	}

	/// <summary>
	/// With magnitude at -50, each suspension moves up 50 (rear 75), each tire moves 50 outward on
	/// x, the front wing moves 50 on z, the rear wing moves up 75 and the body moves up 50. For
	/// wings and body, leftGo and rightGo are the same object, so rightMove is unused and the check
	/// below stops a second tween on that object. ShowNewPart passes only the seven handled types
	/// here.
	/// </summary>
	void movePartOnChange(Parts part, bool away)
	{
		GameObject leftGo, rightGo;
		leftGo = rightGo = FrontLeftTiresModelR;

		Vector3 leftMove, rightMove;
		leftMove = rightMove = Vector3.one;
		int magnitude = -50;

		switch (part)
		{
			case Parts.FrontTires:
				leftGo = FrontLeftTiresModelR;
				rightGo = FrontRightTiresModelR;
				leftMove = new Vector3(magnitude, 0);
				rightMove = new Vector3(-magnitude, 0);
				break;
			case Parts.FrontSuspension:
				leftGo = FrontLeftSuspensionModelR;
				rightGo = FrontRightSuspensionModelR;
				leftMove = new Vector3(0, -magnitude);
				rightMove = new Vector3(0, -magnitude);
				break;
			case Parts.RearSuspension:
				leftGo = RearLeftSuspensionModelR;
				rightGo = RearRightSuspensionModelR;
				leftMove = new Vector3(0, -magnitude * 1.5f);
				rightMove = new Vector3(0, -magnitude * 1.5f);
				break;
			case Parts.RearTires:
				leftGo = RearLeftTiresModelR;
				rightGo = RearRightTiresModelR;
				leftMove = new Vector3(magnitude, 0);
				rightMove = new Vector3(-magnitude, 0);
				break;
			case Parts.FrontWing:
				leftGo = FrontWingModelR;
				rightGo = FrontWingModelR;
				leftMove = new Vector3(0, 0, -magnitude);
				break;
			case Parts.RearWing:
				leftGo = RearWingModelR;
				rightGo = RearWingModelR;
				leftMove = new Vector3(0, -magnitude * 1.5f);
				break;
			case Parts.Aerodynamics:
				leftGo = rightGo = BodyModelR;
				leftMove = new Vector3(0, -magnitude);
				break;
		}

		// The reverse move subtracts the same offset. For FrontTires, leftMove is (-50, 0) and
		// rightMove is (50, 0), so the left and right tires move 50 units apart and back again.
		leftGo.transform.DOMove(leftGo.transform.position + (away ? leftMove : -leftMove), partMoveTime);
		if (rightGo != leftGo)
			rightGo.transform.DOMove(rightGo.transform.position + (away ? rightMove : -rightMove), partMoveTime);
	}

	void SetGaragePartsMaterials()
	{
		// tempPaintJobNumber is used while tempPaintJob is true, and paintJobNumber otherwise. For
		// paint job 2 the path is F1_MODELS_PATH, then "2/", then MATERIALS_PATH, then
		// FRONT_WING_NAME followed by " 1".
		string mat = $"{Constants.F1_MODELS_PATH}{(StateController.Instance.tempPaintJob ? StateController.Instance.tempPaintJobNumber.ToString() : StateController.Instance.paintJobNumber.ToString())}/" +
			 $"{Constants.MATERIALS_PATH}{Constants.FRONT_WING_NAME} 1";
		FWing1R.GetComponent<MeshRenderer>().material = Resources.Load<Material>(mat);
		FWing1L.GetComponent<MeshRenderer>().material = Resources.Load<Material>(mat);

		mat = $"{Constants.F1_MODELS_PATH}{(StateController.Instance.tempPaintJob ? StateController.Instance.tempPaintJobNumber.ToString() : StateController.Instance.paintJobNumber.ToString())}/" +
			 $"{Constants.MATERIALS_PATH}{Constants.FRONT_WING_NAME} 6";
		FWing6R.GetComponent<MeshRenderer>().material = Resources.Load<Material>(mat);
		FWing6L.GetComponent<MeshRenderer>().material = Resources.Load<Material>(mat);

		// The garage material is loaded once and shared by every GarageParts entry.
		mat = $"{Constants.BUILDINGS_MODELS_PATH}{Constants.GARAGE_PATH}" +
			 $"{(StateController.Instance.tempPaintJob ? StateController.Instance.tempPaintJobNumber.ToString() : StateController.Instance.paintJobNumber.ToString())}/{Constants.MATERIAL_NAME}";
		Material garageMat = Resources.Load<Material>(mat);
		for (int i = 0; i < GarageParts.Length; i++)
		{
			GarageParts[i].GetComponent<MeshRenderer>().material = garageMat;
		}
    }

	/// <summary>
	/// Tire materials come from a path with no paint-job folder, so a paint change does not affect
	/// them. For model number 3, prevMat true gives the suffix " 2" and false gives " 3".
	/// SetRearTiresModel builds the same path, so front and rear differ only in which objects they
	/// target.
	/// </summary>
	private void SetFrontTiresModel(Part part, bool prevMat = false)
	{
		string materialPath = Constants.F1_MODELS_PATH +
							  Constants.MATERIALS_PATH +
							  Constants.TIRE_NAME 
							  + " " + ((part.GetModelNumber(-1)) - (prevMat ? 1 : 0)).ToString();

		Material fTiresMat = Resources.Load<Material>(materialPath);
		FrontRightTiresModelR.GetComponent<MeshRenderer>().material = fTiresMat;
		FrontLeftTiresModelR.GetComponent<MeshRenderer>().material = fTiresMat;
		FrontRightTiresModelL.GetComponent<MeshRenderer>().material = fTiresMat;
		FrontLeftTiresModelL.GetComponent<MeshRenderer>().material = fTiresMat;
	}

	/// <summary>
	/// The prefab is loaded, and the sharedMesh of its first child MeshFilter is given to all four
	/// front suspension objects. If the prefab at that path is missing, Resources.Load returns null
	/// and the next call throws.
	/// </summary>
	private void SetFrontSuspensionModel(Part part, bool prevMod = false)
	{
		string modelPath = Constants.F1_MODELS_PATH +
							  Constants.FRONT_SUSPENSION_NAME 
							  + " " + ((part.GetModelNumber(-1)) - (prevMod ? 1 : 0)).ToString();

		Mesh suspensionMesh = Resources.Load<GameObject>(modelPath).GetComponentInChildren<MeshFilter>().sharedMesh;
		FrontRightSuspensionModelR.GetComponent<MeshFilter>().mesh = suspensionMesh;
		FrontLeftSuspensionModelR.GetComponent<MeshFilter>().mesh = suspensionMesh;
		FrontRightSuspensionModelL.GetComponent<MeshFilter>().mesh = suspensionMesh;
		FrontLeftSuspensionModelL.GetComponent<MeshFilter>().mesh = suspensionMesh;
	}

	private void SetRearTiresModel(Part part, bool prevMat = false)
	{
		string materialPath = Constants.F1_MODELS_PATH +
							  Constants.MATERIALS_PATH +
							  Constants.TIRE_NAME
							  + " " + ((part.GetModelNumber(-1)) - (prevMat ? 1 : 0)).ToString();

		Material rTiresMat = Resources.Load<Material>(materialPath);
		RearRightTiresModelR.GetComponent<MeshRenderer>().material = rTiresMat;
		RearLeftTiresModelR.GetComponent<MeshRenderer>().material = rTiresMat;
		RearRightTiresModelL.GetComponent<MeshRenderer>().material = rTiresMat;
		RearLeftTiresModelL.GetComponent<MeshRenderer>().material = rTiresMat;
	}

	/// <summary>
	/// This works the same way as the front suspension, with REAR_SUSPENSION_NAME in the path and
	/// the four rear suspension objects as targets.
	/// </summary>
	private void SetRearSuspensionModel(Part part, bool prevMod = false)
	{
		string modelPath = Constants.F1_MODELS_PATH +
							  Constants.REAR_SUSPENSION_NAME 
							  + " " + ((part.GetModelNumber(-1)) - (prevMod ? 1 : 0)).ToString();

		Mesh rSuspensionMesh = Resources.Load<GameObject>(modelPath).GetComponentInChildren<MeshFilter>().sharedMesh;
		RearRightSuspensionModelR.GetComponent<MeshFilter>().mesh = rSuspensionMesh;
		RearLeftSuspensionModelR.GetComponent<MeshFilter>().mesh = rSuspensionMesh;
		RearRightSuspensionModelL.GetComponent<MeshFilter>().mesh = rSuspensionMesh;
		RearLeftSuspensionModelL.GetComponent<MeshFilter>().mesh = rSuspensionMesh;
	}

	/// <summary>
	/// The mesh comes from the unpainted model path, while the material comes from the current
	/// paint-job folder with the same model number. SetGaragePartsMaterials is then called so the
	/// extra wing pieces and the garage follow the current paint.
	/// </summary>
	private void SetFrontWingModel(Part part, bool prevMod = false)
	{
		string modelPath = Constants.F1_MODELS_PATH +
							  Constants.FRONT_WING_NAME 
							  + " " + ((part.GetModelNumber(-1)) - (prevMod ? 1 : 0)).ToString();
		string materialPath = $"{Constants.F1_MODELS_PATH}{(StateController.Instance.tempPaintJob ? StateController.Instance.tempPaintJobNumber.ToString() : StateController.Instance.paintJobNumber.ToString())}/" +
			 $"{Constants.MATERIALS_PATH}{Constants.FRONT_WING_NAME} {((part.GetModelNumber(-1)) - (prevMod ? 1 : 0)).ToString()}";

		Mesh fWingMesh = Resources.Load<GameObject>(modelPath).GetComponentInChildren<MeshFilter>().sharedMesh;
		Material fWingMat = Resources.Load<Material>(materialPath);

		FrontWingModelR.GetComponent<MeshFilter>().mesh = fWingMesh;
		FrontWingModelR.GetComponent<MeshRenderer>().material = fWingMat;
		FrontWingModelL.GetComponent<MeshFilter>().mesh = fWingMesh;
		FrontWingModelL.GetComponent<MeshRenderer>().material = fWingMat;

		SetGaragePartsMaterials();
	}

	/// <summary>
	/// This follows the front wing pattern with REAR_WING_NAME, but it does not repaint the garage
	/// pieces.
	/// </summary>
	private void SetRearWingModel(Part part, bool prevMod = false)
	{
		string modelPath = Constants.F1_MODELS_PATH +
							  Constants.REAR_WING_NAME 
							  + " " + ((part.GetModelNumber(-1)) - (prevMod ? 1 : 0)).ToString();
		string materialPath = $"{Constants.F1_MODELS_PATH}{(StateController.Instance.tempPaintJob ? StateController.Instance.tempPaintJobNumber.ToString() : StateController.Instance.paintJobNumber.ToString())}/" +
			 $"{Constants.MATERIALS_PATH}{Constants.REAR_WING_NAME} {((part.GetModelNumber(-1)) - (prevMod ? 1 : 0)).ToString()}";

		Mesh rWingMesh = Resources.Load<GameObject>(modelPath).GetComponentInChildren<MeshFilter>().sharedMesh;
		Material rWingMat = Resources.Load<Material>(materialPath);

		RearWingModelR.GetComponent<MeshFilter>().mesh = rWingMesh;
		RearWingModelR.GetComponent<MeshRenderer>().material = rWingMat;
		RearWingModelL.GetComponent<MeshFilter>().mesh = rWingMesh;
		RearWingModelL.GetComponent<MeshRenderer>().material = rWingMat;
	}

	/// <summary>
	/// The body mesh and the body material, taken from the paint-job folder, share one model
	/// number, and both the R and L bodies receive them.
	/// </summary>
	private void SetBodyModel(Part part, bool prevMod = false)
	{
		string modelPath = Constants.F1_MODELS_PATH +
							  Constants.BODY_NAME 
							  + " " + ((part.GetModelNumber(-1)) - (prevMod ? 1 : 0)).ToString();

		string materialPath = $"{Constants.F1_MODELS_PATH}{(StateController.Instance.tempPaintJob ? StateController.Instance.tempPaintJobNumber.ToString() : StateController.Instance.paintJobNumber.ToString())}/" +
			 $"{Constants.MATERIALS_PATH}{Constants.BODY_NAME} {((part.GetModelNumber(-1)) - (prevMod ? 1 : 0)).ToString()}";

		Mesh bodyMesh = Resources.Load<GameObject>(modelPath).GetComponentInChildren<MeshFilter>().sharedMesh;
		Material bodyMat = Resources.Load<Material>(materialPath);

		BodyModelR.GetComponent<MeshFilter>().mesh = bodyMesh;
		BodyModelR.GetComponent<MeshRenderer>().material = bodyMat;
		BodyModelL.GetComponent<MeshFilter>().mesh = bodyMesh;
		BodyModelL.GetComponent<MeshRenderer>().material = bodyMat;
	}
}
