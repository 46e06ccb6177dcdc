/*
 * Runs a timed sale using a 24 h SalesTimer from TimeController, whose end reaches Handler through
 * the timer event. Initialize runs at startup and either creates the first sale, when the "Created
 * Sale" key is missing, or picks up a saved running timer. Finished sales are recorded as "Sales
 * Number n" keys and counted by "Sales Index". GetCurrentSaleIndex turns that count plus a shift
 * into one of two sale slots, and StartNewSale only starts another sale while a slot key is
 * missing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

public class SalesController : MonoBehaviour
{
    public Cat[] SpecialCats;
    public PopupSales PopupSales;
    public Sprite[] ChestIconSprites;
    public Sprite[] ChestGlowSprites;

    /// <summary>
    /// Null whenever no sale is running; IsSaleActive and both time-left strings depend on this.
    /// </summary>
    private SalesTimer salesTimer;
    private StringBuilder stringBuilder;
    private int currentSalesIndex;
    private int salesShift;

    public void CreateSale()
    {
        // The sale timer is created only once a current time is available.
        StartCoroutine(WaitForCurrentTime());
    }

    IEnumerator WaitForCurrentTime()
    {
        // A current time of 0 is treated as not yet known, and the time is polled once per second.
        while (ServiceLocator.Instance.TimeController.GetCurrentTime() == 0)
        {
            yield return new WaitForSeconds(1f);
        }

        // The first sale uses shift 1, which is persisted below so later runs read it back.
        salesShift = 1;

        salesTimer = ServiceLocator.Instance.TimeController.CreateTimer<SalesTimer>(86400);
        ServiceLocator.Instance.TimeController.SubscribeToEvent(Handler);
        ServiceLocator.Instance.Profile.SaveTimers();

        // Marks the first sale as created, so Initialize will not create it again.
        PlayerPrefs.SetInt("Created Sale", 1);
        PlayerPrefs.SetInt("Sales Index Shift", salesShift);
    }

    public void Initialize()
    {
        stringBuilder = new StringBuilder();
        currentSalesIndex = PlayerPrefs.GetInt("Sales Index", 0);
        // When the key is missing, the field's current value is kept (0 on a fresh component).
        salesShift = PlayerPrefs.GetInt("Sales Index Shift", salesShift);

        if (!PlayerPrefs.HasKey("Created Sale"))
        {
            CreateSale();
            return;
        }

        salesTimer = (SalesTimer)ServiceLocator.Instance.TimeController.GetTimers().Find(timer => timer.Type == "SalesTimer");

        // Subscribed with or without a running sale, so a sale StartNewSale starts later ends too.
        ServiceLocator.Instance.TimeController.SubscribeToEvent(Handler);

        // If no sale is running and slot 0 is still unrecorded, slot 0 is marked used and the
        // count moves to 1.
        if (salesTimer == null && currentSalesIndex == 0)
        {
            PlayerPrefs.SetInt(string.Format("Sales Number {0}", currentSalesIndex), 1);
            PlayerPrefs.SetInt("Sales Index", currentSalesIndex + 1);
            currentSalesIndex++;
        }
    }

    public void StartNewSale()
    {
        if (salesTimer != null)
            return;

        // Creates one 24 h timer when either of the two sale slots is still unused.
        for (int i = 0; i < 2; i++)
        {
            if (!PlayerPrefs.HasKey(string.Format("Sales Number {0}", i)))
            {
                salesTimer = ServiceLocator.Instance.TimeController.CreateTimer<SalesTimer>(86400);
                ServiceLocator.Instance.Profile.SaveTimers();
                break;
            }
        }
    }

    /// <summary>
    /// Alternates between 0 and 1; for example, count 1 with shift 1 gives (1 + 1) % 2 = 0.
    /// </summary>
    public int GetCurrentSaleIndex()
    {
        return (currentSalesIndex + salesShift) % 2;
    }

    private void Handler(TimerObject timer)
    {
        if (timer == null)
            return;

        // Reference comparison, so only the timer this controller holds ends the sale.
        if (timer == salesTimer)
        {
            ServiceLocator.Instance.Profile.SetPlayerPaying(false);
            FinishSales();
        }
    }

    public bool IsSaleActive()
    {
        return salesTimer != null;
    }

    public void ShowPopup()
    {
        PopupSales.Show();
    }

    public string GetSalesTimeLeft()
    {
        if (salesTimer == null)
            return string.Empty;

        // For example, 3725 s left reads 01:02:05. Hours are not wrapped at 24.
        int seconds = (int)(salesTimer.TimeEnd - ServiceLocator.Instance.TimeController.GetCurrentTime());

        stringBuilder.Clear();
        return stringBuilder
            .Append((seconds / 60 / 60).ToString("00"))
            .Append(":")
            .Append((seconds / 60 % 60).ToString("00"))
            .Append(":")
            .Append((seconds % 60).ToString("00")).ToString();
    }

    /// <summary>
    /// Stops and clears the timer and hides the sales button if a location is loaded. It then
    /// records the current slot as used and advances the count.
    /// </summary>
    public void FinishSales()
    {
        salesTimer.Stop();
        salesTimer = null;

        LocationController locationController = ServiceLocator.Instance.LocationLoader.GetLocationController();

        if (locationController != null)
            locationController.HideSalesButton();

        ServiceLocator.Instance.Profile.SaveTimers();

        PlayerPrefs.SetInt(string.Format("Sales Number {0}", currentSalesIndex), 1);
        PlayerPrefs.SetInt("Sales Index", currentSalesIndex + 1);
        currentSalesIndex++;
    }

	public string GetSalesHoursTimeLeft()
	{
		if (salesTimer == null)
			return string.Empty;

		// Same as GetSalesTimeLeft without the seconds; for example, 3725 s gives 01:02.
		int seconds = (int)(salesTimer.TimeEnd - ServiceLocator.Instance.TimeController.GetCurrentTime());

		stringBuilder.Clear();
		return stringBuilder
			.Append((seconds / 60 / 60).ToString("00"))
			.Append(":")
			.Append((seconds / 60 % 60).ToString("00")).ToString();
	}
}
