/*
 * Represents an upgradable building whose level sets its price, its earnings and which model stage
 * is shown. Setting Level calls the subclass's RecalculateCurrencyEarnings, raises
 * OnBuildingLevelChanged and then has BuildingModelController swap the model. Subclasses override
 * CurrentCost, Buy and that earnings hook.
 */
using UnityEngine;
using System;

public class Building
{
	/// <summary>
	/// Level at which each of model stages 2 to 6 begins; -1 means unset, and the lookups below
	/// skip it.
	/// </summary>
	private int _threshold2 = -1, _threshold3 = -1, _threshold4 = -1, _threshold5 = -1, _threshold6 = -1;

	public delegate void OnBuildingLevelChangedEvent(Buildings building);
	public static event OnBuildingLevelChangedEvent OnBuildingLevelChanged;

	protected int _level;

	public String ResourcesName
	{
		get;
		set;
	}

	public Buildings Type
	{
		get;
		set;
	}

	public double BaseCost
	{
		get;
		set;
	}

	public bool CostInRP
	{
		get;
		set;
	}

	public int MaxThreshold
	{
		get{ return Math.Max (_threshold2, Math.Max (_threshold3, Math.Max (_threshold4, Math.Max (_threshold5, _threshold6)))); }
	}

	/// <summary>
	/// Needs at least one value; any values beyond five are ignored.
	/// </summary>
	public void SetThresholds(params int[] t)
	{
		_threshold2 = t [0];
		if (t.Length > 1)
			_threshold3 = t [1];
		if (t.Length > 2)
			_threshold4 = t [2];
		if (t.Length > 3)
			_threshold5 = t [3];
		if (t.Length > 4)
			_threshold6 = t [4];
	}

	/// <summary>
	/// The highest stage wins: with thresholds 10 and 25, level 30 gives 3, level 12 gives 2 and
	/// level 5 gives 1.
	/// </summary>
	public int GetModelNumber(int lvl = -1)
	{
		int l = Level;

		if (lvl > 0)
			l = lvl;

		if (l >= _threshold6 && _threshold6 > 0)
			return 6;
		if (l >= _threshold5 && _threshold5 > 0)
			return 5;
		if (l >= _threshold4 && _threshold4 > 0)
			return 4;
		if (l >= _threshold3 && _threshold3 > 0)
			return 3;
		if (l >= _threshold2 && _threshold2 > 0)
			return 2;
		
		return 1;
	}

	public bool IsThreshold(int lvl = -1)
	{
		int l = Level;

		if (lvl > 0)
			l = lvl;

		if (l == 0 || l == _threshold2 || l == _threshold3 || l == _threshold4 || l == _threshold5 || l == _threshold6)
			return true;
		else
			return false;
	}

	public void Reset()
	{
		_level = 0;
	}

	public int Level
	{
		get
		{
			return _level;
		}
		set
		{
			_level = value;

			// Earnings are updated before the event, so listeners read the new values.
			RecalculateCurrencyEarnings();

			if (OnBuildingLevelChanged != null)
			{
				OnBuildingLevelChanged.Invoke(Type);
			}

			BuildingModelController.Instance.ChangeModel(this, !SaveController.Instance.loadedEverything);
		}
	}

	public virtual double CurrentCost
	{
		get
		{
			return BaseCost * Math.Pow(1.25, _level);
		}
	}

	public bool CanBeBought
	{
		get
		{
			if (CostInRP)
				return (MoneyController.Instance.researchPoints >= CurrentCost);
			else
				return (MoneyController.Instance.money >= CurrentCost);
		}
	}

	public virtual void Buy()
	{
	}

	public virtual void RecalculateCurrencyEarnings()
	{
	}
}
