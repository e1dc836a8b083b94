using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BepInEx;
using RoR2;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: the mod loader, which loads the plug-in, and the game around it, with its
    /// shaders, strings, catalogs, bodies, a user, runs and deaths.
    /// </summary>
    public static class Game
    {
        public static readonly string[] shaderNames = { "Hopoo Games/Deferred/Standard", "Hopoo Games/FX/Opaque Cloud Remap" };

        /// <summary>
        /// The game's bodies, with as many renderers and skins as their models have.
        /// </summary>
        public static readonly (string name, int renderers, int skins)[] bodies =
        {
            ("CommandoBody", 7, 2), ("HuntressBody", 11, 1), ("Bandit2Body", 8, 1), ("ToolbotBody", 6, 1),
            ("EngiBody", 5, 1), ("EngiTurretBody", 1, 1), ("EngiWalkerTurretBody", 1, 1), ("MageBody", 8, 1),
            ("MercBody", 5, 2), ("TreebotBody", 4, 1), ("LoaderBody", 3, 1), ("CrocoBody", 3, 1),
            ("CaptainBody", 7, 1), ("LemurianBody", 2, 1), ("TitanGoldBody", 4, 1)
        };

        /// <summary>
        /// The game's own achievements that unlock characters, and their reward unlockables.
        /// </summary>
        public static readonly (string achievement, string reward)[] characterAchievements =
        {
            ("FreeMage", "Characters.Mage"), ("CompleteThreeStages", "Characters.Bandit2"),
            ("RepeatFirstTeleporter", "Characters.Toolbot"), ("Complete30StagesCareer", "Characters.Engineer"),
            ("BeatArena", "Characters.Croco"), ("DefeatSuperRoboBallBoss", "Characters.Loader"),
            ("CompleteUnknownEnding", "Characters.Mercenary"), ("RescueTreebot", "Characters.Treebot")
        };

        public static readonly Language english = new Language("en", new Dictionary<string, string>
        {
            ["SKIN_DEFAULT"] = "Default",
            ["SKIN_ALT"] = "Alternate",
            ["UNLOCK_VIA_ACHIEVEMENT_FORMAT"] = "Complete the challenge \"{0}\" to unlock: {1}",
            ["UNLOCKED_FORMAT"] = "Challenge \"{0}\" complete: {1}"
        });

        /// <summary>
        /// Starts the game as it starts with the plug-in: its shaders, then the plug-in, its
        /// language, its catalogs and last its bodies.
        /// </summary>
        public static BaseUnityPlugin Start((string name, int renderers, int skins)[] gameBodies)
        {
            LoadShaders();
            BaseUnityPlugin plugin = LoadPlugin();
            LoadLanguage();
            BuildCatalogs();
            BuildBodies(gameBodies);
            return plugin;
        }

        /// <summary>
        /// The game loads its shaders from its own bundle before any plug-in.
        /// </summary>
        public static void LoadShaders()
        {
            AssetBundle gameBundle = AssetBundle.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", shaderNames))));
            foreach (string shaderName in shaderNames)
            {
                gameBundle.LoadAsset<Shader>(shaderName);
            }
        }

        /// <summary>
        /// As the mod loader: finds the [BepInPlugin] class in the plug-in's assembly and puts it
        /// on a GameObject, which runs its Awake.
        /// </summary>
        public static BaseUnityPlugin LoadPlugin()
        {
            Assembly assembly = Assembly.Load(AssemblyName.GetAssemblyName(Path.Combine(AppContext.BaseDirectory, "GildedSkins.dll")));
            Type pluginType = assembly.GetTypes().First(type => type.GetCustomAttribute<BepInPlugin>() != null);
            return (BaseUnityPlugin)new GameObject(pluginType.FullName).AddComponent(pluginType);
        }

        public static void LoadLanguage()
        {
            Language.SetCurrentLanguage(english);
        }

        public static void BuildCatalogs()
        {
            UnlockableCatalog.Init(characterAchievements.Select(pair =>
            {
                UnlockableDef unlockableDef = ScriptableObject.CreateInstance<UnlockableDef>();
                unlockableDef.cachedName = pair.reward;
                return unlockableDef;
            }).ToArray());
            AchievementManager.Init(characterAchievements.Select(pair => new AchievementDef
            {
                identifier = pair.achievement,
                unlockableRewardIdentifier = pair.reward,
                nameToken = pair.achievement,
                type = typeof(GameAchievement)
            }).ToArray());
        }

        /// <summary>
        /// Makes each body's prefab and model, then makes the body catalog available.
        /// </summary>
        public static void BuildBodies((string name, int renderers, int skins)[] gameBodies)
        {
            BodyCatalog.SetBodyPrefabs(gameBodies.Select(body =>
            {
                GameObject model = new GameObject("mdl" + body.name.Replace("Body", ""));
                for (int i = 0; i < body.renderers; i++)
                {
                    GameObject part = new GameObject(model.name + "Mesh" + i);
                    part.AddComponent<Renderer>().name = part.name;
                    part.transform.SetParent(model.transform);
                    // The last part is hidden until the game shows it.
                    part.SetActive(i < body.renderers - 1);
                }
                model.AddComponent<ModelSkinController>().skins = Enumerable.Range(0, body.skins).Select(i => new SkinDef
                {
                    name = "skin" + body.name + (i == 0 ? "Default" : "Alt"),
                    nameToken = i == 0 ? "SKIN_DEFAULT" : "SKIN_ALT",
                    rootObject = model,
                    baseSkins = Array.Empty<SkinDef>(),
                    rendererInfos = Array.Empty<CharacterModel.RendererInfo>()
                }).ToArray();
                GameObject bodyPrefab = new GameObject(body.name);
                bodyPrefab.AddComponent<ModelLocator>().modelTransform = model.transform;
                return bodyPrefab;
            }).ToArray());
        }

        /// <summary>
        /// Logs in a user who has earned what a player who can pick every character has.
        /// </summary>
        public static LocalUser LogIn()
        {
            UserProfile userProfile = new UserProfile();
            foreach ((string achievement, string reward) in characterAchievements)
            {
                userProfile.AddAchievement(achievement);
                userProfile.GrantUnlockable(UnlockableCatalog.GetUnlockableDef(reward));
            }
            return new LocalUser(userProfile);
        }

        public static CharacterBody Spawn(string bodyName, TeamIndex teamIndex)
        {
            return new CharacterBody { bodyIndex = BodyCatalog.FindBodyIndex(bodyName), teamIndex = teamIndex };
        }

        /// <summary>
        /// One run as bodyName, in which a monster and then Aurelionite die to the player.
        /// </summary>
        public static void PlayRun(LocalUser user, string bodyName)
        {
            new Run().Start();
            user.cachedBody = Spawn(bodyName, TeamIndex.Player);
            GlobalEventManager.OnCharacterDeath(new DamageReport(Spawn("LemurianBody", TeamIndex.Monster), user.cachedBody));
            GlobalEventManager.OnCharacterDeath(new DamageReport(Spawn("TitanGoldBody", TeamIndex.Monster), user.cachedBody));
            user.cachedBody = null;
        }

        /// <summary>
        /// The game's own achievements; this host plays none of them.
        /// </summary>
        private class GameAchievement : BaseAchievement
        {
        }
    }
}
