/*
 * Unlocks a gilded reward for Bandit when Aurelionite dies. ClearCheck runs on every character
 * death and records, in a flag reset at each run start, that a non-player "TitanGoldBody" has
 * died. While that flag is true and the inherited meetsBodyRequirement holds, ClearCheck calls
 * Grant. The death and run-start handlers are attached in OnInstall after the base call and
 * detached in OnUninstall.
 */
using RoR2;
using UnityEngine;
using System;

namespace GildedSkins.Modules.Achievements
{
    class GildedBandit : ModdedUnlockable
    {
        /// <summary>
        /// This is per-instance state. Without ResetOnStart, a kill from an earlier run would still
        /// count in the next one.
        /// </summary>
        internal bool aurelioniteKilled = false;

        public override string AchievementIdentifier { get; } = $"BANDIT2_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = $"BANDIT2_BODY_GILDEDUNLOCKABLE_REWARD_ID";

        public override string AchievementNameToken { get; } = $"Bandit: Gold Master";
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex("Bandit2Body");
        }
        public override string PrerequisiteUnlockableIdentifier { get; } = $"CompleteThreeStages";
        public override string UnlockableNameToken { get; } = $"Bandit: Gold Master";

        public override string AchievementDescToken { get; } = $"As Bandit, kill Aurelionite on Golden Plains";

        public override Sprite Sprite { get; } = GildedSkinsPlugin.assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedBanditIcon.png");

        public override Func<string> GetHowToUnlock { get; } = () => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
                    Language.GetString("Bandit: Gold Master"),
                    Language.GetString("As Bandit, kill Aurelionite on Golden Plains")
        });

        public override Func<string> GetUnlocked { get; } = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
                    Language.GetString("Bandit: Gold Master"),
                    Language.GetString("As Bandit, kill Aurelionite on Golden Plains")
        });

        /// <summary>
        /// The body index is looked up by name on every call. A kill by any non-null attacker sets
        /// the flag, whichever survivor is being played.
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
                // The flag is checked after it may have just been set, so the killing blow itself
                // can grant. It also stays set after that, so later non-player deaths in the run
                // repeat this check.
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
            GlobalEventManager.onCharacterDeathGlobal -= ClearCheck;
            Run.onRunStartGlobal -= ResetOnStart;
        }
    }
}
