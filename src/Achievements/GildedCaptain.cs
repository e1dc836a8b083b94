/*
 * Unlocks a gilded reward for Captain when Aurelionite dies. Death events flow into ClearCheck,
 * which marks a per-run flag when the victim is a non-player body with the "TitanGoldBody" index.
 * ClearCheck calls Grant whenever the flag is true and meetsBodyRequirement holds. ResetOnStart
 * clears the flag when a run begins; OnInstall and OnUninstall add and remove both handlers around
 * the base calls.
 */
using RoR2;
using UnityEngine;
using System;

namespace GildedSkins.Modules.Achievements
{
    class GildedCaptain : ModdedUnlockable
    {
        /// <summary>
        /// Shared between ClearCheck, which sets it, and ResetOnStart, which clears it. Nothing
        /// else changes it.
        /// </summary>
        internal bool aurelioniteKilled = false;

        public override string AchievementIdentifier { get; } = $"CAPTAIN_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = $"CAPTAIN_BODY_GILDEDUNLOCKABLE_REWARD_ID";

        public override string AchievementNameToken { get; } = $"Captain: Gold Master";
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex("CaptainBody");
        }
        public override string PrerequisiteUnlockableIdentifier { get; } = $"RepeatFirstTeleporter";
        public override string UnlockableNameToken { get; } = $"Captain: Gold Master";

        public override string AchievementDescToken { get; } = $"As Captain, kill Aurelionite on Golden Plains";

        public override Sprite Sprite { get; } = GildedSkinsPlugin.assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedCaptainIcon.png");

        public override Func<string> GetHowToUnlock { get; } = () => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
                    Language.GetString("Captain: Gold Master"),
                    Language.GetString("As Captain, kill Aurelionite on Golden Plains")
        });

        public override Func<string> GetUnlocked { get; } = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
                    Language.GetString("Captain: Gold Master"),
                    Language.GetString("As Captain, kill Aurelionite on Golden Plains")
        });

        /// <summary>
        /// The three null checks return before any member of the report is read. A death with no
        /// attacker body therefore neither sets the flag nor grants.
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
                // Grant can be reached on a later death than Aurelionite's. That happens when the
                // flag was set earlier in the run and meetsBodyRequirement is only true now.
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
            Run.onRunStartGlobal += ResetOnStart;
        }

        public override void OnUninstall()
        {
            base.OnUninstall();
            // The same instance-method groups are used here as in OnInstall. They compare equal,
            // so these lines detach exactly the handlers added there.
            GlobalEventManager.onCharacterDeathGlobal -= ClearCheck;
            Run.onRunStartGlobal -= ResetOnStart;
        }
    }

}
