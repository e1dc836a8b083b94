/*
 * Unlocks a gilded reward for Commando when Aurelionite dies. On each character death ClearCheck
 * tests the victim: a non-player body with the "TitanGoldBody" index sets a flag kept for the rest
 * of the run. With the flag set and meetsBodyRequirement true, ClearCheck calls Grant. A run-start
 * handler clears the flag, and both handlers are registered in OnInstall and removed in
 * OnUninstall.
 */
using RoR2;
using UnityEngine;
using System;

namespace GildedSkins.Modules.Achievements
{
    class GildedCommando : ModdedUnlockable
    {
        /// <summary>
        /// This flag becomes true on an Aurelionite kill and false at the start of every run. It is
        /// never cleared in between.
        /// </summary>
        internal bool aurelioniteKilled = false;

        public override string AchievementIdentifier { get; } = $"COMMANDO_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = $"COMMANDO_BODY_GILDEDUNLOCKABLE_REWARD_ID";

        public override string AchievementNameToken { get; } = $"Commando: Gold Master";
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex("CommandoBody");
        }
        public override string PrerequisiteUnlockableIdentifier { get; } = $"";
        public override string UnlockableNameToken { get; } = $"Commando: Gold Master";

        public override string AchievementDescToken { get; } = $"As Commando, kill Aurelionite on Golden Plains";

        public override Sprite Sprite { get; } = GildedSkinsPlugin.assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedMandoIcon.png");

        public override Func<string> GetHowToUnlock { get; } = () => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
                    Language.GetString("Commando: Gold Master"),
                    Language.GetString("As Commando, kill Aurelionite on Golden Plains")
        });

        public override Func<string> GetUnlocked { get; } = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
                    Language.GetString("Commando: Gold Master"),
                    Language.GetString("As Commando, kill Aurelionite on Golden Plains")
        });

        /// <summary>
        /// Deaths of player-team bodies leave everything unchanged. For other deaths, the flag is
        /// updated before the grant check, so one call can both record the kill and grant.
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
                if (meetsBodyRequirement)
                {
                    if (aurelioniteKilled)
                    {
                        Grant();
                    }
                }
            }
        }

        /// <summary>
        /// Without this reset, an earlier run's kill would let the first qualifying death of a new
        /// run call Grant.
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
