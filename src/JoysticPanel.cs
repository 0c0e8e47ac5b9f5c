/*
 * Holds only the bindable visibility flag of the joystick widget, with no other state or
 * behaviour.
 */
using EZData;


public class JoysticPanel : Context  {
    /// <summary>
    /// Обязательно для асоциации виджета
    /// </summary>
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } set { VisibleProperty.SetValue(value); } }
}
