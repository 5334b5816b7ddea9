/*
 * Gate marker on the minigame map that holds an inspector-set level, an on/off image and a
 * multiplier label; DoReset turns it off and clears the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SM2MinigameGate : MonoBehaviour
{
    [SerializeField] private ImageOnOff m_ImgGate;
    [SerializeField] private Text m_TxtX;
    /// <summary>
    /// Matched against the open-level list in SM2MinigameMap.DoOpenGate.
    /// </summary>
    [SerializeField] private int m_Level;

    public int level
    {
        get { return m_Level; }
    }

    public void SetActiveGate(bool active)
    {
        m_ImgGate.Turn(active);
    }

    public void SetLabelX(string x)
    {
        m_TxtX.text = x;
    }

    public void DoReset()
    {
        SetActiveGate(false);
        SetLabelX("");
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
