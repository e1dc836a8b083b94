/*
 * Unlocks a gilded reward for Artificer when Aurelionite dies. Every character death goes to
 * ClearCheck, which sets a per-run flag when a non-player body with the "TitanGoldBody" index
 * dies. ClearCheck calls the base class's Grant once that flag is set and meetsBodyRequirement
 * holds. OnInstall subscribes the death and run-start handlers after base setup, and OnUninstall
 * removes the same handlers; ResetOnStart clears the flag at every run start.
 */
using RoR2;
using UnityEngine;
using System;

namespace GildedSkins.Modules.Achievements
{
    class GildedArtificer : ModdedUnlockable
    {
        /// <summary>
        /// Only ClearCheck sets this and only ResetOnStart clears it, so once set it stays true for
        /// the rest of the run.
        /// </summary>
        internal bool aurelioniteKilled = false;

        public override string AchievementIdentifier { get; } = $"MAGE_BODY_GILDEDUNLOCKABLE_ACHIEVEMENT_ID";
        public override string UnlockableIdentifier { get; } = $"MAGE_BODY_GILDEDUNLOCKABLE_REWARD_ID";

        public override string AchievementNameToken { get; } = $"Artificer: Gold Master";
        public override BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyCatalog.FindBodyIndex("MageBody");
        }
        public override string PrerequisiteUnlockableIdentifier { get; } = $"FreeMage";
        public override string UnlockableNameToken { get; } = $"Artificer: Gold Master";

        public override string AchievementDescToken { get; } = $"As Artificer, kill Aurelionite on Golden Plains";

        public override Sprite Sprite { get; } = GildedSkinsPlugin.assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedArtificerSkinIcon.png");

        public override Func<string> GetHowToUnlock { get; } = () => Language.GetStringFormatted("UNLOCK_VIA_ACHIEVEMENT_FORMAT", new object[]
        {
                    Language.GetString("Artificer: Gold Master"),
                    Language.GetString("As Artificer, kill Aurelionite on Golden Plains")
        });

        public override Func<string> GetUnlocked { get; } = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
        {
                    Language.GetString("Artificer: Gold Master"),
                    Language.GetString("As Artificer, kill Aurelionite on Golden Plains")
        });

        /// <summary>
        /// Both conditions must hold on the same call. If meetsBodyRequirement is false when
        /// Aurelionite dies, the flag still stays set, and any later non-player death in that run
        /// with the requirement met reaches Grant.
        /// </summary>
        public void ClearCheck(DamageReport report)
        {
            if (report == null) return;
            if (report.victimBody == null) return;
            if (report.attackerBody == null) return;
            // Player-team deaths are ignored. Only the victim's team and body index decide the
            // outcome; the attacker only has to be non-null.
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
