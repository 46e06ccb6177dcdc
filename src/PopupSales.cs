/*
 * Opens the running sale's offer only when a sale is active and the store's product list reaches
 * its slot, keeps that product for Buy, and refreshes the countdown each frame while shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Purchasing;

/// <summary>
/// The running sale's offer. The store lists the sale offers after the three chests, so the
/// current one is at 3 + SalesController.GetCurrentSaleIndex().
/// </summary>
public class PopupSales : MonoBehaviour
{
    public Text PriceText;

    public Text TimerText;

    private PurchaseInfo _offer;

    public void Show()
    {
        if (!ServiceLocator.Instance.SalesController.IsSaleActive() || !Purchaser.Instance.IsShopAvailable())
        {
            return;
        }
        PurchaseInfo[] purchasesInfo = Purchaser.Instance.GetPurchasesInfo();
        // With GetCurrentSaleIndex 1 this is 4, the last of the five products GetPurchasesInfo
        // lists; 2 gives 5, past the end, so the next check returns without opening.
        int index = 3 + ServiceLocator.Instance.SalesController.GetCurrentSaleIndex();
        if (purchasesInfo == null || index >= purchasesInfo.Length)
        {
            return;
        }
        _offer = purchasesInfo[index];
        PriceText.text = _offer.PriceString;
        gameObject.SetActive(true);
    }

    public void Buy()
    {
        ServiceLocator.Instance.MusicController.PlayClick();
        // _offer stays null until a Show gets past its checks, so Buy then only plays the click.
        if (_offer != null)
        {
            Purchaser.Instance.BuyProductWithId(_offer.Id);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        TimerText.text = ServiceLocator.Instance.SalesController.GetSalesTimeLeft();
    }
}
