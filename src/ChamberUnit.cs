/*
 * Binds one map entry in the chamber-creation list by name and file path. Use loads that map and
 * then opens a new room of type Room under the entry's name.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class ChamberUnit : Context
{
    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    readonly Property<string> _privatePathProperty = new Property<string>();
    public Property<string> PathProperty { get { return _privatePathProperty; } }
    public string Path { get { return PathProperty.GetValue(); } set { PathProperty.SetValue(value); } }

    /// <summary>
    /// The panel is hidden first, and the map is loaded before CreateRoom runs. roomData is filled
    /// before the room is created, so it already holds the type and name when CreateRoom is called.
    /// </summary>
    public void Use()
    {
        Ngui.inst.CreateChamberPanel.Visible = false;
        LoadMap.LoadByPath(Path);

		PhotonController.instance.roomData.type = RoomType.Room;
        PhotonController.instance.roomData.name = Name;
        // The room takes the entry's Name, an empty password and the shared MAX_PLAYERS limit.
        PhotonController.instance.CreateRoom(Name, string.Empty, false, true, PhotonController.MAX_PLAYERS);
    }
}
