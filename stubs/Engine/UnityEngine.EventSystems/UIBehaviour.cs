// Stands in for UnityEngine.EventSystems: only UIBehaviour, the base of the UI components; no events are raised.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}
