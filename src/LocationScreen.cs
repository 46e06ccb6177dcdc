/*
 * Screen-level entry points for the location: it sizes the overlay canvas to the screen's aspect
 * ratio and routes shop, sales and finish-screen actions to the scene, the tutorial and the shared
 * services.
 */
using UnityEngine;

public class LocationScreen : MonoBehaviour
{
    public LocationTutorial Tutorial;
    public LocationScene Composer;
    public FinishScreen FinalPlaceholder;

    public Canvas OverlayCanvas;

    private Location _location;

    public void Initialize(Location location)
    {
        _location = location;

        OverlayCanvas.worldCamera = ServiceLocator.Instance.MainCamera;

        // Resize canvas to screen size
        var aspect = (float)Screen.width / (float)Screen.height;
        var r = OverlayCanvas.GetComponent<RectTransform>();
        // Width is set to height times aspect ratio. For example, a canvas 1920 tall on a
        // 1080x1920 screen gets aspect 0.5625 and becomes 1080 wide.
        r.sizeDelta = new Vector2(r.sizeDelta.y * aspect, r.sizeDelta.y);
    }

    public void ShowShop()
    {
        Composer.SetLocationActive(false);
        Tutorial.OpenShopEvent();
        ServiceLocator.Instance.SceneController.ShopInApp.Show();
        ServiceLocator.Instance.MusicController.PlayClick();
    }

    public void ShowSales()
    {
        ServiceLocator.Instance.SalesController.PopupSales.Show();
    }

    public void HideShop()
    {
        Composer.SetLocationActive(true);
        Tutorial.CloseShopEvent();
        ServiceLocator.Instance.MusicController.PlayClick();
    }

    public void ShowFinishPlaceholder()
    {
        Composer.SetLocationActive(false);
        FinalPlaceholder.Show(_location.LocationID);
    }

    public void HideFinihPlaceholder()
    {
        ServiceLocator.Instance.SceneController.ShowTopbar();
        Composer.SetLocationActive(true);
    }
}
