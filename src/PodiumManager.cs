using UnityEngine;
using System.Collections;

/// <summary>
/// Award ceremony at the end of a Grand Prix or Grand Platium. It lives in each race scene, with
/// the podium, the camera spot and the three stands (first, second, third) set in the inspector.
/// LaunchAwards returns at once: it stands the top three on the podium, points the camera at it
/// and fires fireworks until the player leaves with "Next". A scene without one, or without its
/// transforms, gets the three cars lined up where the winner is, and the camera is left alone.
/// SoundClipEnum has no applause clip, so the ceremony plays no "applauseClap" loop.
/// </summary>
public class PodiumManager : MonoBehaviour
{
	static PodiumManager staticScript;

	/// <summary>
	/// What the camera looks at.
	/// </summary>
	public Transform podium;
	/// <summary>
	/// Where the camera rig is parented during the ceremony.
	/// </summary>
	public Transform cameraPos;
	/// <summary>
	/// Stands for first, second and third place; each car takes its stand's position and rotation.
	/// </summary>
	public Transform[] standPoints = new Transform[3];
	public float fireworksInterval = 1.5f;
	public float fireworksHeight = 6f;
	/// <summary>
	/// Side gap between the cars when the scene has no stands.
	/// </summary>
	public float plainSpacing = 5f;

	void Awake()
	{
		staticScript = this;
	}

	public static void LaunchAwards(Car first, Car second, Car third)
	{
		if (staticScript == null)
		{
			staticScript = (PodiumManager)FindObjectOfType(typeof(PodiumManager));
		}
		if (staticScript == null)
		{
			staticScript = new GameObject("PodiumManager").AddComponent<PodiumManager>();
		}
		staticScript.ShowAwards(new Car[]{first, second, third});
	}

	void ShowAwards(Car[] winners)
	{
		Vector3 fireworksCentre;
		if (HasPodium())
		{
			for (int i = 0; i < winners.Length; i++)
			{
				PlaceCar(winners[i], standPoints[i].position, standPoints[i].rotation);
			}
			fireworksCentre = podium.position;

			// ViewAwards needs the camera rig and its SmoothLookAt.
			if (FindObjectOfType(typeof(CameraControl)) != null && CameraControl.smoothLookAtScript != null)
			{
				CameraControl.ViewAwards(cameraPos, podium);
			}
		}
		else
		{
			if (winners[0] == null)
			{
				return;
			}
			// Second on the winner's left, third on the right, all facing the winner's way.
			Transform winnerTransform = winners[0].carTransform;
			Vector3 centre = winnerTransform.position;
			Quaternion rotation = winnerTransform.rotation;
			Vector3 side = winnerTransform.right * plainSpacing;
			PlaceCar(winners[0], centre, rotation);
			PlaceCar(winners[1], centre - side, rotation);
			PlaceCar(winners[2], centre + side, rotation);
			fireworksCentre = centre;
		}

		StartCoroutine(IEFireworks(fireworksCentre));
	}

	bool HasPodium()
	{
		if (podium == null || cameraPos == null || standPoints == null || standPoints.Length < 3)
		{
			return false;
		}
		for (int i = 0; i < 3; i++)
		{
			if (standPoints[i] == null)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The car is made kinematic first so physics does not push it off its spot.
	/// </summary>
	void PlaceCar(Car car, Vector3 position, Quaternion rotation)
	{
		if (car == null)
		{
			return;
		}
		car.TurnOffCollision();
		car.carTransform.position = position;
		car.carTransform.rotation = rotation;
	}

	/// <summary>
	/// Bursts above the podium at a random spot every fireworksInterval seconds, until "Next" clears
	/// GamePresentation.IsShowAwardGrandPrix.
	/// </summary>
	IEnumerator IEFireworks(Vector3 centre)
	{
		while (GamePresentation.IsShowAwardGrandPrix)
		{
			Vector3 offset = new Vector3(Random.Range(-4f, 4f), fireworksHeight + Random.Range(-1f, 1f), Random.Range(-4f, 4f));
			EffectManager.ShowEffect(GraphicalEffect.FireWorksFX, centre + offset, 3f);
			yield return new WaitForSeconds(fireworksInterval);
		}
	}
}
