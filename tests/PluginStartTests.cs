/*
 * Checks what starting the plug-in leaves in the game: bundle materials that use the game's
 * shaders, registered unlockables and achievement definitions, and unlockable texts that are read
 * through the language table.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using GildedSkins.Modules.Achievements;
using RoR2;
using UnityEngine;
using Xunit;

namespace GildedSkins.Tests
{
    public class PluginStartTests
    {
        [Fact]
        public void StartGivesTheBundleMaterialsTheGameShadersAndListsTheUnlockables()
        {
            if (OwnGame.Ran()) return;
            Game.Start(Game.bodies);

            // The field is private and static, so it is read by reflection; if it is renamed,
            // GetField returns null and this line throws.
            var materials = (List<Material>)typeof(GildedSkinsPlugin).GetField("materialsWithRoRShader", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            Assert.Equal(19, materials.Count);
            Assert.All(materials, material => Assert.Contains(material.shader.name, Game.shaderNames));
            // The bundle lowercases the path and turns backslashes into slashes, so this lookup
            // returns the same material object the plug-in set up, with its replaced shader.
            Assert.Equal("Hopoo Games/FX/Opaque Cloud Remap", GildedSkinsPlugin.assetBundle.LoadAsset<Material>("Assets/Resources/arti/fire2.mat").shader.name);

            string[] unlockables = UnlockableCatalog.allUnlockableDefs.Select(unlockableDef => unlockableDef.cachedName).ToArray();
            // The first eight unlockables are the game's character rewards in their own order;
            // after them come eleven rewards of the plug-in, 8 + 11 = 19 in all.
            Assert.Equal(Game.characterAchievements.Select(pair => pair.reward), unlockables.Take(8));
            Assert.Equal(11, unlockables.Skip(8).Count(name => name.EndsWith("_GILDEDUNLOCKABLE_REWARD_ID")));
            Assert.Equal(19, unlockables.Length);

            AchievementDef artificer = AchievementManager.allAchievementDefs.Single(achievementDef => achievementDef.type == typeof(GildedArtificer));
            Assert.Equal("MAGE_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID", artificer.identifier);
            Assert.Equal("MAGE_BODY_GILDEDUNLOCKABLE_REWARD_ID", artificer.unlockableRewardIdentifier);
            Assert.Equal("FreeMage", artificer.prerequisiteAchievementIdentifier);
            Assert.Equal(19, AchievementManager.allAchievementDefs.Count);
        }

        [Fact]
        public void UnlockableTextsAreLookedUpEachTimeTheyAreRead()
        {
            if (OwnGame.Ran()) return;
            // The start is split up so that the language loads only after the catalogs. Before it,
            // the text reads back as its bare format token; after it, the same UnlockableDef gives
            // the full sentence, so the text is built on each read.
            Game.LoadShaders();
            Game.LoadPlugin();
            Game.BuildCatalogs();
            UnlockableDef huntress = UnlockableCatalog.GetUnlockableDef("Huntress_BODY_GILDEDUNLOCKABLE_REWARD_ID");
            Assert.Equal("UNLOCKED_FORMAT", huntress.getUnlockedString());

            Game.LoadLanguage();
            Assert.Equal("Challenge \"Huntress: Gold Master\" complete: As Huntress, kill Aurelionite on Golden Plains", huntress.getUnlockedString());
            Assert.Equal("Complete the challenge \"Huntress: Gold Master\" to unlock: As Huntress, kill Aurelionite on Golden Plains", huntress.getHowToUnlockString());
        }
    }
}
