/*
 * Registers an achievement that is granted once a TitanGoldBody on a non-player team has died in
 * the current run and the inherited body requirement is met. The install and uninstall overrides
 * attach and detach the same two global handlers. ClearCheck records the kill and tries to grant
 * on each non-player death, and ResetOnStart clears the record whenever a run begins.
 */
using System;
using RoR2;
using UnityEngine;

namespace GildedSkins.Modules.Achievements
{
    internal class GildedLoader : ModdedUnlockable
    {
        public override string AchievementIdentifier { get; } = "LOADER_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = "LOADER_BODY_GILDEDUNLOCKABLE_REWARD_ID";
        public override string AchievementNameToken { get; } = "Loader: Gold Master";
        public override string PrerequisiteUnlockableIdentifier { get; } = "DefeatSuperRoboBallBoss";
        public override string UnlockableNameToken { get; } = "Loader: Gold Master";
        public override string AchievementDescToken { get; } = "As Loader, kill Aurelionite on Golden Plains";

        /// <summary>
        /// The initializer runs at construction, so a missing asset bundle fails when the object is
        /// created, not later when Sprite is read.
        /// </summary>
        public override Sprite Sprite { get; } =
            GildedSkinsPlugin.assetBundle.LoadAsset<Sprite>(@"Assets\SkinMods\GildedSkins\Icons\GildedLoaderIcon.png");

        public override Func<string> GetHowToUnlock { get; } = () =>
            Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", Language.GetString("Loader: Gold Master"),
                Language.GetString("As Loader, kill Aurelionite on Golden Plains"));

        public override Func<string> GetUnlocked { get; } = () =>
            Language.GetStringFormatted("UNLOCKED_FORMAT", Language.GetString("Loader: Gold Master"),
                Language.GetString("As Loader, kill Aurelionite on Golden Plains"));

        internal bool aurelioniteKilled;

        /// <summary>
        /// This returns the body that the base class's meetsBodyRequirement is compared against.
        /// </summary>
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex("LoaderBody");
        }

        public void ClearCheck(DamageReport report)
        {
            if (report == null) return;
            if (report.victimBody == null) return;
            if (report.attackerBody == null) return;

            // Only victims outside the player team reach the flag update and the grant check.
            if (report.victimTeamIndex != TeamIndex.Player)
            {
                if (report.victimBodyIndex == BodyCatalog.FindBodyIndex("TitanGoldBody"))
                {
                    aurelioniteKilled = true;
                }

                // Any later enemy death re-checks this pair of conditions. A kill recorded while
                // the requirement was unmet can still lead to a grant later in the same run.
                if (this.meetsBodyRequirement && aurelioniteKilled)
                    this.Grant();
            }
        }

        /// <summary>
        /// Without this reset, a kill from an earlier run would carry over and allow a grant in the
        /// next run.
        /// </summary>
        private void ResetOnStart(Run run)
        {
            aurelioniteKilled = false;
        }

        public override void OnInstall()
        {
            base.OnInstall();
            GlobalEventManager.onCharacterDeathGlobal += ClearCheck;
            Run.onRunStartGlobal += ResetOnStart;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();
            GlobalEventManager.onCharacterDeathGlobal -= ClearCheck;
            Run.onRunStartGlobal -= ResetOnStart;
        }
    }
}
