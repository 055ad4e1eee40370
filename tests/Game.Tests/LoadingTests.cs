/*
 * Covers LoadingScreen scene loads, its overlays and progress, its use of AdsHandler and the ad
 * helpers, fake loads, and the small progress-bar and loading-text components. Most tests first
 * load the Loading scene so that LoadingScreen.Instance and AdsHandler exist, then drive time with
 * EngineLoop. A 181-second step marks the tests named as after the ad cooldown, and loads without
 * it fall inside the cooldown. The scene-loading tests check that the target scene becomes active,
 * the overlays hide again and Time.timeScale is back at 1.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.LoadingScreen;
using Xunit;

public class LoadingTests : EngineTest
{
    /// <summary>
    /// Set by StartLoadingScene or by the no-ad test; HubShown reads it.
    /// </summary>
    LoadingScreen loadingScreen;

    void StartLoadingScene()
    {
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Loading);
        loadingScreen = LoadingScreen.Instance;
    }

    /// <summary>
    /// Runs at most 300 frames until Hub is active and the overlay is hidden, returning whether
    /// that happened.
    /// </summary>
    bool HubShown()
    {
        return EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Hub && !loadingScreen.OverLay.activeSelf, 300);
    }

    [Fact]
    public void LoadDuringAdCooldownStillShowsTheScene()
    {
        StartLoadingScene();
        loadingScreen.Load(Scenes.Hub);
        Assert.True(loadingScreen.OverLay.activeSelf);

        EngineLoop.Run(5);
        // Progress and the bar hold at 0.9 while the load waits to be shown.
        Assert.Equal(0.9f, loadingScreen.Progress, 3);
        Assert.Equal(0.9f, loadingScreen.loadingBar.fillAmount, 3);

        // A second Load by index while the first is pending leaves progress at 0.9.
        loadingScreen.Load(1);
        Assert.Equal(0.9f, loadingScreen.Progress, 3);

        Assert.True(HubShown());
        Assert.False(loadingScreen.BlackOverLay.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void FailedAdAfterCooldownShowsTheSceneByIndex()
    {
        StartLoadingScene();
        // With time scale 0 before the load and no ad filled, the ad fails, Hub is shown and the
        // scale is back at 1.
        Time.timeScale = 0;
        EngineLoop.Step(181f);

        loadingScreen.Load(1);

        Assert.True(HubShown());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(AdsHandler.Instance != null);
    }

    [Fact]
    public void ClosedAdShowsTheSceneAndASecondLoadWorks()
    {
        StartLoadingScene();
        EngineLoop.Step(181f);
        AdsHandler.Instance.FillAd();

        loadingScreen.Load(Scenes.Hub);
        EngineLoop.Run(10);
        // With a filled ad, the black overlay shows and Loading stays the active scene until
        // CloseAd.
        Assert.True(loadingScreen.BlackOverLay.activeSelf);
        Assert.Equal(Scenes.Loading, SceneManager.GetActiveScene().name);

        AdsHandler.Instance.CloseAd();
        Assert.True(HubShown());

        // A second Load after the first finished shows the overlay again and still reaches Hub.
        loadingScreen.Load(Scenes.Hub);
        Assert.True(loadingScreen.OverLay.activeSelf);
        Assert.True(HubShown());
    }

    [Fact]
    public void WithoutAnAdComponentTheSceneShowsWithoutTheBlackOverlayAndAFakeLoadRunsItsCallback()
    {
        Scenes.Register();
        // This scene builds a LoadingScreen with no ad component; DontDestroyOnLoad keeps it
        // through the switch to Hub.
        SceneManager.RegisterScene("NoAd", () =>
        {
            LoadingScreen screen = Make<LoadingScreen>();
            screen.OverLay = new GameObject("OverLay");
            screen.BlackOverLay = new GameObject("BlackOverLay");
            screen.BlackOverLay.SetActive(false);
            screen.loadingBar = Make<Image>();
            UnityEngine.Object.DontDestroyOnLoad(screen.gameObject);
        });
        SceneManager.LoadScene("NoAd");
        loadingScreen = LoadingScreen.Instance;
        bool blackShown = false;

        loadingScreen.Load(Scenes.Hub);
        // The black overlay is sampled every frame, because it could show and hide between
        // asserts.
        for (int frame = 0; frame < 300 && SceneManager.GetActiveScene().name != Scenes.Hub; frame++)
        {
            EngineLoop.Step();
            blackShown |= loadingScreen.BlackOverLay.activeSelf;
        }

        Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
        Assert.False(blackShown);
        Assert.False(loadingScreen.OverLay.activeSelf);

        int fakeLoadsDone = 0;
        // LoadFake runs its callback within 60 frames of 0.1 seconds, both inside the cooldown
        // with true and after 181 seconds without it.
        loadingScreen.LoadFake(() => fakeLoadsDone++, true);
        EngineLoop.Run(60, 0.1f);
        Assert.Equal(1, fakeLoadsDone);
        EngineLoop.Step(181f);
        loadingScreen.LoadFake(() => fakeLoadsDone++);
        EngineLoop.Run(60, 0.1f);
        Assert.Equal(2, fakeLoadsDone);
        Assert.False(loadingScreen.OverLay.activeSelf);
    }

    [Theory]
    [InlineData(181f)]
    [InlineData(1f)]
    public void FakeLoadingRunsItsCallbackOnceWhenTheAdFailsOrInTheCooldown(float startTime)
    {
        StartLoadingScene();
        EngineLoop.Step(startTime);
        // The scene holding StartFakeLoading loads additively; the log must contain exactly one
        // UnLoadLevel line, with the start time either after the cooldown (181) or inside it (1).
        SceneManager.RegisterScene("FakeLoading", () => new GameObject("Fake").AddComponent<StartFakeLoading>());
        string log = Log(() =>
        {
            SceneManager.LoadScene("FakeLoading", LoadSceneMode.Additive);
            Assert.True(SceneManager.GetSceneByName("FakeLoading").isLoaded);

            EngineLoop.Run(30);
        });

        Assert.Single(log.Split('\n'), line => line.Trim() == "StartFakeLoading - UnLoadLevel");
        Assert.False(SceneManager.GetSceneByName("FakeLoading").isLoaded);
        Assert.False(loadingScreen.OverLay.activeSelf);
        Assert.False(loadingScreen.BlackOverLay.activeSelf);
    }

    [Fact]
    public void ProgressBarShowsFillAndPercent()
    {
        StartLoadingScene();
        ProgressBar bar = loadingScreen.GetComponent<ProgressBar>();
        loadingScreen.Load(Scenes.Hub);

        EngineLoop.Run(5);

        Assert.Equal(0.9f, bar.Bar.fillAmount, 3);
        // Fill 0.9 is written as 90%.
        Assert.Equal("90%", bar.Text.text);
    }

    [Fact]
    public void LoadingTextAddsADotEveryTwoSeconds()
    {
        Text text = Make<Text>();
        text.text = "Loading";
        LoadingText loadingText = text.gameObject.AddComponent<LoadingText>();
        loadingText.textComponent = text;

        // The first dot comes after 0.1 seconds, then one per step just past two seconds, wrapping
        // from three dots back to one.
        EngineLoop.Step(0.1f);
        Assert.Equal("Loading.", text.text);
        EngineLoop.Step(2.05f);
        Assert.Equal("Loading..", text.text);
        EngineLoop.Step(2.05f);
        Assert.Equal("Loading...", text.text);
        EngineLoop.Step(2.05f);
        Assert.Equal("Loading.", text.text);
    }

    [Fact]
    public void AdWhenLoadedReportsCloseOrFail()
    {
        ShowAdWhenLoaded ad = Make<ShowAdWhenLoaded>();
        int closed = 0, failed = 0;
        ad.OnCloseCallBack += () => closed++;
        ad.OnFailCallBack += () => failed++;

        // With no AdsHandler, Show reports a close; with a handler but no ad it reports a fail;
        // with NoAds it closes; a filled ad closes on CloseAd, which also clears onContinue.
        ad.Show();
        Assert.Equal(1, closed);

        AdsHandler handler = Make<AdsHandler>();
        ad.Show();
        Assert.Equal(1, failed);
        Assert.Equal(1, closed);

        handler.NoAds = true;
        ad.Show();
        Assert.Equal(2, closed);

        handler.NoAds = false;
        handler.FillAd();
        ad.Show();
        handler.CloseAd();
        Assert.Equal(3, closed);
        Assert.Null(handler.onContinue);
    }

    [Fact]
    public void MediatedAdClosesOnCloseFailOrTimeout()
    {
        AdsHandler handler = Make<AdsHandler>();
        ShowMediatedAdOnLoad ad = Make<ShowMediatedAdOnLoad>();
        // With timeoutLength 3 and time scale 0, there is no close at 2 seconds but one by 4, so
        // the zero time scale does not hold the timeout back.
        ad.timeoutLength = 3;
        int closed = 0, failed = 0;
        ad.OnCloseCallBack += () => closed++;
        ad.OnFailCallBack += () => failed++;

        handler.FillAd();
        ad.Show();
        handler.CloseAd();
        Assert.Equal(1, closed);

        handler.FillAd();
        ad.Show();
        // A failed ad reports both a fail and a close.
        handler.handleFailed();
        Assert.Equal(1, failed);
        Assert.Equal(2, closed);

        handler.NoAds = true;
        Time.timeScale = 0;
        ad.Show();
        EngineLoop.Step(2f);
        Assert.Equal(2, closed);
        EngineLoop.Step(2f);
        Assert.Equal(3, closed);
    }
}
