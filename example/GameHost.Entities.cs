/*
 * Stretches the five HUD canvases that show entity info (health, cast bars, keywords, offscreen
 * indicators, scrolling text) over the screen, and fills in their parts: extra canvases, the boss
 * anchor, bar colours and two player indicators. RegisterEntityCommands adds text commands that
 * move and spawn entities, make bosses, set aggro, effects, immunities and damage multipliers, and
 * add player heroes. Each command runs its work through World and finds entities by name through
 * FindEntity.
 */
using ELLEDEX.AI.Behaviors;
using ELLEDEX.Entities;
using ELLEDEX.Entities.Effects;
using ELLEDEX.Entities.Effects.EffectGroup;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.EntityCastBars;
using ELLEDEX.UI.Ingame.EntityHealthBars;
using ELLEDEX.UI.Ingame.EntityKeywords;
using ELLEDEX.UI.Ingame.OffscreenIndicator;
using ELLEDEX.UI.Ingame.ScrollingText;
using ELLEDEX.Keywords;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The UI over the entities (health bars and the boss bar, cast bars, keywords, the players' offscreen indicators)
    /// as the scene holds it, and the commands of the world that reach it: placing entities, bosses and their aggro,
    /// effects, the players' characters and their companions.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The parts of the canvases over the entities that the scene sets by hand: the health bars' default and debug
        /// canvases, the boss bar's anchor and the bar's colours, and the offscreen indicators with their arrows.
        /// </summary>
        private static void BuildEntityCanvases(SceneBuilder _builder, Transform _tHud)
        {
            // Each of these UIs is fetched by type anywhere under the HUD, inactive objects
            // included, and stretched the same way.
            foreach (IngameHUDCanvas canvas in new IngameHUDCanvas[]
            {
                _tHud.GetComponentInChildren<EntityHealthUI>(true), _tHud.GetComponentInChildren<EntityCastBarUI>(true),
                _tHud.GetComponentInChildren<EntityKeywordUI>(true), _tHud.GetComponentInChildren<OffscreenIndicatorUI>(true),
                _tHud.GetComponentInChildren<ScrollingTextUI>(true)
            })
            {
                FillScreen(canvas.RectTransform);
            }
            EntityHealthUI entityHealthUI = _tHud.GetComponentInChildren<EntityHealthUI>(true);
            // The default canvas, the debug canvas and the boss anchor are all new children of the
            // health UI.
            SceneBuilder.Set(entityHealthUI, "m_canvasDefault", _builder.Create<Canvas>("DefaultCanvas", entityHealthUI.transform));
            SceneBuilder.Set(entityHealthUI, "m_canvasDebug", _builder.Create<Canvas>("DebugCanvas", entityHealthUI.transform));
            SceneBuilder.Set(entityHealthUI, "m_rtBossHealthDisplayAnchor", _builder.Create("BossHealthAnchor", entityHealthUI.transform).transform);
            Gradient gradient = (Gradient)SceneBuilder.Get(SceneBuilder.Get(entityHealthUI, "p_healthDisplay"), "m_gradient");
            // Setting colorKeys replaces all the keys: red at 0 and full green at 1, so in the
            // default blend mode 0.5 gives an even mix of the two.
            gradient.colorKeys = new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(new Color(0f, 1f, 0f), 1f) };

            // Only the cast bar prefab is coloured here, so every cast bar spawned from it
            // inherits these colours.
            EntityCastBar castBar = (EntityCastBar)SceneBuilder.Get(_tHud.GetComponentInChildren<EntityCastBarUI>(true), "p_castBarPrefab");
            SceneBuilder.Set(castBar, "m_colorCast", new Color(1f, 0.8f, 0f));
            SceneBuilder.Set(castBar, "m_colorRecovery", Color.gray);

            OffscreenIndicatorUI offscreenIndicatorUI = _tHud.GetComponentInChildren<OffscreenIndicatorUI>(true);
            // Two indicators, named P1 and P2, each with an Arrow image child that holds its arrow
            // transform.
            OffscreenIndicatorDisplay[] arIndicators = new OffscreenIndicatorDisplay[2];
            for (int i = 0; i < arIndicators.Length; i++)
            {
                arIndicators[i] = _builder.Create<OffscreenIndicatorDisplay>("OffscreenIndicatorP" + (i + 1), offscreenIndicatorUI.transform);
                SceneBuilder.Set(arIndicators[i], "m_rtOffscreenIndicator", _builder.Create<Image>("Arrow", arIndicators[i].transform).transform);
            }
            SceneBuilder.Set(offscreenIndicatorUI, "m_arOffscreenIndicator", arIndicators);
        }

        /// <summary>
        /// The object stretches over its parent, the whole screen.
        /// </summary>
        private static void FillScreen(RectTransform _rectTransform)
        {
            // Anchors at the parent's corners with a zero sizeDelta put every edge on the parent's
            // edge, whatever the parent's size.
            _rectTransform.anchorMin = new Vector2(0f, 0f);
            _rectTransform.anchorMax = new Vector2(1f, 1f);
            _rectTransform.sizeDelta = new Vector2(0f, 0f);
        }

        private void RegisterEntityCommands()
        {
            // move NAME X Y Z sets the entity's world position.
            m_dictCommands["move"] = _ar => World(() => FindEntity(strArg(_ar, 1)).transform.position = new Vector3(fArg(_ar, 2), fArg(_ar, 3), fArg(_ar, 4)));
            // boss NAME X Y spawns at (X, Y, 0); the callback receives the spawned object, turns
            // on boss health in its data sheet and adds an AI agent.
            m_dictCommands["boss"] = _ar => World(() => Spawn(strArg(_ar, 1), fArg(_ar, 2), fArg(_ar, 3), 0f, _goEntity =>
            {
                EntityDataSheet dataSheet = (EntityDataSheet)SceneBuilder.Get(_goEntity.GetComponent<Entity>(), "m_dataSheet");
                SceneBuilder.Set(dataSheet, "m_bBossHealth", true);
                m_builder.Add(_goEntity, typeof(EntityAIAgent));
            }));
            m_dictCommands["aggro"] = _ar => World(() =>
            {
                // Entities made by the boss command get the AI agent this command looks up.
                EntityAIAgent aiAgent = FindEntity(strArg(_ar, 1)).SubComponent<EntityAIAgent>();
                if (aiAgent == null)
                {
                    throw new CommandException(_ar[1] + " has no AI");
                }
                // Forces the agent into the Aggro state.
                aiAgent.SetAggroState(AIAction.AIAgentStates.Aggro);
            });
            m_dictCommands["effect"] = _ar => World(() =>
            {
                Entity entity = FindEntity(strArg(_ar, 1));
                // effect NAME KEYWORD constant|SECONDS: "constant" gives a Constant effect with
                // duration 0; any other third word is read as seconds, so "effect Imp Burn 5"
                // gives a 5-second effect.
                bool bConstant = strArg(_ar, 3) == "constant";
                entity.SubComponent<EntityEffectGroupHandler>().ApplyEffectGroup(new EntityEffectGroup(entity, Item<Keyword>(strArg(_ar, 2)),
                    bConstant ? EntityEffectDataEnums.DurationType.Constant : EntityEffectDataEnums.DurationType.Duration, bConstant ? 0f : fArg(_ar, 3), false));
            });
            // immune NAME KEYWORD adds an immunity to the effect group of that keyword.
            m_dictCommands["immune"] = _ar => World(() => FindEntity(strArg(_ar, 1)).SubComponent<EntityEffectGroupHandler>().AddImmunity(Item<Keyword>(strArg(_ar, 2))));
            // companion NAME PLAYER makes the entity that player's companion.
            m_dictCommands["companion"] = _ar => World(() => Player(_ar, 2).SetEntityCompanion(FindEntity(strArg(_ar, 1))));
            // damagemultiplier NAME VALUE passes the number to the entity's health component.
            m_dictCommands["damagemultiplier"] = _ar => World(() => FindEntity(strArg(_ar, 1)).SubComponent<EntityHealth>().SetDamageMultiplier(fArg(_ar, 2)));
            m_dictCommands["hero"] = _ar => World(() =>
            {
                int iPlayer = iPlayerArg(_ar, 4);
                // Heroes must be added in player order: with one hero already active, Count is 1,
                // so any other player's hero is refused with a message that names player 2.
                if (EntityManager.Instance.liActivePlayerEntities.Count != iPlayer)
                {
                    throw new CommandException("player " + (EntityManager.Instance.liActivePlayerEntities.Count + 1) + "'s hero comes first");
                }
                EntityManager.Instance.AddActivePlayerEntity(Spawn(strArg(_ar, 1), fArg(_ar, 2), fArg(_ar, 3), 0f));
                // Runs after the add, so the new hero is among the active player entities it
                // possesses.
                PlayerEntitySpawner.Instance.InitPossessPlayerEntities();
            });
        }
    }
}
