/*
 * Shows or hides a tracked card's child renderers, colliders and canvases, and reports each change
 * through the TrackingFound and TrackingLost delegates with the card's serialized ID, which
 * FrontMain subscribes to.
 */
using System;
using UnityEngine;
using Vuforia;

public class CardTrackableEventHandler : DefaultTrackableEventHandler
{
	[SerializeField]
	private int m_ID;

	/// <summary>
	/// Starting these as empty lambdas lets the handlers invoke them without a null check when
	/// nothing has subscribed.
	/// </summary>
	public Action<int, GameObject> TrackingFound = (int c, GameObject x) => { };
	public Action<int, GameObject> TrackingLost = (int c, GameObject x) => { };

	/// <summary>
	/// Detected, tracked and extended-tracked statuses count as found; every other status is
	/// treated as lost, with a log only for the change from tracked to no pose.
	/// </summary>
	public new void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		if (newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED ||
			newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
		{
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
			OnTrackingFound();
		}
		else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
				 newStatus == TrackableBehaviour.Status.NO_POSE)
		{
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
			OnTrackingLost();
		}
		else
		{
			OnTrackingLost();
		}
	}

	/// <summary>
	/// The delegate is raised before the components are enabled; passing true also collects
	/// components on inactive children. OnTrackingLost follows the same order when disabling.
	/// </summary>
	protected override void OnTrackingFound()
	{
		TrackingFound(m_ID, gameObject);

		var rendererComponents = GetComponentsInChildren<Renderer>(true);
		var colliderComponents = GetComponentsInChildren<Collider>(true);
		var canvasComponents = GetComponentsInChildren<Canvas>(true);

		// Enable rendering:
		foreach (var component in rendererComponents)
			component.enabled = true;

		// Enable colliders:
		foreach (var component in colliderComponents)
			component.enabled = true;

		// Enable canvas':
		foreach (var component in canvasComponents)
			component.enabled = true;
	}

	protected override void OnTrackingLost()
	{
		TrackingLost(m_ID, gameObject);

		var rendererComponents = GetComponentsInChildren<Renderer>(true);
		var colliderComponents = GetComponentsInChildren<Collider>(true);
		var canvasComponents = GetComponentsInChildren<Canvas>(true);

		// Disable rendering:
		foreach (var component in rendererComponents)
			component.enabled = false;

		// Disable colliders:
		foreach (var component in colliderComponents)
			component.enabled = false;

		// Disable canvas':
		foreach (var component in canvasComponents)
			component.enabled = false;
	}
}
