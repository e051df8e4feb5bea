/*
 * Holds one inspector-editable point, vPoint, and runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RespawnAddon : MonoBehaviour 
{
    public Vector3 vPoint;
}
