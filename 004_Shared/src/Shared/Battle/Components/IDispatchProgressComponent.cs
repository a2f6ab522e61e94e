/*
 * Exposes a dispatch's current progress as a single float.
 */
using System;

namespace Shared.Battle.Components {
	public interface IDispatchProgressComponent {
		float Progress { get; }
	}
}
