/*
 * Small helpers on lists, arrays, vectors, numbers and strings, mostly used to build the text the
 * game shows: times, percentages and large amounts with letter suffixes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Extensions
{
	/// <summary>
	/// An index out of range throws on the read, before anything is removed.
	/// </summary>
	public static T RemoveAtAndReturn<T>(this List<T> list, int index)
	{
		T item = list[index];
		list.RemoveAt(index);
		return item;
	}

	/// <summary>
	/// Returns a new array in reverse order and leaves the input unchanged.
	/// </summary>
	public static T[] CustReverse<T>(this T[] a)
	{
		T[] reversed = new T[a.Length];

		for (int i = 0; i < a.Length; i++)
		{
			reversed[i] = a[a.Length - 1 - i];
		}

		return reversed;
	}

	/// <summary>
	/// Each axis must differ by less than 0.1, so (0,0,0) equals (0.09,0,0) but not (0.1,0,0).
	/// </summary>
	public static bool IsEqual(this Vector3 vector, Vector3 other)
	{
		if (Math.Abs (vector.x - other.x) < 0.1 && Math.Abs (vector.y - other.y) < 0.1 && Math.Abs (vector.z - other.z) < 0.1)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Minutes drop the whole hours only when hours is on: 3725.5 with every flag gives "1H
	/// 02:05.500", and without hours it gives "62:05.500".
	/// </summary>
	public static string ToTimeString(this float amount, bool hours, bool minutes, bool seconds, bool miliseconds)
	{
		int h = (int)(amount / 3600);
		int m = (int)(amount / 60);
		if (hours)
			m -= (h * 60);
		int s = (int)(amount % 60);
		float ms = (amount - (int)amount) * 1000;
		string ret = hours ? h.ToString () + "H " : string.Empty;
		ret += minutes ? (m<10?"0":string.Empty)+m.ToString () + ":" : string.Empty;
		ret += seconds ? (s < 10 ? "0" : string.Empty) + s.ToString () + (miliseconds ? "." : string.Empty) : string.Empty;
		ret += miliseconds ? string.Format ("{0:000}", Math.Min (ms, 999)) : string.Empty;
		return ret;
	}

	/// <summary>
	/// With next false, 1 is subtracted first, so 1.25 gives "25.00"; with next true, 0.02 gives
	/// "2.00".
	/// </summary>
	public static string BonusToPercentString(this float amount, bool next)
	{
		return string.Format("{0:0.00}",((amount-(next?0:1))*100));
	}

	/// <summary>
	/// Values below 1 give "0" and values below 1000 a whole number. Otherwise the amount is
	/// divided by the matching power of 1000 and gets a suffix: K, M, B, T, then AA through AO.
	/// </summary>
	public static string ToGoodString(this double amount, bool round=false)
	{
		string suffix = String.Empty;

		if (amount < 1)
			return "0";
		else if ((amount >= 1) && (amount < 1000))
			return string.Format ("{0:0}", amount);
		else if ((amount >= 1000) && (amount < 1e+6))
		{
			amount /= 1000;
			suffix = "K";
		}
		else if ((amount >= 1e+6) && (amount < 1e+9))
		{
			amount /= 1e+6;
			suffix = "M";
		}
		else if ((amount >= 1e+9) && (amount < 1e+12))
		{
			amount /= 1e+9;
			suffix = "B";
		}
		else if ((amount >= 1e+12) && (amount < 1e+15))
		{
			amount /= 1e+12;
			suffix = "T";
		}
		else if ((amount >= 1e+15) && (amount < 1e+18))
		{
			amount /= 1e+15;
			suffix = "AA";
		}
		else if ((amount >= 1e+18) && (amount < 1e+21))
		{
			amount /= 1e+18;
			suffix = "AB";
		}
		else if ((amount >= 1e+21) && (amount < 1e+24))
		{
			amount /= 1e+21;
			suffix = "AC";
		}
		else if ((amount >= 1e+24) && (amount < 1e+27))
		{
			amount /= 1e+24;
			suffix = "AD";
		}
		else if ((amount >= 1e+27) && (amount < 1e+30))
		{
			amount /= 1e+27;
			suffix = "AE";
		}
		else if ((amount >= 1e+30) && (amount < 1e+33))
		{
			amount /= 1e+30;
			suffix = "AF";
		}
		else if ((amount >= 1e+33) && (amount < 1e+36))
		{
			amount /= 1e+33;
			suffix = "AG";
		}
		else if ((amount >= 1e+36) && (amount < 1e+39))
		{
			amount /= 1e+36;
			suffix = "AH";
		}
		else if ((amount >= 1e+39) && (amount < 1e+42))
		{
			amount /= 1e+39;
			suffix = "AI";
		}
		else if ((amount >= 1e+42) && (amount < 1e+45))
		{
			amount /= 1e+42;
			suffix = "AJ";
		}
		else if ((amount >= 1e+45) && (amount < 1e+48))
		{
			amount /= 1e+45;
			suffix = "AK";
		}
		else if ((amount >= 1e+48) && (amount < 1e+51))
		{
			amount /= 1e+48;
			suffix = "AL";
		}
		else if ((amount >= 1e+51) && (amount < 1e+54))
		{
			amount /= 1e+51;
			suffix = "AM";
		}
		else if ((amount >= 1e+54) && (amount < 1e+57))
		{
			amount /= 1e+54;
			suffix = "AN";
		}
		else if ((amount >= 1e+57) && (amount < 1e+60))
		{
			amount /= 1e+57;
			suffix = "AO";
		}

		// By default the amount is truncated to two decimals, so 1236000 gives "1.23M"; with round
		// the format rounds it to "1.24M". Values of 1e60 and above print "INFINITE".
		if (amount < 1e+60)
		{
			if (!round)
				return string.Format ("{0:0.00}{1}", (Math.Truncate(amount*100) / 100), suffix);
			else
				return string.Format ("{0:0.00}{1}", amount, suffix);

		}
		else {
			return "INFINITE";
		}
	}

	/// <summary>
	/// XORs each character with one fixed key; because XOR undoes itself, calling it again on the
	/// result restores the text.
	/// </summary>
	public static string EncryptDecrypt(this string text)
	{
		int key = 18437985;
		StringBuilder sb = new StringBuilder (text);
		StringBuilder result = new StringBuilder (text.Length);
		for (int i = 0; i < text.Length;i++)
		{
			char c = sb[i];
			c = (char)(c ^ key);
			result.Append(c);
		}

		return result.ToString();
	}
}
