// Stand-in for the game: its body catalog and skins, its language, its unlockable and achievement
// catalogs, the per-user install of achievements, runs and deaths. A plain stand-in that lets the
// plug-in's code run; the host (example/) fills it as the game would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public enum BodyIndex
    {
        None = -1
    }

    public enum TeamIndex
    {
        Player,
        Monster
    }

    /// <summary>
    /// Calls back once a resource is ready, or at once for a caller that comes later.
    /// </summary>
    public class ResourceAvailability
    {
        private Action onAvailable;

        public bool available { get; private set; }

        public void CallWhenAvailable(Action callback)
        {
            if (available)
            {
                callback();
                return;
            }
            onAvailable += callback;
        }

        public void MakeAvailable()
        {
            available = true;
            Action callbacks = onAvailable;
            onAvailable = null;
            callbacks?.Invoke();
        }
    }

    public static class BodyCatalog
    {
        private static GameObject[] bodyPrefabs = Array.Empty<GameObject>();

        /// <summary>
        /// Each body's skins, by body index.
        /// </summary>
        public static SkinDef[][] skins = Array.Empty<SkinDef[]>();
        public static readonly ResourceAvailability availability = new ResourceAvailability();

        /// <summary>
        /// Lists the game's bodies, takes each one's skins from its model and makes the catalog
        /// available.
        /// </summary>
        public static void SetBodyPrefabs(GameObject[] newBodyPrefabs)
        {
            bodyPrefabs = newBodyPrefabs;
            skins = bodyPrefabs.Select(prefab => prefab.GetComponent<ModelLocator>()?.modelTransform.gameObject.GetComponent<ModelSkinController>()?.skins ?? Array.Empty<SkinDef>()).ToArray();
            availability.MakeAvailable();
        }

        public static GameObject FindBodyPrefab(string bodyName)
        {
            return bodyPrefabs.FirstOrDefault(prefab => prefab.name == bodyName);
        }

        public static BodyIndex FindBodyIndex(string bodyName)
        {
            return (BodyIndex)Array.FindIndex(bodyPrefabs, prefab => prefab.name == bodyName);
        }

        public static BodyIndex FindBodyIndex(GameObject bodyPrefab)
        {
            return (BodyIndex)Array.IndexOf(bodyPrefabs, bodyPrefab);
        }

        public static SkinDef[] GetBodySkins(BodyIndex bodyIndex)
        {
            return bodyIndex >= 0 && (int)bodyIndex < skins.Length ? skins[(int)bodyIndex] : Array.Empty<SkinDef>();
        }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = Array.Empty<SkinDef>();
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public Renderer renderer;
        }
    }

    public class SkinDef : ScriptableObject
    {
        public struct GameObjectActivation
        {
        }

        public struct MeshReplacement
        {
        }

        public struct MinionSkinReplacement
        {
            public GameObject minionBodyPrefab;
            public SkinDef minionSkin;
        }

        public struct ProjectileGhostReplacement
        {
        }

        public Sprite icon;
        public string nameToken;
        public UnlockableDef unlockableDef;
        public GameObject rootObject;
        public SkinDef[] baseSkins;
        public CharacterModel.RendererInfo[] rendererInfos;
        public GameObjectActivation[] gameObjectActivations;
        public MeshReplacement[] meshReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;

        /// <summary>
        /// The renderer infos of the base skins and then this skin's, for the renderers of its
        /// model, as Awake baked them.
        /// </summary>
        internal CharacterModel.RendererInfo[] runtimeRendererInfos;

        /// <summary>
        /// Bakes the skin for its model as it is made, so a SkinDef made with its fields unset
        /// fails here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Awake()
        {
            Renderer[] modelRenderers = rootObject.GetComponentsInChildren<Renderer>(true);
            runtimeRendererInfos = baseSkins.SelectMany(baseSkin => baseSkin.rendererInfos).Concat(rendererInfos)
                .Where(rendererInfo => modelRenderers.Contains(rendererInfo.renderer)).ToArray();
        }
    }

    public class Language
    {
        private static Language currentLanguage;
        private readonly Dictionary<string, string> stringsByToken = new Dictionary<string, string>();
        private readonly IReadOnlyDictionary<string, string> ownStrings;

        public string name { get; }

        /// <summary>
        /// A language with the game's own strings, which LoadStrings loads.
        /// </summary>
        public Language(string name, IReadOnlyDictionary<string, string> ownStrings)
        {
            this.name = name;
            this.ownStrings = ownStrings;
        }

        /// <summary>
        /// Loads the language and makes it the one that GetString reads.
        /// </summary>
        public static void SetCurrentLanguage(Language language)
        {
            language.LoadStrings();
            currentLanguage = language;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStrings()
        {
            foreach (KeyValuePair<string, string> pair in ownStrings)
            {
                SetStringByToken(pair.Key, pair.Value);
            }
        }

        public void SetStringByToken(string token, string localizedString)
        {
            stringsByToken[token] = localizedString;
        }

        /// <summary>
        /// The token itself where the current language has no string for it.
        /// </summary>
        public static string GetString(string token)
        {
            return currentLanguage != null && currentLanguage.stringsByToken.TryGetValue(token, out string localizedString) ? localizedString : token;
        }

        public static string GetStringFormatted(string token, params object[] args)
        {
            return string.Format(GetString(token), args);
        }
    }

    public class UnlockableDef : ScriptableObject
    {
        public string cachedName;
        public string nameToken;
        public Func<string> getHowToUnlockString;
        public Func<string> getUnlockedString;
        public Sprite achievementIcon;
    }

    public static class UnlockableCatalog
    {
        private static UnlockableDef[] unlockableDefs = Array.Empty<UnlockableDef>();

        public static IReadOnlyList<UnlockableDef> allUnlockableDefs => unlockableDefs;

        /// <summary>
        /// Builds the catalog from the game's own unlockables.
        /// </summary>
        public static void Init(UnlockableDef[] gameUnlockableDefs)
        {
            SetUnlockableDefs(gameUnlockableDefs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetUnlockableDefs(UnlockableDef[] newUnlockableDefs)
        {
            unlockableDefs = newUnlockableDefs;
        }

        public static UnlockableDef GetUnlockableDef(string name)
        {
            return unlockableDefs.FirstOrDefault(unlockableDef => unlockableDef.cachedName == name);
        }
    }

    public class AchievementDef
    {
        public string identifier;
        public string unlockableRewardIdentifier;
        /// <summary>
        /// Null or empty where the achievement names no prerequisite.
        /// </summary>
        public string prerequisiteAchievementIdentifier;
        public string nameToken;
        public string descriptionToken;
        public Sprite achievedIcon;
        /// <summary>
        /// The BaseAchievement that tracks it for a user.
        /// </summary>
        public Type type;
    }

    public static class AchievementManager
    {
        private static AchievementDef[] gameAchievementDefs = Array.Empty<AchievementDef>();
        private static AchievementDef[] achievementDefs = Array.Empty<AchievementDef>();

        public static IReadOnlyList<AchievementDef> allAchievementDefs => achievementDefs;

        /// <summary>
        /// Lists the game's own achievements and whatever else CollectAchievementDefs collects.
        /// </summary>
        public static void Init(AchievementDef[] ownAchievementDefs)
        {
            gameAchievementDefs = ownAchievementDefs;
            List<AchievementDef> collected = new List<AchievementDef>();
            CollectAchievementDefs(collected);
            achievementDefs = collected.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CollectAchievementDefs(List<AchievementDef> achievementDefsList)
        {
            achievementDefsList.AddRange(gameAchievementDefs);
        }
    }

    public class UserProfile
    {
        private readonly HashSet<string> achievements = new HashSet<string>();
        private readonly HashSet<UnlockableDef> unlockables = new HashSet<UnlockableDef>();

        public bool HasAchievement(string achievementName)
        {
            return achievements.Contains(achievementName);
        }

        public void AddAchievement(string achievementName)
        {
            achievements.Add(achievementName);
        }

        public bool HasUnlockable(UnlockableDef unlockableDef)
        {
            return unlockables.Contains(unlockableDef);
        }

        public void GrantUnlockable(UnlockableDef unlockableDef)
        {
            unlockables.Add(unlockableDef);
        }
    }

    /// <summary>
    /// The player at this machine. Logging in installs the achievements that the user tracks.
    /// </summary>
    public class LocalUser
    {
        private readonly List<BaseAchievement> achievements = new List<BaseAchievement>();

        public UserProfile userProfile { get; }
        /// <summary>
        /// The body that the user plays now, if any.
        /// </summary>
        public CharacterBody cachedBody;

        public IReadOnlyList<BaseAchievement> installedAchievements => achievements;

        public LocalUser(UserProfile userProfile)
        {
            this.userProfile = userProfile;
            foreach (AchievementDef achievementDef in AchievementManager.allAchievementDefs)
            {
                string prerequisite = achievementDef.prerequisiteAchievementIdentifier;
                if (!userProfile.HasAchievement(achievementDef.identifier) && (string.IsNullOrEmpty(prerequisite) || userProfile.HasAchievement(prerequisite)))
                {
                    BaseAchievement achievement = (BaseAchievement)Activator.CreateInstance(achievementDef.type);
                    achievement.localUser = this;
                    achievement.achievementDef = achievementDef;
                    achievements.Add(achievement);
                    achievement.OnInstall();
                }
            }
        }

        /// <summary>
        /// Earns the achievement and its reward unlockable, once, and stops tracking it.
        /// </summary>
        internal void Grant(BaseAchievement achievement)
        {
            if (!achievements.Remove(achievement))
            {
                return;
            }
            userProfile.AddAchievement(achievement.achievementDef.identifier);
            userProfile.GrantUnlockable(UnlockableCatalog.GetUnlockableDef(achievement.achievementDef.unlockableRewardIdentifier));
            achievement.OnUninstall();
        }
    }

    public abstract class BaseAchievement
    {
        private BodyIndex requiredBodyIndex = BodyIndex.None;

        public LocalUser localUser;
        public AchievementDef achievementDef;

        /// <summary>
        /// Holds while the local user plays the body that LookUpRequiredBodyIndex named at install.
        /// </summary>
        protected bool meetsBodyRequirement => requiredBodyIndex != BodyIndex.None && localUser.cachedBody?.bodyIndex == requiredBodyIndex;

        public virtual void OnInstall()
        {
            requiredBodyIndex = LookUpRequiredBodyIndex();
        }

        public virtual void OnUninstall()
        {
        }

        public virtual BodyIndex LookUpRequiredBodyIndex()
        {
            return BodyIndex.None;
        }

        public void Grant()
        {
            localUser.Grant(this);
        }
    }

    public class CharacterBody
    {
        public BodyIndex bodyIndex;
        public TeamIndex teamIndex;
    }

    public class DamageReport
    {
        public CharacterBody victimBody;
        public CharacterBody attackerBody;
        public BodyIndex victimBodyIndex;
        public TeamIndex victimTeamIndex;

        public DamageReport(CharacterBody victimBody, CharacterBody attackerBody)
        {
            this.victimBody = victimBody;
            this.attackerBody = attackerBody;
            victimBodyIndex = victimBody.bodyIndex;
            victimTeamIndex = victimBody.teamIndex;
        }
    }

    public static class GlobalEventManager
    {
        public static event Action<DamageReport> onCharacterDeathGlobal;

        public static void OnCharacterDeath(DamageReport damageReport)
        {
            onCharacterDeathGlobal?.Invoke(damageReport);
        }
    }

    public class Run
    {
        public static event Action<Run> onRunStartGlobal;

        public void Start()
        {
            onRunStartGlobal?.Invoke(this);
        }
    }
}
