/*
 * Gives access to an underlying Unity object held for resource tracking.
 */
using UnityEngine;

namespace Utils.ResourceTracker {

public interface IUnityResource {

	UnityEngine.Object Resource { get; }

    }
}
