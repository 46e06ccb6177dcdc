/*
 * Controls the top bar: it shows the player's money, toggles the bar and its settings button,
 * shows or hides an offline popup, and quits the app. Initialize must run before UpdateTopbar,
 * which reads the profile that Initialize stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneController : MonoBehaviour
{
	public UnityEngine.UI.Text MoneyText;
	public SettingsScreen Settings;
	public InappScreen ShopInApp;
	public GameObject OfflinePopup;
    public Button SettingsButton;

	private IProfile _profile;

	public void Initialize()
	{
		_profile = ServiceLocator.Instance.Profile;
	}

	void Start ()
	{
		Settings.Initialize();
	}

	public void UpdateTopbar()
	{
		MoneyText.text = _profile.CurrentMoney().ToString();
	}

	/// <summary>
	/// Hides the whole bar object, whereas DisableTopbar only turns off the settings button's
	/// component.
	/// </summary>
	public void HideTopbar()
	{
		gameObject.SetActive(false);
	}

	public void ShowTopbar()
	{
		gameObject.SetActive(true);
	}


    public void DisableTopbar()
    {
        SettingsButton.enabled = false;
    }

    public void EnableTopbar()
    {
        SettingsButton.enabled = true;
    }

	public void CHEAT()
	{
		_profile.AddMoney(1000);
	}

	public void ShowOfflinePopup()
	{
		OfflinePopup.SetActive(true);
	}

	public void HideOfflinePopup()
	{
		OfflinePopup.SetActive(false);
	}

	public void Exit(){
		Application.Quit();
	}
}
