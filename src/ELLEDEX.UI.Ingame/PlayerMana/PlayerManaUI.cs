/*
 * Keeps two players' mana displays in step with gameplay events: player 0 feeds
 * m_spellResourceDisplayP1 and player 1 feeds m_spellResourceDisplayP2. Awake subscribes to
 * possession, override-possession, mana-change, max-mana and out-of-mana events, and OnDestroy
 * removes each of those subscriptions. Possession events set where each display follows on screen.
 * The other events pass values or a warning trigger to the matching display. LateUpdate advances
 * both displays every frame with the frame time and the size of this UI's rect.
 */
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities;
using ELLEDEX.EntityAbilities.AbilityStateMachine;
using ELLEDEX.Entities.SubComponents;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.PlayerMana
{
    public class PlayerManaUI : MonoBehaviour
    {
        /// <summary>
        /// Its rect size is handed to both displays each frame as the screen size.
        /// </summary>
        [SerializeField] private RectTransform m_rectTransform;
        
        [SerializeField] private SpellResourceDisplay m_spellResourceDisplayP1;
        [SerializeField] private SpellResourceDisplay m_spellResourceDisplayP2;

        /// <summary>
        /// The mana listeners and display setup live in InitSpellResource, and OnDestroy undoes
        /// those together with the possession and out-of-mana subscriptions added here.
        /// </summary>
        private void Awake()
        {
            InitSpellResource();
            
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerPossessionEvent>(OnPlayerPossessedEntity);
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerOverridePossessionEvent>(OnPlayerOverridePossessEntity);

            EntityAbilityStateMachine.OnPlayerOutOfManaFx += EntityAbilityStateMachine_OnPlayerOutOfManaFx;
        }

        private void OnDestroy()
        {
            // The null-conditional skips removal when an event manager instance is already null
            // during teardown.
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerPossessionEvent>(OnPlayerPossessedEntity);
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerOverridePossessionEvent>(OnPlayerOverridePossessEntity);

            EntityAbilityStateMachine.OnPlayerOutOfManaFx -= EntityAbilityStateMachine_OnPlayerOutOfManaFx;

            UnityEventManager<EntityEvent>.Instance?.RemoveListener<EntityManaChangedEvent>(OnEntityManaChanged);
            EntityAbilityResource.s_MaxManaChanged -= OnMaxManaChanged;
        }

        /// <summary>
        /// Runs once per frame after all Update calls, so both displays advance after the frame's
        /// gameplay updates.
        /// </summary>
        private void LateUpdate()
        {
            UpdateSpellResourceDisplays();
        }

        private void InitSpellResource()
        {
            UnityEventManager<EntityEvent>.Instance.AddListener<EntityManaChangedEvent>(OnEntityManaChanged);
            EntityAbilityResource.s_MaxManaChanged += OnMaxManaChanged;

            m_spellResourceDisplayP1.OnAwake();
            m_spellResourceDisplayP2.OnAwake();
        }

        private void OnPlayerPossessedEntity(PlayerPossessionEvent _event)
        {
            UpdateResourceFollowTarget(_event.m_iRePlayer, _event.m_entitySender);
        }

        /// <summary>
        /// Player id 0 targets the first display and 1 the second; any other id changes nothing. A
        /// null entity, controller or targeting trigger gives the display a null follow target
        /// through the null-conditional chain.
        /// </summary>
        private void UpdateResourceFollowTarget(int _iPlayerID, Entity _entity)
        {
            if (_iPlayerID == 0)
            {
                m_spellResourceDisplayP1.m_tFollowTarget = _entity?.PlayerEntityController?.CursorController.TargetingTrigger?.tManaBarAnchor;
            }
            else if (_iPlayerID == 1)
            {
                m_spellResourceDisplayP2.m_tFollowTarget = _entity?.PlayerEntityController?.CursorController.TargetingTrigger?.tManaBarAnchor;
            }
        }

        /// <summary>
        /// Override possession takes the same path as normal possession and re-points the display
        /// at the new entity's mana bar anchor.
        /// </summary>
        private void OnPlayerOverridePossessEntity(PlayerOverridePossessionEvent _event)
        {
            UpdateResourceFollowTarget(_event.m_iRePlayer, _event.m_entitySender);
        }

        /// <summary>
        /// Max mana is not per player here: one value goes to both displays.
        /// </summary>
        private void OnMaxManaChanged(int _iMaxMana)
        {
            m_spellResourceDisplayP1.SetMaxResource(_iMaxMana);
            m_spellResourceDisplayP2.SetMaxResource(_iMaxMana);
        }

        private void OnEntityManaChanged(EntityManaChangedEvent _event)
        {
            // Negative ids mark entities with no player; ids above 1 fall through both branches
            // below and are also ignored.
            if (_event.m_entitySender.iPlayerId < 0)
            {
                return;
            }
            
            if (_event.m_entitySender.iPlayerId == 0)
            {
                // Arguments are new mana, mana before the change and max mana, in that order.
                m_spellResourceDisplayP1.OnResourceChanged(_event.m_iManaValue, _event.m_iManaBeforeChange, _event.m_iMaxMana);
            }
            else if(_event.m_entitySender.iPlayerId == 1)
            {
                m_spellResourceDisplayP2.OnResourceChanged(_event.m_iManaValue, _event.m_iManaBeforeChange, _event.m_iMaxMana);
            }
        }

        private void UpdateSpellResourceDisplays()
        {
            // Read each frame, so a resized canvas is picked up on the next update.
            Vector2 v2ScreenSize = m_rectTransform.rect.size;
            m_spellResourceDisplayP1.OnUpdate(Time.deltaTime, v2ScreenSize);
            m_spellResourceDisplayP2.OnUpdate(Time.deltaTime, v2ScreenSize);
        }

        /// <summary>
        /// Uses the same id mapping as the mana handler: 0 and 1 start the warning on their
        /// display, and other ids do nothing.
        /// </summary>
        private void EntityAbilityStateMachine_OnPlayerOutOfManaFx(int _iPlayerId)
        {
            if (_iPlayerId == 0)
            {
                m_spellResourceDisplayP1.StartWarningAnimation();
            }
            else if (_iPlayerId == 1)
            {
                m_spellResourceDisplayP2.StartWarningAnimation();
            }
        }
    }
}
