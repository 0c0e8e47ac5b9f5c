/*
 * Binds one name tag: the display Name and a world Position, as a Vector3, for the view that shows
 * it. PlayersNamePanel keeps these in its Units collection.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class NameUnit : Context
{
    readonly Property<string> _privateNameProperty = new Property<string>();
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    readonly Property<Vector3> _privatePositionProperty = new Property<Vector3>();
    public Property<Vector3> PositionProperty { get { return _privatePositionProperty; } }
    public Vector3 Position { get { return PositionProperty.GetValue(); } set { PositionProperty.SetValue(value); } }
}
