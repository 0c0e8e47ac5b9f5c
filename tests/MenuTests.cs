/*
 * Covers the menu flows before a land is entered: connection, character and name choice that
 * persist across `Restart`, creating rooms from a new land, standard cards, saved slots and
 * chamber files, and joining, filtering and failing to join rooms. Room state is read straight
 * from `PhotonNetwork`, whose room names carry the fixed prefix checked below, and saved data from
 * `PlayerPrefs` or the data folder. Several tests create a room with Bob and then come back
 * through the rooms list, so one client plays both host and guest.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartConnectsAndShowsTheMenuWithUnpaidBalances()
    {
        Assert.True(PhotonNetwork.connected);
        Assert.True(Ui.MenuPanel.Visible && Ui.MoneyPanel.Visible);
        // A fresh start has no money in either currency.
        Assert.Equal("0", Ui.MoneyPanel.Gold);
        Assert.Equal("0", Ui.MoneyPanel.Premium);
    }

    [Fact]
    public void ChosenCharacterStandsOnThePivotAndIsRememberedAfterARestart()
    {
        Run("MenuPanel.PlayersClick");
        // The selector lists `Scenes.Characters`; entry 1 is expected to spawn "Knight v1.2" at
        // (0,0,5).
        Assert.Equal(Scenes.Characters, Ui.PlayerPanel.Players.Select(p => p.Name));
        Run("PlayerPanel.Players[1].Use");
        Assert.Equal("Knight v1.2(Clone)", PlayerController.inst.player.name);
        Assert.Equal(new Vector3(0, 0, 5), PlayerController.inst.player.transform.position);
        Run("PlayerPanel.CloseClick");
        Assert.True(Ui.MenuPanel.Visible);

        // The choice must survive a restart and also be the character used inside a land.
        Restart();
        Assert.Equal("Knight v1.2(Clone)", PlayerController.inst.player.name);
        EnterLand();
        Assert.Equal("Knight v1.2(Clone)", PlayerController.inst.player.name);
    }

    [Fact]
    public void NameIsKeptAndIsTheNicknameInRooms()
    {
        // Without a saved name, a default starting with "Guest " is shown.
        Assert.StartsWith("Guest ", Ui.NamePanel.Name);
        Run("NamePanel.Name = Alice");
        Restart();
        Assert.Equal("Alice", Ui.NamePanel.Name);
        EnterLand();
        Assert.Equal("Alice", PhotonNetwork.player.NickName);
    }

    [Fact]
    public void NewLandOpensTheGameSceneOnTheGeneratedIsland()
    {
        Run("MenuPanel.GameClick");
        // A new room form defaults to building allowed and 20 players; changing the island options
        // must produce a new preview texture.
        Assert.True(Ui.CreateRoomPanel.CanBuild);
        Assert.Equal(20, Ui.CreateRoomPanel.MaxPlayers);
        Texture2D preview = Ui.CreateRoomPanel.Texture;
        Run("CreateRoomPanel.Left", "CreateRoomPanel.Plus");
        Assert.NotSame(preview, Ui.CreateRoomPanel.Texture);
        Run("CreateRoomPanel.Name = My land", "CreateRoomPanel.Password = pw", "CreateRoomPanel.MaxPlayers = 5", "CreateRoomPanel.Create");

        Assert.Equal(1, Application.loadedLevel);
        Room room = PhotonNetwork.room;
        Assert.Equal("sl.V.1.04_My land", room.Name);
        Assert.Equal(5, room.MaxPlayers);
        Assert.Equal("pw", room.CustomProperties["password"]);
        // `isBuild` is stored as the string "True", and the room's map equals the decoded
        // `mapFromString`.
        Assert.Equal("True", room.CustomProperties["isBuild"]);
        Assert.Equal(Convert.FromBase64String(PhotonController.instance.mapFromString), room.CustomProperties["map"]);
        Vector3 feet = PlayerController.inst.player.transform.position;
        // The player spawns 2 units above the highest block in its column; the `feet.y > 2` check
        // rules out an empty column.
        Assert.Equal(Map.instance.GetMaxY((int)feet.x, (int)feet.z) + 2, feet.y);
        Assert.True(feet.y > 2);
    }

    [Fact]
    public void StandardMapIsChosenFromTheCardsAndOpensARoom()
    {
        Run("MenuPanel.CardsClick");
        Assert.Equal(new[] { "Green Island", "Twin Hills", "Lagoon" }, new[] { Ui.CardsPanel.Name1, Ui.CardsPanel.Name2, Ui.CardsPanel.Name3 });
        Assert.Equal(500, Ui.CardsPanel.Texture3.width);
        Run("CardsPanel.Use4");
        // The fourth card is not a standard map; it opens the new room form instead.
        Assert.True(Ui.CreateRoomPanel.Visible && !Ui.CardsPanel.Visible);
        Run("CreateRoomPanel.CloseClick", "MenuPanel.CardsClick", "CardsPanel.Use2", "CardsPanel.Create");
        // Card 2 maps to `mapData[1]`, and the room name is the map name followed by a space and a
        // suffix.
        Assert.StartsWith("sl.V.1.04_Twin Hills ", PhotonNetwork.room.Name);
        Assert.Equal(Convert.FromBase64String(LoadMap.mapData[1]), PhotonNetwork.room.CustomProperties["map"]);
    }

    [Fact]
    public void LandSavedToASlotIsListedAfterARestartAndOpensARoomOnTheSameMap()
    {
        EnterLand("Saved land");
        Run("GamePanel.GameMenuClick", "GameMenuPanel.SaveClick");
        // The slot list opens in save mode, and slot 2 receives the map as base64 under "map2".
        Assert.False(Ui.LandsPanel.IsLoad);
        Run("LandsPanel.Use2");
        byte[] saved = Convert.FromBase64String(PlayerPrefs.GetString("map2"));

        Restart();
        Run("MenuPanel.LandsClick");
        Assert.Equal("Empty", Ui.LandsPanel.Name1);
        Assert.Equal("Saved land", Ui.LandsPanel.Name2);
        Assert.Equal(500, Ui.LandsPanel.Texture2.width);
        // Starting from the empty slot 1 must not open any room.
        Run("LandsPanel.Use1", "SavedLandStartPanel.StartRoom");
        Assert.Null(PhotonNetwork.room);
        Run("MenuPanel.LandsClick", "LandsPanel.Use2", "SavedLandStartPanel.Password = secret", "SavedLandStartPanel.StartRoom");
        Assert.Equal("sl.V.1.04_Saved land", PhotonNetwork.room.Name);
        Assert.Equal("secret", PhotonNetwork.room.CustomProperties["password"]);
        Assert.Equal(saved, PhotonNetwork.room.CustomProperties["map"]);

        // After a chamber has been opened, saving a land that came from a slot must again open the
        // slot list in save mode, not the chamber save panel.
        Run("GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick", "MenuPanel.CreateChamberClick", "CreateChamberPanel.Create",
            "GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick", "MenuPanel.LandsClick", "LandsPanel.Use2", "SavedLandStartPanel.StartRoom",
            "GamePanel.GameMenuClick", "GameMenuPanel.SaveClick");
        Assert.True(Ui.LandsPanel.Visible && !Ui.LandsPanel.IsLoad && !Ui.SaveChamberPanel.Visible);
    }

    [Fact]
    public void ChamberIsSavedToAFileAndOpensAHiddenRoom()
    {
        Run("MenuPanel.CreateChamberClick", "CreateChamberPanel.Create");
        // A chamber's room is hidden, so it never appears in the room list, and its room data
        // still reads `RoomType.Room`.
        Assert.Empty(PhotonNetwork.GetRoomList());
        Assert.Equal(RoomType.Room, PhotonController.instance.roomData.type);
        Run("GamePanel.GameMenuClick", "GameMenuPanel.SaveClick", "SaveChamberPanel.Name = cell", "SaveChamberPanel.SaveClick");
        // The chamber is saved as "cell.mapsave" in the test data folder, and reopening it from
        // the chamber list must load these exact bytes.
        byte[] saved = File.ReadAllBytes(Path.Combine(data, "cell.mapsave"));
        Run("GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick");

        Run("MenuPanel.CreateChamberClick");
        Assert.Equal("cell", Ui.CreateChamberPanel.Rooms.Single().Name);
        Run("CreateChamberPanel.Rooms[0].Use");
        Assert.Equal("sl.V.1.04_cell", PhotonNetwork.room.Name);
        Assert.Empty(PhotonNetwork.GetRoomList());
        Assert.Equal(saved, PhotonNetwork.room.CustomProperties["map"]);
    }

    [Fact]
    public void RoomListFiltersByLanguageAndAPrivateRoomAsksItsPassword()
    {
        Run("MenuPanel.GameClick", "CreateRoomPanel.Name = Club", "CreateRoomPanel.Password = pw", "CreateRoomPanel.Create",
            "@join Bob", "GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick", "MenuPanel.RoomsClick");
        RoomUnit unit = Ui.RoomsPanel.Units.Single();
        Assert.Equal("Club", unit.Name);
        // After this client leaves, only Bob remains, so the unit shows 1 of the default 20
        // places.
        Assert.Equal("1/20", unit.Users);
        Assert.Equal("English icon", unit.LanIcon.name);
        Assert.True(unit.IsPrivate && unit.IsEdit);
        // Switching the language to Russian hides the English room; switching back is needed
        // before it can be used.
        Run("RoomsFilter.OnChangeLan Russian");
        Assert.Equal(0, Ui.RoomsPanel.Units.Count);
        Run("RoomsFilter.OnChangeLan English");

        // A wrong password shows a banner and joins nothing; closing the password panel returns to
        // the rooms list.
        Run("RoomsPanel.Units[0].Use", "EnterPasswordPanel.Password = nope", "EnterPasswordPanel.Connect");
        Assert.Equal("Password incorrect", Ui.BanerPanel.Text);
        Assert.Null(PhotonNetwork.room);
        Run("EnterPasswordPanel.CloseClick");
        Assert.True(Ui.RoomsPanel.Visible);
        Run("RoomsPanel.Units[0].Use", "EnterPasswordPanel.Password = pw", "EnterPasswordPanel.Connect");
        // A correct password joins the room, where Bob and this client are the only players and
        // Bob's character exists.
        Assert.Equal(new[] { "Bob", "" }, PhotonNetwork.playerList.Select(p => p.NickName == "Bob" ? "Bob" : ""));
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(Character("Bob"));
    }

    [Fact]
    public void JoiningAFullRoomShowsThatItIsFull()
    {
        // With one place and Bob in it, joining from the list must fail with the "full" banner.
        Run("MenuPanel.GameClick", "CreateRoomPanel.MaxPlayers = 1", "CreateRoomPanel.Create", "@join Bob",
            "GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick", "MenuPanel.RoomsClick", "RoomsPanel.Units[0].Use");
        Assert.Null(PhotonNetwork.room);
        Assert.Equal("The room is full", Ui.BanerPanel.Text);
    }

    [Fact]
    public void DisconnectShowsTheMessageAndTheGameConnectsAgain()
    {
        // `Disconect` is used as named; after 5 seconds the client reconnects by itself and hides
        // the banner, and an explicit `Connect` must also work.
        Run("PhotonController.Disconect");
        Assert.False(PhotonNetwork.connected);
        Assert.Equal("Disconnected from the server. Reconnecting...", Ui.BanerPanel.Text);
        Assert.True(Ui.BanerPanel.Visible);
        Run("wait 5");
        Assert.True(PhotonNetwork.connected);
        Assert.False(Ui.BanerPanel.Visible);
        Run("PhotonController.Disconect", "PhotonController.Connect");
        Assert.True(PhotonNetwork.connected);

        EnterLand();
        // Losing the connection inside a land drops the room and shows only the save prompt;
        // closing it returns to the menu scene once reconnected.
        Run("PhotonController.Disconect");
        Assert.Null(PhotonNetwork.room);
        Assert.True(Ui.MsgSaveLandPanel.Visible && !Ui.GamePanel.Visible && !Ui.BanerPanel.Visible);
        Run("MsgSaveLandPanel.CloseClick", "wait 5");
        Assert.True(PhotonNetwork.connected);
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(Ui.MenuPanel.Visible);
    }

    [Fact]
    public void SameRoomNameGetsANumber()
    {
        EnterLand("Twin");
        Run("@join Bob", "GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick", "MenuPanel.RoomsClick", "MenuPanel.GameClick",
            "CreateRoomPanel.Name = Twin", "CreateRoomPanel.Create");
        // A second room named "Twin" while Bob still holds the first gets a space and a number
        // appended.
        Assert.Matches(@"^sl\.V\.1\.04_Twin \d+$", PhotonNetwork.room.Name);
    }

    [Fact]
    public void SaveMapToFileAppendsAStandardMap()
    {
        Run("LoadMap.SaveMapToFile Extra AA== AQ==");
        // The static lists are emptied before reloading, so the assertion sees only what
        // `GetStandartMapsLoad` reads back, with "Extra" appended as the fourth map.
        LoadMap.mapName.Clear(); LoadMap.mapData.Clear(); LoadMap.mapScreenShot.Clear();
        LoadMap.GetStandartMapsLoad();
        Assert.Equal(new[] { "Green Island", "Twin Hills", "Lagoon", "Extra" }, LoadMap.mapName);
        Assert.Equal(new[] { "AA==", "AQ==" }, new[] { LoadMap.mapData[3], LoadMap.mapScreenShot[3] });
    }

    [Fact]
    public void LandUnitOpensARoomOnItsMap()
    {
        LoadMap.mapName.Clear(); LoadMap.mapData.Clear(); LoadMap.mapScreenShot.Clear();
        LoadMap.GetStandartMapsLoad();
        // A land unit given the map at `mapData[2]` must open a room whose map is that decoded
        // data.
        Run("LandUnit.Saves = " + LoadMap.mapData[2], "LandUnit.Use");
        Assert.Equal("sl.V.1.04_TO DO LOAD NAME", PhotonNetwork.room.Name);
        Assert.Equal(Convert.FromBase64String(LoadMap.mapData[2]), PhotonNetwork.room.CustomProperties["map"]);
    }
}
