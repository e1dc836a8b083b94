/*
 * Unlocks a gilded reward for Acrid when Aurelionite dies. ClearCheck listens to all character
 * deaths and sets a flag when a non-player "TitanGoldBody" dies; the flag lasts until the next run
 * starts. Grant is called from ClearCheck whenever that flag and the inherited
 * meetsBodyRequirement are both true. OnInstall wires the death and run-start handlers after base
 * installation, and OnUninstall unwires them.
 */
using RoR2;
using UnityEngine;
using System;

namespace GildedSkins.Modules.Achievements
{
    class GildedCroco : ModdedUnlockable
    {
        /// <summary>
        /// Outlives a single death event, so it joins a kill seen on one call with a body
        /// requirement met on a later call in the same run.
        /// </summary>
        internal bool aurelioniteKilled = false;

        public override string AchievementIdentifier { get; } = $"CROCO_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = $"CROCO_BODY_GILDEDUNLOCKABLE_REWARD_ID";

        public override string AchievementNameToken { get; } = $"Acrid: Gold Master";
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex("CrocoBody");
        }
        public override string PrerequisiteUnlockableIdentifier { get; } = $"BeatArena";
        public override string UnlockableNameToken { get; } = $"Acrid: Gold Master";

        public override string AchievementDescToken { get; } = $"As Acrid, kill Aurelionite on Golden Plains";

        public override Sprite Sprite { get; } = GildedSkinsPlugin.assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedCrocoIcon.png");

        public override Func<string> GetHowToUnlock { get; } = () => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
                    Language.GetString("Acrid: Gold Master"),
                    Language.GetString("As Acrid, kill Aurelionite on Golden Plains")
        });

        public override Func<string> GetUnlocked { get; } = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
                    Language.GetString("Acrid: Gold Master"),
                    Language.GetString("As Acrid, kill Aurelionite on Golden Plains")
        });

        /// <summary>
        /// Every death passes through here. A non-null report, victim body and attacker body are
        /// required before anything is read or changed.
        /// </summary>
        public void ClearCheck(DamageReport report)
        {
            if (report == null) return;
            if (report.victimBody == null) return;
            if (report.attackerBody == null) return;
            if (report.victimTeamIndex != TeamIndex.Player)
            {
                // The body index is resolved by name on each call rather than cached.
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

        private void ResetOnStart(Run run)
        {
            aurelioniteKilled = false;
        }

        public override void OnInstall()
        {
            base.OnInstall();
            // The death handler is attached only after base.OnInstall has run.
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
