/*
 * Lets the player pick another player for private chat. OpenClick rebuilds the list from Photon's
 * current player list, and each PlayerChatUnit's SelectClick closes this panel again.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class SelectPlayerPanel : Context
{
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }


    readonly Collection<PlayerChatUnit> _privateUnits = new Collection<PlayerChatUnit>(false);
    public Collection<PlayerChatUnit> Units { get { return _privateUnits; } }

    public void Select(PhotonPlayer player)
    {
    }
    public void CloseClick()
    {
        Visible = false;
    }

    /// <summary>
    /// Shows this panel and hides GameMenuPanel, then rebuilds Units from scratch.
    /// </summary>
    public void OpenClick()
    {
        Visible = true;
        Ngui.inst.GameMenuPanel.Visible = false;

        // Clearing first keeps repeated opens from adding the same players twice.
        Units.Clear();

        foreach (PhotonPlayer pp in PhotonNetwork.playerList)
        {
            // The local player is skipped, so a room of 4 yields 3 entries and a room with only
            // yourself yields none.
            if (pp != PhotonNetwork.player)
            {
                var unit = new PlayerChatUnit { Name = pp.name, Player = pp };
                Units.Add(unit);
            }
        }
    }
}
