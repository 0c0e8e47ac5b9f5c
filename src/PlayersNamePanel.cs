/*
 * Holds the visibility flag and the NameUnit collection a view binds to for showing player name
 * tags. The panel has no logic of its own.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class PlayersNamePanel : Context
{
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    readonly Collection<NameUnit> _privateUnits = new Collection<NameUnit>(false);
    public Collection<NameUnit> Units { get { return _privateUnits; } }
}
