/*
 * Lets the player choose the active pay lines, with one on/off button per line plus All, Even, Odd
 * and Cancel shortcuts. Before any change, the owner's callbacks are asked whether play or free
 * spins are running, and the change is refused with a toast if so. Otherwise the buttons flip, the
 * zero-based selected list is rebuilt from their states, and onValueChanged reports it.
 * SetListIndexSelected works the other way, setting the buttons from an outside list with no
 * checks and no report.
 */
using bem.proto;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIEngine.UIPool;

public class PopupSMSelectPayLine : MonoBehaviour
{
    [SerializeField]
    private Transform m_GroupPayLine;

    private List<ButtonOnOff> lstCell = new List<ButtonOnOff>();
    /// <summary>
    /// Holds zero-based line indices, so a button whose id parses to 1 is index 0.
    /// </summary>
    private List<int> lstIndexSelected = new List<int>();
    private ICallback.CallFunc2<List<int>> onValueChanged;
    private ICallback.CallFunc4<bool> checkWorkingCB;
    private ICallback.CallFunc4<bool> checkOnFreeTurnCB;

    public void DoRecycle()
    {
        gameObject.SetActive(false);
    }

    #region BUTTON
    public void DoClickAll()
    {
        if (!CheckCanChange())
        {
            return;
        }

        foreach (ButtonOnOff btn in lstCell)
        {
            btn.TurnOn();
        }

        OnValueChanged();
    }

    public void DoClickEven()
    {
        if (!CheckCanChange())
        {
            return;
        }

        foreach (ButtonOnOff btn in lstCell)
        {
            int value = btn.ParseIdToInt();
            // Parity comes from the button id, not the zero-based index. So ids 2, 4 and 6 light
            // up under Even and are stored as indices 1, 3 and 5.
            bool on = value % 2 == 0;
            btn.Turn(on);
        }

        OnValueChanged();
    }

    public void DoClickOdd()
    {
        if (!CheckCanChange())
        {
            return;
        }

        foreach (ButtonOnOff btn in lstCell)
        {
            int value = btn.ParseIdToInt();
            bool on = value % 2 != 0;
            btn.Turn(on);
        }

        OnValueChanged();
    }

    public void DoClickCancel()
    {
        if (!CheckCanChange())
        {
            return;
        }

        foreach (ButtonOnOff btn in lstCell)
        {
            btn.TurnOff();
        }

        OnValueChanged();
    }

    private bool CheckCanChange()
    {
        // The working check runs before the free-turn check, so when both hold only the first
        // toast shows. An unset callback counts as allowed.
        if (checkWorkingCB != null && checkWorkingCB())
        {
            Toast.Show("You cannot change your pay line while playing");
            return false;
        }

        if (checkOnFreeTurnCB != null && checkOnFreeTurnCB())
        {
            Toast.Show("You cannot change your payline in free spin(s)");
            return false;
        }

        return true;
    }
    #endregion

    #region PUBLIC FUNC
    public void SetOnValueChanged(ICallback.CallFunc2<List<int>> func)
    {
        onValueChanged = func;
    }

    public void SetCheckWorkingCallback(ICallback.CallFunc4<bool> func)
    {
        checkWorkingCB = func;
    }
    public void SetCheckOnFreeTurnCallback(ICallback.CallFunc4<bool> func)
    {
        checkOnFreeTurnCB = func;
    }

    public void SetListIndexSelected(List<int> lst)
    {
        lstIndexSelected.Clear();
        // The outside list is copied, so later changes to it do not affect this popup, and nothing
        // is reported back.
        lstIndexSelected.AddRange(lst);

        foreach (ButtonOnOff btn in lstCell)
        {
            int value = btn.ParseIdToInt() - 1;
            bool on = lstIndexSelected.Contains(value);
            btn.Turn(on);
        }
    }
    #endregion

    #region PRIVATE FUNC
    private void OnValueChanged()
    {
        // Rebuilt in child order from the button states, not from the click. The listener receives
        // this internal list itself, which the next change clears and refills.
        lstIndexSelected.Clear();
        foreach (ButtonOnOff btn in lstCell)
        {
            int value = btn.ParseIdToInt() - 1;
            if (btn.CheckOn())
            {
                lstIndexSelected.Add(value);
            }
        }

        if (onValueChanged != null)
        {
            onValueChanged(lstIndexSelected);
        }
    }
    #endregion

    #region MONOBEHAVIOR
    void Awake()
    {
        lstCell.Clear();
        foreach (Transform one in m_GroupPayLine)
        {
            ButtonOnOff script = one.GetComponent<ButtonOnOff>();
            // script is declared inside the loop, so each click handler toggles its own button.
            // The id argument is not used.
            script.SetOnClickCallback(delegate (string id)
            {
                if (!CheckCanChange())
                {
                    return;
                }

                script.Turn(!script.CheckOn());
                OnValueChanged();
            });
            lstCell.Add(script);
        }
    }

    void OnEnable()
    {
        transform.SetAsLastSibling();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion
}
