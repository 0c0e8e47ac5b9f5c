/*
 * Plays the in-land features through the shared test base: each test starts in an entered land and
 * drives the game through `Run` command strings such as taps, holds, panel clicks and
 * `@join`/`@rpc` lines for a second player named Bob, then checks blocks, panels, object records
 * and log output. Blocks are counted with `Blocks()` before and after each step, so every
 * assertion is a difference against that starting count. Tests that need a second player join Bob,
 * leave to the menu and reopen Bob's room from the rooms list, which leaves this client in a room
 * it is not master of.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InGameTests : GameTest
{
    /// <summary>
    /// Every test here starts inside a land, so the facts below never enter one themselves.
    /// </summary>
    public InGameTests() { EnterLand(); }

    [Fact]
    public void EnteringShowsTheCharacterWithTheOrbitingCameraAndTheHud()
    {
        Assert.Same(PlayerController.inst.player.transform, Camera.main.GetComponent<MouseOrbit>().target);
        Assert.True(Ui.JoysticPanel.Visible && Ui.JumpPanel.Visible && Ui.GamePanel.Visible && Ui.MoneyPanel.Visible);
        Assert.False(Ui.MenuPanel.Visible);
        // The orbit point sits 2 units above the character's feet, and the camera is expected 10
        // units from it, compared to one decimal place.
        Vector3 target = PlayerController.inst.player.transform.position + new Vector3(0, 2, 0);
        Assert.Equal(10, (Camera.main.transform.position - target).magnitude, 1);
        Input.axes["Mouse ScrollWheel"] = 10;
        Engine.Frame();
        // `MouseOrbit.distance` is static, so it is read, then set back to 10 before the check, or
        // later tests would start at the zoomed distance.
        float zoomed = MouseOrbit.distance;
        MouseOrbit.distance = 10;
        Assert.True(zoomed > 0);
    }

    [Fact]
    public void TapPutsTheSelectedBlockAndHoldRemovesOneForEveryPlayer()
    {
        int before = Blocks();
        // The tap adds exactly one block, and the log must show the `SetBlock` RPC going to Bob,
        // so the change is sent rather than applied only locally.
        Run("@join Bob", "tap 400 300");
        Assert.Equal(before + 1, Blocks());
        Assert.Matches(@"RPC SetBlock\(\(.+\), 0\) sent to Bob", output.ToString());
        Run("hold 400 300");
        Assert.Equal(before, Blocks());
        // Bob's RPC sets block index 4 at (2,10,2), which the test expects to be "Wood"; the net
        // count is before + 1 − 1 + 1 = before + 1.
        Run("@rpc Bob SetBlock 2,10,2 4");
        Assert.Equal("Wood", Map.instance.GetBlock(2, 10, 2).name);

        // Leaving and reopening Bob's room from the list makes this client a non-master, and the
        // map it receives must still hold Bob's Wood block and the before + 1 count.
        Run("GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick", "MenuPanel.RoomsClick", "RoomsPanel.Units[0].Use");
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal("Wood", Map.instance.GetBlock(2, 10, 2).name);
        Assert.Equal(before + 1, Blocks());
    }

    [Fact]
    public void NothingIsBuiltWhileBuildingIsNotAllowedOrWhileEditing()
    {
        int before = Blocks();
        Run("@join Bob", "GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick", "MenuPanel.RoomsClick", "RoomsPanel.Units[0].Use",
            "@rpc Bob ChangeCanBuild false", "tap 400 300", "hold 400 300");
        Assert.EndsWith(" has taken away your right to build", Ui.BanerPanel.Text);
        Assert.Equal(before, Blocks());
        Run("@rpc Bob ChangeCanBuild true");
        Assert.Equal("You may build again", Ui.BanerPanel.Text);
        // While the chat field holds unsent text, a tap must not build.
        Run("ChatPanel.InputText = hi", "tap 400 300");
        Assert.Equal(before, Blocks());
        Run("ChatHelper.Send", "hold 400 300");
        // `--before` lowers the baseline itself, so the final check compares against the count
        // after this removal.
        Assert.Equal(--before, Blocks());
        // With building allowed again, an object is placed first so that the next tap at 400 150
        // hits it and opens the edit panel; the tap at 400 300 during editing must not add a
        // block.
        PlaceObject("Furniture", 1, "tap 400 150");
        Run("GamePanel.InventoryClick", "InventoryPanel.Folders[0].Use", "InventoryPanel.Units[1].Use", "tap 400 150", "tap 400 300");
        Assert.True(Ui.EditObjectPanel.Visible);
        Assert.Equal(before, Blocks());
    }

    [Fact]
    public void InventoryShowsFoldersAndTheIconFollowsTheChoice()
    {
        Run("GamePanel.InventoryClick");
        Assert.Equal(new[] { "Blocks", "Furniture", "Outdoor" }, Ui.InventoryPanel.Folders.Select(f => f.Name));
        Run("InventoryPanel.Folders[0].Use");
        Assert.Equal(new[] { "Remove", "Grass", "Dirt", "Sand", "Stone", "Wood" }, Ui.InventoryPanel.Units.Select(u => u.Name));
        Run("InventoryPanel.CloseClick");
        // Closing from the unit list goes back to the three folders; a second close is needed to
        // hide the panel.
        Assert.Equal(3, Ui.InventoryPanel.Folders.Count);
        Run("InventoryPanel.Folders[2].Use");
        Assert.Equal(new[] { "Tree", "Spawner" }, Ui.InventoryPanel.Units.Select(u => u.Name));
        // Unit 1 of the Outdoor folder ("Spawner") is expected to cost 40 gold.
        Assert.Equal(40, Ui.InventoryPanel.Units.GetItem(1).GoldPrice);
        Run("InventoryPanel.CloseClick", "InventoryPanel.CloseClick");
        Assert.False(Ui.InventoryPanel.Visible);

        // Unit 2 of the Blocks folder is "Dirt", so the icon and the builder's log line both name
        // Dirt.
        Run("GamePanel.InventoryClick", "InventoryPanel.Folders[0].Use", "InventoryPanel.Units[2].Use");
        Assert.Equal("Dirt icon", InventoryIcon.instance.icon.name);
        Run("tap 400 300");
        Assert.Contains("Builder: Dirt put at", output.ToString());
        // Unit 0 of the Blocks folder is the "Remove" entry, and selecting it switches the icon as
        // well.
        Run("GamePanel.InventoryClick", "InventoryPanel.Folders[0].Use", "InventoryPanel.Units[0].Use");
        Assert.Equal("Remove icon", InventoryIcon.instance.icon.name);
    }

    [Fact]
    public void RemoveEntryRemovesInsteadOfBuilding()
    {
        int before = Blocks();
        // With "Remove" selected, a tap deletes a block instead of placing one, so the count drops
        // by one.
        Run("GamePanel.InventoryClick", "InventoryPanel.Folders[0].Use", "InventoryPanel.Units[0].Use", "tap 400 300");
        Assert.Equal(before - 1, Blocks());
    }

    [Fact]
    public void NewObjectUnpaidShowsNoManeyAndGoes()
    {
        // The folder is opened by name here, not by index; unit 1 of Furniture is the chair.
        Run("GamePanel.InventoryClick", "InventoryPanel.OpenFolder Furniture", "InventoryPanel.Units[1].Use", "tap 400 150");
        Assert.True(Ui.EditObjectPanel.Visible);
        GameObject chair = MapObjectController.inst.editable;
        Assert.Equal("Chair(Clone)", chair.name);
        Vector3 first = chair.transform.position;
        // Rotation is set on the edit panel and a tap elsewhere moves the chair, so both the angle
        // and the position must change before it is applied.
        Run("EditObjectPanel.Rotation = 90", "tap 300 200");
        Assert.Equal(90, chair.transform.eulerAngles.y, 1);
        Assert.NotEqual(first, chair.transform.position);
        // Applying with a zero balance shows the money banner, records no object and destroys the
        // chair; `Assert.False(chair)` relies on Unity's bool conversion turning false for a
        // destroyed object.
        Run("EditObjectPanel.Apply");
        Assert.Equal("Not enough money", Ui.BanerPanel.Text);
        Assert.Empty(MapObjectController.inst.objectList);
        Assert.False(chair);
    }

    [Fact]
    public void NewObjectPaidIsPlacedForEveryPlayer()
    {
        Run("@join Bob");
        // `PlaceObject` is expected to finish editing, since the panel must be hidden and the
        // chair must be the only record, announced to Bob through `CreateObjectInst` with type 1.
        GameObject chair = PlaceObject("Furniture", 1, "tap 400 150");
        Assert.False(Ui.EditObjectPanel.Visible);
        Assert.Same(chair, MapObjectController.inst.objectList.Single().go);
        Assert.Contains("RPC CreateObjectInst(1, ", output.ToString());
    }

    [Fact]
    public void EditingMovesAndTurnsOrRemovesAnObject()
    {
        GameObject chair = PlaceObject("Furniture", 1, "tap 400 150");
        Vector3 placed = chair.transform.position;
        Run("tap 400 150");
        Assert.True(Ui.EditObjectPanel.Visible);
        // Closing without applying must undo both the 30° turn and the move.
        Run("EditObjectPanel.Rotation = 30", "tap 300 200", "EditObjectPanel.Close");
        Assert.Equal(placed, chair.transform.position);
        Assert.Equal(0, chair.transform.eulerAngles.y, 1);

        Run("tap 400 150");
        // Rotation is absolute, not added: setting 30 and then 45 gives 45, not 75.
        Ui.EditObjectPanel.Rotation = 30;
        Ui.EditObjectPanel.Rotation = 45;
        Assert.Equal(45, chair.transform.eulerAngles.y, 1);
        // The applied record must copy the chair's new transform, rotation 45 and the moved
        // position.
        Run("tap 300 200", "EditObjectPanel.Apply");
        MapObject mo = MapObjectController.inst.objectList.Single();
        Assert.Equal(45, mo.rotation);
        Assert.Equal(chair.transform.position, mo.position);
        Assert.NotEqual(placed, mo.position);

        // The chair now stands at 300 200, so tapping there selects it again for removal.
        Run("tap 300 200", "EditObjectPanel.Remove");
        Assert.Empty(MapObjectController.inst.objectList);
    }

    [Fact]
    public void ActionPutsTheCharacterOnItsPlaceUntilItsTimeEnds()
    {
        // Furniture unit 0 is the bed, whose only action is "Sleep".
        GameObject bed = PlaceObject("Furniture", 0, "tap 400 150");
        Run("tap 400 150");
        Assert.Equal("Sleep", Ui.SelectedObjectPanel.Actions.Single().Name);
        Run("SelectedObjectPanel.Actions[0].Use");
        PlayerAction action = bed.GetComponentsInChildren<PlayerAction>().Single();
        GameObject me = PlayerController.inst.player;
        Assert.Equal(action.transform.position, me.transform.position);
        Assert.Equal("Sleep", me.GetComponent<Animator>().state);
        // While the action runs its spot is busy, the bed cannot be edited, and tapping it offers
        // no actions.
        Assert.True(action.isBusy);
        Assert.False(MapObjectController.inst.CanEditObject(bed));
        Run("tap 400 150");
        Assert.Empty(Ui.SelectedObjectPanel.Actions);
        // Waiting 5 seconds lets the action end on its own, freeing the spot and returning the
        // character to "Idle".
        Run("SelectedObjectPanel.Close", "wait 5");
        Assert.False(action.isBusy);
        Assert.Equal("Idle", me.GetComponent<Animator>().state);

        // Cancelling from the game panel must both free the spot and unfreeze the player.
        Run("tap 400 150", "SelectedObjectPanel.Actions[0].Use", "GamePanel.CancelAnimClick");
        Assert.False(action.isBusy);
        Assert.False(PlayerController.inst.isFreeze);

        // Leaving a room during an action must not leave the character unable to move in the next
        // room.
        Run("@join Bob", "tap 400 150", "SelectedObjectPanel.Actions[0].Use", "GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick",
            "MenuPanel.RoomsClick", "RoomsPanel.Units[0].Use");
        Assert.True(PlayerController.inst.canMove);
    }

    [Fact]
    public void EmotePlaysForEveryPlayerAndCancelStopsIt()
    {
        Run("GamePanel.AnimsClick");
        // The emote list mirrors `PlayerController.inst.anims` in order; entry 1 is expected to be
        // "Dance".
        Assert.Equal(PlayerController.inst.anims, Ui.AnimsPanel.Anims.Select(a => a.Name));
        Run("AnimsPanel.Anims[1].Use");
        Assert.Equal("Dance", PlayerController.inst.player.GetComponent<Animator>().state);
        Assert.True(Ui.GamePanel.IsAnim);
        Run("GamePanel.CancelAnimClick");
        Assert.Equal("Idle", PlayerController.inst.player.GetComponent<Animator>().state);
        Assert.False(Ui.GamePanel.IsAnim);
    }

    [Fact]
    public void LeavingAsksToSaveThenOpensTheMenu()
    {
        Run("GamePanel.GameMenuClick");
        Assert.True(Ui.GameMenuPanel.BanVisible);
        Run("GameMenuPanel.ExitClick");
        Assert.True(Ui.MsgSaveLandPanel.Visible);
        // "Yes" leads to the slot list, and slot 3 takes the land's name; level 0 is the menu
        // scene.
        Run("MsgSaveLandPanel.YesClick", "LandsPanel.Use3");
        Assert.Equal("My land", PlayerPrefs.GetString("name3"));
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(Ui.MenuPanel.Visible);

        EnterLand("Other");
        // Declining the save prompt in a land named "Other" must leave slot 3 unchanged.
        Run("GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal("My land", PlayerPrefs.GetString("name3"));
    }

    [Fact]
    public void ObjectsSavedWithALandComeBack()
    {
        GameObject bed = PlaceObject("Furniture", 0, "tap 400 150");
        PlaceObject("Outdoor", 0, "tap 300 200");
        Vector3 place = bed.transform.position;
        // The land is saved to slot 1, left without the prompt's save, then reopened from slot 1,
        // so the objects come only from that saved slot.
        Run("GamePanel.GameMenuClick", "GameMenuPanel.SaveClick", "LandsPanel.Use1", "GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick",
            "MenuPanel.LandsClick", "LandsPanel.Use1", "SavedLandStartPanel.StartRoom");
        // The bed comes back as type 0 and the first Outdoor object as type 2, and the bed keeps
        // its exact position.
        Assert.Equal(new[] { 0, 2 }, MapObjectController.inst.objectList.Select(o => o.type).OrderBy(t => t));
        Assert.Equal(place, MapObjectController.inst.objectList.First(o => o.type == 0).go.transform.position);
    }
}
