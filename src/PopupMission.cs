/*
 * Lists missions in a pooled vertical list in the popup layer. Each time the popup is enabled, it
 * empties the list and asks for all missions. The MISSION_GET_ALL reply is turned into mission
 * rows, which are handed to the pool. Awake registers the callback that fills each cell from its
 * row.
 */
using System.Collections.Generic;
using UIEngine.UIPool;
using UnityEngine;
using bem.proto;

public class PopupMission : GameListener {
    [SerializeField]
    private VerticalPoolGroup m_Pool;


    public override bool ProcessSocketData(int serviceId, byte[] data) {
        if (base.ProcessSocketData(serviceId, data))
            return true;

        if (serviceId == IService.MISSION_GET_ALL) {
            CommonVectorValue proto = ISocket.Parse<CommonVectorValue>(data);

            int elementCount = 5;
            // Each mission takes 5 numbers (id, money, total points, current points, status) plus
            // the string at its own index. With 10 numbers, 2 missions are built from strings 0
            // and 1. A partial group of numbers left at the end is dropped.
            int count = proto.lstIntValue.Count / elementCount;
            List<MissionData> lstData = new List<MissionData>();
            for (int i = 0; i < count; i++) {
                MissionData mission = new MissionData();
                mission.id = (int)proto.lstIntValue[i * elementCount];
                mission.money = proto.lstIntValue[i * elementCount + 1];
                mission.totalPoint = proto.lstIntValue[i * elementCount + 2];
                mission.currentPoint = proto.lstIntValue[i * elementCount + 3];
                mission.status = (int)proto.lstIntValue[i * elementCount + 4];
                mission.content = proto.lstStringValue[i];
                lstData.Add(mission);
            }

            m_Pool.SetAdapter(lstData);
        }

        // Returns false even after the mission list has been handled.
        return false;
    }

    protected override void Awake() {
        base.Awake();

        m_Pool.SetCellDataCallback<MissionData>((go, data) => {
            go.GetComponent<CellMission>().SetData(data);
        });
    }

    void OnEnable() {
        transform.SetAsLastSibling();
        m_Pool.ClearAdapter();
        Game.main.session.MissionGetAll();
    }

    public static void Show() {
        string componentName = "PopupMission";

        Transform parent = Game.main.canvasManager.transformPopup;

        Transform trans = parent.Find(componentName);
        if (trans == null) {
            GameObject go = Util.LoadPrefabWithParent("Prefabs/Home/" + componentName, parent);
            go.name = componentName;

            trans = go.transform;
        }

        trans.gameObject.SetActive(true);
    }
}
