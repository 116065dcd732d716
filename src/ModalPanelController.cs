/*
 * Shows one modal dialog at a time, with any mix of Yes, No, OK and real-money buttons, a title, a
 * question and optional RP and money amounts. Choice wires the caller's actions onto the buttons
 * and shows the panel. Each wired button also runs ClosePanel after the caller's action, which
 * hides the panel and resets the shared button state for the next dialog. While a Yes threshold is
 * set, Update polls the player's money and enables Yes once it is reached. The device back button
 * presses No, but only while No is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class ModalPanelController : MonoBehaviour
{
	#region Inspector

	public Text title;
	public Text question;

	public Button yesButton;
	public Button OKButton;
	public Text OKButtonText;
	public Button noButton;

	public GameObject separators;
	public GameObject noButtonBackground;

	public GameObject RPPlace;
	public GameObject MoneyPlace;

	public Text RPText;
	public Text MoneyText;

	public Text RealMoneyText;
	public Button realMoneyButton;

	public double YesButtonThreshold;

	#endregion

	public GameObject modalPanelContent;
	public GameObject modalPanelObject;
	private static ModalPanelController _instance;
	public static ModalPanelController Instance
	{
		get 
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<ModalPanelController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// If a dialog is already open, the call is dropped, not queued. Listeners are replaced only
	/// for non-null actions, so a button whose action is null keeps its old listeners but is hidden
	/// further down. Passing yesThreshold of -1 (the default) or 0 turns the money polling off.
	/// </summary>
	public void Choice(string title, string question, UnityAction yesEvent, UnityAction noEvent, UnityAction OKEvent, double rp = 0, double money = 0, string okText = null, double yesThreshold = -1, UnityAction realMoneyEvent = null, float realMoneyValue = 0.99f)
	{
		if (modalPanelObject.activeSelf)
		{
			return;
		}

		// ClosePanel is added after the caller's action, so the action runs while the panel is
		// still open.
		if (yesEvent != null)
		{
			yesButton.onClick.RemoveAllListeners();
			yesButton.onClick.AddListener(yesEvent);
			yesButton.onClick.AddListener(ClosePanel);
		}

		if (noEvent != null)
		{
			noButton.onClick.RemoveAllListeners();
			noButton.onClick.AddListener(noEvent);
			noButton.onClick.AddListener(ClosePanel);
		}

		if (OKEvent != null)
		{
			OKButton.onClick.RemoveAllListeners();
			OKButton.onClick.AddListener(OKEvent);
			OKButton.onClick.AddListener(ClosePanel);

			if (okText != null)
			{
				OKButtonText.text = okText;
			}
		}

		if (realMoneyEvent != null)
		{
			realMoneyButton.onClick.RemoveAllListeners();
			realMoneyButton.onClick.AddListener(realMoneyEvent);
			realMoneyButton.onClick.AddListener(ClosePanel);
			// For example, the default 0.99f is shown as "$0.99".
			RealMoneyText.text = string.Format("${0:0.00}", realMoneyValue);
		}

		this.title.text = title.ToUpper();
		this.question.text = question.ToUpper();

		RPText.text = rp.ToGoodString(true);
		MoneyText.text = money.ToGoodString(true);

		// Switch off the rp or money place if they're not needed
		RPPlace.SetActive(rp > 0);
		MoneyPlace.SetActive(money > 0);

		modalPanelObject.SetActive(true);

		yesButton.gameObject.SetActive(yesEvent != null);
		YesButtonThreshold = yesThreshold;

		noButtonBackground.SetActive(noEvent != null);

		OKButton.gameObject.SetActive(OKEvent != null);

		realMoneyButton.gameObject.SetActive(realMoneyEvent != null);

		// The separators appear only when Yes and OK are both visible.
		separators.SetActive(yesButton.gameObject.activeSelf && OKButton.gameObject.activeSelf);
	}

	private void Start()
	{
		TouchControl.Instance.OnBackButtonPressed += OnBackButtonPressed;
	}

	private void OnBackButtonPressed()
	{
		// Back acts as No only while the No button is shown; a hidden one may still hold an
		// earlier dialog's listeners.
		if (modalPanelObject.activeSelf && noButtonBackground.activeSelf)
		{
			noButton.onClick.Invoke();
		}
	}

	/// <summary>
	/// Checks every 10th frame. This only ever enables Yes, once money is at least
	/// YesButtonThreshold; it never disables it.
	/// </summary>
	private void Update()
	{
		if (modalPanelObject.activeSelf && yesButton.gameObject.activeSelf && YesButtonThreshold > 0 && Time.frameCount % 10 == 0)
		{
			if (MoneyController.Instance.money >= YesButtonThreshold)
			{
				yesButton.interactable = true;
			}
		}
	}

	/// <summary>
	/// Restores interactability, clears the threshold and the OK label, and sets the content's y
	/// back to -510 while keeping its x and z.
	/// </summary>
	private void ClosePanel()
	{
		modalPanelObject.SetActive(false);
		separators.SetActive(false);

		yesButton.interactable = true;
		YesButtonThreshold = -1;
		noButton.interactable = true;
		OKButton.interactable = true;
		OKButtonText.text = LanguageController.Instance.MODAL_PANEL_OK;

		modalPanelContent.transform.position = new Vector3(modalPanelContent.transform.position.x, -510f, modalPanelContent.transform.position.z);
	}
}
