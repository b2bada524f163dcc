// Stand-in for the vehicle controller: only whether the player drives this vehicle.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl;
}
