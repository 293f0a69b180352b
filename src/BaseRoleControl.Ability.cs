/*
 * Inspector-tunable base speeds and ability switches for the role; the velocity and can-do
 * properties in the other parts of the class read these fields.
 */
using UnityEngine;



public partial class BaseRoleControl {
    [SerializeField]
    private float _runVelocity = 5f;
    [SerializeField]
    private float _flyVelocity = 5f;
    [SerializeField]
    private float _jumpVelocity = 75f;
    [SerializeField]
    private bool _canTurnRount = true;
    [SerializeField]
    private bool _canStand = true;
    [SerializeField]
    private bool _canWalk = true;
    [SerializeField]
    private bool _canJump = true;

}
