/*
 * Holds two string constants; DEFAULT equals the initial Constants.CP_CODE.
 */
using UnityEngine;

public class CPManager
{
	public const string DEFAULT = "hq";

	public const string FULL = "full";
}
