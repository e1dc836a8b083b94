using System;
using RoR2;
using UnityEngine;

namespace GildedSkins.Modules
{
    /// <summary>
    /// An achievement of the game that also carries the data Unlockables builds its unlockable
    /// and its achievement definition from.
    /// </summary>
    internal abstract class ModdedUnlockable : BaseAchievement, IModdedUnlockableDataProvider
    {
        public abstract string AchievementIdentifier { get; }
        public abstract string UnlockableIdentifier { get; }
        public abstract string AchievementNameToken { get; }
        public abstract string PrerequisiteUnlockableIdentifier { get; }
        public abstract string UnlockableNameToken { get; }
        public abstract string AchievementDescToken { get; }
        public abstract Sprite Sprite { get; }
        public abstract Func<string> GetHowToUnlock { get; }
        public abstract Func<string> GetUnlocked { get; }
    }
}
