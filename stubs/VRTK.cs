// Stand-in for VRTK, the VR toolkit (not served here). The velocity estimator does its real work
// from how its transform moved over the last frames; controller events and references are plain,
// and the haptics, a device, keep the last pulse for the host to read.
using System.Collections.Generic;
using UnityEngine;

namespace VRTK
{
    public class VRTK_VelocityEstimator : MonoBehaviour
    {
        public int velocityAverageFrames = 5;
        readonly Queue<(Vector3 position, float time)> samples = new Queue<(Vector3, float)>();
        (Vector3 position, float time) newest;

        void OnEnable()
        {
            samples.Clear();
        }

        void LateUpdate()
        {
            newest = (transform.position, Time.time);
            samples.Enqueue(newest);
            if (samples.Count > velocityAverageFrames + 1)
            {
                samples.Dequeue();
            }
        }

        /// <summary>The mean velocity over the kept frames: distance moved over time taken.</summary>
        public Vector3 GetVelocityEstimate()
        {
            if (samples.Count < 2)
            {
                return Vector3.zero;
            }
            var oldest = samples.Peek();
            return (newest.position - oldest.position) / (newest.time - oldest.time);
        }
    }

    public class VRTK_ControllerEvents : MonoBehaviour { }

    public class VRTK_ControllerReference
    {
        public GameObject controller;

        public static VRTK_ControllerReference GetControllerReference(GameObject controller) =>
            new VRTK_ControllerReference { controller = controller };
    }

    public static class VRTK_ControllerHaptics
    {
        public static (GameObject controller, float strength) lastPulse;

        public static void TriggerHapticPulse(VRTK_ControllerReference controllerReference, float strength)
        {
            lastPulse = (controllerReference.controller, strength);
        }
    }
}
