// Stand-in for the AR camera library, a device: image targets with a tracking status, the default
// handler that turns a change of status into found or lost, the hints and the camera device, whose
// calls print a [camera] line. See and Lose are the camera's part, called by the host.
using System;
using UnityEngine;

namespace Vuforia
{
    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }

        public string TrackableName { get; set; }

        public Status CurrentStatus { get; private set; }

        /// <summary>
        /// The camera sees the card at position: its target moves there and, if it was not seen
        /// before, is tracked.
        /// </summary>
        public void See(Vector3 position)
        {
            transform.position = position;
            if (CurrentStatus == Status.NO_POSE)
                Change(Status.TRACKED);
        }

        /// <summary>
        /// The card leaves the camera's view.
        /// </summary>
        public void Lose()
        {
            if (CurrentStatus != Status.NO_POSE)
                Change(Status.NO_POSE);
        }

        void Change(Status status)
        {
            var previous = CurrentStatus;
            CurrentStatus = status;
            var handler = GetComponent<DefaultTrackableEventHandler>();
            if (handler != null)
                Host.Try(() => handler.OnTrackableStateChanged(previous, status));
        }
    }

    public class DefaultTrackableEventHandler : MonoBehaviour
    {
        protected TrackableBehaviour mTrackableBehaviour;

        protected virtual void Start() => mTrackableBehaviour = GetComponent<TrackableBehaviour>();

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
                OnTrackingFound();
            else
                OnTrackingLost();
        }

        protected virtual void OnTrackingFound()
        {
        }

        protected virtual void OnTrackingLost()
        {
        }
    }

    public static class VuforiaUnity
    {
        public enum VuforiaHint { HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS }

        public static bool SetHint(VuforiaHint hint, int value)
        {
            Console.WriteLine("[camera] hint " + hint + " " + value);
            return true;
        }
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_FRONT }

        public enum FocusMode { FOCUS_MODE_TRIGGERAUTO }

        public static CameraDevice Instance { get; } = new CameraDevice();

        public bool Init(CameraDirection cameraDirection = CameraDirection.CAMERA_DEFAULT) => Say("init " + cameraDirection);

        public bool Start() => Say("start");

        public bool Stop() => Say("stop");

        public bool SetFocusMode(FocusMode mode) => Say("focus " + mode);

        static bool Say(string what)
        {
            Console.WriteLine("[camera] " + what);
            return true;
        }
    }
}
