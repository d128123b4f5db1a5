using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The level's camera (PlayerCameraController) in the first chapter's level.</summary>
	public class CameraTests : HostTest
	{
		[Fact]
		public void AFocusAskedForWhileTheCameraZoomsOutRunsOnceTheZoomEndsAndKeepsTheCamerasOffset()
		{
			NewGame();
			Camera camera = Camera.main;
			Vector3 offset = camera.transform.position - GameObject.Find("Alex").transform.position;
			Do(TalkToDana);
			GameObject dana = GameObject.Find("Dana");
			PlayerCameraController.s_singleton.FocusObject(dana, 1f);
			Do("wait 3");
			Assert.True(PlayerCameraController.s_singleton.FocusCompleted());
			Assert.Equal(60f, camera.fieldOfView, 3);
			Assert.True(Vector3.Distance(dana.transform.position + offset, camera.transform.position) < 0.01f);
		}

		[Fact]
		public void AnOrientationAskedForWhileTheScreenIsFadedOutPutsTheCameraAtItsPoint()
		{
			NewGame();
			Spawn<GameActionFadeScreen>("Lights Out").Execute();
			Do("wait 1.5");
			CameraPoint point = Spawn<CameraPoint>("Camera Point");
			point.m_cameraType = CameraType.FocusPoint;
			point.transform.position = new Vector3(4, 10, -4);
			point.transform.rotation = Quaternion.Euler(50, -30, 0);
			PlayerCameraController.s_singleton.SetOrientation(point.gameObject, 1f, AnimationCurve.EaseInOut(0, 0, 1, 1), Vector3.zero);
			Do("wait 2");
			Assert.Equal(point.transform.position, Camera.main.transform.position);
			Assert.Equal(point.transform.rotation, Camera.main.transform.rotation);
		}
	}
}
