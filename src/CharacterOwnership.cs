/*
 * Keeps each character's unlocked flag in line with the user's owned list, and chooses characters
 * for gifts and loans. Ownership is read from and written to UserAssistant. The unlocked flags sit
 * on the Character objects held by CharacterSelectControl, so Initialize must run after that list
 * exists.
 */
using System.Linq;
using LANTAVAN.Server;
using UnityEngine;

/// <summary>
/// Which characters the user owns and which one is selected (by id). The random entry has id -1.
/// </summary>
public class CharacterOwnership : MonoBehaviour
{
    public static CharacterOwnership Instance;

    private const int RandomId = -1;

    public int currentSelectedCharacter;
    public Material _unlockedMaterial;

    void Awake()
    {
        Instance = this;
    }

    public void Initialize()
    {
        foreach (Character character in CharacterSelectControl.Instance.characters)
        {
            character.unlocked = UserAssistant.CheckCharacterOwned(character.id);
        }
    }

    public bool AllCharactersOwned()
    {
        // The random entry counts as owned, and an empty list gives true.
        return CharacterSelectControl.Instance.characters.All(c => c.id == RandomId || UserAssistant.CheckCharacterOwned(c.id));
    }

    public int GetCurrentSelectedCharacter()
    {
        return currentSelectedCharacter;
    }

    /// <summary>
    /// Picks uniformly among unowned non-random characters, or among all non-random ones once every
    /// one is owned. Example: ids -1, 0, 1 and 2 with 0 owned give 1 or 2.
    /// </summary>
    public int ReturnRandomCharacterRestricted()
    {
        Character[] choices = CharacterSelectControl.Instance.characters.Where(c => c.id != RandomId).ToArray();
        Character[] notOwned = choices.Where(c => !UserAssistant.CheckCharacterOwned(c.id)).ToArray();

        if (notOwned.Length > 0)
        {
            choices = notOwned;
        }

        return choices[Random.Range(0, choices.Length)].id;
    }

    public void BuyCharacter(int id)
    {
        UserAssistant.AddCharacter(id);
        // Sets the in-memory flag at once, so the change shows before Initialize runs again.
        CharacterSelectControl.Instance.ReturnCharacterObjectById(id).unlocked = true;
    }

    public void RestorePurchase(string productId)
    {
        foreach (Character character in CharacterSelectControl.Instance.characters)
        {
            // Purchase builds the store's product id as a prefix, a dot and the purchase id.
            if (productId.EndsWith("." + character.purchaseId))
            {
                BuyCharacter(character.id);
                return;
            }
        }
    }
}
