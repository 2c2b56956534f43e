/*
 * End-to-end tests that drive the game through a Host, which takes text commands such as "menu",
 * "play", "tap", "drag 1" or "wait 8" and advances frames. Each test starts a Host over its own
 * temporary folder for the saved JSON files and captures standard output, so printed dialogs and
 * sound lines can be asserted. The tests then check the fishing state machine, the inventory, the
 * spawned Text objects and the files saved on disk. WaitFor steps frames until a fishing state is
 * reached, and the tests rely on particular seeds for their outcomes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using States = FishingModeController.FishingStates;

// The engine stand-in is static, as Unity is one engine a process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets an empty folder. A second
    /// Start within the same test reuses it and so sees what the first Host saved.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter screen = new StringWriter();
    Host host;

    public GameTests()
    {
        // The AudioSource stub prints "sound: " lines to standard output, and the host's dialogs
        // appear there too, so screen collects both for assertions. Debug.Log writes to standard
        // error and is not captured.
        Console.SetOut(screen);
    }

    Host Start(params string[] lines)
    {
        // A new Host replaces the previous one but keeps the same folder, which simulates a
        // restart of the game.
        host = new Host(folder);
        Play(lines);
        return host;
    }

    void Play(params string[] lines)
    {
        foreach (var line in lines)
            host.Do(line);
    }

    void WaitFor(States state)
    {
        // The 5000-frame cap stops a state that is never reached from looping forever. The Assert
        // then fails and shows the state that was reached instead.
        for (int frame = 0; frame < 5000 && host.controller.fishingState != state; frame++)
            host.Run(Time.deltaTime);
        Assert.Equal(state, host.controller.fishingState);
    }

    string[] Texts()
    {
        return Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();
    }

    /// <summary>Casts with the strong rod and a spoon at 14 m, strikes the bite and reels it in.</summary>
    void CatchUpToTheDialog(int seed)
    {
        Start("menu", "type Anna", "ok", "seed " + seed, "play", "spot 0 -100", "tackle 1 1 0 worm", "tap");
        WaitFor(States.WaitForPunch);
        Play("drag 1", "wait 8");
    }

    [Fact]
    public void FirstStartAsksTheNameAndTheNextShowsIt()
    {
        Start("menu");
        Assert.Contains("  Enter your name\n  [ ]\n", screen.ToString());
        // "quit" is what saves the name, and the second Start below must load it and skip the name
        // dialog.
        Play("type Anna", "ok", "quit");
        Start("menu");
        Assert.Null(Object.FindObjectOfType<InputStringDialog>());
        Assert.Equal("Anna", Object.FindObjectOfType<NickNameText>().GetComponent<Text>().text);
    }

    [Fact]
    public void InventoryIsLoadedWithIdsRefreshedByNameAndSavedOnPauseAndQuit()
    {
        // The saved ids 7 and 0 are stale. After loading, they must be replaced by the catalogue
        // positions of Wobbler and Strong rod, which the asserts expect to be 1.
        File.WriteAllText(folder + "/Inventory.json", "{\"availableBaits\":[{\"baits\":[]},{\"baits\":[{\"name\":\"Wobbler\"}]},{\"baits\":[]}]," +
            "\"baitsIds\":[{\"id\":[]},{\"id\":[7]},{\"id\":[]}],\"availableRods\":[{\"name\":\"Strong rod\"}],\"rodsIds\":[0],\"worms\":[],\"goldAmount\":5}");
        Start("menu");
        var inventory = GameInformation.Instance.inventory.inventoryContainer;
        Assert.Equal(new[] { 1 }, inventory.baitsIds[1].id);
        Assert.Equal(new[] { 1 }, inventory.rodsIds);
        // Deleting the file proves that "pause" writes it anew, together with FriendList.json.
        File.Delete(folder + "/Inventory.json");
        Play("pause");
        Assert.True(File.Exists(folder + "/Inventory.json") && File.Exists(folder + "/FriendList.json"));
        // Gold is changed after the pause save, so the 42 found in the file shows that quitting
        // saves again.
        GameInformation.Instance.inventory.Gold = 42;
        Play("quit");
        Assert.Contains("\"goldAmount\":42", File.ReadAllText(folder + "/Inventory.json"));
    }

    [Fact]
    public void AnUnreadableInventoryGivesAFreshOne()
    {
        // Unparsable JSON must give the defaults: three bait groups, 100 silver and no worms.
        File.WriteAllText(folder + "/Inventory.json", "not json");
        Start("menu");
        var inventory = GameInformation.Instance.inventory;
        Assert.Equal(3, inventory.inventoryContainer.availableBaits.Length);
        Assert.Equal(100, inventory.Silver);
        Assert.True(inventory.isWormsAreEmpty());
    }

    [Fact]
    public void InventoryCallsAddAndReportChanges()
    {
        Start("menu");
        var gi = GameInformation.Instance;
        var inventory = gi.inventory;
        int reported = 0;
        // The handler packs the passed value and the Silver it reads at call time into one number.
        // 150100 means the event received 150 while Silver still read 100.
        inventory.onSilverChange += value => reported = value * 1000 + inventory.Silver;
        inventory.Silver = 150;
        Assert.Equal(150100, reported);
        inventory.AddBait(0, gi.baitInfo[0].baits[1]);
        inventory.RefreshBaitsId(0, gi.baitInfo[0]);
        inventory.AddRod(gi.rodInfo.rods[1]);
        inventory.RefreshRodId(gi.rodInfo);
        inventory.LoadWorms(gi.wormsInfo);
        Assert.Equal(new[] { 1 }, inventory.inventoryContainer.baitsIds[0].id);
        Assert.Equal(new[] { 1 }, inventory.inventoryContainer.rodsIds);
        Assert.Equal("Bloodworm", inventory.GetWorm(1).name);
    }

    [Fact]
    public void CataloguesAreBuiltInOrder()
    {
        // The second element has no chance field. The test checks only that names come back in
        // array order.
        var baits = GSFUJsonHelper.JsonArray<TemporaryBait>("[{\"name\":\"Bread\",\"chance\":0.5},{\"name\":\"Corn\"}]");
        Assert.Equal(new[] { "Bread", "Corn" }, baits.Select(b => b.name));
        var bait = new Bait(baits[0].name, Fish.FishType.Herbivore, 5);
        bait.AddFishProb("Карась", 0.7f);
        bait.AddFishProb("Лещ", baits[0].chance);
        Assert.Equal(new[] { "Карась", "Лещ" }, bait.fishProbability.Select(p => p.fishName));
        var info = ScriptableObject.CreateInstance<BaitInfo>();
        info.AddBait(bait);
        // Adding a second bait must grow the array while keeping the first Bait as the same
        // reference.
        info.AddBait(new Bait());
        Assert.Same(bait, info.baits[0]);
        Assert.Equal(2, info.baits.Length);
    }

    [Fact]
    public void ACatchShowsTheFishInTheCurrentLanguageAndAddsItOnOk()
    {
        CatchUpToTheDialog(3);
        // The first Text is left out of the check. The 2340 g pike pays +234 silver and +2 gold,
        // matching the player's earnings asserted below.
        Assert.Equal(new[] { "You caught: Pike, 2340 g", "+234", "+2" }, Texts().Skip(1));
        Play("ok");
        var player = GameInformation.Instance.sessionManager.player;
        Assert.Equal(2340, player.TotalGrams());
        Assert.Equal((2, 234), (player.GoldEarned, player.SilverEarned));
        var bottom = host.controller.bottom;
        // After "ok", the bottom holds one active child, while the caught fish itself has no
        // parent. After 32 seconds the fish's Animator is disabled.
        Assert.True(bottom.childCount == 1 && bottom.GetChild(0).gameObject.activeSelf);
        var fish = Object.FindObjectOfType<FishLifeTime>();
        Assert.Null(fish.transform.parent);
        Play("wait 32");
        Assert.False(fish.transform.GetChild(0).GetComponent<Animator>().enabled);

        // The next catch must show its message in Russian once the language is switched.
        Play("language Russian", "tap");
        WaitFor(States.WaitForPunch);
        Play("drag 1", "wait 8");
        Assert.StartsWith("Вы поймали: ", Texts()[1]);
    }

    [Fact]
    public void AClickedFishBouncesUp()
    {
        CatchUpToTheDialog(3);
        // "no" declines the catch dialog. The clicked fish's velocity can be read directly because
        // the Rigidbody stub adds the impulse to it.
        Play("no", "click fish");
        var velocity = Object.FindObjectOfType<FishBounce>().GetComponent<Rigidbody>().velocity;
        Assert.InRange(velocity.y, 1f, 3f);
    }

    [Theory]
    [InlineData(253, "The fish got away")]
    [InlineData(94, "The rod broke")]
    [InlineData(151, "The bait is lost")]
    public void ATooHeavyFishIsLost(int seed, string message)
    {
        // Each seed leads to a different loss. After "ok" and "tap", a lost fish leaves the rod
        // ready to cast again (PutRod). A broken rod or a lost bait sends the player back to
        // PickTackle.
        Start("seed " + seed, "play", "spot 0 -200", "tackle 0 1 0 worm", "tap");
        WaitFor(States.WaitForPunch);
        Play("drag 1", "wait 15");
        Assert.Contains(message, Texts());
        Play("ok", "tap");
        Assert.Equal(message == "The fish got away" ? States.PutRod : States.PickTackle, host.controller.fishingState);
        Assert.Empty(GameInformation.Instance.sessionManager.player.fishes);
    }

    [Fact]
    public void HarmlessMistakesAreChecked()
    {
        // Tapping before any tackle is picked must leave the state at PickTackle.
        Start("play", "tap");
        Assert.Equal(States.PickTackle, host.controller.fishingState);
        Play("tackle 1 0 0", "tap");
        WaitFor(States.WaitForPunch);
        // Waiting 3.1 s after the bite without striking must fall back to Fishing. A tap then
        // pulls the rod out and returns to PickTackle, leaving only the name dialog open.
        Play("wait 3.1");
        Assert.Equal(States.Fishing, host.controller.fishingState);
        Play("tap");
        Assert.Equal(States.OutputRod, host.controller.fishingState);
        WaitFor(States.PickTackle);
        Assert.IsType<InputStringDialog>(Assert.Single(Object.FindObjectsOfType<MessageDialog>()));
    }

    [Fact]
    public void TheRodIsDraggedAndDriftsBack()
    {
        Start("play");
        var rod = Object.FindObjectOfType<AnchoredDraggableObject>();
        float reported = 0f;
        rod.onObjectDrag += delta => reported += delta.y;
        Play("drag 1");
        // A downward drag of 1 is reported as a delta of -1. The rod lags behind it, ending
        // between -1 and -0.5, and within 2 s it drifts back to near zero.
        Assert.Equal(-1f, reported, 3);
        Assert.InRange(rod.GetOffset.y, -1f, -0.5f);
        Play("wait 2");
        Assert.InRange(rod.GetOffset.y, -0.001f, 0f);

        // With the component disabled, ReturnToPos still brings the rod back. Moving the rod
        // afterwards is not undone, which shows the return happens once per call.
        rod.enabled = false;
        rod.transform.position = new Vector3(0.5f, 0f);
        rod.ReturnToPos();
        Play("wait 2.1");
        Assert.InRange(rod.transform.position.x, 0f, 0.001f);
        rod.transform.position = new Vector3(0.5f, 0f);
        Play("wait 1");
        Assert.Equal(0.5f, rod.transform.position.x);
    }

    [Fact]
    public void TowardsReturnMovesAtItsSpeedKeepingTheGrabOffset()
    {
        Start();
        // The Camera stub maps screen points to the same world points, so mouse positions are used
        // directly as world positions.
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var rod = new GameObject("Rod").AddComponent<AnchoredDraggableObject>();
        rod.draggingType = AnchoredDraggableObject.ReturningType.Towards;
        rod.returningSpeed = 1f;
        Play("wait 0");
        Input.mousePosition = new Vector3(0.2f, 0f);
        rod.gameObject.SendMessage("OnMouseDown");
        Input.mousePosition = new Vector3(0.2f, 1f);
        rod.gameObject.SendMessage("OnMouseDrag");
        // The grab at x 0.2 and the drag at x 0.2 leave x at 0, which keeps the offset between the
        // rod and the pointer.
        Assert.Equal(0f, rod.transform.position.x);
        rod.gameObject.SendMessage("OnMouseUp");
        Play("wait 0.5");
        // At a speed of 1 unit per second, the expected y corresponds to 26 frames of movement
        // back toward the start.
        Assert.Equal(1f - 26 * Time.deltaTime, rod.transform.position.y, 3);
    }

    [Fact]
    public void TheSpotsDepthComesFromTheDepthMap()
    {
        Start("play", "spot 0 250");
        Assert.Equal(0f, GameInformation.Instance.currentDepth);
        Play("spot 0 -100");
        // -20 * 350 / 499 is about -14.03, the 14 m spot named in CatchUpToTheDialog's summary.
        Assert.Equal(-20f * 350 / 499, GameInformation.Instance.currentDepth, 3);
    }

    [Fact]
    public void FishMassPeaksAtItsHabitableDepth()
    {
        Start("play");
        var fish = new Fish(null, "Щука", "Pike", 8f, Fish.FishType.Predator, 10f);
        // The fish's last constructor argument is 10. Depths 0 and -20 both give the minimum mass
        // of 0.05, while the best of 50 draws at -10 must fall between 5 and 6.6.
        Assert.Equal(0.05f, host.controller.getRandomMassFromDepth(6f, 6.6f, 0f, fish));
        Assert.Equal(0.05f, host.controller.getRandomMassFromDepth(6f, 6.6f, -20f, fish), 3);
        Assert.InRange(Enumerable.Range(0, 50).Max(_ => host.controller.getRandomMassFromDepth(6f, 6.6f, -10f, fish)), 5f, 6.6f);
    }

    [Fact]
    public void ASessionEndsWithResultsAndPaysTheEarnings()
    {
        CatchUpToTheDialog(3);
        Play("ok");
        int gold = 0;
        GameInformation.Instance.inventory.onGoldChange += value => gold = value;
        var session = GameInformation.Instance.sessionManager;
        Assert.Equal(new Vector3(40f, 0f), session.bots[3].position);
        // 480 s is a whole session. It must produce six tick sounds and end with a results table:
        // the player's one fish first, then four bots with nothing.
        Play("wait 480");
        Assert.Equal(6, screen.ToString().Split("sound: tick").Length - 1);
        Assert.Equal(new[] { "Anna  1  2340 g", "Bot1  0  0 g", "Bot2  0  0 g", "Bot3  0  0 g", "Bot4  0  0 g" }, Texts().Skip(1));
        Play("ok", "quit");
        Assert.Equal(2, gold);
        Assert.Null(GameInformation.Instance.sessionManager);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        // Silver is 334 because the starting 100 is added to the 234 earned, and gold is 2 because
        // the 2 earned are added to none.
        Assert.Contains("\"goldAmount\":2,\"silverAmount\":334", File.ReadAllText(folder + "/Inventory.json"));
    }

    [Fact]
    public void ASessionMadeForAGivenPlayerKeepsItAndMakesTheBots()
    {
        Start("menu", "play");
        var player = new Player(new Vector3(1f, 2f), "Anna");
        // Passing an explicit Player must keep that same instance and still create the bots.
        var session = new SessionManager(480f, player);
        Assert.Same(player, session.player);
        Assert.Equal(new Vector3(1f, 2f), session.Position);
        Assert.Equal(new Vector3(40f, 0f), session.bots[3].position);
    }

    [Fact]
    public void MovingBetweenSessionScenesKeepsOneCountdown()
    {
        Start("menu", "play", "wait 10");
        var session = GameInformation.Instance.sessionManager;
        SceneManager.LoadScene("map");
        Play("wait 10", "play");
        Assert.Same(session, GameInformation.Instance.sessionManager);
        // 480 minus two 10 s waits gives about 460. The 1 s range allows for the extra frames the
        // commands run.
        Assert.InRange(session.time, 459f, 460f);
        // After going back to the menu, a full session length passes without the timeout sound.
        Play("menu", "wait 480");
        Assert.DoesNotContain("sound: timeout", screen.ToString());
    }
}
