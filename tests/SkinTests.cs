/*
 * Checks the skins added to each body when the game starts: their count, renderers, materials,
 * base skins and unlockables, the Engineer turrets as minion skins, and how a failing body is
 * logged while the others still get skins. Console output is sent to a StringWriter wherever a
 * test checks the log.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using RoR2;
using UnityEngine;
using Xunit;

namespace GildedSkins.Tests
{
    public class SkinTests
    {
        private static SkinDef GildedSkin(string bodyName)
        {
            // The added skin is taken to be the body's last one; for a body that did not get one,
            // this returns that body's own last skin.
            return BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(bodyName)).Last();
        }

        private static string[] Renderers(SkinDef skin)
        {
            return skin.rendererInfos.Select(rendererInfo => rendererInfo.renderer.name).ToArray();
        }

        [Fact]
        public void ReadyCatalogListsThirteenSkinsWithTheirMaterialsAndUnlockables()
        {
            if (OwnGame.Ran()) return;
            StringWriter log = new StringWriter();
            // The console is redirected before the start so that any log line is caught; the empty
            // log below means that no body failed.
            Console.SetOut(log);
            Game.Start(Game.bodies);

            Assert.Equal("", log.ToString());
            Assert.Equal(13, BodyCatalog.skins.SelectMany(skins => skins).Count(skin => skin.name.StartsWith("Gilded")));
            SkinDef mage = GildedSkin("MageBody");
            Assert.Equal(new[] { "skinMageBodyDefault", "GildedArtificerSkin" }, BodyCatalog.FindBodyPrefab("MageBody").GetComponent<ModelLocator>().modelTransform.gameObject.GetComponent<ModelSkinController>().skins.Select(skin => skin.name));
            // The renderers follow the skin's own order; index 2 is the one whose material has the
            // shader replaced by the plug-in.
            Assert.Equal(new[] { "mdlMageMesh7", "mdlMageMesh6", "mdlMageMesh0", "mdlMageMesh1", "mdlMageMesh3", "mdlMageMesh4" }, Renderers(mage));
            Assert.Equal("Hopoo Games/FX/Opaque Cloud Remap", mage.rendererInfos[2].defaultMaterial.shader.name);
            Assert.Equal("skinMageBodyDefault", mage.baseSkins.Single().name);
            Assert.Equal(UnlockableCatalog.GetUnlockableDef("MAGE_BODY_GILDEDUNLOCKABLE_REWARD_ID"), mage.unlockableDef);
            // Commando's gilded skin is based on its Alt skin, not on its default.
            Assert.Equal("skinCommandoBodyAlt", GildedSkin("CommandoBody").baseSkins.Single().name);
            // The turret skin has no unlockable of its own.
            Assert.Null(GildedSkin("EngiTurretBody").unlockableDef);
        }

        [Fact]
        public void EngineerSkinNamesTheTwoTurretSkinsAsMinionSkins()
        {
            if (OwnGame.Ran()) return;
            Game.Start(Game.bodies);

            SkinDef.MinionSkinReplacement[] minions = GildedSkin("EngiBody").minionSkinReplacements;
            Assert.Equal(new[] { "EngiWalkerTurretBody", "EngiTurretBody" }, minions.Select(minion => minion.minionBodyPrefab.name));
            Assert.Equal(new[] { GildedSkin("EngiWalkerTurretBody"), GildedSkin("EngiTurretBody") }, minions.Select(minion => minion.minionSkin));
        }

        [Fact]
        public void FailingBodyIsLoggedWhileTheOtherBodiesGetTheirSkins()
        {
            if (OwnGame.Ran()) return;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            // Two bodies fail in different ways: CrocoBody is left out of the list, and the
            // CaptainBody entry is given other numbers. The expected log shows a
            // NullReferenceException for one and an IndexOutOfRangeException for the other.
            Game.Start(Game.bodies.Where(body => body.name != "CrocoBody").Select(body => body.name == "CaptainBody" ? (body.name, 6, 1) : body).ToArray());

            Assert.Contains("[Warning:Gilded Skins] Failed to add \"GildedCroco\" skin to \"CrocoBody\"\n[Error  :Gilded Skins] System.NullReferenceException", log.ToString());
            Assert.Contains("[Warning:Gilded Skins] Failed to add \"GildedCaptain\" skin to \"CaptainBody\"\n[Error  :Gilded Skins] System.IndexOutOfRangeException", log.ToString());
            // With two bodies failing, 13 − 2 = 11 gilded skins remain, and Captain's last skin
            // stays its default.
            Assert.Equal(11, BodyCatalog.skins.SelectMany(skins => skins).Count(skin => skin.name.StartsWith("Gilded")));
            Assert.Equal("skinCaptainBodyDefault", GildedSkin("CaptainBody").name);
        }

        [Fact]
        public void SkinDefAwakeIsHeldOffOnlyWhileTheSkinsAreMade()
        {
            if (OwnGame.Ran()) return;
            Game.Start(Game.bodies);

            Assert.Equal(13, BodyCatalog.skins.SelectMany(skins => skins).Count(skin => skin.name.StartsWith("Gilded")));
            // ScriptableObject.CreateInstance sends Awake and rethrows the inner exception as it
            // is, so this NullReferenceException comes from SkinDef's own Awake, which is expected
            // to run again once the skins are made.
            Assert.Throws<NullReferenceException>(() => ScriptableObject.CreateInstance<SkinDef>());
        }
    }
}
