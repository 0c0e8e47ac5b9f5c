/*
 * Holds one chat line as a bound Text property for a list view; it has no behaviour of its own.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class ChatUnit : Context
{
    readonly Property<string> _privateTextProperty = new Property<string>();
    public Property<string> TextProperty { get { return _privateTextProperty; } }
    public string Text { get { return TextProperty.GetValue(); } set { TextProperty.SetValue(value); } }
}
