/*
 * Forwards Unity's OnEnable and per-frame Update callbacks to subscribers of two events.
 */
using UnityEngine;

public class flyerPanelInner : MonoBehaviour
{
    public event System.Action myOnEnable = delegate { };
    public event System.Action myUpdate = delegate { };

    void OnEnable()
    {
        this.myOnEnable();
    }
    void Update()
    {
        this.myUpdate();
    }
}
