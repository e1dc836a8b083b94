/*
 * Drives the host end to end and prints each step. It starts the game with every listed body, logs
 * in a user who already holds every character achievement, and lists the plug-in's bundle
 * materials, the strings for skins that carry an unlockable, both catalogs and each body's skins.
 * It then plays one run per command-line argument and reports only the achievements those runs
 * added, and whether the user now holds each skin's unlockable. LogIn has to come after
 * Game.Start, because the user installs its achievements from the catalogs that Start builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using RoR2;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the game with the plug-in, plays a run as each body named on the command line and
    /// prints what a player would see.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            BaseUnityPlugin plugin = Game.Start(Game.bodies);
            BepInPlugin info = plugin.GetType().GetCustomAttribute<BepInPlugin>();
            Console.WriteLine($"Loaded plug-in {info.Name} {info.Version} ({info.GUID})");
            LocalUser user = Game.LogIn();

            Console.WriteLine("\nBundle materials and their shaders:");
            // The field is static and non-public, so it is read with no instance, and the cast
            // needs the field to hold a sequence of materials.
            var materials = (IEnumerable<Material>)plugin.GetType().GetField("materialsWithRoRShader", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            foreach (Material material in materials)
            {
                Console.WriteLine($"  {material.name}: {material.shader?.name ?? "no shader"}");
            }

            Console.WriteLine($"\nLanguage {Game.english.name}:");
            Console.WriteLine($"  SKIN_DEFAULT = {Language.GetString("SKIN_DEFAULT")}");
            // Only skins with an unlockable are listed, and the skins that Game.BuildBodies makes
            // never set one.
            foreach (SkinDef skin in BodyCatalog.skins.SelectMany(skins => skins).Where(skin => skin.unlockableDef != null))
            {
                Console.WriteLine($"  {skin.nameToken} = {Language.GetString(skin.nameToken)}");
            }

            Console.WriteLine("\nUnlockable catalog:");
            Console.WriteLine("  " + string.Join(", ", UnlockableCatalog.allUnlockableDefs.Select(unlockableDef => unlockableDef.cachedName)));
            Console.WriteLine("\nAchievements:");
            Console.WriteLine("  " + string.Join(", ", AchievementManager.allAchievementDefs.Select(achievementDef => achievementDef.identifier)));

            Console.WriteLine("\nSkins:");
            foreach ((string bodyName, _, _) in Game.bodies)
            {
                Console.WriteLine($"  {bodyName}:");
                // An unknown name gives BodyIndex.None, for which GetBodySkins returns an empty
                // array, so that body prints with no skins under it.
                foreach (SkinDef skin in BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(bodyName)))
                {
                    Console.WriteLine($"    {skin.name} \"{Language.GetString(skin.nameToken)}\", icon {skin.icon?.name ?? "none"}, unlockable {skin.unlockableDef?.cachedName ?? "none"}");
                    foreach (CharacterModel.RendererInfo rendererInfo in skin.rendererInfos)
                    {
                        Console.WriteLine($"      {rendererInfo.renderer.name} -> {rendererInfo.defaultMaterial?.name} ({rendererInfo.defaultMaterial?.shader?.name ?? "no shader"})");
                    }
                    // Skins made by the host leave this array null, so it falls back to an empty
                    // one.
                    foreach (SkinDef.MinionSkinReplacement replacement in skin.minionSkinReplacements ?? Array.Empty<SkinDef.MinionSkinReplacement>())
                    {
                        Console.WriteLine($"      minion {replacement.minionBodyPrefab.name} -> {replacement.minionSkin.name}");
                    }
                }
            }

            // The snapshot is taken after LogIn, so the character achievements that LogIn granted
            // are kept out of the earned list below.
            HashSet<string> earnedBefore = AchievementManager.allAchievementDefs.Select(def => def.identifier).Where(user.userProfile.HasAchievement).ToHashSet();
            foreach (string bodyName in args)
            {
                Console.WriteLine($"\nRun as {bodyName}: a monster and Aurelionite die to the player.");
                Game.PlayRun(user, bodyName);
            }
            Console.WriteLine("\nAchievements earned:");
            // Keeps only the achievements the runs added: those held now and absent from the
            // snapshot.
            foreach (AchievementDef achievementDef in AchievementManager.allAchievementDefs.Where(def => user.userProfile.HasAchievement(def.identifier) && !earnedBefore.Contains(def.identifier)))
            {
                Console.WriteLine($"  {Language.GetString(achievementDef.nameToken)}: {UnlockableCatalog.GetUnlockableDef(achievementDef.unlockableRewardIdentifier).getUnlockedString()}");
            }

            Console.WriteLine("\nGilded skins for the user:");
            foreach (SkinDef skin in BodyCatalog.skins.SelectMany(skins => skins).Where(skin => skin.unlockableDef != null))
            {
                Console.WriteLine(user.userProfile.HasUnlockable(skin.unlockableDef)
                    ? $"  {Language.GetString(skin.nameToken)}: unlocked"
                    : $"  {Language.GetString(skin.nameToken)}: locked. {skin.unlockableDef.getHowToUnlockString()}");
            }
        }
    }
}
