/*
 * Exercises multiplayer behaviour by driving the game with scripted steps: UI clicks, and
 * simulated network events such as "@join", "@leave", "@move" and "@rpc". After each script, the
 * tests check three things: room custom properties, the captured output log of sent RPCs, and the
 * items shown on UI panels. JoinBobsRoom leaves the local player as a non-master client, which two
 * tests need before they can check what a moderated player sees.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayersTests : GameTest
{
    [Fact]
    public void JoiningPlayerGetsTheObjectsAndTheRoomsBuildRight()
    {
        // With the build toggle off at room creation, a joiner starts without the right to build,
        // and the room stores that as the string "False". The asserts read Bob's entry under
        // "Player2".
        Run("MenuPanel.GameClick", "CreateRoomHelper.OnChangeBuildToggle false", "CreateRoomPanel.Create", "@join Bob");
        var rights = (ExitGames.Client.Photon.Hashtable)PhotonNetwork.room.CustomProperties["PlayersIsBuild"];
        Assert.Equal("False", rights["Player2"]);
        // The top-level "Player2" property stays null, so the right is kept only inside the
        // PlayersIsBuild table.
        Assert.Null(PhotonNetwork.room.CustomProperties["Player2"]);
        // The argument is a byte array, so only the start of the logged call is matched.
        Assert.Contains("RPC CreateObjectOnList(byte[", output.ToString());
        Assert.Contains("RPC SetCanBuild(False) sent to Bob", output.ToString());
        Assert.Equal("Bob", Character("Bob").GetComponentsInChildren<TextMesh>().Single().text);
        Assert.Equal("Bob", Ui.PlayersNamePanel.Units.Single().Name);
    }

    [Fact]
    public void LeavingPlayerFreesTheObjectsItHeld()
    {
        EnterLand();
        GameObject bed = PlaceObject("Furniture", 0, "tap 400 150");
        Run("@join Bob");
        GameServer.Rpc("Bob", "TakeUpObject", bed.transform.position, 0, 2);
        // One frame lets the TakeUpObject call take effect before isBusy is read.
        Engine.Frame();
        PlayerAction action = bed.GetComponentsInChildren<PlayerAction>().Single();
        Assert.True(action.isBusy);
        Run("@leave Bob");
        Assert.False(action.isBusy);
        // Unity's implicit bool conversion makes this pass when the character is null or
        // destroyed.
        Assert.False(Character("Bob"));
        // Leaving removes Bob's entry from the table instead of setting it to false.
        Assert.Null(((ExitGames.Client.Photon.Hashtable)PhotonNetwork.room.CustomProperties["PlayersIsBuild"])["Player2"]);
    }

    [Fact]
    public void MasterTakesTheBuildRightAwayAndBans()
    {
        EnterLand();
        Run("@join Bob", "GamePanel.GameMenuClick", "GameMenuPanel.BanClick");
        BanUnit bob = Ui.BanPanel.Units.Single();
        Assert.True(bob.Name == "Bob" && bob.CanBuild);
        // The asserts come after CloseClick, so the stored right and the ChangeCanBuild RPC are
        // expected once the panel closes.
        Run("BanPanel.Units[0].CanBuild = false", "BanPanel.CloseClick");
        Assert.Equal("False", ((ExitGames.Client.Photon.Hashtable)PhotonNetwork.room.CustomProperties["PlayersIsBuild"])["Player2"]);
        Assert.Null(PhotonNetwork.room.CustomProperties["Player2"]);
        Assert.Contains("RPC ChangeCanBuild(False) sent to Bob", output.ToString());
        // Reopening the panel must show the stored right, not a fresh default.
        Run("GamePanel.GameMenuClick", "GameMenuPanel.BanClick");
        Assert.False(Ui.BanPanel.Units.Single().CanBuild);
        Run("BanPanel.Units[0].BanClick");
        Assert.Contains("RPC Ban() sent to Bob", output.ToString());
    }

    /// <summary>Enters a room whose master is Bob.</summary>
    void JoinBobsRoom()
    {
        EnterLand("Bobs");
        // Exiting and rejoining through the first entry in the room list brings the local player
        // back as a non-master client.
        Run("@join Bob", "GamePanel.GameMenuClick", "GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick", "MenuPanel.RoomsClick", "RoomsPanel.Units[0].Use");
        Assert.False(PhotonNetwork.isMasterClient);
    }

    [Fact]
    public void ModeratedPlayerFollowsTheMastersBuildRightAndIsBanned()
    {
        JoinBobsRoom();
        Run("GamePanel.GameMenuClick");
        Assert.False(Ui.GameMenuPanel.BanVisible);
        Run("GameMenuPanel.CloseClick", "@rpc Bob ChangeCanBuild false");
        Assert.Equal("Bob has taken away your right to build", Ui.BanerPanel.Text);
        Assert.False(PlayerController.inst.canBuild);
        Run("@rpc Bob ChangeCanBuild true");
        Assert.True(PlayerController.inst.canBuild);
        // Carl is not master, so his ChangeCanBuild, SetCanBuild and Ban calls must get no reply
        // and must leave canBuild true.
        Run("@join Carl", "@rpc Carl ChangeCanBuild false", "@rpc Carl SetCanBuild false", "@rpc Carl Ban");
        Assert.DoesNotContain("sent to Carl", output.ToString());
        Assert.True(PlayerController.inst.canBuild);
        Assert.NotNull(PhotonNetwork.room);
        // Only the master's Ban drops the local player from the room, logs IsBanned and shows the
        // save-land panel.
        Run("@rpc Bob Ban");
        Assert.Null(PhotonNetwork.room);
        Assert.Contains("IsBanned", output.ToString());
        Assert.True(Ui.MsgSaveLandPanel.Visible);
    }

    [Fact]
    public void CharacterWithNoOwnerOfAnotherClientMovesWithoutANameLabel()
    {
        JoinBobsRoom();
        // The locally created knight has no owner, and waiting one second lets its updates run
        // without throwing.
        Object.Instantiate(Resources.Load<GameObject>("Knight v1.2"));
        Run("wait 1");
        Assert.DoesNotContain("NullReferenceException", output.ToString());
        Assert.Equal("Bob", Ui.PlayersNamePanel.Units.Single().Name);
    }

    [Fact]
    public void ChatShowsLinesAndSendsToAllOrToThePrivatePartnerOnly()
    {
        Run("NamePanel.Name = Alice");
        EnterLand();
        Run("@join Bob", "@join Carl", "@rpc Bob SendChatMessage hello there", "@rpc Carl SendChatPrivateMessage psst");
        // Lines use "Name: text", and private lines are prefixed "(private)".
        Assert.Equal(new[] { "Bob: hello there", "(private) Carl: psst" }, Ui.ChatPanel.Units.Select(u => u.Text));

        Run("ChatPanel.InputText = hi all", "ChatHelper.Send");
        Assert.Contains("RPC SendChatMessage(hi all) sent to Bob, Carl", output.ToString());
        Assert.Equal("Alice: hi all", Ui.ChatPanel.Units.Last().Text);

        Run("SelectPlayerPanel.OpenClick");
        Assert.Equal(new[] { "Bob", "Carl" }, Ui.SelectPlayerPanel.Units.Select(u => u.Name));
        Run("SelectPlayerPanel.Units[1].SelectClick", "ChatPanel.InputText = secret", "ChatHelper.Send");
        // The trailing newline makes sure Carl is the only recipient.
        Assert.Contains("RPC SendChatPrivateMessage(secret) sent to Carl\n", output.ToString());
        Assert.Equal("(private) Alice: secret", Ui.ChatPanel.Units.Last().Text);

        Run("GameMenuPanel.ExitClick", "MsgSaveLandPanel.CloseClick");
        EnterLand("Quiet");
        // Chat history is cleared when another land is entered.
        Assert.Equal(0, Ui.ChatPanel.Units.Count);
    }

    [Fact]
    public void OtherCharactersFollowTheirPositionAndAnimation()
    {
        EnterLand();
        Run("@join Bob", "@move Bob 5 10 5", "wait 3", "@rpc Bob PlayAnim Wave");
        GameObject bob = Character("Bob");
        // Precision 1 rounds to one decimal place, so a distance of 0.04 passes but 0.06 fails.
        Assert.Equal(0, (bob.transform.position - new Vector3(5, 10, 5)).magnitude, 1);
        Assert.Equal(bob.transform.position, Ui.PlayersNamePanel.Units.Single().Position);
        Assert.Equal("Wave", bob.GetComponent<Animator>().state);
        // Bob's animation must not reach the local player's animator.
        Assert.Equal("Idle", PlayerController.inst.player.GetComponent<Animator>().state);
    }
}
