/*
 * Runs the end-of-game sequence as a chain of handlers, each of which unsubscribes itself before
 * starting the next step, so each step fires once per outro. The outro event shows the credits;
 * hiding them starts a white fade that finishes the run; hiding the victory screen fades in the
 * loading screen and loads the outro scene; hiding its lifetime stats returns to the hub; the
 * final faded-out notification hides this screen. Awake and OnDestroy pair the static Instance and
 * the outro subscription.
 */
using System.Collections;
using ELLEDEX.CameraSystem.Ingame;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.Environment;
using ELLEDEX.GenericGameEvents;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.SceneManagement;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Ingame.Credits;
using ELLEDEX.World.Story;
using UnityEngine;
using UnityEngine.UI;
using LB_Utility.Singletons;

namespace ELLEDEX.UI.Ingame
{
	public class GameOutroUiHandler : UIScreenBase
	{
		/// <summary>
		/// Seconds for the white image to go from transparent to opaque; at zero or below the fade
		/// loop is skipped.
		/// </summary>
		[SerializeField] private float m_fVictoryWhiteScreenFadeTime = 2.0f;
		
		[SerializeField] private CreditsUI					m_creditsUI					= null;
		[SerializeField] private GameOverUI					m_victoryScreen				= null;
		[SerializeField] private AssetReferenceSceneAsset	m_gameOutroScreenSceneRef	= null;
		[SerializeField] private Image						m_imgWhiteScreen			= null;

		public static GameOutroUiHandler Instance { get; private set; }

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Instance = null;
			StartGameOutroGameEvent.OnStartOutro	-= StartGameOutro;
		}

		protected override void Awake()
		{
			base.Awake();
			Instance = this;
			ResetTransitionGraphics();
			StartGameOutroGameEvent.OnStartOutro	+= StartGameOutro;
		}

		/// <summary>
		/// Held from the outro event until the white fade ends, then invoked once and cleared; it
		/// is invoked without a null check.
		/// </summary>
		private System.Action m_loadingScreenCallback = null;
		private void StartGameOutro(System.Action _loadingScreenCallback)
		{
			m_loadingScreenCallback = _loadingScreenCallback;
			m_creditsUI.Show();
			m_creditsUI.OnHide += OnHideCredits;
		}

		private void OnHideCredits()
		{
			m_creditsUI.OnHide -= OnHideCredits;
			StartCoroutine(coroShowVictoryScreen());
		}

		private IEnumerator coroShowVictoryScreen()
		{
			ResetTransitionGraphics();
			Show();
			float fTime = 0.0f;
			// Alpha is elapsed over fade time, so with 2.0 seconds and 1.0 second elapsed the
			// image is at 0.5 alpha.
			while (fTime < m_fVictoryWhiteScreenFadeTime)
			{
				fTime += Time.deltaTime;
				m_imgWhiteScreen.canvasRenderer.SetAlpha(fTime / m_fVictoryWhiteScreenFadeTime);
				yield return null;
			}
			
			// The callback runs before the story sequence is cleared and the run is finished.
			m_loadingScreenCallback.Invoke();
			m_loadingScreenCallback = null;

			StoryStateHandler.SetActiveStorySequence(null);
			GameOverUI.s_bVictoryPhase3 = true;

			ResetPlayerPetLoopAnimation();
			DungeonGenerationManager.Instance.ContinueOrFinishRunAfterFloorCompletion(false, false);
			// Only now does closing the victory screen lead on to the loading fade and the stats
			// scene.
			m_victoryScreen.OnHide += OnHideVictoryScreen;
		}

		private static void ResetPlayerPetLoopAnimation()
		{
			int PetLoopHash = Animator.StringToHash("bPetLoop");
			
			// Player 1's controller is used unchecked; player 2 is reset only when its controller
			// exists.
			PlayerEntityController player1Controller = EntityPossessionManager.Instance.GetPlayerController(0);
			player1Controller.CurrentControlledEntity.SubComponent<EntityAnimation>().SetBool(PetLoopHash, false);

			PlayerEntityController player2Controller = EntityPossessionManager.Instance.GetPlayerController(1);
			if (player2Controller != null)
				player2Controller.CurrentControlledEntity.SubComponent<EntityAnimation>().SetBool(PetLoopHash, false);
		}

		private void ResetTransitionGraphics()
		{
			m_imgWhiteScreen.canvasRenderer.SetAlpha(0.0f);
		}

		private void OnHideVictoryScreen()
		{
			m_victoryScreen.OnHide -= OnHideVictoryScreen;
			
			LoadingScreen.RequestFadeIn(TransitionType.Circle, false);
			LoadingScreen.OnFadeFinished	+= LoadLifetimeStatsScreen;
		}

		/// <summary>
		/// The state argument is ignored, so the first fade-finished notification loads the scene.
		/// </summary>
		private void LoadLifetimeStatsScreen(LoadingScreen.LoadingScreenState _eLoadingScreenState)
		{
			ResetTransitionGraphics();
			LoadingScreen.OnFadeFinished		-= LoadLifetimeStatsScreen;
			DaytimeManager.TryUnloadActiveLightingScene();
			UnitySceneManager.LoadScene(m_gameOutroScreenSceneRef, OnLifetimeStatsScreenLoaded);
		}

		private void OnLifetimeStatsScreenLoaded()
		{
			GameOutroScreenHelper.OnHideLifetimeStats	+= OnHideStats;
			LoadingScreen.RequestFadeOut(TransitionType.Circle);
		}

		private void OnHideStats()
		{
			GameOutroScreenHelper.OnHideLifetimeStats	-= OnHideStats;
			LoadingScreen.OnFadeFinished				+= OnLoadingScreenFadeInFinished;
			PlayerEntitySpawner.Instance.bUseSpecialPlayerRespawnFx = false;
			m_victoryScreen.ReturnToHub();
		}

		private void OnLoadingScreenFadeInFinished(LoadingScreen.LoadingScreenState _eLoadingScreenState)
		{
			// OnFadeFinished can report other states; this handler stays subscribed until FadedOut
			// arrives.
			if (_eLoadingScreenState != LoadingScreen.LoadingScreenState.FadedOut)
				return;
			
			LoadingScreen.OnFadeFinished	-= OnLoadingScreenFadeInFinished;
			Hide();
			
			StopCutsceneGameEvent.StopCutscene();
			CameraController.Instance.Camera.gameObject.SetActive(true);
		}
	}
}
