/*
 * Runs a local GameServer as the HTTP proxy during startup. It checks the cross-promotion on the
 * home menu, the install report and the ad test menu. Each server is stopped right after
 * Fresh.Start returns, so anything the game needs from it is fetched during start.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using GoogleMobileAds.Api;
using Play;
using UnityEngine;
using Xunit;

public class ServerTests
{
    static SpiderScene StartWith(GameServer server)
    {
        // All HttpClient traffic goes through the local server.
        HttpClient.DefaultProxy = new WebProxy(server.Url);
        return Fresh.Start();
    }

    static GameServer Server(bool crossPromoOn, string secret = "YOUR_SIGNATURE_SECRET")
    {
        return GameServer.Start(new GameServer.Settings { crossPromoOn = crossPromoOn, xpName = "Other Game", xpStoreURL = "market://details?id=other", imageWidth = 64, imageHeight = 32, signatureSecret = secret });
    }

    [Fact]
    public void TheHomeMenuShowsTheCrossPromotionThatTheServerTurnsOn()
    {
        Fresh.Device();
        GameServer server = Server(true);
        SpiderScene scene = StartWith(server);
        server.Stop();

        // With the promotion on, the xp menu replaces the left card button, and its name and 64 by
        // 32 image come from the server.
        Assert.True(scene.HomeMenu.xpMenu.activeSelf);
        Assert.False(scene.HomeMenu.LeftCardButton.activeSelf);
        Assert.Equal("Other Game", scene.HomeMenu.xpAppName.text);
        Assert.Equal(64, scene.HomeMenu.image.sprite.texture.width);
        Assert.Equal(32, scene.HomeMenu.image.sprite.texture.height);
        scene.Do("click Button: XP App");
        Assert.Equal("market://details?id=other", Application.OpenedURLs.Single());

        Fresh.Device();
        server = Server(false);
        scene = StartWith(server);
        server.Stop();
        Assert.False(scene.HomeMenu.xpMenu.activeSelf);
        Assert.True(scene.HomeMenu.LeftCardButton.activeSelf);
    }

    [Fact]
    public void TheInstallIsReportedUntilTheServerTakesIt()
    {
        Fresh.Device();
        // A server whose signatureSecret differs from the default still records the install
        // report.
        GameServer refusing = Server(true, "another secret");
        StartWith(refusing);
        refusing.Stop();
        Assert.Single(refusing.Installs);
        Assert.Equal("install", refusing.Installs[0]["method"]);

        GameServer server = Server(true);
        StartWith(server);
        // Two starts against the matching server record only one install and set SentInfoToServer
        // to 1, so the report is not sent a second time.
        StartWith(server);
        server.Stop();
        Assert.Single(server.Installs);
        Assert.Equal(1, PlayerPrefs.GetInt("SentInfoToServer", 0));
    }

    [Fact]
    public void TheAdTestMenuOpensAdsThroughTheAdManagerBesideIt()
    {
        SpiderScene scene = Fresh.Scene();
        TestAdHolder holder = Object.FindObjectOfType<TestAdHolder>();
        holder.TestVideoAd();
        holder.TestInterstitialAd();
        // Ads are recorded in the order they were shown.
        Assert.Equal(new[] { AdManager.AdType.Video, AdManager.AdType.Interstitial }, scene.Ads.Shown);
    }
}
