/*
 * Describes the data an unlockable provides: its identifiers, name and description tokens, an icon
 * sprite, and two delegates that build the unlock text only when they are invoked.
 */
using System;
using UnityEngine;

namespace GildedSkins.Modules
{
    internal interface IModdedUnlockableDataProvider
    {
        string AchievementIdentifier { get; }
        string UnlockableIdentifier { get; }
        string AchievementNameToken { get; }
        string PrerequisiteUnlockableIdentifier { get; }
        string UnlockableNameToken { get; }
        string AchievementDescToken { get; }
        Sprite Sprite { get; }
        Func<string> GetHowToUnlock { get; }
        Func<string> GetUnlocked { get; }
    }
}
