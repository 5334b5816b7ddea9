/*
 * Shows a guide popup in the popup layer. It is created from a prefab the first time, and the same
 * named child is reused after that. Each time it is enabled, it moves to the front.
 */
using UnityEngine;

public class PopupMNPKGuide : MonoBehaviour {

    void Start() {

    }

    void Update() {

    }

    void OnEnable() {
        transform.SetAsLastSibling();
    }

    public static void Show() {
        string componentName = "PopupMNPKGuide";

        Transform parent = Game.main.canvasManager.transformPopup;

        Transform trans = parent.Find(componentName);
        if (trans == null) {
            GameObject go = Util.LoadPrefabWithParent("Prefabs/Game/" + componentName, parent);
            go.name = componentName;

            trans = go.transform;
        }

        trans.gameObject.SetActive(true);
    }
}
