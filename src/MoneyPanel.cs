/*
 * Holds the gold and premium balances as bound strings, next to the panel's visibility flag.
 */
using EZData;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class MoneyPanel : Context
{
    readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }

    /// <summary>
    /// Both balances use PersistentProperty, not Property; "0" is passed to its constructor.
    /// </summary>
    readonly PersistentProperty<string> _privateGoldProperty = new PersistentProperty<string>("0");
    public PersistentProperty<string> GoldProperty { get { return _privateGoldProperty; } }
    public string Gold { get { return GoldProperty.GetValue(); } set { GoldProperty.SetValue(value); } }

    readonly PersistentProperty<string> _privatePremiumProperty = new PersistentProperty<string>("0");
    public PersistentProperty<string> PremiumProperty { get { return _privatePremiumProperty; } }
    public string Premium { get { return PremiumProperty.GetValue(); } set { PremiumProperty.SetValue(value); } }

    /// <summary>
    /// Each new MoneyPanel writes the string "0" to both balances right after the field
    /// initializers run. Premium is set before Gold.
    /// </summary>
    public MoneyPanel()
    {
        Premium = "0";
        Gold = "0";
    }
}
