/*
 * Keeps a screen-space marker over a world Transform: each OnUpdate projects the target through
 * the main camera into the shared viewport rect. Switching from one target to another glides there
 * with a coroutine, during which OnUpdate leaves the position alone; from no target it snaps. An
 * attached owner's cast events point the marker at the entity cursor and back to its snap target,
 * and switch trail lengths. A static toggle event can hide all instances.
 */
using System;
using System.Collections;
using LB_Utility.Unity.Extensions;
using LB_Utility.Unity.ScriptableObjectVariables;
using ELLEDEX.AbilityArea;
using ELLEDEX.Entities;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.EntityAbilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace ELLEDEX.UI.Ingame
{
	[RequireComponent(typeof(RectTransform))]
	public class UITargetIndicator : MonoBehaviour
	{
		[SerializeField]
		[FormerlySerializedAs("m_fTrailTimeSoftLock")]
		private float m_fTrailTimeStatic = 0.05f;
		[SerializeField]
		[FormerlySerializedAs("m_fTrailTimeHardLock")]
		private float m_fTrailTimeAnimated = 0.2f;
		[SerializeField]
		private float m_fHardLockDotFollowSpeed = 100;
		/// <summary>
		/// Scale applied to jiggle input after its length is clamped to 1, e.g. input (3,4) becomes
		/// (0.6,0.8) and then (6,8) with the default 10.
		/// </summary>
		[SerializeField]
		private float m_fMaxSwitchFailMoveDistance = 10;
		[SerializeField]
		private float m_fJiggleDamper = 1;
		[SerializeField]
		private float m_fJiggleSmoothTime = 1;
		[SerializeField]
		private Vector2 m_v2JiggleMaxSpeed = new Vector2(5, 5);

		[SerializeField]
		private RectTransform	m_rectTransform;

		[SerializeField]
		private CanvasGroup		m_canvasGroup;

		[SerializeField]
		private float			m_fLerpToTargetDuration;

		[SerializeField]
		private RectTransform	m_rtHardLockDotAnchor;

		[SerializeField]
		private TrailRenderer	m_shadowTrail;

		[SerializeField]
		private TrailRenderer	m_dotTrail;
		[SerializeField]
		private RectTransform		m_rtDot;
		[SerializeField]
		private UnityEngine.UI.Image m_imgHardLockGlow;
		private Vector2 m_v2JiggleTargetPosition = new Vector2(0, 0);
		private Vector2 m_v2JiggleVelocity;

		private Transform		m_tFollowTarget;

		private bool			m_bAnimateIndicator = false;

		private IEnumerator		m_coroLerpToTarget;
		private bool			m_bLerping = false;

		/// <summary>
		/// Shared by all instances; it has to be assigned before any non-null target is projected,
		/// since v2GetScreenPosition reads its rect size.
		/// </summary>
		public static RectTransform s_rtViewport;

		private bool m_bJiggle = false;

		public Transform tFollowTarget => m_tFollowTarget;

		private EntityAbilityHandler m_ownerEntityAbilityHandler;
		private bool m_bHardLock;
		private bool m_bFollowCursor;
		private bool m_bManualLock;

		#region Unity messages

		private void Reset()
		{
			m_rectTransform = transform as RectTransform;
		}

		/// <summary>
		/// Starts invisible with the short static trail time and subscribes to the static toggle,
		/// which OnDestroy removes again.
		/// </summary>
		private void Awake()
		{
			SetAnimateIndicator(false);
			HideIndicator();
			s_OnIndicatorToggle += OnHideIndicatorToggleChanged;
		}
		private bool m_bHideIndicator = false;

		internal void OnUpdate(Camera _uiCam)
		{
			if (m_bHideIndicator || m_tFollowTarget == null || m_bLerping)
				return;

			// Alpha is zero here after the hide toggle was cleared, because
			// OnHideIndicatorToggleChanged only ever hides; this brings the marker back.
			if (m_canvasGroup.alpha == 0)
				ShowIndicator();

			SnapToFollowTarget();
		}

		#endregion

		#region Internal

		private void OnHideIndicatorToggleChanged(bool _bValue)
		{
			m_bHideIndicator = _bValue;
			if (m_bHideIndicator) HideIndicator();
		}

		public void SetOwnerEntity(Entity _ownerEntity)
		{
			// Unsubscribes from the previous owner first, so switching owners or passing null, as
			// OnDestroy does, leaves no handlers behind.
			if (m_ownerEntityAbilityHandler != null)
			{
				m_ownerEntityAbilityHandler.OnStartedCastSequence -= OnOwnerStartedAbility;
				m_ownerEntityAbilityHandler.OnBeforeCastSequenceFinished -= OnOwnerCastSequenceFinished;
			}

			m_ownerEntityAbilityHandler = null;

			if (_ownerEntity != null && _ownerEntity.bTryGetSubComponent(out m_ownerEntityAbilityHandler))
			{
				m_ownerEntityAbilityHandler.OnStartedCastSequence += OnOwnerStartedAbility;
				m_ownerEntityAbilityHandler.OnBeforeCastSequenceFinished += OnOwnerCastSequenceFinished;
			}
		}
		
		private void OnOwnerStartedAbility(AbilityUsageData _abilityUsageData)
		{
			// Cursor following applies only without hard lock, for abilities anchored to the
			// entity cursor or aimed ones; the lock flags are passed through unchanged.
			m_bFollowCursor = !m_bHardLock && (_abilityUsageData.AreaData.eMovementType == AbilityAreaData.MovementType.StationaryToEntityCursor || _abilityUsageData.TargetingData.bIsAimed);

			if (m_bFollowCursor)
			{
				SetFollowTarget(m_ownerEntityAbilityHandler.Entity.EntityCursor.transform, m_bHardLock, m_bManualLock);
			}

			SetAnimateIndicator(true);
		}

		private void OnOwnerCastSequenceFinished(EntityAbilityHandler.FinishUsingAbilityMode _eFinishAbilityMode, AbilityUsageData _abilityUsageData)
		{
			if (m_bFollowCursor)
			{
				m_bFollowCursor = false;
				// Returns to the cursor's current snap target; with none, null reaches
				// SetFollowTarget and the marker is hidden.
				SetFollowTarget(m_ownerEntityAbilityHandler.Entity.EntityCursor.CurrentSnapTargetEntity?.tVisualCenterAnchor, m_bHardLock, m_bManualLock);
			}

			SetAnimateIndicator(false);
			SetJiggleInput(Vector2.zero);
		}

		private void SetAnimateIndicator(bool _bAnimate)
		{
			m_bAnimateIndicator = _bAnimate;
			m_shadowTrail.time = m_bAnimateIndicator ? m_fTrailTimeAnimated : m_fTrailTimeStatic;
			m_dotTrail.time = m_bAnimateIndicator ? m_fTrailTimeAnimated : m_fTrailTimeStatic;
		}

		private void UpdateHardLockGlowEnabledState()
		{
			m_imgHardLockGlow.gameObject.SetActive(m_bHardLock);
		}

		internal void SetFollowTarget(Transform _tFollowTarget, bool _bHardLock, bool _bManualLock)
		{
			// Captured before the overwrite: it decides between gliding from the old spot and
			// snapping straight to the new one.
			bool bHadFollowTarget = m_tFollowTarget != null;

			m_tFollowTarget = _tFollowTarget;
			m_bHardLock = _bHardLock;
			m_bManualLock = _bManualLock;
			UpdateHardLockGlowEnabledState();

			if (m_tFollowTarget == null || m_bHideIndicator)
			{
				HideIndicator();
				return;
			}

			ShowIndicator();

			if (bHadFollowTarget)
				this.StartCoroutine(ref m_coroLerpToTarget, coroLerpToTargetPosition(m_tFollowTarget), true);
			else
				SnapToFollowTarget();
		}

		private void ShowIndicator()
		{
			m_canvasGroup.alpha = 1;

			EnableTrails(true);
		}

		private void HideIndicator()
		{
			m_canvasGroup.alpha = 0;
			
			EnableTrails(false);
		}

		private void EnableTrails(bool _bEnable)
		{
			// Clearing before toggling drops old segments, so a re-shown marker draws no streak
			// from where it was last visible.
			m_shadowTrail.Clear();
			m_dotTrail.Clear();
            
			m_shadowTrail.enabled = _bEnable;
			m_dotTrail.enabled = _bEnable;
		}

		private void SnapToFollowTarget()
		{
            if(m_tFollowTarget == null)
				return;
			
			m_rectTransform.anchoredPosition = v2GetTargetScreenPosition();
		}


		private IEnumerator coroLerpToTargetPosition(Transform _tTarget, Action _onFinishedCallback = null)
		{
			Vector2 v2StartPosition = m_rectTransform.anchoredPosition;

            float fTime = 0;
			m_bLerping = true;
            
            // Uses scaled time and re-projects the destination every frame, so a moving target is
            // tracked; with a 0.2 s duration, after 0.1 s the marker sits halfway there.
            while(fTime < m_fLerpToTargetDuration)
            {
	            fTime += Time.deltaTime;
	            
				m_rectTransform.anchoredPosition = Vector2.Lerp(v2StartPosition, v2GetScreenPosition(_tTarget), fTime / m_fLerpToTargetDuration);

                yield return null;
            }

            // Re-projects once more after the last yielded frame, so the marker ends on the
            // target's current position before OnUpdate takes over.
            m_rectTransform.anchoredPosition = v2GetScreenPosition(_tTarget);
            m_bLerping = false;

            _onFinishedCallback?.Invoke();
		}

		private Vector2 v2GetTargetScreenPosition()
		{
			return v2GetScreenPosition(m_tFollowTarget);
		}

		/// <summary>
		/// Viewport coordinates run 0..1 across the camera, so scaling by the viewport rect size
		/// gives the anchored position, e.g. (0.5, 0.25) in a 1920x1080 rect gives (960, 270); a
		/// null target yields the origin.
		/// </summary>
		private Vector2 v2GetScreenPosition(Transform _tTarget)
		{
			if (_tTarget == null)
				return Vector2.zero;

			Vector2 v2Position =  Camera.main.WorldToViewportPoint(_tTarget.position);
			
			return s_rtViewport.rect.size * v2Position;
		}

		public void SetJiggleInput(Vector2 _v2Input)
		{
			m_v2JiggleTargetPosition = Vector2.ClampMagnitude(_v2Input, 1f) * m_fMaxSwitchFailMoveDistance;
		}

		#endregion

		private void OnDestroy()
		{
			s_OnIndicatorToggle -= OnHideIndicatorToggleChanged;
			SetOwnerEntity(null);
		}

		#region Delegates and Events
		/// <summary>
		/// Invoked with true to hide every indicator, and with false to let OnUpdate show them
		/// again.
		/// </summary>
		public static Action<bool>		s_OnIndicatorToggle;

		#endregion
	}
}
