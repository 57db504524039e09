/*
 * Forwards Unity's OnEnable callback to whatever subscribes to myOnEnable.
 */
using UnityEngine;

public class charaPanel_inner : MonoBehaviour
{
    public event System.Action myOnEnable = delegate { };
    
    void OnEnable()
    {
        myOnEnable();
    }
}
