// Stand-in for SmartLocalization's LanguageManager: loads Resources/Localization/<code>.txt (one
// KEY=value per line) through Resources.Load and raises OnChangeLanguage after each load.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class LanguageManager : MonoBehaviour
	{
		const string Folder = "Localization/";

		static LanguageManager _instance;

		public static LanguageManager Instance
		{
			get
			{
				if (!_instance)
				{
					_instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
				}
				return _instance;
			}
		}

		public event ChangeLanguageEventHandler OnChangeLanguage;

		Dictionary<string, string> texts = new Dictionary<string, string>();

		public void ChangeLanguage(string languageCode)
		{
			TextAsset file = Resources.Load<TextAsset>(Folder + languageCode);
			if (file == null)
			{
				throw new ArgumentException("Language not supported: " + languageCode);
			}
			texts = new Dictionary<string, string>();
			foreach (string line in file.text.Split('\n'))
			{
				int split = line.IndexOf('=');
				if (split > 0)
				{
					texts[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r');
				}
			}
			if (OnChangeLanguage != null)
			{
				OnChangeLanguage(this);
			}
		}

		public string GetTextValue(string key)
		{
			string value;
			return texts.TryGetValue(key, out value) ? value : null;
		}

		public SmartCultureInfo GetDeviceCultureIfSupported()
		{
			// An unsupported device culture is reported as null.
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return Resources.Load<TextAsset>(Folder + code) == null ? null : new SmartCultureInfo { languageCode = code };
		}
	}
}
