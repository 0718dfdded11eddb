using GameTemplate.Flows;
using UnityEngine;

public class EpicFlowStarter : MonoBehaviour
{
    public FlowState Flow;

    // Start is called before the first frame update
    void Start()
    {
        Flow.OnFlowStateExit += FlowDone;
        Flow.Enter();
    }

    void FlowDone(FlowState state)
    {
        Debug.Log("Wow! Flow is done!");
    }
}
