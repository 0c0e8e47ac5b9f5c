/*
 * Asks whether to save the land before leaving. YesClick opens the lands panel in save mode with
 * saveAndExit set; CloseClick leaves at once.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class MsgSaveLandPanel : Context
{
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    public void YesClick()
    {
        // With saveAndExit true, any later LandsPanel.CloseClick, whether after a save or a plain
        // close, loads scene 0.
        Ngui.inst.LandsPanel.Show(false, true);
        Visible = false;
    }

    public void CloseClick()
    {
        Visible = false;
        Application.LoadLevel(0);
    }
}
