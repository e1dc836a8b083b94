/*
 * Checks the per-body achievements end to end: each test starts a game, logs a user in, drives
 * deaths through the global death event and reads the user's profile for earned achievements and
 * unlockables. Every test first calls OwnGame.Ran, which reruns that same method in freshly loaded
 * assemblies and returns true in the outer call, so each body of a test sees static game state of
 * its own. The helpers spawn a victim body on a team and report its death with a given attacker,
 * which is how the tests stand in for combat.
 */
using System.Linq;
using Example;
using GildedSkins.Modules.Achievements;
using RoR2;
using Xunit;

namespace GildedSkins.Tests
{
    public class AchievementTests
    {
        /// <summary>
        /// Starts with the full body list before logging in; a test that must look at installation
        /// before any login builds its LocalUser itself.
        /// </summary>
        private static LocalUser StartAndLogIn()
        {
            Game.Start(Game.bodies);
            return Game.LogIn();
        }

        private static bool Earned(LocalUser user, string achievementIdentifier)
        {
            return user.userProfile.HasAchievement(achievementIdentifier);
        }

        /// <summary>
        /// The victim is spawned fresh on each call; a null attacker models a death with no killer.
        /// </summary>
        private static void Die(string victimBodyName, TeamIndex victimTeam, CharacterBody attacker)
        {
            GlobalEventManager.OnCharacterDeath(new DamageReport(Game.Spawn(victimBodyName, victimTeam), attacker));
        }

        [Fact]
        public void KillingAurelioniteAsTheBodyEarnsItsAchievementAndSkin()
        {
            if (OwnGame.Ran()) return;
            LocalUser user = StartAndLogIn();
            // Playing as MageBody should credit only that body: the Mage achievement and the
            // reward of its last skin are earned, while the Huntress ones stay unearned.
            Game.PlayRun(user, "MageBody");

            Assert.True(Earned(user, "MAGE_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID"));
            Assert.True(user.userProfile.HasUnlockable(BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex("MageBody")).Last().unlockableDef));
            Assert.False(Earned(user, "Huntress_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID"));
            Assert.False(user.userProfile.HasUnlockable(UnlockableCatalog.GetUnlockableDef("Huntress_BODY_GILDEDUNLOCKABLE_REWARD_ID")));
            // Once earned, GildedArtificer is expected to be gone from the user's installed
            // achievements.
            Assert.DoesNotContain(user.installedAchievements, achievement => achievement is GildedArtificer);
        }

        [Fact]
        public void DeathsWithoutAttackerOrOfThePlayerTeamDoNotCount()
        {
            if (OwnGame.Ran()) return;
            LocalUser user = StartAndLogIn();
            new Run().Start();
            user.cachedBody = Game.Spawn("MageBody", TeamIndex.Player);
            // Each of these three deaths lacks one condition: no attacker, a victim on the player
            // team, or the wrong victim body. None of them may grant the Mage achievement.
            Die("TitanGoldBody", TeamIndex.Monster, null);
            Die("TitanGoldBody", TeamIndex.Player, user.cachedBody);
            Die("LemurianBody", TeamIndex.Monster, user.cachedBody);

            Assert.False(Earned(user, "MAGE_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID"));
        }

        [Fact]
        public void KillAsAnotherBodyGrantsOnALaterDeathInTheSameRunButNotAfterANewRun()
        {
            if (OwnGame.Ran()) return;
            LocalUser user = StartAndLogIn();
            new Run().Start();
            user.cachedBody = Game.Spawn("HuntressBody", TeamIndex.Player);
            Die("TitanGoldBody", TeamIndex.Monster, user.cachedBody);
            // A TitanGoldBody kill as Huntress earns the Huntress achievement at once and not
            // Mage's.
            Assert.False(Earned(user, "MAGE_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID"));
            Assert.True(Earned(user, "Huntress_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID"));

            // A new run must clear what the earlier run recorded, so a later Mage kill earns
            // nothing yet.
            new Run().Start();
            user.cachedBody = Game.Spawn("MageBody", TeamIndex.Player);
            Die("LemurianBody", TeamIndex.Monster, user.cachedBody);
            Assert.False(Earned(user, "MAGE_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID"));

            // Within one run, a TitanGoldBody kill as Commando followed by a later kill while
            // playing MageBody is expected to grant Mage.
            user.cachedBody = Game.Spawn("CommandoBody", TeamIndex.Player);
            Die("TitanGoldBody", TeamIndex.Monster, user.cachedBody);
            user.cachedBody = Game.Spawn("MageBody", TeamIndex.Player);
            Die("LemurianBody", TeamIndex.Monster, user.cachedBody);
            Assert.True(Earned(user, "MAGE_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID"));
        }

        [Fact]
        public void AfterUninstallADeathNoLongerReachesTheAchievement()
        {
            if (OwnGame.Ran()) return;
            LocalUser user = StartAndLogIn();
            // Single also requires that exactly one GildedCaptain is installed; after its
            // uninstall a whole Captain run must leave the achievement unearned.
            user.installedAchievements.OfType<GildedCaptain>().Single().OnUninstall();
            Game.PlayRun(user, "CaptainBody");

            Assert.False(Earned(user, "CAPTAIN_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID"));
        }

        [Fact]
        public void AchievementIsInstalledOnlyOnceItsPrerequisiteIsEarned()
        {
            if (OwnGame.Ran()) return;
            Game.Start(Game.bodies);
            // A profile made without logging in shows which achievements get installed for a new
            // user.
            LocalUser user = new LocalUser(new UserProfile());

            Assert.DoesNotContain(user.installedAchievements, achievement => achievement is GildedArtificer);
            Assert.Contains(user.installedAchievements, achievement => achievement is GildedHuntress);
            Assert.Contains(user.installedAchievements, achievement => achievement is GildedCommando);
            // Only two of the plug-in's achievements are installed here; GildedArtificer, whose
            // prerequisite is FreeMage, is left out.
            Assert.Equal(2, user.installedAchievements.Count(achievement => achievement.GetType().Namespace == typeof(GildedArtificer).Namespace));
        }
    }
}
