using UnityEngine;
using System.Collections;

/// <summary>
/// Award ceremony at the end of a Grand Prix or Grand Platium. It lives in each race scene, with
/// the podium, the camera spot and the three stands (first, second, third) set in the inspector.
/// LaunchAwards returns at once: it stands the top three on the podium, points the camera at it
/// and fires fireworks and an applause loop until the player leaves with "Next".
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

	void Awake()
	{
		staticScript = this;
	}

	public static void LaunchAwards(Car first, Car second, Car third)
	{
		staticScript.ShowAwards(new Car[]{first, second, third});
	}

	void ShowAwards(Car[] winners)
	{
		for (int i = 0; i < winners.Length; i++)
		{
			PlaceCar(winners[i], standPoints[i].position, standPoints[i].rotation);
		}
		CameraControl.ViewAwards(cameraPos, podium);
		SoundManager.PlayClipLoop(SoundClipEnum.applauseClap, 0f, "applauseClap");

		StartCoroutine(IEFireworks(podium.position));
	}

	/// <summary>
	/// The car is made kinematic first so physics does not push it off its spot, and its script is
	/// stopped so its stand-still reset does not send it back to a checkpoint.
	/// </summary>
	void PlaceCar(Car car, Vector3 position, Quaternion rotation)
	{
		if (car == null)
		{
			return;
		}
		car.TurnOffCollision();
		car.enabled = false;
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
