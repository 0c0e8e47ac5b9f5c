/*
 * Binds one entry in the private-chat player picker: a name and the PhotonPlayer it targets.
 * SelectPlayerPanel.OpenClick fills both.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class PlayerChatUnit : Context
{
    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    readonly Property<PhotonPlayer> _privatePlayerProperty = new Property<PhotonPlayer>();
    public Property<PhotonPlayer> PlayerProperty { get { return _privatePlayerProperty; } }
    public PhotonPlayer Player { get { return PlayerProperty.GetValue(); } set { PlayerProperty.SetValue(value); } }

    /// <summary>
    /// Closes the picker first, then passes the bound Player to ChatHelper.SelectPrivate as the
    /// private-chat target.
    /// </summary>
    public void SelectClick()
    {
        Ngui.inst.SelectPlayerPanel.CloseClick();
        ChatHelper.instance.SelectPrivate(Player);
    }
}
