using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The jobs outside a location: boot, the intro comic, the top bar, popups, ads, conversion.</summary>
	public class StartTests
	{
		[Fact]
		public void BootSavesAFreshProfileAndShowsTheMoney()
		{
			using var s = new Session();
			Assert.Equal(300, s.Profile.CurrentMoney());
			Assert.Contains("\"_money\":300", PlayerPrefs.GetString("Profile"));
			Assert.Equal("300", ServiceLocator.Instance.SceneController.MoneyText.text);
			Assert.Contains("[Amplitude] Session Start {count: 0, playerMoney: 300", s.Output);
		}

		[Fact]
		public void AfterTutorialSeatingTwoCatsOpensTheChestChoice()
		{
			using var s = Session.AfterTutorial();
			s.Run("wait 6", "drag Cat0 Chair0", "drag Cat1 Chair1", "wait 1");
			Assert.True(s.Shows("ChooseChestPopup"));
		}
	}
}
