using UnityEngine;
using System.Collections;

/// <summary>
/// Shows each building's current model: one object per model number (index 0 is model 1), only
/// the current one active.
/// </summary>
public class BuildingModelController : MonoBehaviour
{
	public GameObject[] garages;
	public GameObject[] paintGarages;
	public GameObject[] dynos;
	public GameObject[] windTunnels;
	public GameObject[] offices;

	// Time the particles cover the building before the model is swapped, and again after.
	public float modelChangeTime = 0.5f;

	public bool modelChanging = false;

	public delegate void OnBuildingChangeEvent();
	public event OnBuildingChangeEvent OnBuildingChangeStart;
	public event OnBuildingChangeEvent OnBuildingShown;

	private static BuildingModelController _instance;
	public static BuildingModelController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<BuildingModelController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// With custom=true the model is set at once. Otherwise the model changes, behind the
	/// building's particles, only when the level is a threshold.
	/// </summary>
	public void ChangeModel(Building building, bool custom = false)
	{
		GameObject[] models = GetModels(building.Type);
		if (models == null)
			return;

		if (custom)
		{
			SetModel(models, building.GetModelNumber());
		}
		else if (building.IsThreshold())
		{
			StartCoroutine(ShowNewModel(building, models));
		}
	}

	IEnumerator ShowNewModel(Building building, GameObject[] models)
	{
		modelChanging = true;
		if (OnBuildingChangeStart != null)
		{
			OnBuildingChangeStart();
		}

		ParticlesController.Instance.PlayParticlesForBuilding(building.Type);
		yield return new WaitForSeconds(modelChangeTime);
		SetModel(models, building.GetModelNumber());
		yield return new WaitForSeconds(modelChangeTime);

		modelChanging = false;
		if (OnBuildingShown != null)
		{
			OnBuildingShown();
		}
	}

	void SetModel(GameObject[] models, int modelNumber)
	{
		for (int i = 0; i < models.Length; i++)
		{
			models[i].SetActive(i == modelNumber - 1);
		}
	}

	GameObject[] GetModels(Buildings building)
	{
		switch (building)
		{
			case Buildings.Garage:
				return garages;
			case Buildings.Paint:
				return paintGarages;
			case Buildings.Dyno:
				return dynos;
			case Buildings.Aero:
				return windTunnels;
			case Buildings.Office:
				return offices;
			default:
				return null;
		}
	}
}
