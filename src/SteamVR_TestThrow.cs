/*
 * Throws objects with a tracked controller: touching the trigger spawns the prefab at the attach
 * point, held there by a joint. Releasing it hands over the controller's motion and destroys it 15
 * seconds later.
 */
using UnityEngine;

[RequireComponent(typeof(SteamVR_TrackedObject))]
public class SteamVR_TestThrow : MonoBehaviour
{
   public GameObject prefab;
   public Rigidbody attachPoint;

   SteamVR_TrackedObject trackedObj;
   FixedJoint joint;

   void Awake()
   {
       trackedObj = GetComponent<SteamVR_TrackedObject>();
   }

   void FixedUpdate()
   {
       var device = SteamVR_Controller.Input((int)trackedObj.index);

       // joint doubles as the held-state flag, so only one object is held at a time.
       if (joint == null && device.GetTouchDown(SteamVR_Controller.ButtonMask.Trigger))
       {
           var go = GameObject.Instantiate(prefab);
           go.transform.position = attachPoint.transform.position;

           joint = go.AddComponent<FixedJoint>();
           joint.connectedBody = attachPoint;
       }
       else if (joint != null && device.GetTouchUp(SteamVR_Controller.ButtonMask.Trigger))
       {
           var go = joint.gameObject;
           var rigidbody = go.GetComponent<Rigidbody>();
           // Removed at once so the joint no longer pins the body when velocities are assigned.
           Object.DestroyImmediate(joint);
           joint = null;
           Object.Destroy(go, 15.0f);

           // Device velocities are in tracking space and are mapped to world space through the
           // origin or, failing that, the parent.
           var origin = trackedObj.origin ? trackedObj.origin : trackedObj.transform.parent;
           if (origin != null)
           {
               rigidbody.velocity = origin.TransformVector(device.velocity);
               rigidbody.angularVelocity = origin.TransformVector(device.angularVelocity);
           }
           else
           {
               rigidbody.velocity = device.velocity;
               rigidbody.angularVelocity = device.angularVelocity;
           }

           // Raising the cap to the release spin keeps physics from clamping it.
           rigidbody.maxAngularVelocity = rigidbody.angularVelocity.magnitude;
       }
   }
}
