using System.Collections.Generic;
using ELLEDEX.Artifacts;
using ELLEDEX.EntityAbilities;
using LB_Utility.Unity.EventManager;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// The artifacts a player holds, each for one of its abilities, and the one artifact imprinted to be kept.
    /// Sends PlayerArtifactsChangedEvent when artifacts are added or dropped.
    /// </summary>
    public class PlayerArtifactData
    {
        public readonly List<IAbilityArtifact> m_liActiveArtifacts = new List<IAbilityArtifact>();
        public readonly Dictionary<IAbilityGetter, List<IAbilityArtifact>> m_dictAbilityArtifactLookup = new Dictionary<IAbilityGetter, List<IAbilityArtifact>>();

        private readonly int m_iPlayerId;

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
            foreach (IAbilityArtifact artifact in _liArtifacts)
            {
                if (!m_liActiveArtifacts.Remove(artifact))
                {
                    continue;
                }
                foreach (List<IAbilityArtifact> liArtifacts in m_dictAbilityArtifactLookup.Values)
                {
                    if (liArtifacts.Remove(artifact))
                    {
                        break;
                    }
                }
                if (ImprintedArtifact == artifact)
                {
                    ImprintedArtifact = null;
                }
                TriggerArtifactsChanged(artifact, -1, _eSource);
            }
        }

        public bool bTryGetArtifactsForAbility(IAbilityGetter _ability, out List<IAbilityArtifact> _liArtifacts)
        {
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
            bool bExcludeImprinted = !_bIncludeImprintedArtifact && ImprintedArtifact != null && liArtifacts.Contains(ImprintedArtifact);
            return liArtifacts.Count - (bExcludeImprinted ? 1 : 0);
        }

        /// <summary>
        /// Marks one of the held artifacts to be kept.
        /// </summary>
        public void ImprintArtifact(IAbilityArtifact _artifact)
        {
            ImprintedArtifact = _artifact;
        }

        public void ClearImprintedArtifact(int _iPlayerId)
        {
            ImprintedArtifact = null;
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
}
