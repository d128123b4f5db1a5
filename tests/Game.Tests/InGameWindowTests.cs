/*
 * Drives a level's in-game windows through text commands. NewGame starts a level from the title,
 * and Do runs click, call, slide and wait commands in order and returns the screen text that the
 * assertions search. The almanac test seeds PlayerPrefs before the game starts. The options test
 * reads the saved volumes back after Restart and Start, as a new launch would.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The in-game windows of a level (the almanac, the inventory HUD, the options), reached from the title.</summary>
	public class InGameWindowTests : HostTest
	{
		[Fact]
		public void TheAlmanacListsTheBiasesMetAndShowsABiasWithItsExamplesAndItsReferences()
		{
			// A returning player has met two examples of anchoring, and nothing else.
			PlayerPrefs.SetString("ANCHORING", "The first salary named:The opening offer");
			// The stored value is set before the game starts. The colon splits it into two
			// examples, which later show as the two quoted lines "The first salary named" and "The
			// opening offer".
			string screen = NewGame();
			Assert.Contains("<ALMANAC>", screen);

			screen = Do("click ALMANAC");
			// Only the seeded bias is listed; other biases and the empty-list message must be
			// absent.
			Assert.Contains("[AlmanacListUIController]\n  <Anchoring>\n", screen);
			Assert.DoesNotContain("Confirmation Bias", screen);
			Assert.DoesNotContain("No biases encountered yet.", screen);

			string bias = "[AlmanacListItemUIController]\n  \"Anchoring\"\n  \"Relying too heavily on the first piece of information offered when making decisions.\"\n"
				+ "  \"The first salary named\"\n  \"The opening offer\"\n  <RESOURCES>\n";
			// Opening a bias replaces the list window rather than stacking on it.
			screen = Do("click Anchoring");
			Assert.Contains(bias, screen);
			Assert.DoesNotContain("[AlmanacListUIController]", screen);

			screen = Do("click RESOURCES");
			Assert.Contains("[AlmanacResourcesUIController]\n  \"Anchoring\"\n  \"Tversky, A. and Kahneman, D. (1974). Judgment under Uncertainty: Heuristics and Biases. Science 185.\"\n  <BACK>", screen);
			Assert.DoesNotContain("[AlmanacListItemUIController]", screen);

			// Back to the bias, back to the list, the bias opened again, and the almanac button closes the list.
			Assert.Contains(bias, Do("click BACK"));
			// BACK from the bias returns to the list, and clicking the bias there opens it again.
			Assert.Contains(bias, Do("click BACK", "click Anchoring"));
			// After BACK and the almanac button, no controller whose name starts with "Almanac" is
			// left on screen.
			screen = Do("click BACK", "click ALMANAC");
			Assert.DoesNotContain("[Almanac", screen);
		}

		[Fact]
		public void ItemsGivenAndTakenComeAndGoInTheInventoryAndTheItemsHeldShowOnArrival()
		{
			string screen = NewGame();
			// Before anything is added, the inventory controller line is directly followed by the
			// next section, with no item lines.
			Assert.Contains("[InGameInventoryItemsUIController]\nDana", screen);
			// Notebook is added twice but is expected to appear once, listed before Badge in the
			// order first added.
			screen = Do("call InventoryManager.AddToInventory Notebook", "call InventoryManager.AddToInventory Badge", "call InventoryManager.AddToInventory Notebook");
			Assert.Contains("[InGameInventoryItemsUIController]\n  (Notebook)\n  (Badge)\nDana", screen);

			// A designer's action hands the notebook over; taking it again changes nothing.
			var handOver = new GameObject("Hand Over The Notebook").AddComponent<GameActionRemoveItem>();
			// Item ID 1 is what the action takes away; the listing afterwards shows only Badge.
			// The short wait lets frames run before Execute, and the second removal by name is
			// expected to change nothing.
			handOver.m_itemPrefab = ItemManager.GetItemByID(1);
			Do("wait 0.1");
			handOver.Execute();
			screen = Do("call InventoryManager.RemoveFromInventory Notebook");
			Assert.Contains("[InGameInventoryItemsUIController]\n  (Badge)\nDana", screen);

			// Quit, then Continue from the title, each with 1.5 s for the scene load; the badge
			// must come back in the Office level.
			screen = Do("call QuestManager.QuitToMainMenu", "wait 1.5", "call TitleNavUIController.OnContinueSelected", "wait 1.5");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("[InGameInventoryItemsUIController]\n  (Badge)\n", screen);
		}

		[Fact]
		public void TheOptionsSetTheVolumesKeptForTheNextStartTurnThePathOnAndOffAndQuitToTheMenuOnceConfirmed()
		{
			NewGame();
			string screen = Do("click OPTIONS");
			// The defaults before any change: music 0.4, sound 0.5, voice 0.7, with the path
			// display off.
			Assert.Contains("[Music: 0.4]\n  [Sound: 0.5]\n  [Voice: 0.7]\n  [ ] SHOW PATH\n", screen);
			Assert.False(WaypointManager.m_singleton.ShouldDisplay);

			Do("slide Music 0.2", "slide Sound 0.1", "slide Voice 0.3");
			Assert.Equal(0.2f, MusicManager.GetMusicVolume());
			Assert.Equal(0.1f, MusicManager.SoundEffectVolume);
			// The voice volume is read from the third AudioSource on the music manager's object.
			Assert.Equal(0.3f, Object.FindObjectOfType<MusicManager>().GetComponents<AudioSource>()[2].volume);

			Assert.Contains("[x] SHOW PATH", Do("click SHOW PATH"));
			Assert.True(WaypointManager.m_singleton.ShouldDisplay);
			Do("click SHOW PATH");
			Assert.False(WaypointManager.m_singleton.ShouldDisplay);

			// Asking to quit swaps the options window for a confirmation, and Cancel restores the
			// options window.
			screen = Do("click QUIT TO MAIN MENU");
			Assert.Contains("\"Quit to Main Menu?\"", screen);
			Assert.DoesNotContain("[InGameOptionsUIController]", screen);
			screen = Do("click Cancel");
			Assert.Contains("[InGameOptionsUIController]", screen);
			Assert.DoesNotContain("Quit to Main Menu?", screen);
			screen = Do("click QUIT TO MAIN MENU", "click Okay", "wait 2.5");
			Assert.StartsWith("== scene: Main Menu", screen);
			// After the confirmed quit, the saved active-quest scene is Office, and the later
			// Continue lands in Office.
			Assert.Equal("Office", PlayerPrefs.GetString("ActiveQuest-currentSceneName"));

			// The next start: the volumes as they were left, and Continue back in the level.
			Restart();
			// Restart clears memory and rereads the prefs file, so the 0.2/0.1/0.3 volumes seen
			// afterwards can only come from what was saved.
			Start();
			screen = Do("call TitleNavUIController.OnContinueSelected", "wait 1.5", "click OPTIONS");
			Assert.StartsWith("== scene: Office", screen);
			Assert.Contains("[Music: 0.2]\n  [Sound: 0.1]\n  [Voice: 0.3]\n", screen);
		}
	}
}
