using System.Collections.Generic;
using ELLEDEX.Artifacts;
using ELLEDEX.EntityAbilities;
using LB_Utility.Unity.EventManager;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// The artifacts a player holds, each for one of its abilities, and the one artifact imprinted to be kept: it comes
    /// back when the next run starts. Sends PlayerArtifactsChangedEvent when artifacts are added or dropped,
    /// PlayerImprintedArtifactChangedEvent when the imprint changes, PlayerArtifactsLoadedEvent when a run starts with
    /// its artifacts and PlayerArtifactsClearedEvent when they are lost.
    /// </summary>
    public class PlayerArtifactData
    {
        /// <summary>
        /// This list and the lists in m_dictAbilityArtifactLookup hold the same artifacts; adds and
        /// removes update both.
        /// </summary>
        public readonly List<IAbilityArtifact> m_liActiveArtifacts = new List<IAbilityArtifact>();
        public readonly Dictionary<IAbilityGetter, List<IAbilityArtifact>> m_dictAbilityArtifactLookup = new Dictionary<IAbilityGetter, List<IAbilityArtifact>>();

        private readonly int m_iPlayerId;
        /// <summary>
        /// The ability the imprinted artifact was held for, so LoadRunArtifacts can restore it
        /// under that key. It is null when the artifact was held for no ability.
        /// </summary>
        private IAbilityGetter m_imprintedArtifactAbility = null;

        public IAbilityArtifact ImprintedArtifact
        {
            get; private set;
        }

        public PlayerArtifactData(int _iPlayerId)
        {
            m_iPlayerId = _iPlayerId;
        }

        public void AddArtifact(IAbilityGetter _ability, IAbilityArtifact _artifact, ArtifactChangeSource _eSource)
        {
            // Adding the same artifact twice keeps two entries in both collections and sends two
            // events.
            if (!m_dictAbilityArtifactLookup.TryGetValue(_ability, out List<IAbilityArtifact> liArtifacts))
            {
                liArtifacts = new List<IAbilityArtifact>();
                m_dictAbilityArtifactLookup[_ability] = liArtifacts;
            }
            liArtifacts.Add(_artifact);
            m_liActiveArtifacts.Add(_artifact);
            TriggerArtifactsChanged(_artifact, 1, _eSource);
        }

        public void RemoveArtifacts(List<IAbilityArtifact> _liArtifacts, ArtifactChangeSource _eSource)
        {
            // Pass a separate list, not m_liActiveArtifacts or a list from
            // bTryGetArtifactsForAbility: those change inside this loop, and changing a list while
            // enumerating it throws.
            foreach (IAbilityArtifact artifact in _liArtifacts)
            {
                // Artifacts that are not held are skipped and send no event.
                if (!m_liActiveArtifacts.Remove(artifact))
                {
                    continue;
                }
                // The search stops at the first list that held the artifact; an emptied list stays
                // in the dictionary under its ability.
                foreach (List<IAbilityArtifact> liArtifacts in m_dictAbilityArtifactLookup.Values)
                {
                    if (liArtifacts.Remove(artifact))
                    {
                        break;
                    }
                }
                // Dropping the imprinted artifact clears the imprint, and that event goes out
                // before the artifacts-changed one.
                if (ImprintedArtifact == artifact)
                {
                    ClearImprintedArtifact(m_iPlayerId);
                }
                TriggerArtifactsChanged(artifact, -1, _eSource);
            }
        }

        public bool bTryGetArtifactsForAbility(IAbilityGetter _ability, out List<IAbilityArtifact> _liArtifacts)
        {
            // The list returned is the live one; changing it bypasses m_liActiveArtifacts and
            // sends no events.
            return m_dictAbilityArtifactLookup.TryGetValue(_ability, out _liArtifacts);
        }

        /// <summary>
        /// The number of artifacts held for _ability; the imprinted artifact counts only with _bIncludeImprintedArtifact.
        /// </summary>
        public int iGetArtifactAmountForAbility(IAbilityGetter _ability, bool _bIncludeImprintedArtifact)
        {
            if (_ability == null || !m_dictAbilityArtifactLookup.TryGetValue(_ability, out List<IAbilityArtifact> liArtifacts))
            {
                return 0;
            }
            // The imprint is subtracted only when it is in this ability's list, e.g. 3 held with
            // the imprint among them gives 2.
            bool bExcludeImprinted = !_bIncludeImprintedArtifact && ImprintedArtifact != null && liArtifacts.Contains(ImprintedArtifact);
            return liArtifacts.Count - (bExcludeImprinted ? 1 : 0);
        }

        /// <summary>
        /// Marks one of the held artifacts to be kept, for the ability it is held for.
        /// </summary>
        public void ImprintArtifact(IAbilityArtifact _artifact)
        {
            m_imprintedArtifactAbility = null;
            // There is no break: if the artifact is in several lists, the last in dictionary order
            // wins. If it is in none, the ability stays null and LoadRunArtifacts will not bring
            // it back.
            foreach (KeyValuePair<IAbilityGetter, List<IAbilityArtifact>> abilityArtifacts in m_dictAbilityArtifactLookup)
            {
                if (abilityArtifacts.Value.Contains(_artifact))
                {
                    m_imprintedArtifactAbility = abilityArtifacts.Key;
                }
            }
            SetImprintedArtifact(_artifact);
        }

        /// <summary>
        /// _iPlayerId is unused; the event carries m_iPlayerId.
        /// </summary>
        public void ClearImprintedArtifact(int _iPlayerId)
        {
            m_imprintedArtifactAbility = null;
            SetImprintedArtifact(null);
        }

        /// <summary>
        /// A run starts: the artifacts of the last one are gone, and the imprinted artifact comes back for its ability.
        /// </summary>
        public void LoadRunArtifacts()
        {
            // No PlayerArtifactsChangedEvent is sent for this removal or the re-add; listeners
            // learn the state from PlayerArtifactsLoadedEvent.
            RemoveAllArtifacts();
            if (ImprintedArtifact != null && m_imprintedArtifactAbility != null)
            {
                m_liActiveArtifacts.Add(ImprintedArtifact);
                m_dictAbilityArtifactLookup[m_imprintedArtifactAbility] = new List<IAbilityArtifact> { ImprintedArtifact };
            }
            // Without an event manager the change still happens, with no event.
            UnityEventManager<PlayerEvent>.Instance?.TriggerEvent(new PlayerArtifactsLoadedEvent
            {
                m_iPlayerId = m_iPlayerId,
                m_playerArtifactData = this
            });
        }

        /// <summary>
        /// The run's artifacts are lost; the imprinted one stays imprinted.
        /// </summary>
        public void ClearArtifacts()
        {
            // The imprint and its ability stay, so the next LoadRunArtifacts brings the artifact
            // back.
            RemoveAllArtifacts();
            UnityEventManager<PlayerEvent>.Instance?.TriggerEvent(new PlayerArtifactsClearedEvent { m_iPlayerId = m_iPlayerId });
        }

        private void RemoveAllArtifacts()
        {
            m_liActiveArtifacts.Clear();
            m_dictAbilityArtifactLookup.Clear();
        }

        private void SetImprintedArtifact(IAbilityArtifact _artifact)
        {
            ImprintedArtifact = _artifact;
            UnityEventManager<PlayerEvent>.Instance?.TriggerEvent(new PlayerImprintedArtifactChangedEvent
            {
                m_iPlayerId = m_iPlayerId,
                m_IImprintedArtifact = _artifact
            });
        }

        private void TriggerArtifactsChanged(IAbilityArtifact _artifact, int _iAmount, ArtifactChangeSource _eSource)
        {
            UnityEventManager<PlayerEvent>.Instance?.TriggerEvent(new PlayerArtifactsChangedEvent
            {
                m_iPlayerId = m_iPlayerId,
                m_playerArtifactData = this,
                m_IArtifactChanged = _artifact,
                m_iAmount = _iAmount,
                m_eSource = _eSource
            });
        }
    }

    /// <summary>
    /// m_iAmount of m_IArtifactChanged came to (positive) or left (negative) the artifacts of player m_iPlayerId.
    /// </summary>
    public class PlayerArtifactsChangedEvent : PlayerEvent
    {
        public int m_iPlayerId;
        public PlayerArtifactData m_playerArtifactData;
        public IAbilityArtifact m_IArtifactChanged;
        public int m_iAmount;
        public ArtifactChangeSource m_eSource;
    }

    /// <summary>
    /// A run started with the artifacts of m_playerArtifactData for player m_iPlayerId.
    /// </summary>
    public class PlayerArtifactsLoadedEvent : PlayerEvent
    {
        public int m_iPlayerId;
        public PlayerArtifactData m_playerArtifactData;
    }

    /// <summary>
    /// Player m_iPlayerId lost all artifacts of the run.
    /// </summary>
    public class PlayerArtifactsClearedEvent : PlayerEvent
    {
        public int m_iPlayerId;
    }

    /// <summary>
    /// Player m_iPlayerId imprinted m_IImprintedArtifact (null: the imprint was cleared).
    /// </summary>
    public class PlayerImprintedArtifactChangedEvent : PlayerEvent
    {
        public int m_iPlayerId;
        public IAbilityArtifact m_IImprintedArtifact;
    }
}
