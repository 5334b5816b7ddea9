using UnityEngine;

/// <summary>
/// Holds one Spine animation state. Nothing is drawn here; the state keeps its tracks.
/// </summary>
public class SpineHandler : MonoBehaviour
{
    #region Fields / Properties
    public Spine.AnimationState state { get; } = new Spine.AnimationState();
    #endregion

    #region Methods
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
    #endregion
}
