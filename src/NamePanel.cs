/*
 * Holds the player's display name as a PersistentProperty, with the panel's visibility flag.
 */
using System;
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class NamePanel : Context
{
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    /// <summary>
    /// The second argument is "Guest " plus a Unity integer in 0..999, since Random.Range with ints
    /// excludes the upper bound; for example, "Guest 42". It is computed once per panel instance.
    /// </summary>
    readonly PersistentProperty<string> _privateNameProperty = new PersistentProperty<string>("NamePlayer", "Guest " + UnityEngine.Random.Range(0, 1000));
    public PersistentProperty<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    public void Commit()
    {
    }
}
