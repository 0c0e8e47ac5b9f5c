/*
 * Main in-game HUD. Each time it is shown it makes sure the Builder has a selected block, falling
 * back to block 0 of BlockSet, and refreshes the inventory icon. Its buttons open the game menu,
 * inventory and animation panels, or stop the current action.
 */
using EZData;
using UnityEngine;


public class GamePanel : Context 
{
    private readonly Property<bool> _privateVisibleProperty = new Property<bool>();
    public Property<bool> VisibleProperty { get { return _privateVisibleProperty; } }
    public bool Visible { get { return VisibleProperty.GetValue(); } 
        set 
        { 
            VisibleProperty.SetValue(value);
            OnChangeVisible();
        } 
    }

    private readonly Property<bool> _privateIsAnimProperty = new Property<bool>();
    public Property<bool> IsAnimProperty { get { return _privateIsAnimProperty; } }
    public bool IsAnim { get { return IsAnimProperty.GetValue(); } set { IsAnimProperty.SetValue(value); } }

    private void OnChangeVisible()
    {
        if (!Visible) return;

        // The Builder is looked up in the scene on every show. If there is none, block selection
        // is skipped.
        Builder builder = GameObject.FindObjectOfType<Builder>();
        if (builder != null)
        {
            if (builder.GetSelectedBlock() == null)
            {
                builder.SetSelectedBlock(BlockSet.instance.GetBlock(0));
            }
        }

        // Called whenever the HUD becomes visible, so InventoryIcon.instance must exist by then.
        InventoryIcon.instance.RefreshIcon();
    }

    public void CloseClick()
    {
        Visible = false;
    }

    public void GameMenuClick()
    {
        Ngui.inst.GameMenuPanel.OpenClick();
    }

    public void InventoryClick()
    {
        Ngui.inst.InventoryPanel.Visible = true;
    }

    public void AnimsClick()
    {
        Ngui.inst.AnimsPanel.Visible = true;
    }

	public void CancelAnimClick()
	{
        // A running action is cancelled through its own Cancel. Only when there is no action is
        // the animation stopped directly.
        if (PlayerController.inst.curAction != null)
            PlayerController.inst.curAction.Cancel();
        else
            PlayerController.inst.StopAnim();
	}
}
