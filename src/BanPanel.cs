/*
 * Dialog that lets the room master set, for every other player, whether that player may build.
 * OpenClick reads the room custom property "PlayersIsBuild". That property is a Photon Hashtable
 * keyed "Player" + player ID, with boolean values stored as strings. CloseClick writes the edited
 * flags back into that table, sends each player a ChangeCanBuild RPC, and republishes the whole
 * table on the room.
 */
using System;

using UnityEngine;
using EZData;

/// <summary>
/// Модель данных и контроллер окна Modal Dialog.
/// </summary>
public class BanPanel : Context {
    /// <summary>
    /// Обязательно для асоциации виджета
    /// </summary>
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    private readonly Collection<BanUnit> _privateUnits = new Collection<BanUnit>(false);
    public Collection<BanUnit> Units { get { return _privateUnits; } }

    public void CloseClick()
    {
        Visible = false;

        // The table taken from the room is edited in place and then sent back whole, so entries
        // for players not listed here are kept unchanged.
        var playersIsBuild = (PhotonNetwork.room.customProperties["PlayersIsBuild"] as ExitGames.Client.Photon.Hashtable);
        for (int i=0; i<Units.Count; i++)
        {
            var item = Units.GetItem(i);
            var key = "Player" + item.Player.ID;

            // The flag is stored as its string form, "True" or "False", because OpenClick reads it
            // back with Boolean.Parse.
            playersIsBuild[key] = item.CanBuild.ToString();

            PhotonController.instance.photonView.RPC("ChangeCanBuild", item.Player, item.CanBuild);
        }

        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "PlayersIsBuild", playersIsBuild } });
    }

    public void OpenClick()
    {
        Visible = true;
        Ngui.inst.GameMenuPanel.Visible = false;

        Units.Clear();

        var playersIsBuild = (PhotonNetwork.room.customProperties["PlayersIsBuild"] as ExitGames.Client.Photon.Hashtable);
        foreach (var item in PhotonNetwork.playerList)
        {
            // The local player is left out, so the list only holds the other players.
            if (item != PhotonNetwork.player)
            {
                var key = "Player" + item.ID;
                // Every other player must already have an entry in the table, since Boolean.Parse
                // throws on a missing or non-boolean value.
                var value = Boolean.Parse((string)playersIsBuild[key]);

                Units.Add(new BanUnit { Name = item.name, Player = item, CanBuild = value });
            }
        }
    }
}
