/*
 * MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class EMFollow : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
