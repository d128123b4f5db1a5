/*
 * Builds small scenes by hand, a camera plus the objects under test, and clicks through the camera
 * with GameTest's Click helper. One test checks that a ground click sets the player's NavMeshAgent
 * destination and that disabling the mouse or player input blocks it. The other checks that a
 * clicked TextEdit3D takes typed text and backspace.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests
{
	public class WorldClickTests : GameTest
	{
		[Fact]
		public void AClickOnTheGroundWalksThePlayerThereUnlessTheMouseOrPlayerInputIsDisabled()
		{
			// DisableMouse and the player-input switch are static, so they are reset here in case
			// an earlier test left them set.
			MouseController.DisableMouse = 0;
			MouseController.EnablePlayerInput();
			var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 10, -10);
			camera.transform.LookAt(Vector3.zero);
			BoxCollider ground = Spawn<BoxCollider>("Ground");
			ground.size = new Vector3(100, 1, 100);
			ground.transform.position = new Vector3(0, -0.5f, 0);
			WorldSpaceClickManager clicks = Spawn<WorldSpaceClickManager>("Input");
			typeof(WorldSpaceClickManager).GetField("_camera", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(clicks, camera);
			// ~0 sets every bit, so the click raycast may hit any layer.
			typeof(WorldSpaceClickManager).GetField("_layerMask", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(clicks, (LayerMask)~0);
			clicks.gameObject.AddComponent<MouseController>();
			var player = new GameObject("Jamal");
			player.AddComponent<Animator>();
			NavMeshAgent agent = player.AddComponent<NavMeshAgent>();
			// The player is published through a static field before the first step.
			Quest.playerCharacter = player.AddComponent<Character>();
			player.AddComponent<PlayerCharacterController>();
			// One step lets the new components run their startup code before any click.
			EngineHost.Step();

			Click(camera, new Vector3(3, 0, 2));
			Assert.True(Vector3.Distance(new Vector3(3, 0, 2), agent.destination) < 0.05f);

			MouseController.DisableMouse++;
			Click(camera, new Vector3(-4, 0, 1));
			MouseController.DisableMouse--;
			MouseController.DisablePlayerInput();
			Click(camera, new Vector3(-4, 0, 1));
			// Neither click was taken, one with the mouse counter raised and one with player input
			// off, so the first destination is still set.
			Assert.True(Vector3.Distance(new Vector3(3, 0, 2), agent.destination) < 0.05f);

			MouseController.EnablePlayerInput();
			Click(camera, new Vector3(-4, 0, 1));
			Assert.True(Vector3.Distance(new Vector3(-4, 0, 1), agent.destination) < 0.05f);
		}

		[Fact]
		public void A3DTextClickedIntoEditModeTakesTypedTextAndBackspace()
		{
			Camera camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -10);
			var label = new GameObject("Label");
			label.AddComponent<TextMesh>();
			// The label gets a renderer with a material and a collider, so a click ray aimed at it
			// can hit it.
			label.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			label.AddComponent<BoxCollider>();
			label.AddComponent<TextEdit3D>();
			EngineHost.Step();

			Click(camera, Vector3.zero);
			EngineHost.TypeText("Hi");
			EngineHost.KeyDown(KeyCode.Backspace);
			// The key is held down across one step, so the frame sees Backspace pressed; it
			// removes the "i" of "Hi".
			EngineHost.Step();
			EngineHost.KeyUp(KeyCode.Backspace);
			EngineHost.TypeText("!");
			EngineHost.Step();
			Assert.Equal("H!", label.GetComponent<TextMesh>().text);
			// The failure message lists every logged error.
			Assert.True(Errors.Count == 0, string.Join("\n", Errors));
		}
	}
}
