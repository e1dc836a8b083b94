/*
 * Unlocks a gilded reward for Engineer when Aurelionite dies. Each character death reaches
 * ClearCheck, which records in a per-run flag that a non-player "TitanGoldBody" died. ClearCheck
 * then calls Grant if meetsBodyRequirement holds. ResetOnStart clears the flag at each run start
 * so kills never carry across runs. Both handlers are subscribed in OnInstall and unsubscribed in
 * OnUninstall.
 */
using RoR2;
using UnityEngine;
using System;

namespace GildedSkins.Modules.Achievements
{
    class GildedEngineer : ModdedUnlockable
    {
        /// <summary>
        /// True from the moment of an Aurelionite kill until the next run starts.
        /// </summary>
        internal bool aurelioniteKilled = false;

        public override string AchievementIdentifier { get; } = $"ENGI_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = $"ENGI_BODY_GILDEDUNLOCKABLE_REWARD_ID";

        public override string AchievementNameToken { get; } = $"Engineer: Gold Master";
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex("EngiBody");
        }
        public override string PrerequisiteUnlockableIdentifier { get; } = $"Complete30StagesCareer";
        public override string UnlockableNameToken { get; } = $"Engineer: Gold Master";

        public override string AchievementDescToken { get; } = $"As Engineer, kill Aurelionite on Golden Plains";

        public override Sprite Sprite { get; } = GildedSkinsPlugin.assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedEngineerIcon.png");

        public override Func<string> GetHowToUnlock { get; } = () => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
                    Language.GetString("Engineer: Gold Master"),
                    Language.GetString("As Engineer, kill Aurelionite on Golden Plains")
        });

        public override Func<string> GetUnlocked { get; } = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
                    Language.GetString("Engineer: Gold Master"),
                    Language.GetString("As Engineer, kill Aurelionite on Golden Plains")
        });

        /// <summary>
        /// Deaths on the player team are skipped. For any other team, the victim's body index alone
        /// decides whether the flag is set.
        /// </summary>
        public void ClearCheck(DamageReport report)
        {
            if (report == null) return;
            if (report.victimBody == null) return;
            if (report.attackerBody == null) return;
            if (report.victimTeamIndex != TeamIndex.Player)
            {
                if (report.victimBodyIndex == BodyCatalog.FindBodyIndex("TitanGoldBody")) //TitanGoldBody
                {
                    aurelioniteKilled = true;
                }
                // This test runs on every non-player death, not just Aurelionite's, so any such
                // death after the kill can reach Grant.
                if (meetsBodyRequirement)
                {
                    if (aurelioniteKilled)
                    {
                        Grant();
                    }
                }
            }
        }

        private void ResetOnStart(Run run)
        {
            aurelioniteKilled = false;
        }

        public override void OnInstall()
        {
            base.OnInstall();
            GlobalEventManager.onCharacterDeathGlobal += ClearCheck;
            // Subscribed alongside the death handler so the flag is cleared at every run start
            // while this achievement is installed.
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
