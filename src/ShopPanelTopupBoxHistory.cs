/// <summary>
/// Top-up history box with no members of its own; all its behaviour comes from ShopPanelBox.
/// </summary>
public class ShopPanelTopupBoxHistory : ShopPanelBox
{
}
