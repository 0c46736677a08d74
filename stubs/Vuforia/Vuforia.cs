// Stand-in for the Vuforia image-tracking plug-in: a trackable whose status the host sets (as the
// camera would on seeing or losing the poster), its event handlers, and the runtime's start-up.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get; private set; } = Status.NOT_FOUND;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        /// <summary>Host: the tracker reports a new status to every handler.</summary>
        public void SetStatus(Status newStatus)
        {
            Status previous = CurrentStatus;
            CurrentStatus = newStatus;
            foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class VuforiaRuntime
    {
        /// <summary>Host: a new app process starts with a new runtime.</summary>
        public static VuforiaRuntime Instance = new VuforiaRuntime();

        public bool HasInitialized { get; private set; }

        public void InitVuforia()
        {
            Debug.Log("Vuforia initialised.");
            HasInitialized = true;
        }
    }
}
