/*
 * Empty component with no state or behaviour; its constructor does nothing.
 */
using UnityEngine;

public class N_ManagingChips : MonoBehaviour
{
    public N_ManagingChips()
    {
    }
}
