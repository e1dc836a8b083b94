/*
 * Registers the plug-in's own unlockables and achievements with the game's catalogs. AddUnlockable
 * reads a ModdedUnlockable subclass once, turns it into an UnlockableDef and an AchievementDef,
 * and keeps both in static lists. The hooks installed on its first call append those lists
 * whenever the game builds its unlockable and achievement catalogs. Registration therefore has to
 * happen before the catalogs are built, or the new entries miss that build.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using UnityEngine;

namespace GildedSkins.Modules
{
    internal static class Unlockables
    {
        private static readonly List<UnlockableDef> unlockableDefs = new List<UnlockableDef>();
        private static readonly List<AchievementDef> achievementDefs = new List<AchievementDef>();
        /// <summary>
        /// Set once so that each catalog method gets exactly one hook; HookEndpointManager keeps
        /// every delegate added, so a second pair would append the lists twice.
        /// </summary>
        private static bool addedHooks;

        /// <summary>
        /// Builds the unlockable and the achievement that T describes and returns the unlockable.
        /// The first call hooks the game's catalogs, so that both are listed when the game builds
        /// them.
        /// </summary>
        internal static UnlockableDef AddUnlockable<T>(bool serverTracked) where T : ModdedUnlockable, new()
        {
            if (!addedHooks)
            {
                addedHooks = true;
                HookEndpointManager.Add(typeof(UnlockableCatalog).GetMethod("SetUnlockableDefs", BindingFlags.Static | BindingFlags.NonPublic), new Action<Action<UnlockableDef[]>, UnlockableDef[]>(SetUnlockableDefs));
                HookEndpointManager.Add(typeof(AchievementManager).GetMethod("CollectAchievementDefs", BindingFlags.Static | BindingFlags.NonPublic), new Action<Action<List<AchievementDef>>, List<AchievementDef>>(CollectAchievementDefs));
            }
            // This instance only supplies the data; the game makes its own T from the def's type
            // when it installs the achievement for a user.
            T instance = new T();
            UnlockableDef unlockableDef = ScriptableObject.CreateInstance<UnlockableDef>();
            unlockableDef.cachedName = instance.UnlockableIdentifier;
            unlockableDef.nameToken = instance.UnlockableNameToken;
            // These are delegates rather than strings, so the text is produced only when the game
            // asks for it.
            unlockableDef.getHowToUnlockString = instance.GetHowToUnlock;
            unlockableDef.getUnlockedString = instance.GetUnlocked;
            unlockableDef.achievementIcon = instance.Sprite;
            unlockableDefs.Add(unlockableDef);
            achievementDefs.Add(new AchievementDef
            {
                identifier = instance.AchievementIdentifier,
                unlockableRewardIdentifier = instance.UnlockableIdentifier,
                prerequisiteAchievementIdentifier = instance.PrerequisiteUnlockableIdentifier,
                nameToken = instance.AchievementNameToken,
                descriptionToken = instance.AchievementDescToken,
                achievedIcon = instance.Sprite,
                type = typeof(T)
            });
            return unlockableDef;
        }

        private static void SetUnlockableDefs(Action<UnlockableDef[]> orig, UnlockableDef[] newUnlockableDefs)
        {
            orig(ArrayHelper.AppendDel(unlockableDefs)(newUnlockableDefs));
        }

        private static void CollectAchievementDefs(Action<List<AchievementDef>> orig, List<AchievementDef> achievementDefsList)
        {
            orig(achievementDefsList);
            // Appended after orig, so the game's own achievements keep the first places and the
            // plug-in's follow them.
            achievementDefsList.AddRange(achievementDefs);
        }
    }
}
