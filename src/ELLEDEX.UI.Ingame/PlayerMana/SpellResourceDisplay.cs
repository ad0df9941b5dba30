/*
 * Shows a spell resource as circles split into segments, positioned on screen over a world
 * transform. The owner calls OnAwake once, SetMaxResource before OnResourceChanged, and OnUpdate
 * every frame with delta time and screen size. OnUpdate moves the element, then advances the
 * fade-out and the difference, flash and warning animations, each with its own flag and timer.
 * Every resource change shows the element at full alpha, and it fades out only while the resource
 * is full.
 */
using UnityEngine;

namespace ELLEDEX.UI.Ingame.PlayerMana
{
	public class SpellResourceDisplay : MonoBehaviour
	{
		#region SERIALIZED
		/// <summary>
		/// Resource per circle is segments times mana per segment. The defaults give 3 × 100 = 300.
		/// </summary>
		[SerializeField, Min(1)] private int m_iSegmentsPerCircle = 3;
		[SerializeField, Min(1)] private int m_iManaPerCircleSegment = 100;
		[SerializeField, Min(0), Tooltip("The time the element is displayed after a resource change has occured.")] 
		private float m_fDisplayDuration = 2.0f;
		[SerializeField, Min(0), Tooltip("The time the element is fading out after Display Duration has passed.")]
		private float m_fFadeDuration = 2.0f;
		[SerializeField, Min(0)] private float m_fDifferenceAnimationDuration = 2.0f;
		[SerializeField] private AnimationCurve m_differenceAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		[SerializeField, Min(0)] private float m_fFlashAnimationDuration = 0.5f;
		[SerializeField] private AnimationCurve m_flashAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		[SerializeField, Min(0)] private float m_fWarningAnimationDuration = 1.0f;
		[SerializeField] private AnimationCurve m_warningAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		#endregion
		[SerializeField] private RectTransform m_rectTransform;
		[SerializeField] private CanvasGroup m_canvasGroup;
		[SerializeField] private SpellResourceCircle[] m_arResourceCircles;
		/// <summary>
		/// When null, the element keeps its current position.
		/// </summary>
		internal Transform m_tFollowTarget;


		/// <summary>
		/// Set by SetMaxResource. Every per-circle loop stops here, so hidden circles are never
		/// filled or animated.
		/// </summary>
		int m_iActiveCircles;
		
		bool m_bFullResource;

		bool m_bVisible;
		float m_fVisibleTime;
		bool m_bFading;

		bool m_bAnimatingDifference;
		float m_fDifferenceAnimationTime;
		float m_fDifferenceStartResource;
		float m_fCurrentDifferenceResource;
		float m_fDifferenceTargetResource;

		bool m_bAnimatingFlash;
		float m_fFlashAnimationTime;

		bool m_bAnimatingWarning;
		float m_fWarningAnimationTime;

		internal void OnAwake()
		{
			m_canvasGroup.alpha = 0.0f;
			InitializeCircles();
		}

		private void InitializeCircles()
		{
			for (int i = 0; i < m_arResourceCircles.Length; ++i)
			{
				m_arResourceCircles[i].Initialize();
			}
		}

		internal void OnUpdate(float _fDeltaTime, Vector2 _v2ScreenSize)
		{
			FollowTarget(_v2ScreenSize);

			UpdateVisibleState(_fDeltaTime);

			UpdateDifferenceAnimation(_fDeltaTime);
			UpdateFlashAnimation(_fDeltaTime);
			UpdateWarningAnimation(_fDeltaTime);
		}

		private void UpdateVisibleState(float _fDeltaTime)
		{
			// The timer runs only while full, so a display with a non-full resource stays visible.
			if (!m_bVisible || !m_bFullResource)
			{
				return;
			}
			
			m_fVisibleTime += _fDeltaTime;

			if (m_fVisibleTime >= m_fDisplayDuration)
			{
				m_bFading = true;
			}

			if (m_bFading)
			{
				// With display 2 s, fade 2 s and visible time 3 s, the fade is 0.5 and alpha is
				// 0.5. Lerp clamps, so alpha stays between 0 and 1.
				float fFadePercentage = (m_fVisibleTime - m_fDisplayDuration) / m_fFadeDuration;
				m_canvasGroup.alpha = Mathf.Lerp(1, 0, fFadePercentage);

				if (fFadePercentage >= 1.0f)
				{
					m_bVisible = false;
					m_bFading = false;
					m_fVisibleTime = 0.0f;
				}
			}
		}

		private void SetVisible()
		{
			m_canvasGroup.alpha = 1;
			m_fVisibleTime = 0;
			m_bVisible = true;
			m_bFading = false;
		}

		void FollowTarget(Vector2 _v2ScreenSize)
		{
			if (m_tFollowTarget == null)
			{
				return;
			}

			Vector2 v2ViewportPoint = Camera.main.WorldToViewportPoint(m_tFollowTarget.position);
			// Viewport coordinates run 0 to 1, so viewport (0.5, 0.25) on a 1920×1080 screen gives
			// (960, 270).
			m_rectTransform.anchoredPosition = _v2ScreenSize * v2ViewportPoint;
		}

		internal void SetMaxResource(int _iMaxResource)
		{
			m_iActiveCircles = 0;

			int iResourcePerCircle = m_iSegmentsPerCircle * m_iManaPerCircleSegment;
			// 10%, 20%, 30% for 10 segments per circle
			float fFillAmountPerSegment = 1.0f / m_iSegmentsPerCircle;

			for (int i = 0; i < m_arResourceCircles.Length; ++i)
			{
				var resourceCircle = m_arResourceCircles[i];

				// With 300 per circle, circle 1 starts at 301. A max of 450 activates circles 0
				// and 1, but not circle 2, which starts at 601.
				int iCircleStartResource = (i * iResourcePerCircle) + 1;
				bool bCircleNecessary = _iMaxResource >= iCircleStartResource;

				if (bCircleNecessary)
				{
					float fMaxFillAmount = 0;

					for (int j = 0; j < m_iSegmentsPerCircle; ++j)
					{
						// Circle 1's segments start at 301, 401 and 501. A max of 450 counts two
						// of them, so the max fill is 2/3.
						int iSegmentStartValue = iCircleStartResource + j * m_iManaPerCircleSegment;
						if (_iMaxResource < iSegmentStartValue)
						{
							continue;
						}

						fMaxFillAmount += fFillAmountPerSegment;
					}

					resourceCircle.SetMaxFillAmount(fMaxFillAmount);

					m_iActiveCircles++;
				}

				// Circles beyond the maximum are hidden by alpha, not deactivated.
				resourceCircle.SetAlpha(bCircleNecessary ? 1 : 0);
			}
		}

		internal void OnResourceChanged(int _iCurrentResource, int _iResourceBeforeChange, int _iMaxResource)
		{
			// Only trigger flash animation when going from non-full to full resource
			bool bResourceWasFull = m_bFullResource;
			// A flash plays only on the transition into full, so repeated changes while full do
			// not restart it.
			m_bFullResource = _iCurrentResource >= _iMaxResource;
			if (!bResourceWasFull && m_bFullResource)
			{
				StartFlashAnimation();
			}

			// Only losses animate the difference. Gains just update the fill.
			if (_iCurrentResource < _iResourceBeforeChange)
			{
				StartDifferenceAnimation(_iCurrentResource, _iResourceBeforeChange);
			}

			int iResourcePerCircle = m_iSegmentsPerCircle * m_iManaPerCircleSegment;
			for (int i = 0; i < m_iActiveCircles; ++i)
			{
				int iCircleResourceFloor = i * iResourcePerCircle;
				// At 450 resource, circle 0 gets (450 - 0) / 300, clamped to 1. Circle 1 gets 150
				// / 300 = 0.5.
				float fFillAmount = Mathf.Clamp01((float)Mathf.Max(0, _iCurrentResource - iCircleResourceFloor) / iResourcePerCircle);

				m_arResourceCircles[i].SetManaFillAmount(fFillAmount);
			}
			
			// Any change resets the fade timer and shows the element at full alpha.
			SetVisible();
		}

		private void StartDifferenceAnimation(int _iTargetResource, int _iResourceBeforeChange)
		{
			// A loss during a running animation continues from the level shown, not from the lower
			// pre-change value. For example, with the animation now at 250 and a new loss from 200
			// to 100, it starts from max(250, 200) = 250.
			m_fDifferenceStartResource = m_bAnimatingDifference ? Mathf.Max(m_fCurrentDifferenceResource, _iResourceBeforeChange) : _iResourceBeforeChange;

			if (!m_bAnimatingDifference)
			{
				// Set starting point of difference amount to current mana, we only want to animate the difference
				// between the two values, the initial section should always be current mana
				for (int i = 0; i < m_iActiveCircles; ++i)
				{
					// Only a fresh start snaps the difference layer to the current fill. A running
					// animation keeps its layer.
					m_arResourceCircles[i].SetDifferenceToManaFillAmount();
				}
			}
			
			m_fDifferenceTargetResource = _iTargetResource;
			m_fDifferenceAnimationTime = 0;

			m_bAnimatingDifference = true;
		}

		private void UpdateDifferenceAnimation(float _fDeltaTime)
		{
			if (!m_bAnimatingDifference)
			{
				return;
			}

			m_fDifferenceAnimationTime += _fDeltaTime;

			float fLerpPercentage = m_fDifferenceAnimationTime / m_fDifferenceAnimationDuration;
			m_fCurrentDifferenceResource = Mathf.Lerp(m_fDifferenceStartResource, m_fDifferenceTargetResource, m_differenceAnimationCurve.Evaluate(fLerpPercentage));

			int iResourcePerCircle = m_iSegmentsPerCircle * m_iManaPerCircleSegment;
			for (int i = 0; i < m_iActiveCircles; ++i)
			{
				int iCircleResourceFloor = i * iResourcePerCircle;
				float fFillAmount = Mathf.Clamp01(Mathf.Max(0f, m_fCurrentDifferenceResource - iCircleResourceFloor) / iResourcePerCircle);

				// At the end the difference layer is zeroed, leaving only the mana fill.
				m_arResourceCircles[i].SetDifferenceFillAmount(fLerpPercentage >= 1.0f ? 0.0f : fFillAmount);
			}

			if (fLerpPercentage >= 1.0f)
			{
				m_bAnimatingDifference = false;
			}
		}

		private void StartFlashAnimation()
		{
			m_bAnimatingFlash = true;
			m_fFlashAnimationTime = 0;

			// Set initial value to 1 so that the flash animation is SYNCHRONOUS with mana change
			SetFlashAlpha(1);
		}

		private void UpdateFlashAnimation(float _fDeltaTime)
		{
			if (!m_bAnimatingFlash)
			{
				return;
			}

			m_fFlashAnimationTime += _fDeltaTime;

			float fLerpPercentage = m_fFlashAnimationTime / m_fFlashAnimationDuration;
			float fAnimationCurveValue = m_flashAnimationCurve.Evaluate(fLerpPercentage);
			
			// The curve is inverted, so a curve value of 0 gives full flash and 1 gives none.
			float fAlpha = Mathf.Lerp(1.0f, 0.0f, fAnimationCurveValue);
			SetFlashAlpha(fAlpha);
			
			if (fLerpPercentage >= 1.0f)
			{
				m_bAnimatingFlash = false;
			}
		}

		private void SetFlashAlpha(float _fFlashAlpha)
		{
			for (int i = 0; i < m_iActiveCircles; ++i)
			{
				m_arResourceCircles[i].SetFlashAlpha(_fFlashAlpha);
			}
		}

		/// <summary>
		/// Calling again restarts the timer. The warning alpha follows the curve value directly,
		/// unlike the inverted flash.
		/// </summary>
		internal void StartWarningAnimation()
		{
			m_fWarningAnimationTime = 0.0f;
			m_bAnimatingWarning = true;
		}

		private void UpdateWarningAnimation(float _fDeltaTime)
		{
			if (!m_bAnimatingWarning)
			{
				return;
			}

			m_fWarningAnimationTime += _fDeltaTime;

			float fLerpPercentage = m_fWarningAnimationTime / m_fWarningAnimationDuration;
			float fAnimationCurveValue = m_warningAnimationCurve.Evaluate(fLerpPercentage);

			SetWarningAlpha(fAnimationCurveValue);

			if (fLerpPercentage >= 1.0f)
			{
				m_bAnimatingWarning = false;
			}
		}

		private void SetWarningAlpha(float _fWarningAlpha)
		{
			for (int i = 0; i < m_iActiveCircles; ++i)
			{
				m_arResourceCircles[i].SetWarningAlpha(_fWarningAlpha);
			}
		}
	}
}
