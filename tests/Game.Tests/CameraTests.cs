/*
 * Drives the first chapter's level through the test host and checks the camera in three cases: a
 * focus on Dana requested after the TalkToDana commands, an orientation requested while the screen
 * is faded out, and two wall parts carrying FadeObject as the player walks out from behind them
 * and back. Each test starts a new game. It then mixes host commands that advance game time
 * ("wait", Click) with direct calls on PlayerCameraController.s_singleton. The assertions read
 * Camera.main's transform and field of view, or the parts' materials.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The level's camera (PlayerCameraController, SmartFade) in the first chapter's level.</summary>
	public class CameraTests : HostTest
	{
		[Fact]
		public void AFocusAskedForWhileTheCameraZoomsOutRunsOnceTheZoomEndsAndKeepsTheCamerasOffset()
		{
			NewGame();
			Camera camera = Camera.main;
			// The camera's offset from Alex is taken before anything moves. The focus must end
			// with the camera at Dana's position plus this same offset, within 0.01 units.
			Vector3 offset = camera.transform.position - GameObject.Find("Alex").transform.position;
			Do(TalkToDana);
			GameObject dana = GameObject.Find("Dana");
			// Asks for a focus lasting 1 second right after the TalkToDana commands. The 3-second
			// wait covers the focus and any camera motion that runs before it.
			PlayerCameraController.s_singleton.FocusObject(dana, 1f);
			Do("wait 3");
			Assert.True(PlayerCameraController.s_singleton.FocusCompleted());
			// The field of view must be back at 60, compared to three decimal places.
			Assert.Equal(60f, camera.fieldOfView, 3);
			Assert.True(Vector3.Distance(dana.transform.position + offset, camera.transform.position) < 0.01f);
		}

		[Fact]
		public void AnOrientationAskedForWhileTheScreenIsFadedOutPutsTheCameraAtItsPoint()
		{
			NewGame();
			// The fade action runs, and 1.5 seconds of game time pass so that the orientation
			// request comes while the screen is faded out.
			Spawn<GameActionFadeScreen>("Lights Out").Execute();
			Do("wait 1.5");
			CameraPoint point = Spawn<CameraPoint>("Camera Point");
			point.m_cameraType = CameraType.FocusPoint;
			point.transform.position = new Vector3(4, 10, -4);
			point.transform.rotation = Quaternion.Euler(50, -30, 0);
			// A 1-second ease-in-out move to the point with no extra offset. Assert.Equal on
			// Vector3 goes through Equals, which compares components exactly rather than with the
			// tolerance of ==, so the camera must sit exactly on the point.
			PlayerCameraController.s_singleton.SetOrientation(point.gameObject, 1f, AnimationCurve.EaseInOut(0, 0, 1, 1), Vector3.zero);
			Do("wait 2");
			Assert.Equal(point.transform.position, Camera.main.transform.position);
			Assert.Equal(point.transform.rotation, Camera.main.transform.rotation);
		}

		[Fact]
		public void AWallsPartsFadeOutBetweenTheCameraAndThePlayerAndBackWhenHeStepsOutAndStraightBackInAndOutAgain()
		{
			NewGame();
			Transform wall = new GameObject("Wall").transform;
			Renderer[] parts = new Renderer[2];
			// Two 1 x 4 x 0.2 box parts side by side at x -0.5 and 0.5, 2 units up at z -8, on the
			// Gameplay layer. Part 0 fades to 90, which reads back as alpha 0.9 below, and part 1
			// fades to 0.
			for (int i = 0; i < 2; i++)
			{
				GameObject part = Host.Build.Child(wall, "Wall Part " + i);
				part.layer = LayerMask.NameToLayer("Gameplay");
				part.transform.position = new Vector3(i - 0.5f, 2, -8);
				part.AddComponent<BoxCollider>().size = new Vector3(1, 4, 0.2f);
				parts[i] = part.AddComponent<MeshRenderer>();
				parts[i].sharedMaterial = new Material(Shader.Find("Standard"));
				part.AddComponent<FadeObject>().fadeTo = i == 0 ? 90 : 0;
			}
			// These are the materials in place before any frame runs. A faded part holds another
			// material, so a reference comparison with these tells whether a part is back to its
			// own.
			Material[] opaque = { parts[0].sharedMaterial, parts[1].sharedMaterial };
			Do("wait 1");
			Assert.Equal(0.9f, parts[0].sharedMaterial.color.a, 3);
			Assert.True(parts[1].sharedMaterial.color.a < 0.1f);

			Camera camera = Camera.main;
			Click(camera, new Vector3(3.2f, 0, -6));
			// Steps frame by frame until part 0 has its original material again after the player
			// walks to x 3.2. At that moment part 1 must still hold another material.
			while (parts[0].sharedMaterial != opaque[0])
				EngineHost.Step();
			Assert.NotEqual(opaque[1], parts[1].sharedMaterial);
			// Walking back to x 0 fades part 1 again within a second. Walking to x 5 then restores
			// both parts' own material objects within two seconds.
			Click(camera, new Vector3(0, 0, -6));
			Do("wait 1");
			Assert.True(parts[1].sharedMaterial.color.a < 0.1f);
			Click(camera, new Vector3(5, 0, -6));
			Do("wait 2");
			Assert.Same(opaque[0], parts[0].sharedMaterial);
			Assert.Same(opaque[1], parts[1].sharedMaterial);
		}
	}
}
