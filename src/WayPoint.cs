using UnityEngine;

/// <summary>
/// One AI waypoint, tagged "WayPoint". TrackManager.GetNextWayPoint follows nextWayPoint; when
/// alternativeNextWayPoint is set the path forks and each branch is taken half the time.
/// </summary>
public class WayPoint : MonoBehaviour
{
	public Transform nextWayPoint;
	/// <summary>
	/// Null when the path does not fork here.
	/// </summary>
	public Transform alternativeNextWayPoint;
}
