/*
 * Drives the landing screen and the character store through the Game harness. It covers saved
 * scores and coins, browsing and equipping characters, refused and then paid purchases, and
 * 100-coin random unlocks from the store or a landing popup. It also covers the back key, the
 * coins-to-go texts and a full collection. Each test boots a fresh save; one writes values, saves
 * and restarts to see them loaded. The helpers read the equipped character, look characters up by
 * id, open and leave the store, and step through the store with arrow keys, where a character's
 * index is its id plus one.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using LANTAVAN.Server;
using Unibill;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static Character Equipped
    {
        // The equipped character is the Character on the first child of the player's character
        // object.
        get { return MoveCube.Instance.character.transform.GetChild(0).GetComponent<Character>(); }
    }

    static Character ById(int id)
    {
        return CharacterSelectControl.Instance.ReturnCharacterObjectById(id);
    }

    static void OpenStore()
    {
        Game.Click("LandingState.OpenCharacterStore");
        Engine.Wait(1.1f);
    }

    // Arrow keys in the store until the character of that id is shown (index 0 is the random entry, id -1).
    static void BrowseTo(int id)
    {
        // The cap of 41 steps ends the loop if the target index is never reached, so a missing id
        // fails the later asserts instead of hanging; for id 2 the loop stops at index 3.
        for (int i = 0; i < 41 && CharacterSelectControl.Instance.currentCharacter != id + 1; i++)
        {
            Game.Hop(CharacterSelectControl.Instance.currentCharacter < id + 1 ? KeyCode.RightArrow : KeyCode.LeftArrow);
        }
    }

    static void Back()
    {
        Engine.PressKey(KeyCode.Escape);
        Engine.Wait(1.1f);
    }

    [Fact]
    public void LandingShowsBestScoreLastScoreAndCoins()
    {
        Game.Boot();
        UserAssistant.LocalUser.highScore = 42;
        UserAssistant.LocalUser.currency = 250;
        ObscuredPrefs.SetInt("LastScore", 17);
        // The values are saved before the restart so that they come back from the save, not from
        // memory.
        ServerAssistant.Save(null);

        Game.Restart();

        Assert.Equal("42", Game.Text("bestScore"));
        Assert.Equal("17", Game.Text("lastScore"));
        Assert.Equal("250", Game.Text("coinCount"));
    }

    [Fact]
    public void CharacterSelectBrowsesAndEquipsAnOwnedCharacterOrTheRandomEntry()
    {
        Game.Boot();
        // Character 2 is made owned directly, without going through the store.
        CharacterOwnership.Instance.BuyCharacter(2);
        OpenStore();
        string shown = Game.Text("characterName");

        BrowseTo(2);
        Assert.NotEqual(shown, Game.Text("characterName"));
        Assert.Equal(ById(2).animalName, Game.Text("characterName"));
        Game.Click("CharacterPurchaseState.SelectCharacter");
        Engine.Wait(2);

        Assert.True(Game.Showing("LandingState"));
        Assert.Equal(2, Equipped.id);
        // LastCharacter holds the store index, which is the id plus one: 3 for id 2, and 0 for the
        // random entry below.
        Assert.Equal(3, PlayerPrefs.GetInt("LastCharacter"));

        OpenStore();
        BrowseTo(-1);
        Assert.Equal("Random", Game.Text("characterName"));
        Game.Click("CharacterPurchaseState.SelectCharacter");
        Engine.Wait(1);

        Assert.True(Game.Showing("LandingState"));
        Assert.True(CharacterSelectControl.Instance.spawnRandomCharacter);
        // The random entry equips one of the owned ids: 0, the character owned from the start, or
        // 2.
        Assert.Contains(Equipped.id, new[] { 0, 2 });
        Assert.Equal(0, PlayerPrefs.GetInt("LastCharacter"));
    }

    [Fact]
    public void BuyingIsRefusedThenAPaidPurchaseGivesTheCharacterWithoutAds()
    {
        Game.Boot();
        string product = null;
        // The handler stays subscribed; the next restart clears Unibiller's static delegate
        // fields.
        Unibiller.onPurchaseFailed += e => product = e.PurchasedItem.Id;
        OpenStore();
        BrowseTo(1);
        // The ownership button cannot be pressed here: Engine.Click returns non-null for a failed
        // press.
        Assert.NotNull(Engine.Click("CharacterOwnership.BuyCharacter"));
        // The store refuses the purchase, which returns to landing with the unavailable popup.
        Game.Click("CharacterPurchaseState.PurchaseCharacter");
        Engine.Wait(1);

        Assert.True(Game.Showing("LandingState"));
        Assert.True(Game.Showing("PurchaseUnavailablePopUp"));
        Assert.False(UserAssistant.CheckCharacterOwned(1));

        // Only a test can pay: the store reports the purchase the game asked for.
        Purchase.Instance.OnPurchased(new PurchaseEvent(new PurchasableItem(product), "{}"));
        // A paid purchase opens the gift view for the bought character, makes it owned, turns ads
        // off and sets LinkGameServiceCheck to 1.
        Engine.Wait(0.5f);

        Assert.True(Game.Showing("GiftOpenState"));
        Assert.Equal(ById(1).animalName, Game.Text("nameText"));
        Assert.True(UserAssistant.CheckCharacterOwned(1));
        Assert.False(UserAssistant.DisplayAds());
        Assert.Equal(1, PlayerPrefs.GetInt("LinkGameServiceCheck"));
    }

    [Fact]
    public void HundredCoinsUnlockARandomCharacterFromTheStoreOrTheLandingPopup()
    {
        Game.Boot();
        UserAssistant.LocalUser.currency = 150;
        OpenStore();
        Game.Click("CharacterPurchaseState.UnlockWithGift");
        // The charge lands within one frame: 150 - 100 leaves 50.
        Engine.Frame();

        Assert.Equal(50, (int)UserAssistant.LocalUser.currency);
        Assert.True(Game.Showing("GiftOpenState"));
        Character won = ById(CharacterOwnership.Instance.currentSelectedCharacter);
        Assert.Equal(won.animalName, Game.Text("nameText"));
        // The coins are set while the gift is still showing, so the landing screen it returns to
        // sees 120.
        UserAssistant.LocalUser.currency = 120;
        Game.TakeGift();

        Assert.True(Game.Showing("LandingState"));
        Assert.True(UserAssistant.CheckCharacterOwned(won.id));
        Assert.Equal(won.id, Equipped.id);

        // Back on landing with 120 coins, the unlock popup comes up.
        Engine.Wait(1);
        Game.Click("CoinsUntilUnlockState.UnlockRandomGift");
        Engine.Frame();
        // The popup charges 100 as well: 120 - 100 leaves 20.
        Assert.Equal(20, (int)UserAssistant.LocalUser.currency);
        Assert.True(Game.Showing("GiftOpenState"));
        won = ById(CharacterOwnership.Instance.currentSelectedCharacter);
        Game.TakeGift();
        // Three characters are owned: the starting one plus the two unlocks.
        Assert.Equal(3, UserAssistant.GetCharactersOwnedCount());
        Assert.Equal(won.id, Equipped.id);

        Engine.Wait(1);
        // With 20 coins, 80 remain to go (100 - 20).
        Assert.Equal("<color=#ffff00ff>80  </color>Coins  TO  GO", Game.Text("textUntilunlock"));
    }

    [Fact]
    public void BackKeyClosesTheLandingPopupAsksToQuitAndLeavesTheStore()
    {
        Game.Boot();
        // A first start shows the tutorial popup; back closes it without asking to quit.
        Assert.True(Game.Showing("TutorialPopUpState"));
        Back();
        Assert.False(Game.Showing("TutorialPopUpState"));
        Assert.False(Game.Showing("QuitGamePopUpState"));

        OpenStore();
        Back();
        Assert.True(Game.Showing("LandingState"));
        Assert.False(Game.Showing("CharacterPurchaseState"));

        // On the bare landing screen, back asks to quit, back again dismisses the question, and a
        // third back brings it up again.
        Back();
        Assert.True(Game.Showing("QuitGamePopUpState"));
        Back();
        Assert.False(Game.Showing("QuitGamePopUpState"));
        Back();
        Game.Click("QuitGamePopUpState.QuitGame");
        // Quitting only sets a flag on Engine, which the test reads.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void UnderHundredCoinsTheGiftPopupsShowTheCoinsToGoAfterAGameAndTheStoresCloseButton()
    {
        Game.Boot();
        UserAssistant.LocalUser.currency = 99;
        Game.Play();
        Game.EndGame();
        Assert.True(Game.Showing("TimedGiftPopUpState"));
        // With 99 coins, 1 coin remains to go, in the singular.
        Assert.Equal("<color=#ffff00ff>1  </color>Coin  TO  GO", Game.Text("textUntilunlock"));
        // Below 100 coins the unlock button cannot be pressed, either on the popup or in the
        // store.
        Assert.NotNull(Engine.Click("CoinsUntilUnlockState.UnlockRandomGift"));

        OpenStore();
        Assert.Contains("100  COINS  TO  UNLOCK", Game.Screen);
        Assert.DoesNotContain("UNLOCK  RANDOM  100", Game.Screen);
        Assert.NotNull(Engine.Click("CharacterPurchaseState.UnlockWithGift"));
        // Closing the store returns to landing, where both gift popups show again.
        Game.Click("CharacterPurchaseState.CloseSelectCharacter");
        Engine.Wait(2);

        Assert.True(Game.Showing("LandingState") && Game.Showing("TimedGiftPopUpState") && Game.Showing("CoinsUntilUnlockState"));
        // Nothing was charged, and only the starting character is owned.
        Assert.Equal(99, (int)UserAssistant.LocalUser.currency);
        Assert.Equal(1, UserAssistant.GetCharactersOwnedCount());
    }

    [Fact]
    public void WithEveryCharacterOwnedNoGiftIsOffered()
    {
        Game.Boot();
        // Ids below zero are skipped, because -1 is the random entry.
        foreach (Character c in CharacterSelectControl.Instance.characters.Where(c => c.id >= 0))
        {
            CharacterOwnership.Instance.BuyCharacter(c.id);
        }

        OpenStore();
        // The collection count reads 40/40 with every character bought.
        Assert.Equal("40/40", Game.Text("collectionCoint"));
        Assert.DoesNotContain("UNLOCK  RANDOM  100", Game.Screen);
        Assert.DoesNotContain("100  COINS  TO  UNLOCK", Game.Screen);
        Back();
        Engine.Wait(2);
        // With nothing left to unlock, neither gift popup comes up after the store is left.
        Assert.False(Game.Showing("CoinsUntilUnlockState") || Game.Showing("TimedGiftPopUpState"));
    }
}
