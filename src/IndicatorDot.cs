/*
 * An indicator dot that shows either its "on" or its "off" child object, switched by Focus and
 * Blur. The static Load creates the prefab under a parent, sizes it, sets its starting state and
 * returns its transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndicatorDot : MonoBehaviour
{
    [SerializeField]
    RectTransform m_Rect;
    [SerializeField]
    GameObject m_GoOn;
    [SerializeField]
    GameObject m_GoOff;

    public Vector2 sizeDelta { set{ m_Rect.sizeDelta = value; } }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void Focus()
    {
        m_GoOn.SetActive(true);
        m_GoOff.SetActive(false);
    }

    public void Blur()
    {
        m_GoOn.SetActive(false);
        m_GoOff.SetActive(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    static public Transform Load(Transform parent, Vector2? sizeDelta = null, bool focusByDefault = false)
    {
        if (sizeDelta == null)
        {
            // Without a size, the dot is 22 by 22.
            sizeDelta = new Vector2(22, 22);
        }
        var go = Util.LoadPrefabWithParent("Prefabs/Common/IndicatorDot", parent);
        var self = go.GetComponent<IndicatorDot>();
        self.sizeDelta = sizeDelta.Value;
        // Either Focus or Blur always runs, so a new dot starts with exactly one child visible.
        if (focusByDefault)
        {
            self.Focus();
        }
        else
        {
            self.Blur();
        }
        return go.transform;
    }
}
