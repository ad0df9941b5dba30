/*
 * Turns entity events into floating combat text on this HUD canvas. OnStart subscribes handlers
 * for blocked effects, keyword changes, damage and hitpoint changes. Each handler checks its
 * static toggle or event flags, projects the entity's keyword-list anchor to canvas coordinates,
 * picks a message pool, and calls SpawnMessage. Each pool is fetched from UnityObjectPooler the
 * first time it is needed and cached in a field after that.
 */
namespace ELLEDEX.UI.Ingame.ScrollingText
{
    using LB_ObjectPooling.Unity;
    using LB_Utility.Singletons;
    using LB_Utility.Unity.EventManager;
    using ELLEDEX.Entities;
    using ELLEDEX.GameConstants;
    using ELLEDEX.Keywords;
    using UnityEngine;

    public class ScrollingTextUI : IngameHUDCanvas
    {
        /// <summary>
        /// Static switches shared by all instances; damage numbers start on, keyword and condition
        /// messages start off.
        /// </summary>
        public static bool s_bShowDamageNumbers = true;
        public static bool s_bShowKeywordMessages = false;
        public static bool s_bShowConditionMessages = false;

        [SerializeField] ScrollingTextMessage p_effectBlockedMessage;
        [SerializeField] ScrollingTextMessage p_keywordMessage;
        [SerializeField] ScrollingTextMessage p_damageDefault;
        [SerializeField] ScrollingTextMessage p_damageIncreased;
        [SerializeField] ScrollingTextMessage p_damageReduced;
        [SerializeField] ScrollingTextMessage p_positiveHitpointDefault;
        [SerializeField] ScrollingTextMessage p_negativeHitpointDefault;

        private UnityObjectPool m_effectBlockMessagePool;
        private UnityObjectPool m_keywordMessagePool;
        private UnityObjectPool m_defaultDamagePool;
        private UnityObjectPool m_increasedDamagePool;
        private UnityObjectPool m_reducedDamagePool;
        private UnityObjectPool m_positiveHitpointPool;
        private UnityObjectPool m_negativeHitpointPool;

        protected override void OnStart()
        {
            UnityEventManager<EntityEvent>.Instance.AddListener<EntityEffectsBlockedEvent>(OnEntityEffectsBlocked);
            UnityEventManager<EntityEvent>.Instance.AddListener<EntityKeywordsChangedEvent>(OnEntityKeywordsChanged);
            UnityEventManager<EntityEvent>.Instance.AddListener<EntityTakeDamageEvent>(OnEntityTakeDamage);
            UnityEventManager<EntityEvent>.Instance.AddListener<EntityHitpointModifiedEvent>(OnEntityHitpointModified);

            AddVisibilityDependency(this); //By listening to and dependent on the screen, we always get the resolution of this canvas, instead of retrieving the resolution of the screen
        }

        /// <summary>
        /// Every spawn goes through here: it places and resets the pooled message, sets text, icon
        /// and scale, then hands over the pool so the message can recycle itself when its animation
        /// ends.
        /// </summary>
        private ScrollingTextMessage SpawnMessage(UnityObjectPool _objectPool, Vector2 _v2ScreenPosition, string _strText, Sprite _icon, Transform _tFollowTarget, float _fMessageScale = 1.0f, bool _bOnlyUseInitialWorldPosition = false)
        {
            ScrollingTextMessage spawnedMessage = _objectPool.Spawn<ScrollingTextMessage>(Vector3.zero, Quaternion.identity, transform);
            spawnedMessage.RectTransform.anchoredPosition = _v2ScreenPosition;
            // A reused message may keep an enlarged scale from earlier use, so it goes back to one
            // before SetScale.
            spawnedMessage.RectTransform.localScale = Vector3.one;
            spawnedMessage.SetTextAndIcon(_strText, _icon);
            spawnedMessage.SetScale(_fMessageScale);
            spawnedMessage.PlayAnimation(_objectPool, _tFollowTarget, m_rectTransform.rect, _bOnlyUseInitialWorldPosition);

            return spawnedMessage;
        }

        private void OnEntityEffectsBlocked(EntityEffectsBlockedEvent _event)
        {
            if (!s_bShowConditionMessages || _event.m_entitySender == null)
            {
                return;
            }

            Transform tFollowTarget = _event.m_entitySender.tKeywordListAnchor;
            // The position is scaled by this canvas rect's size here, while the other handlers
            // scale by the canvas pixel rect.
            Vector2 v2ScreenPosition = Camera.main.WorldToViewportPoint(tFollowTarget.position) * m_rectTransform.rect.size;

            if (m_effectBlockMessagePool == null)
            {
                m_effectBlockMessagePool = UnityObjectPooler.GetPool<ScrollingTextMessage>(p_effectBlockedMessage);
            }

            // Pool lookup can still return null, in which case nothing is shown.
            if (m_effectBlockMessagePool == null)
            {
                return;
            }

            if (_event.m_liMessageDatas != null)
            {
                // A list of messages takes priority over the single messageData; each new message
                // is placed one message height above the last, so they stack upward instead of
                // overlapping.
                for (int i = 0; i < _event.m_liMessageDatas.Count; ++i)
                {
                    ScrollingTextMessage spawnedMessage = SpawnMessage(m_effectBlockMessagePool, v2ScreenPosition, _event.m_liMessageDatas[i].m_strText, null, tFollowTarget);
                    v2ScreenPosition.y += spawnedMessage.RectTransform.sizeDelta.y;
                }
            }
            else if (_event.messageData != null)
            {
                ScrollingTextMessage spawnedMessage = SpawnMessage(m_effectBlockMessagePool, v2ScreenPosition, _event.messageData.m_strText, null, tFollowTarget);
                v2ScreenPosition.y += spawnedMessage.RectTransform.sizeDelta.y;
            }
        }

        private void OnEntityKeywordsChanged(EntityKeywordsChangedEvent _event)
        {
            if (!s_bShowKeywordMessages || !_event.m_bApplied)
            {
                return;
            }

            Transform tFollowTarget = _event.m_entitySender.tKeywordListAnchor;
            Vector2 v2ScreenPosition = Camera.main.WorldToViewportPoint(tFollowTarget.position) * m_canvas.pixelRect.size;

            if (m_keywordMessagePool == null)
            {
                m_keywordMessagePool = UnityObjectPooler.GetPool<ScrollingTextMessage>(p_keywordMessage);
            }

            if (m_keywordMessagePool == null)
            {
                return;
            }

            SpawnMessage(m_keywordMessagePool, v2ScreenPosition, _event.m_applicationData.m_keyword.strName, _event.m_applicationData.m_keyword.Icon, _event.m_entitySender.tKeywordListAnchor);
        }

        private void OnEntityTakeDamage(EntityTakeDamageEvent _event)
        {
            if (!s_bShowDamageNumbers || _event.m_bHideHitpointChanges)
            {
                return;
            }

            Transform tFollowTarget = _event.m_entitySender.tKeywordListAnchor;
            Vector2 v2ScreenPosition = Camera.main.WorldToViewportPoint(tFollowTarget.position) * m_canvas.pixelRect.size;

            // Damage is rounded up for display, e.g. 12.3 shows as "13", and the same total sets
            // the scale. The final true pins the number to where the hit happened instead of
            // following the entity.
            SpawnMessage(GetDamageObjectPool(_event), v2ScreenPosition, Mathf.Ceil(_event.fGetTotalDamageToAllHealthTypes()).ToString(), GameConstants.Instance.DamageConstants.GetDamageTypeIcon(_event.m_eDamageType), _event.m_entitySender.tKeywordListAnchor, fGetDamageScale(_event.fGetTotalDamageToAllHealthTypes()), true);
        }

        private UnityObjectPool GetDamageObjectPool(EntityTakeDamageEvent _event)
        {
            // Vulnerability is checked first, so a vulnerable target shows the increased style
            // even when the multiplier is below 1.
            if (_event.m_bEntityIsVulnerable)
            {
                if (m_increasedDamagePool == null)
                {
                    m_increasedDamagePool = UnityObjectPooler.GetPool<ScrollingTextMessage>(p_damageIncreased);
                }
                return m_increasedDamagePool;
            }
            // Any multiplier under 1, e.g. 0.5, uses the reduced style; 1 or more uses the default
            // pool.
            if (_event.m_fDamageMultiplier < 1.0f)
            {
                if (m_reducedDamagePool == null)
                {
                    m_reducedDamagePool = UnityObjectPooler.GetPool<ScrollingTextMessage>(p_damageReduced);
                }
                return m_reducedDamagePool;
            }

            if (m_defaultDamagePool == null)
            {
                m_defaultDamagePool = UnityObjectPooler.GetPool<ScrollingTextMessage>(p_damageDefault);
            }
            return m_defaultDamagePool;
        }

        /// <summary>
        /// Scales damage text linearly from 1 up to the maximum scale. With a max threshold of 100
        /// and max scale of 2, damage 50 gives 1 + 0.5 * 1 = 1.5, and damage 200 gives 3, which the
        /// clamp brings down to 2.
        /// </summary>
        private float fGetDamageScale(float _fActualDamage)
        {
            //This clamps the value between 1.0 and the max scale
            float fLerpValue = _fActualDamage / GameConstants.Instance.DamageConstants.fMaxDamageNumberThreshhold;

            // Damage at or below the minimum threshold always shows at normal size, however it
            // compares to the max threshold.
            if (_fActualDamage <= GameConstants.Instance.DamageConstants.fMinDamageNumberThreshhold)
            {
                fLerpValue = 1.0f;
                return fLerpValue;
            }

            fLerpValue = 1.0f + fLerpValue * (GameConstants.Instance.DamageConstants.fMaxDamageNumberScale - 1.0f);
            fLerpValue = Mathf.Clamp(fLerpValue, 1.0f, GameConstants.Instance.DamageConstants.fMaxDamageNumberScale);

            return fLerpValue;
        }

        private void OnEntityHitpointModified(EntityHitpointModifiedEvent _event)
        {
            // Changes made by damage effects are skipped here, since OnEntityTakeDamage already
            // shows them.
            if (_event.m_bCausedByDamageEffect || _event.m_bHideHitpointChange)
            {
                return;
            }

            Transform tFollowTarget = _event.m_entitySender.tKeywordListAnchor;
            Vector2 v2ScreenPosition = Camera.main.WorldToViewportPoint(tFollowTarget.position) * m_canvas.pixelRect.size;

            // The amount is printed as is, without rounding, and always with the health sprite.
            SpawnMessage(GetHitpointObjectPool(_event.m_fActualModifyAmount), v2ScreenPosition, _event.m_fActualModifyAmount.ToString(), GameConstants.Instance.DamageConstants.HealthSprite, _event.m_entitySender.tKeywordListAnchor);
        }

        private UnityObjectPool GetHitpointObjectPool(float _fActualModifyAmount)
        {
            // Only amounts above zero use the positive style; zero and negative amounts both use
            // the negative pool.
            if (_fActualModifyAmount > 0.0f)
            {
                if (m_positiveHitpointPool == null)
                {
                    m_positiveHitpointPool = UnityObjectPooler.GetPool<ScrollingTextMessage>(p_positiveHitpointDefault);
                }
                return m_positiveHitpointPool;
            }
            else
            {
                if (m_negativeHitpointPool == null)
                {
                    m_negativeHitpointPool = UnityObjectPooler.GetPool<ScrollingTextMessage>(p_negativeHitpointDefault);
                }
                return m_negativeHitpointPool;
            }
        }
    }
}
