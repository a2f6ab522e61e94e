/*
 * The battle's visual components: objects turned by the game camera once the battle's camera
 * module sets it, and the choice of a flying number's look.
 */
using Client;
using UnityEngine;
using UnityEngine.StandIn;
using Visual;
using Xunit;

namespace Client.Tests
{
	[Collection("engine")]
	public class VisualTests
	{
		[Fact]
		public void ABulletKeepsItsFlightAndTurnsItsFlatSideToTheGameCamera()
		{
			var cameraObject = new GameObject("GameCamera");
			var bullet = new GameObject("Bullet").AddComponent<BulletOrientation>();
			try
			{
				var camera = cameraObject.AddComponent<CameraControl2>();
				camera.transform.position = new Vector3(0f, 10f, -10f);
				// The 30° roll keeps the bullet's up from facing the camera before the frame runs.
				bullet.transform.rotation = Quaternion.Euler(0f, 90f, 30f);
				Vector3 flight = bullet.transform.forward;

				// The orientation is expected to follow the camera only once the camera is set as
				// the game camera and a frame has run.
				camera.SetAsDefaultGameCamera();
				camera.Updated = false;
				EngineLoop.RunFrame();

				Vector3 toCamera = camera.transform.position - bullet.transform.position;
				// The direction to the camera with its part along the flight removed is the one
				// direction facing the camera that stays perpendicular to the flight; the bullet's
				// up must match it.
				Vector3 facing = (toCamera - flight * Vector3.Dot(toCamera, flight)).normalized;
				Assert.True((bullet.transform.forward - flight).magnitude < 1e-4f);
				Assert.True((bullet.transform.rotation * Vector3.up - facing).magnitude < 1e-4f);
			}
			finally
			{
				Object.DestroyImmediate(cameraObject);
				Object.DestroyImmediate(bullet.gameObject);
			}
		}

		[Fact]
		public void AFlyingNumberFallsBackToTheLooksItHas()
		{
			var normal = new FlyOffTextConfig();
			var normalIncreased = new FlyOffTextConfig();
			var critical = new FlyOffTextConfig();
			var magic = new FlyOffTextConfig();
			var looks = new FlyOffText.DamageStruct { normal = normal, critical = critical, magic = magic };

			// With all four looks set, Normal (true, true) gives critical, Normal (true, false)
			// gives normal, Magic gives magic, and Pure, which has no look, gives null.
			Assert.Same(critical, looks.GetConfig(FlyOffText.DamageType.Normal, true, true));
			Assert.Same(normal, looks.GetConfig(FlyOffText.DamageType.Normal, true, false));
			Assert.Same(magic, looks.GetConfig(FlyOffText.DamageType.Magic, true, true));
			Assert.Null(looks.GetConfig(FlyOffText.DamageType.Pure, false, false));

			// Once critical is removed, Normal (true, true) falls back to normalIncreased, while
			// (false, true) still gives normal.
			looks.critical = null;
			looks.normalIncreased = normalIncreased;
			Assert.Same(normalIncreased, looks.GetConfig(FlyOffText.DamageType.Normal, true, true));
			Assert.Same(normal, looks.GetConfig(FlyOffText.DamageType.Normal, false, true));
		}
	}
}
