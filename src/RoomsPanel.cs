/*
 * Lists rooms through the bound Units collection. Making the panel visible asks RoomsFilter to
 * refresh.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class RoomsPanel : Context
{
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    /// <summary>
    /// Refresh runs after the value is stored, and on every true assignment, even if the panel was
    /// already visible. Hiding the panel never triggers it.
    /// </summary>
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); if (value) RoomsFilter.inst.Refresh(); } }

    readonly Collection<RoomUnit> _privateUnits = new Collection<RoomUnit>(false);
    public Collection<RoomUnit> Units { get { return _privateUnits; } }
    

    public void CloseClick()
    {
        Visible = false;
    }
}
