/*
 * Unity property attribute with one flag, UseDefaultDrawer, off by default; AssetLoader puts it on
 * its bundle-name field.
 */
using UnityEngine;
public class AssetBundleSelectorAttribute : PropertyAttribute
{

    public bool UseDefaultDrawer = false;

}
