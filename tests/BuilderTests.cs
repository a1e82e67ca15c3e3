/*
 * Drives the terms popup flow and the tutorial model. Before each test the constructor points
 * GAME_DATA_PATH at a new temp directory, resets the engine and Zenject's project context, creates
 * a call-logging analytics proxy and registers a load scene built from code. StartTerms loads that
 * scene, steps frames and starts a TermsPopupController from the scene's container. The tutorial
 * test needs no scene, because a DispatchProxy supplies only the progress data. The shared Engine
 * collection keeps these tests from running in parallel with the other engine test classes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden;
using ColorGarden.Communication;
using ColorGarden.Initialization;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Installers;
using ColorGarden.Load.View;
using ColorGarden.Tutorial.Data;
using Game.Scripts.Model;
using GameCode.Tutorial;
using Infra.Controllers.Core;
using Infra.Core;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

[Collection("Engine")]
public class BuilderTests
{
    /// <summary>
    /// The load scene's SceneContext runs this installer. It is added as a component, so it takes
    /// the analytics log from the static field instead of a constructor argument.
    /// </summary>
    public class ServicesInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ControllerFactory>().AsSingle();
            Container.Bind<ILocalStorage>().To<PlayerPrefsLocalStorage>().AsSingle();
            Container.BindInstance(Analytics);
            Container.BindInstance((CommunicationSettings)EnginePlayer.LoadAsset(typeof(CommunicationSettings)));
        }
    }

    /// <summary>A game model holding only the player's data.</summary>
    public class ProgressModel : DispatchProxy
    {
        public readonly PlayerProgressData Data = new PlayerProgressData();

        /// <summary>
        /// DispatchProxy routes every IGameModel call here. Only the UserProgression getter
        /// answers, with Data, and every other call returns null.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) => method.Name == "get_UserProgression" ? Data : null;
    }

    /// <summary>
    /// This is static so the scene's installer and the test read the same logging proxy. The
    /// constructor replaces it before each test.
    /// </summary>
    private static IAnalyticsService Analytics;

    /// <summary>
    /// A load scene holding the real terms popup and the scene's own installer.
    /// </summary>
    public BuilderTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "builder-tests-" + Guid.NewGuid()));
        EnginePlayer.Install();
        EnginePlayer.Reset();
        ProjectContext.Reset();
        Analytics = DispatchProxy.Create<IAnalyticsService, AdTests.AnalyticsLog>();
        EnginePlayer.RegisterScene(3, "Load", scene =>
        {
            var popup = new GameObject("Terms").AddComponent<Canvas>().gameObject.AddComponent<TermsPopup>();
            var body = new GameObject("Body");
            body.transform.SetParent(popup.transform, false);
            body.AddComponent<TextMeshProUGUI>().gameObject.AddComponent<GdprPopupText>();
            var context = new GameObject("Context").AddComponent<SceneContext>();
            context.Installers.Add(context.gameObject.AddComponent<ServicesInstaller>());
            context.Installers.Add(context.gameObject.AddComponent<LoaderSceneContextInstaller>());
        });
    }

    private static TermsPopupController StartTerms(out TermsPopup popup)
    {
        // Unity applies LoadScene on a later frame, so frames are stepped before the popup and the
        // SceneContext are searched for.
        SceneManager.LoadScene(3);
        EnginePlayer.Frame();
        EnginePlayer.Frame();
        popup = UnityEngine.Object.FindObjectOfType<TermsPopup>();
        var controller = UnityEngine.Object.FindObjectOfType<SceneContext>().Container
            .Resolve<ControllerFactory>().Create<TermsPopupController>();
        controller.Start();
        return controller;
    }

    [Fact]
    public void TermsController_ShowsThePopupOnce_AndNotAfterAcceptance()
    {
        var calls = ((AdTests.AnalyticsLog)(object)Analytics).Calls;
        var controller = StartTerms(out var popup);

        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("http://127.0.0.1:5080/terms", popup.TermOfUseLink);
        Assert.False(controller.Completion.IsCompleted);
        popup.gameObject.GetComponentsInChildren<Button>().First(b => b.name == "_agreeButton").onClick.Invoke();

        // Both the task and its OperationResult must report completion, because a stopped
        // controller would leave the result incomplete.
        Assert.True(controller.Completion.IsCompleted && controller.Completion.Result.IsCompleted);
        Assert.Equal(new[] { "SendAcceptGDPREvent http://127.0.0.1:5080/privacy,http://127.0.0.1:5080/terms,1" }, calls);
        Assert.True(new PlayerPrefsLocalStorage().GetData<bool>(AppConstants.TermsAgreement));
        // Unity destroys objects at the end of a frame, and only then does the popup reference
        // compare false.
        EnginePlayer.Frame();
        Assert.False(popup);

        // A second start reloads the scene. The agreement saved above makes the controller finish
        // at once, keep the new popup hidden and send no second event.
        controller = StartTerms(out popup);

        Assert.True(controller.Completion.IsCompleted && controller.Completion.Result.IsCompleted);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Single(calls);
    }

    [Fact]
    public void TutorialModel_RunsTheBuilderStepsThenTheLobbySteps_AndEndsAfterTheLast()
    {
        var gameModel = DispatchProxy.Create<IGameModel, ProgressModel>();
        var data = ((ProgressModel)(object)gameModel).Data;
        var model = new TutorialModel(gameModel);

        Assert.Equal(TutorialStepId.BUILDER_CHOOSE_BLOCK, model.GetNextStepByType(TutorialStepType.TileBuilder).Index);
        Assert.Null(model.GetNextStepByType(TutorialStepType.Lobby));
        // Four completions pass the builder steps and save the first lobby step into the progress
        // data.
        for (var i = 0; i < 4; i++)
            model.CompleteStep();

        Assert.Equal(TutorialStepId.LOBBY_CHOOSE_TILE, data.TutorialStep);
        Assert.Null(model.GetNextStepByType(TutorialStepType.TileBuilder));
        Assert.Equal(TutorialStepId.LOBBY_CHOOSE_TILE, model.GetNextStepByType(TutorialStepType.Lobby).Index);
        // The counter is compared with a step id, so it runs from 4 through the last lobby step
        // inclusive. Each pass completes one step, and the tutorial must still be active before
        // every completion.
        for (var i = 4; i <= TutorialStepId.LOBBY_CHOOSE_MAP_ON_OVERVIEW; i++)
        {
            Assert.True(data.TutorialActive);
            model.CompleteStep();
        }

        Assert.False(data.TutorialActive);
        Assert.Null(model.GetNextStepByType(TutorialStepType.Lobby));
    }
}
