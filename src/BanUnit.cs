/*
 * Binds one player entry in the ban list: a display name, the PhotonPlayer it stands for and a
 * build flag. Each value sits in a private Property so bound views read and write the same object
 * the getters use.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class BanUnit : Context
{
    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    /// <summary>
    /// This PhotonPlayer is the object BanClick passes on, so it must be set before the entry is
    /// clicked.
    /// </summary>
    readonly Property<PhotonPlayer> _privatePlayerProperty = new Property<PhotonPlayer>();
    public Property<PhotonPlayer> PlayerProperty { get { return _privatePlayerProperty; } }
    public PhotonPlayer Player { get { return PlayerProperty.GetValue(); } set { PlayerProperty.SetValue(value); } }

    /// <summary>
    /// CanBuild is stored for binding only; nothing in this class reads it.
    /// </summary>
    readonly Property<bool> _privateCanBuildProperty = new Property<bool>();
    public Property<bool> CanBuildProperty { get { return _privateCanBuildProperty; } }
    public bool CanBuild { get { return CanBuildProperty.GetValue(); } set { CanBuildProperty.SetValue(value); } }

    /// <summary>
    /// Passes the bound Player to PhotonController.Banned, then hides BanPanel, so one click bans
    /// one player and closes the list.
    /// </summary>
    public void BanClick()
    {
        Debug.Log("Ban");
        PhotonController.instance.Banned(Player);
        Ngui.inst.BanPanel.Visible = false;
    }
}
