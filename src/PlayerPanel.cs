/*
 * Shows the players list bound to its Players collection. Closing it returns to the main menu that
 * MenuPanel.PlayersClick hid.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class PlayerPanel : Context
{
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    readonly Collection<PlayerUnit> _privatePlayers = new Collection<PlayerUnit>(false);
    public Collection<PlayerUnit> Players { get { return _privatePlayers; } }
    
    /// <summary>
    /// Hides this panel and shows MenuPanel again, reversing PlayersClick.
    /// </summary>
    public void CloseClick()
    {
        Visible = false;
        Ngui.inst.MenuPanel.Visible = true;
    }
}
