/*
 * Adds gilded skins to the game's survivors through BepInEx, with MonoMod hooks. Awake loads an
 * asset bundle embedded in the assembly, points its materials at the game's shaders, registers one
 * unlockable per survivor skin and hooks language loading so the skins' name tokens get display
 * text. Once the body catalog is available, BodyCatalogInit calls one builder per body. Each
 * builder creates a SkinDef from bundle assets, appends it to that model's
 * ModelSkinController.skins and writes the grown array back into BodyCatalog.skins. The static
 * bundle and unlockable fields are filled in Awake and read by the builders, and each builder
 * catches and logs its own failure so one broken body does not stop the rest.
 */
using BepInEx;
using UnityEngine;
using UnityEngine.Rendering;
using RoR2;
using System.Reflection;
using System;
using System.Linq;
using MonoMod.RuntimeDetour.HookGen;

namespace GildedSkins
{
    /// <summary>
    /// Gives BepInEx the plugin's id, display name and version; BepInEx adds this component at load
    /// time and Unity then calls Awake on it.
    /// </summary>
    [BepInPlugin("com.Dallefen.GildedSkins", "Gilded Skins", "2.4.0")]

    public class GildedSkinsPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Bundle read from the assembly's embedded resource. Every material, sprite and icon path
        /// used below is looked up in it, so it must be loaded before ReplaceShaders or any skin
        /// builder runs.
        /// </summary>
        internal static AssetBundle assetBundle;

        /// <summary>
        /// Receives the materials from ReplaceShaders after each one's shader has been swapped for
        /// a game shader found by name. There is one entry per call there, nineteen in all, added
        /// in call order.
        /// </summary>
        private static readonly System.Collections.Generic.List<Material> materialsWithRoRShader = new System.Collections.Generic.List<Material>();
        /// <summary>
        /// Unlockable definitions created in InitializeUnlockables, one per survivor skin. Each
        /// skin builder copies its field into SkinDef.unlockableDef, so a field that is still null
        /// when BodyCatalogInit runs leaves that skin with no unlockable. The two turret skins use
        /// none of these fields.
        /// </summary>
        private static UnlockableDef gildedArtificerDef;
        private static UnlockableDef gildedCommandoDef;
        private static UnlockableDef gildedHuntressDef;
        private static UnlockableDef gildedToolbotDef;
        private static UnlockableDef gildedEngineerDef;
        private static UnlockableDef gildedMercenaryDef;
        private static UnlockableDef gildedTreebotDef;
        private static UnlockableDef gildedCrocoDef;
        private static UnlockableDef gildedLoaderDef;
        private static UnlockableDef gildedCaptainDef;
        private static UnlockableDef gildedBanditDef;

        /// <summary>
        /// Set as the first step of Awake. It is static so that the static hook and builder
        /// methods, which have no instance, can reach the plugin's logger.
        /// </summary>
        internal static GildedSkinsPlugin Instance { get; private set; }
        /// <summary>
        /// The null-conditional access makes this null until Awake has set Instance, instead of
        /// throwing.
        /// </summary>
        internal static BepInEx.Logging.ManualLogSource InstanceLogger => Instance?.Logger;

        /// <summary>
        /// The order of steps matters. The bundle must be loaded before ReplaceShaders reads
        /// materials from it. The catalog callback and the language hook are only registered here;
        /// their bodies run when the catalog becomes available and when strings are loaded. If
        /// anything before InitializeUnlockables throws, Awake stops and the unlockable fields stay
        /// null.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            LoadAssetBundle();
            // The skin builders need body prefabs and their skin controllers, so the work is
            // deferred until BodyCatalog reports it is available. BodyCatalogInit also reads the
            // unlockable fields that InitializeUnlockables fills at the end of Awake.
            BodyCatalog.availability.CallWhenAvailable(BodyCatalogInit);
            // Detours Language.LoadStrings through MonoMod's hook manager. After this, each call
            // goes to LanguageLoadStrings, which receives the original method as its first
            // argument and has to invoke it itself.
            HookEndpointManager.Add(typeof(Language).GetMethod("LoadStrings"), new Action<Action<Language>, Language>(LanguageLoadStrings));
            ReplaceShaders();
            InitializeUnlockables();
        }

        /// <summary>
        /// Reads the bundle from a manifest resource embedded in this assembly and stores it in the
        /// shared static field. GetManifestResourceStream returns null when no resource carries the
        /// given name.
        /// </summary>
        internal static void LoadAssetBundle()
        {
            // The using block disposes the resource stream as soon as LoadFromStream returns.
            using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GildedSkins.dallefengildedskins"))
            {
                assetBundle = AssetBundle.LoadFromStream(assetStream);
            }
        }
        /// <summary>
        /// Registers one unlockable per survivor through Modules.Unlockables, with each achievement
        /// type given as the generic argument. It keeps the returned definitions in the static
        /// fields that the skin builders assign to SkinDef.unlockableDef. There are eleven calls
        /// here, one for each skin that has a display name in LanguageLoadStrings.
        /// </summary>
        internal static void InitializeUnlockables()
        {
            gildedArtificerDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedArtificer>(true);
            gildedCommandoDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedCommando>(true);
            gildedHuntressDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedHuntress>(true);
            gildedToolbotDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedToolbot>(true);
            gildedEngineerDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedEngineer>(true);
            gildedMercenaryDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedMercenary>(true);
            gildedTreebotDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedTreebot>(true);
            gildedCrocoDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedCroco>(true);
            gildedLoaderDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedLoader>(true);
            gildedCaptainDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedCaptain>(true);
            gildedBanditDef = Modules.Unlockables.AddUnlockable<Modules.Achievements.GildedBandit>(true);
        }

        /// <summary>
        /// Swaps the shader on each bundled material for the game's shader of the given name, which
        /// Shader.Find looks up at run time. All of them except fire2.mat use the deferred standard
        /// shader; fire2.mat, which the Artificer skin uses on its overlay-ignoring renderers, gets
        /// a cloud-remap effect shader. The skin builders later load these same paths from the
        /// bundle when they fill in their renderer infos.
        /// </summary>
        private static void ReplaceShaders()
        {
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/arti/matGild.mat","Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/arti/fire2.mat", "Hopoo Games/FX/Opaque Cloud Remap"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/mando/mando.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/huntress/gildtress.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/robot/robot.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/engie/engi.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/engie/turret.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/merc/mercbody.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/merc/mercsword.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/rex/flower.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/rex/roots.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/acrid/croco.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/loader/pants.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/cap/hatiguess.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/cap/coat.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/bandit/coat2.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/bandit/hat.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/bandit/body.mat", "Hopoo Games/Deferred/Standard"));
            materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/Resources/bandit/shotty.mat", "Hopoo Games/Deferred/Standard"));
        }

        /// <summary>
        /// Loads one material from the bundle and assigns it the shader found by name. Shader.Find
        /// returns null when no loaded shader has that name, so the material would be left with a
        /// null shader. If LoadAsset finds no material at the path it returns null, and the
        /// assignment then throws NullReferenceException, which escapes ReplaceShaders and stops
        /// Awake before InitializeUnlockables.
        /// </summary>
        private static Material LoadMaterialWithReplacedShader(string materialPath, string shaderName)
        {
            Material mat = assetBundle.LoadAsset<Material>(materialPath);
            mat.shader = Shader.Find(shaderName);
            return mat;
        }
        /// <summary>
        /// Hook body for Language.LoadStrings. The original runs first, so the game finishes its
        /// own loading before the skin names are added. Each token set here matches a nameToken
        /// assigned by one of the survivor skin builders, eleven in all. The two turret tokens are
        /// not among them.
        /// </summary>
        private static void LanguageLoadStrings(Action<Language> orig, Language self)
        {
            // orig is the original LoadStrings. Leaving out this call would skip the game's own
            // string loading for this language.
            orig.Invoke(self);
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDARTIFICERSKIN_NAME", "Gilded Artificer");
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDMANDO_NAME", "Gilded Commando");
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDHUNTRESS_NAME", "Gilded Huntress");
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDTOOLBOT_NAME", "Gilded MUL-T");
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDENGINEER_NAME", "Gilded Engineer");
            // The MercBody skin token is shown under this display text.
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDMERCENARY_NAME", "Gilded Samurai");
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDTREEBOT_NAME", "Gilded Rex");
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDCROCO_NAME", "Gilded Acrid");
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDLOADER_NAME", "Gilded Loader");
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDCAPTAIN_NAME", "Gilded Captain");
            self.SetStringByToken("DALLEFEN_SKIN_GILDEDBANDIT_NAME", "Gilded Bandit");
        }

        /// <summary>
        /// Stands in for SkinDef.Awake while the skins are built. It never invokes orig, so the
        /// original Awake body does not run for any SkinDef created while this hook is installed.
        /// </summary>
        private static void Nothing(Action<SkinDef> orig, SkinDef self)
        {
        }
        /// <summary>
        /// Runs once the body catalog is ready. ScriptableObject.CreateInstance calls Awake as part
        /// of creation, before a builder has set any field, so Awake is hooked to the no-op for the
        /// whole build and unhooked afterwards. Each builder catches its own exceptions, so control
        /// still reaches the Remove at the end when one skin fails.
        /// </summary>
        private static void BodyCatalogInit()
        {
            // Awake is a non-public instance method, so both binding flags are needed. With the
            // default flags GetMethod searches public members only and would return null.
            MethodInfo awakeMethod = typeof(SkinDef).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic);
            HookEndpointManager.Add(awakeMethod, new Action<Action<SkinDef>, SkinDef>(Nothing));
            AddMageBodyGildedArtificerSkinSkin();
            AddCommandoBodyGildedMandoSkin();
            AddHuntressBodyGildedHuntressSkin();
            AddToolbotBodyGildedToolbotSkin();
            // Both turret builders run before AddEngiBodyGildedEngineerSkin, which looks the
            // turret skins up by name. If either turret builder failed, that lookup throws
            // InvalidOperationException, and the engineer skin is not added and is logged as
            // failed.
            AddEngiTurretBodyGildedTurretSkin();
            AddEngiWalkerTurretBodyGildedWTurretSkin();
            AddMercBodyGildedMercenarySkin();
            AddEngiBodyGildedEngineerSkin();
            AddTreebotBodyGildedTreebotSkin();
            AddCrocoBodyGildedCrocoSkin();
            AddLoaderBodyGildedLoaderSkin();
            AddCaptainBodyGildedCaptainSkin();
            AddBandit2BodyGildedBanditSkin();
            // Removes the no-op using a new delegate for the same static method; .NET treats two
            // delegates for the same static method as equal. SkinDefs created after this point run
            // their own Awake again.
            HookEndpointManager.Remove(awakeMethod, new Action<Action<SkinDef>, SkinDef>(Nothing));
        }

        /// <summary>
        /// Builds the Artificer skin on MageBody. The same steps recur in each builder below: find
        /// the body prefab, reach its model through ModelLocator, create a SkinDef from bundle
        /// assets, append it to the model's ModelSkinController.skins, then write the grown array
        /// into BodyCatalog.skins at the body's index.
        /// </summary>
        private static void AddMageBodyGildedArtificerSkinSkin()
        {
            // The body and skin names are declared outside the try so the catch block can put them
            // in its warning.
            string bodyName = "MageBody";
            string skinName = "GildedArtificerSkin";
            try
            {
                // Any exception from here to the end of the try, such as a missing component, an
                // empty skins array or an out-of-range renderer index, is caught below and logged.
                // The remaining builders still run.
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                // The model object found through ModelLocator carries the skin controller and the
                // renderers, and it also becomes the SkinDef's rootObject.
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                // Passing true includes inactive renderers, so the fixed indices used below count
                // every Renderer under the model in the order Unity returns them. A renderer added
                // to or removed from the model shifts these indices.
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                // LoadAsset returns null when the bundle has no sprite at this path, which leaves
                // the skin without an icon instead of throwing.
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedArtificerSkinIcon.png");
                skinDef.name = skinName;
                // LanguageLoadStrings gives this token its display text.
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDARTIFICERSKIN_NAME";
                skinDef.rootObject = gameObject;
                // Names the body's first existing skin as the base. An empty skins array throws
                // IndexOutOfRangeException here.
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                skinDef.unlockableDef = gildedArtificerDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                // Six entries. Renderers 7 and 6 get matGild.mat and cast shadows. Renderers 0, 1,
                // 3 and 4 get fire2.mat with shadow casting off and ignoreOverlays set. Renderers
                // 2 and 5 are not listed.
                skinDef.rendererInfos = new CharacterModel.RendererInfo[6]
                {
                    new CharacterModel.RendererInfo
                    {
                        // This path was already loaded and given the deferred standard shader in
                        // ReplaceShaders; here it is loaded again by the same path.
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arti/matGild.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[7]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arti/matGild.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[6]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arti/fire2.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.Off,
                        ignoreOverlays = true,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arti/fire2.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.Off,
                        ignoreOverlays = true,
                        renderer = renderers[1]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arti/fire2.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.Off,
                        ignoreOverlays = true,
                        renderer = renderers[3]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arti/fire2.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.Off,
                        ignoreOverlays = true,
                        renderer = renderers[4]
                    }
                };
                // The skin swaps no meshes, minion skins or projectile ghosts, and empty arrays
                // are assigned rather than leaving these fields null.
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                // Nothing before this line modifies shared state, so an exception earlier leaves
                // the body's skins unchanged. Array.Resize allocates a new array one element
                // longer, copies the old entries and stores the new array back into the field
                // through ref. For example, with two existing skins the new array has length 3,
                // and the next line puts the gilded skin at index 2.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                // The catalog keeps its own per-body skin array, indexed by the BodyIndex cast to
                // int. Because Resize created a new array, the catalog would still hold the old,
                // shorter one unless this entry is replaced.
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                // Instance is set here, because Awake assigns it before registering the catalog
                // callback that leads to this method.
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                // The logger receives the exception object itself, so its text, including the
                // stack trace, is written.
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the Commando skin on CommandoBody. Unlike most builders it takes skins[1], the
        /// second existing skin, as its base. It applies the single mando.mat material to renderers
        /// 6, 0 and 3.
        /// </summary>
        private static void AddCommandoBodyGildedMandoSkin()
        {
            string bodyName = "CommandoBody";
            string skinName = "GildedMando";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedMandoIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDMANDO_NAME";
                skinDef.rootObject = gameObject;
                // Index 1 requires at least two existing skins. With fewer, an
                // IndexOutOfRangeException is thrown and the catch below logs it.
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[1] };
                skinDef.unlockableDef = gildedCommandoDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                skinDef.rendererInfos = new CharacterModel.RendererInfo[3]
                {
                    new CharacterModel.RendererInfo
                    {
                        // All three entries share this material, cast shadows and leave overlays
                        // enabled.
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/mando/mando.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[6]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/mando/mando.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/mando/mando.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the Huntress skin on HuntressBody, putting gildtress.mat on renderers 10 and 1.
        /// The model needs at least eleven renderers, counting inactive ones, or index 10 throws.
        /// </summary>
        private static void AddHuntressBodyGildedHuntressSkin()
        {
            string bodyName = "HuntressBody";
            string skinName = "GildedHuntress";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedHuntressIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDHUNTRESS_NAME";
                skinDef.rootObject = gameObject;
                // The base is the first existing skin, as in most builders.
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                skinDef.unlockableDef = gildedHuntressDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                skinDef.rendererInfos = new CharacterModel.RendererInfo[2]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/huntress/gildtress.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[10]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/huntress/gildtress.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[1]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the MUL-T skin on ToolbotBody with a single entry that puts robot.mat on renderer
        /// 5. The Rex, Loader and Captain skins also use robot.mat for some of their renderers.
        /// </summary>
        private static void AddToolbotBodyGildedToolbotSkin()
        {
            string bodyName = "ToolbotBody";
            string skinName = "GildedToolbot";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedToolbotIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDTOOLBOT_NAME";
                skinDef.rootObject = gameObject;
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                skinDef.unlockableDef = gildedToolbotDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                // Renderers other than index 5 are not listed in this skin.
                skinDef.rendererInfos = new CharacterModel.RendererInfo[1]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/robot/robot.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[5]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds a skin for EngiTurretBody that has no icon and no unlockable. The engineer skin's
        /// minion replacements look it up by the name GildedTurret, so this name and that lookup
        /// string must stay equal.
        /// </summary>
        private static void AddEngiTurretBodyGildedTurretSkin()
        {
            string bodyName = "EngiTurretBody";
            string skinName = "GildedTurret";
            try
            {
                {
                    GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                    ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                    GameObject gameObject = modelLocator.modelTransform.gameObject;
                    ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                    Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                    SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                    // No icon is loaded; the field is set to null explicitly.
                    skinDef.icon = null;
                    skinDef.name = skinName;
                    skinDef.nameToken = "DALLEFEN_SKIN_GILDEDTURRET_NAME";
                    skinDef.rootObject = gameObject;
                    skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                    // No unlockable is attached, unlike the survivor skins, which take theirs from
                    // the static fields.
                    skinDef.unlockableDef = null;
                    skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                    skinDef.rendererInfos = new CharacterModel.RendererInfo[1]
                    {
                        new CharacterModel.RendererInfo
                        {
                            // turret.mat goes on renderer 0, the same material and index that the
                            // walker turret builder uses.
                            defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/engie/turret.mat"),
                            defaultShadowCastingMode = ShadowCastingMode.On,
                            ignoreOverlays = false,
                            renderer = renderers[0]
                        }
                    };
                    skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                    skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                    skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                    // As in the survivor builders, the grown array is written back both to the
                    // controller and to the catalog. The engineer builder then searches the
                    // catalog's skins for this body.
                    Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                    skinController.skins[skinController.skins.Length - 1] = skinDef;
                    BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
                }
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the skin for EngiWalkerTurretBody the same way as the stationary turret. It is
        /// saved under the name GildedWTurret, which the engineer skin searches for.
        /// </summary>
        private static void AddEngiWalkerTurretBodyGildedWTurretSkin()
        {
            string bodyName = "EngiWalkerTurretBody";
            string skinName = "GildedWTurret";
            try
            {
                {
                    GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                    ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                    GameObject gameObject = modelLocator.modelTransform.gameObject;
                    ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                    Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                    SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                    skinDef.icon = null;
                    skinDef.name = skinName;
                    skinDef.nameToken = "DALLEFEN_SKIN_GILDEDWTURRET_NAME";
                    skinDef.rootObject = gameObject;
                    skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                    skinDef.unlockableDef = null;
                    skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                    skinDef.rendererInfos = new CharacterModel.RendererInfo[1]
                    {
                        new CharacterModel.RendererInfo
                        {
                            // Shares turret.mat with the stationary turret skin and also applies
                            // it only to renderer 0.
                            defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/engie/turret.mat"),
                            defaultShadowCastingMode = ShadowCastingMode.On,
                            ignoreOverlays = false,
                            renderer = renderers[0]
                        }
                    };
                    skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                    skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                    skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                    Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                    skinController.skins[skinController.skins.Length - 1] = skinDef;
                    BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
                }
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the engineer skin and links both turret skins to it through
        /// minionSkinReplacements. It therefore depends on the two turret builders having run, and
        /// succeeded, before it in BodyCatalogInit.
        /// </summary>
        private static void AddEngiBodyGildedEngineerSkin()
        {
            string bodyName = "EngiBody";
            string skinName = "GildedEngineer";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedEngineerIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDENGINEER_NAME";
                skinDef.rootObject = gameObject;
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                skinDef.unlockableDef = gildedEngineerDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                // A single entry puts engi.mat on renderer 4 with shadow casting off.
                skinDef.rendererInfos = new CharacterModel.RendererInfo[1]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/engie/engi.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[4]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                // Each entry pairs a minion body prefab with the skin of that body carrying the
                // given name. First throws InvalidOperationException when no such skin exists.
                // That aborts this builder before the engineer skin is appended, so the engineer's
                // skins stay unchanged.
                skinDef.minionSkinReplacements = new SkinDef.MinionSkinReplacement[2]
                {
                    new SkinDef.MinionSkinReplacement
                    {
                        // The names searched for here must equal the skinName values used in the
                        // two turret builders.
                        minionBodyPrefab = BodyCatalog.FindBodyPrefab("EngiWalkerTurretBody"),
                        minionSkin = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex("EngiWalkerTurretBody")).First(s => s.name == "GildedWTurret")
                    },
                    new SkinDef.MinionSkinReplacement
                    {
                        minionBodyPrefab = BodyCatalog.FindBodyPrefab("EngiTurretBody"),
                        minionSkin = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex("EngiTurretBody")).First(s => s.name == "GildedTurret")
                    }
                };
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the skin for MercBody on top of skins[1], the second existing skin. Separate body
        /// and sword materials go on renderers 3 and 4.
        /// </summary>
        private static void AddMercBodyGildedMercenarySkin()
        {
            string bodyName = "MercBody";
            string skinName = "GildedMercenary";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedMercenaryIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDMERCENARY_NAME";
                skinDef.rootObject = gameObject;
                // As with Commando, this needs at least two existing skins on the controller.
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[1] };
                skinDef.unlockableDef = gildedMercenaryDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                skinDef.rendererInfos = new CharacterModel.RendererInfo[2]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/merc/mercbody.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/merc/mercsword.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[4]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the Rex skin on TreebotBody: robot.mat on renderer 0, flower.mat on renderer 1
        /// and roots.mat on renderer 3, all with shadow casting off.
        /// </summary>
        private static void AddTreebotBodyGildedTreebotSkin()
        {
            string bodyName = "TreebotBody";
            string skinName = "GildedTreebot";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                // Unlike the other icon paths, which use backslashes, this one uses forward
                // slashes.
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets/SkinMods/GildedSkins/Icons/GildedTreebotIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDTREEBOT_NAME";
                skinDef.rootObject = gameObject;
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                skinDef.unlockableDef = gildedTreebotDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                skinDef.rendererInfos = new CharacterModel.RendererInfo[3]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/robot/robot.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/rex/flower.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[1]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/rex/roots.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the Acrid skin on CrocoBody with a single entry that puts croco.mat on renderer 2
        /// and casts shadows.
        /// </summary>
        private static void AddCrocoBodyGildedCrocoSkin()
        {
            string bodyName = "CrocoBody";
            string skinName = "GildedCroco";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedCrocoIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDCROCO_NAME";
                skinDef.rootObject = gameObject;
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                skinDef.unlockableDef = gildedCrocoDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                skinDef.rendererInfos = new CharacterModel.RendererInfo[1]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/acrid/croco.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the Loader skin on LoaderBody: robot.mat on renderer 0 with shadow casting off,
        /// and pants.mat on renderer 2 with shadow casting on.
        /// </summary>
        private static void AddLoaderBodyGildedLoaderSkin()
        {
            string bodyName = "LoaderBody";
            string skinName = "GildedLoader";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedLoaderIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDLOADER_NAME";
                skinDef.rootObject = gameObject;
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                skinDef.unlockableDef = gildedLoaderDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                skinDef.rendererInfos = new CharacterModel.RendererInfo[2]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/robot/robot.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.Off,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/loader/pants.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the Captain skin on CaptainBody with seven entries covering renderers 0 to 6 in
        /// order: hatiguess.mat on 0, 1 and 6, robot.mat on 2, 4 and 5, and coat.mat on 3. The
        /// model needs at least seven renderers, counting inactive ones.
        /// </summary>
        private static void AddCaptainBodyGildedCaptainSkin()
        {
            string bodyName = "CaptainBody";
            string skinName = "GildedCaptain";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedCaptainIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDCAPTAIN_NAME";
                skinDef.rootObject = gameObject;
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                skinDef.unlockableDef = gildedCaptainDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                // Every entry here casts shadows and leaves overlays enabled.
                skinDef.rendererInfos = new CharacterModel.RendererInfo[7]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/cap/hatiguess.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[0]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/cap/hatiguess.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[1]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/robot/robot.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/cap/coat.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/robot/robot.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[4]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/robot/robot.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[5]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/cap/hatiguess.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[6]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
        /// <summary>
        /// Builds the Bandit skin on Bandit2Body with five entries: coat2.mat on renderer 3,
        /// hat.mat on 6, body.mat on 2, and shotty.mat on both 4 and 7. The highest index, 7,
        /// requires at least eight renderers under the model.
        /// </summary>
        private static void AddBandit2BodyGildedBanditSkin()
        {
            string bodyName = "Bandit2Body";
            string skinName = "GildedBandit";
            try
            {
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                ModelLocator modelLocator = bodyPrefab.GetComponent<ModelLocator>();
                GameObject gameObject = modelLocator.modelTransform.gameObject;
                ModelSkinController skinController = gameObject.GetComponent<ModelSkinController>();
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
                skinDef.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\GildedSkins\\Icons\\GildedBanditIcon.png");
                skinDef.name = skinName;
                skinDef.nameToken = "DALLEFEN_SKIN_GILDEDBANDIT_NAME";
                skinDef.rootObject = gameObject;
                skinDef.baseSkins = new SkinDef[1] { skinController.skins[0] };
                skinDef.unlockableDef = gildedBanditDef;
                skinDef.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>();
                // The entries are not in renderer order; each one names its renderer explicitly,
                // so their order in this array does not decide which renderer gets which material.
                skinDef.rendererInfos = new CharacterModel.RendererInfo[5]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/bandit/coat2.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[3]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/bandit/hat.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[6]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/bandit/body.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/bandit/shotty.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[4]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/bandit/shotty.mat"),
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[7]
                    }
                };
                skinDef.meshReplacements = Array.Empty<SkinDef.MeshReplacement>();
                skinDef.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>();
                skinDef.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>();
                // This is the last builder BodyCatalogInit calls. Once this step finishes or its
                // failure is logged, the Awake hook is removed.
                Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
                skinController.skins[skinController.skins.Length - 1] = skinDef;
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = skinController.skins;
            }
            catch (Exception e)
            {
                GildedSkinsPlugin.InstanceLogger.LogWarning("Failed to add \"" + skinName + "\" skin to \"" + bodyName + "\"");
                GildedSkinsPlugin.InstanceLogger.LogError(e);
            }
        }
    }
}
