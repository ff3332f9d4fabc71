/*
 * While any collider stays inside this trigger, the ActorController on that collider or one of its
 * parents gets KeepCodeRotationOnSpecialCasePulse called on its ActorAnimation_root every physics
 * step. The validator reports setups that differ from the expected one: non-trigger child
 * colliders, a non-kinematic Rigidbody, enabled mesh renderers, or objects not on the OnlyHitAlien
 * layer.
 */
using System.Linq;
using TalvaTix;
using UnityEngine;

public class KeepCodeRotationOnWhileInTrigger : MonoBehaviour, IValidatable
{
    [Header("ONLY works with the alien!")]
    public int ignoreThisVal; //doesnt do anything, just moves the next concept up..u cant have headers by themselves, so using a dummy val

    void OnTriggerStay(Collider other)
    {                                                             //we put the controller on the outer most
        // GetComponentInParent checks the collider's own GameObject before walking up the parents.
        var _ActorController = other.GetComponentInParent<ActorController>();
        _ActorController.ActorAnimation_root.KeepCodeRotationOnSpecialCasePulse();
    }
    
    #region Validator

    public void AssertVariableDataIsValid()
    {
        Collider[] _allChildColliders = GetComponentsInChildren<Collider>();
        foreach (var _collider in _allChildColliders)
        {
            if (!_collider.isTrigger)
            {
                ValidatorIssue.CreateAndRegisterValidatorIssue("KeepCodeRotationOnWhileInTrigger: " + _collider + " is not trigger!",
                     this);
            }
        }

        // Only the Rigidbody on this GameObject is checked, not any on its children.
        if (!GetComponent<Rigidbody>().isKinematic)
        {
            ValidatorIssue.CreateAndRegisterValidatorIssue("KeepCodeRotationOnWhileInTrigger: " + this +  "'s rigidbody is not kinematic!",
                this);
        }

        MeshRenderer[] _allChildMeshRenderers = GetComponentsInChildren<MeshRenderer>();
        
        if (_allChildMeshRenderers.Any(x=>x.enabled))
        {
            ValidatorIssue.CreateAndRegisterValidatorIssue("KeepCodeRotationOnWhileInTrigger: " + this + "'s meshrenderer is enabled!",
                this);
        }

        Transform[] _allTransformsInside = GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes this object's own transform and skips inactive
        // children, so this object and every active child must be on that layer.
        if (_allTransformsInside.Any(x=>x.gameObject.layer != LayerMask.NameToLayer("OnlyHitAlien")))
        {
            ValidatorIssue.CreateAndRegisterValidatorIssue("KeepCodeRotationOnWhileInTrigger: " + this +  "'s layers are wrong/inconsistent!",
                this);
        }
    }

    #endregion
}
