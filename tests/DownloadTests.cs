// Content packs and the cars pack: packs come from this machine only, a file in a temp folder or a
// server on 127.0.0.1 that sends part of a body and then holds (StallServer).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit creates a new instance for each test. Each test therefore gets its own temp folder holding
/// a 300000-byte pack file, with persistent data and the PlayerPrefs file pointed into that folder.
/// </summary>
public class DownloadTests : Host, IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "packs-" + Guid.NewGuid().ToString("N"));
    readonly string packUrl;
    StallServer server;

    public DownloadTests()
    {
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "pack"), new byte[300000]);
        packUrl = new Uri(Path.Combine(folder, "pack")).AbsoluteUri;
        OnThisMachine();
    }

    /// <summary>
    /// Must be called again after Engine.Reset, because Reset clears Application.dataPath and
    /// PlayerPrefs.file. Setting PlayerPrefsFile also runs PlayerPrefs.Load, which is how a second
    /// start reads the status saved by the first.
    /// </summary>
    void OnThisMachine()
    {
        Engine.PersistentDataPath = Path.Combine(folder, "data");
        Engine.PlayerPrefsFile = Path.Combine(folder, "prefs");
    }

    /// <summary>
    /// Stopping the server ends any held connection. Waiting up to 2 s then lets in-flight fetches
    /// finish before the folder they write into is deleted.
    /// </summary>
    public void Dispose()
    {
        server?.Dispose();
        Engine.WaitForDownloads(2000);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Keeps the server in the field so Dispose can stop it.
    /// </summary>
    string StallUrl() { return (server = new StallServer()).Url; }

    static MainMenu Start(string url)
    {
        // All three pack URLs are the same, so whichever pack the menu fetches comes from this
        // address.
        return StartMenu(new MainMenuSettings { packUrls = new[] { url, url, url } }, Scenes.DownloadsMenuScene);
    }

    [Fact]
    public void CityPackDownloadsFromALocalFileThenTheCityChapterOpens()
    {
        MainMenu menu = Start(packUrl);
        PlayerPrefs.SetInt("unlockCity", 1);
        menu.opencity();
        Assert.True(menu.downloadConfirmationPopUp.activeSelf);
        Assert.Equal("Explore and drive around 2 connecting cities!", menu.downloadText.text);

        // The downloading panel shows as soon as the download is started, before any frame runs.
        menu.StartDownload();
        Assert.True(menu.downloadingPanelPopup.activeSelf);
        Engine.Frame();
        Assert.Equal("0.40%", menu.downloadPercentText.text);
        // Fetches run in real time. This blocks until the fetch ends, and the frames in RunUntil
        // then let the menu notice completion.
        Engine.WaitForDownloads();
        Assert.True(Engine.RunUntil(() => menu.downloadCompletePopup.activeSelf, 10));
        Assert.False(menu.downloadingPanelPopup.activeSelf);
        Assert.Equal(LevelPackManager.Instance.IS_DOWNLOADED, LevelPackManager.Instance.GetPackStatus(0));
        Assert.Empty(Engine.Exceptions);

        // After Reset, OnThisMachine points back to the same folder and reloads the same prefs
        // file. The pack status and the pack file therefore survive, and opencity goes straight to
        // the chapter.
        Engine.Reset();   // a new start still knows the pack, and the chapter opens
        OnThisMachine();
        menu = Start(packUrl);
        menu.opencity();
        Assert.False(menu.downloadConfirmationPopUp.activeSelf);
        Assert.True(menu.cityTest.activeSelf);
        Assert.Equal(GameConstants.Modes.City_test, GameConstants.constants.currentMode);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("offline")]
    [InlineData("cancel")]
    [InlineData("stall")]
    [InlineData("bad address")]
    public void CityPackThatDoesNotArriveIsLeftNotDownloaded(string kind)
    {
        // "bad address" is a file that does not exist; "offline" uses the real file with the
        // network turned off; "cancel" and "stall" use a StallServer.
        MainMenu menu = Start(kind == "bad address" ? packUrl + ".gone" : kind == "offline" ? packUrl : StallUrl());
        LevelPackManager packs = LevelPackManager.Instance;
        menu.opencity();
        // Set after opencity and before StartDownload, so only the download sees the network
        // state.
        Engine.Online = kind != "offline";
        menu.StartDownload();
        if (kind == "bad address")
        {
            // DloadProgress -1: ShowDownloadingProgress cancels it, before CheckProgress looks
            Assert.True(Engine.RunUntil(() => packs.GetPackStatus(0) == packs.NOT_DOWNLOADED, 5));
            Assert.True(menu.downloadingPanelPopup.activeSelf);
        }
        else if (kind != "offline")
        {
            Assert.True(SpinWait.SpinUntil(() => packs.DloadProgress(0) > 0, 10000));   // 100 of 1000 bytes, real time
        }
        if (kind == "cancel")
        {
            menu.CancelDownloadPopup();
            Assert.True(menu.downloadCancelConfirmationPopUp.activeSelf);
            menu.CancelDownloadConfirm();
        }
        // At 1/30 s per frame this runs about 630 frames, enough for two progress checks.
        Engine.Run(21);   // CheckProgress looks every 10 s
        Assert.Equal(packs.NOT_DOWNLOADED, packs.GetPackStatus(0));
        Assert.False(menu.downloadingPanelPopup.activeSelf);
        Assert.False(menu.downloadCompletePopup.activeSelf);
        // A cancelled download raises no network alert, so lastAlert must be null for that case.
        Assert.Equal(kind == "cancel" ? null : "Please check your network", EtceteraAndroid.lastAlert?.title);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("Reset", false)]
    [InlineData("Not Now", false)]
    [InlineData("Reset", true)]
    public void CarTestPackDownloadedThenItsLevelMissingShowsTheTrafficJamAlert(string button, bool baseSceneMissing)
    {
        MainMenu menu = Start(packUrl);
        // Only the base scene license1 is registered; the pack's level "185" never is. With
        // baseSceneMissing, neither exists.
        if (!baseSceneMissing) Engine.RegisterScene("license1", () => { });   // level "185" of the pack is not there
        PlayerPrefs.SetInt("unlockCarTest", 1);
        // Unlocks level 185, so its button can be pressed.
        PlayerPrefs.SetInt("Level185", 1);
        menu.OpencarTest();
        Engine.Frame();
        LevelSelection levels = menu.carTest.GetComponent<LevelSelection>();
        GameObject level = levels.panels[0].transform.GetChild(0).gameObject;
        // The car test pack (pack 2) is not downloaded yet, so pressing the level asks to download
        // it.
        levels.StartCarControl(level);
        Assert.True(levels.downloadConfirmationPopUp.activeSelf);
        levels.StartDownload();
        Engine.WaitForDownloads();
        Assert.True(Engine.RunUntil(() => levels.downloadCompletePopup.activeSelf, 10));
        LevelPackManager packs = LevelPackManager.Instance;
        Assert.Equal(packs.IS_DOWNLOADED, packs.GetPackStatus(2));
        levels.CloseDownloadCompletePopup();

        // Now the pack is present but the level scene is not, and the alert is expected within
        // half a second.
        levels.StartCarControl(level);
        Engine.Run(0.5f);
        Assert.Equal("Oops! We’re stuck in a traffic jam.", EtceteraAndroid.lastAlert.title);
        int garages = 0;
        // Counts how many times Garage is built, to check that the menu loads it once after the
        // alert is answered.
        Engine.RegisterScene("Garage", () => garages++);
        Assert.True(EtceteraAndroid.pressAlertButton(button));
        Engine.Run(0.5f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(MainMenu.menu.GetLoadedSceneByName("Garage"));
        Assert.Equal(1, garages);   // the answer goes back to the menu once
        // "Reset" returns the pack to NOT_DOWNLOADED, while "Not Now" leaves it loaded in memory.
        Assert.Equal(button == "Reset" ? packs.NOT_DOWNLOADED : packs.IS_LOADED_IN_MEMORY, packs.GetPackStatus(2));
        Assert.Empty(Engine.Exceptions);
    }

    // The menu's garage showing car 17, the cars pack's first car: cancelled mid-download, then complete.
    [Fact]
    public void CarsPackDownloadCancelledThenCompleteShowsThePackCar()
    {
        var cars = new GameObject[17];
        // Cars 0 to 15 are ordinary. Car 16, the seventeenth, is the one from the cars pack.
        for (int i = 0; i < cars.Length; i++) cars[i] = Scenes.CarPrefab(i < 16 ? "Car " + i : "Pack Car");
        MainMenu menu = StartMenu(new MainMenuSettings { cars = cars, carsPackUrl = StallUrl() }, Scenes.MainMenuWithGarage);
        // Selecting car 16 before the pack exists leaves the garage with no current car.
        PlayerPrefs.SetInt("Car", 16);
        menu.Garage("modes");
        Engine.Frame();
        CarSelect garage = CarSelect.carSelect;
        Assert.True(garage.downloadCarsButton.activeSelf);
        Assert.True(garage.currentCar == null);

        garage.DownloadCars();
        Assert.True(garage.downloadingProgressPanel.activeSelf);
        // StallServer sends 100 of the 1000 bytes it announces, so the percentage stops at 10%.
        // That is the point at which to cancel.
        Assert.True(Engine.RunUntil(() => garage.percentText.text == "10%", 60));
        garage.CancelDownloadCars();
        Assert.False(garage.downloadingProgressPanel.activeSelf);
        // A second of frames after the cancel checks that nothing completes late.
        Engine.Run(1);
        Assert.False(AssetBundleManagerNew.isCarPackDownloaded);
        Assert.True(garage.currentCar == null);

        // Switches the cars pack to the local file, so the second attempt can finish.
        AssetBundleManagerNew.carsUrl = packUrl;
        garage.DownloadCars();
        Engine.WaitForDownloads();
        Assert.True(Engine.RunUntil(() => AssetBundleManagerNew.isCarPackDownloaded, 10));
        Engine.Frame();
        Assert.Equal("Pack Car", garage.currentCar.GetComponent<Cars>().carName);
        Assert.False(garage.downloadCarsButton.activeSelf);
        Assert.False(garage.downloadingProgressPanel.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}

// Answers every request with headers for 1000 bytes, sends 100 and holds (30 s at most).
sealed class StallServer : IDisposable
{
    /// <summary>
    /// Port 0 lets the operating system choose a free port, which is read back when Url is built.
    /// </summary>
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    /// <summary>
    /// The token cancels itself after 30 s, so held connections and the accept loop end even if
    /// Dispose is never called.
    /// </summary>
    readonly CancellationTokenSource stop = new CancellationTokenSource(TimeSpan.FromSeconds(30));
    public readonly string Url;

    public StallServer()
    {
        listener.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/pack";
        Task.Run(async () =>
        {
            // Hold's task is discarded so that the loop goes on accepting other clients while each
            // one is held. Cancellation or listener.Stop throws out of the await, which ends the
            // loop.
            try { while (true) _ = Hold(await listener.AcceptTcpClientAsync(stop.Token)); }
            catch (Exception) { }   // stopped
        });
    }

    async Task Hold(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                // Reads once, up to 4096 bytes, and ignores the request's content.
                await stream.ReadAsync(new byte[4096], stop.Token);
                // Announcing 1000 bytes makes the client expect more than the 100 bytes that
                // follow, so its progress stays at 10%.
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 1000\r\n\r\n"), stop.Token);
                await stream.WriteAsync(new byte[100], stop.Token);
                // Waits until the token is cancelled. The using block then closes the connection.
                await Task.Delay(Timeout.Infinite, stop.Token);
            }
            catch (Exception) { }   // stopped or the client went away
        }
    }

    /// <summary>
    /// Cancelling first ends every Hold and the accept wait; Stop then releases the port.
    /// </summary>
    public void Dispose()
    {
        stop.Cancel();
        listener.Stop();
    }
}
