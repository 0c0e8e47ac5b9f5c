/*
 * Handles the main menu buttons. Each click opens one panel through Ngui.inst and logs a screen
 * with the button's own name to GoogleAnalyticsV3.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class MenuPanel : Context
{
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    /// <summary>
    /// Show(true) opens the lands panel in load mode. saveAndExit keeps its default of false, so
    /// closing it does not change the scene.
    /// </summary>
    public void LandsClick()
    {
        Ngui.inst.LandsPanel.Show(true);
		GoogleAnalyticsV3.instance.LogScreen("LandsClick");
    }

    public void GameClick()
    {
        Ngui.inst.CreateRoomPanel.Visible = true;
		GoogleAnalyticsV3.instance.LogScreen("GameClick");
    }

    public void CardsClick()
    {
        Ngui.inst.CardsPanel.Show();
		GoogleAnalyticsV3.instance.LogScreen("CardsClick");
    }
	
    public void CreateChamberClick()
    {
        Ngui.inst.CreateChamberPanel.Visible = true;
		GoogleAnalyticsV3.instance.LogScreen("CreateChamberClick");
    }
	
    public void RoomsClick()
    {
        Ngui.inst.RoomsPanel.Visible = true;
		GoogleAnalyticsV3.instance.LogScreen("RoomsClick");
    }
	
    /// <summary>
    /// Only this button hides the menu itself; PlayerPanel.CloseClick shows it again. UpdatePlayers
    /// runs after the panel is made visible.
    /// </summary>
    public void PlayersClick()
    {
        Ngui.inst.PlayerPanel.Visible = true;
        Visible = false;
        PlayerController.inst.UpdatePlayers();
		GoogleAnalyticsV3.instance.LogScreen("PlayersClick");
    }
}
