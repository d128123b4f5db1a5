// The start: the first chapter's scripted events, laid out as a level designer lays them out: trigger volumes the player
// walks into (children of one parent, as the player's trigger handler reads the volume's parent), each running a chain
// of GameActions. The meeting room (flow: delay, objective and critical-bias conditions, a trigger opened for a while,
// the checkpoint), the reception (characters: the candidate spawned on the phone, a courier spawned generically, moves,
// turns, follows, poses, colliders and paths), the lounge (presentation: cutscene bars, fades, bubbles, objects shown,
// hidden and turned, confetti, music, the quest marker) and the doors (scene changes: the elevator, the front door, the
// boss's office that ends the game, the facilitator's debrief).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class LevelEvents
	{
		const string NpcOnlyArea = "NPC only";

		public static void Build(int chapter, Transform actions)
		{
			// The project's navigation area of the paths kept for NPCs (Quest.SpawnPlayer takes it from the player's agent).
			EngineHost.DefineNavMeshArea(3, NpcOnlyArea);
			if (chapter != 0) return;
			Transform volumes = new GameObject("Event Volumes").transform;
			GameActionSpawnNPC dana = actions.Find(Content.Chapters[chapter].npc + " Spawn").GetComponent<GameActionSpawnNPC>();

			// The meeting room: a checkpoint, then after a moment the reminder (while the file is to be read), the hint (while
			// the quest's critical bias is not met yet), and the back door opened for three seconds. The facilitator's scenario
			// "First Impressions" ends here, on a trigger of its own (the room's counts its entries), once the room's chain is through.
			GameObject reminder = Host.Build.Prop("Reminder: Read The File", false);
			GameObject hint = Host.Build.Prop("Hint: First Numbers Stick", false);
			GameObject backDoorSign = Host.Build.Prop("Back Door Sign", false);
			GameActionOnTriggerEnter backDoor = Volume<GameActionOnTriggerEnter>(volumes, "Back Door", new Vector3(-8, 0, -14));
			backDoor.m_startDisabled = true;
			backDoor.toExecute.Add(Show(backDoor.transform, "Show Back Door Sign", backDoorSign));

			GameActionOnTriggerEnter meeting = Volume<GameActionOnTriggerEnter>(volumes, "Meeting Room", new Vector3(-8, 0, -8));
			meeting.MaxActivations = 2;
			GameActionChainActions chain = Host.Build.Add<GameActionChainActions>(meeting.transform, "Meeting Chain");
			meeting.toExecute.Add(chain);
			Add<GameActionSaveGame>(chain, "Checkpoint");
			Add<GameActionDelay>(chain, "Moment").secondsToWait = 1;
			GameActionObjectiveCondition open = Add<GameActionObjectiveCondition>(chain, "If The File Is Unread");
			open.m_questObjectiveName = Content.Chapters[chapter].readObjective;
			open.m_questStateCondition = ObjectiveState.Started;
			open.m_conditionAction = Show(open.transform, "Show Reminder", reminder);
			GameActionCriticalBiasState unmet = Add<GameActionCriticalBiasState>(chain, "If Anchoring Is Not Met");
			unmet.m_criticalBias = Content.QuestPrefabs[chapter].GetComponent<Quest>().m_criticalBiases[0];
			unmet.m_stateToExecuteOn = CriticalBias.CriticalBiasStates.NotEncountered;
			unmet.m_actionToExecute = Show(unmet.transform, "Show Hint", hint);
			GameActionToggleTrigger toggle = Add<GameActionToggleTrigger>(chain, "Open Back Door");
			toggle.triggerToBlock = backDoor.gameObject;
			toggle.activateTrigger = true;
			toggle.inactiveDurationInSeconds = 3;
			GameActionOnTriggerEnter debrief = Volume<GameActionOnTriggerEnter>(volumes, "Meeting Room Debrief", meeting.transform.position);
			chain = Host.Build.Add<GameActionChainActions>(debrief.transform, "Debrief Chain");
			debrief.toExecute.Add(chain);
			Add<GameActionDelay>(chain, "Room Chain Through").secondsToWait = 2;
			Add<GameActionFacilitatorMainMenu>(chain, "Debrief").m_biasName = Content.IntroName(0);

			// The reception: the candidate waits on the phone, the courier (spawned with the level) walks up; entering, the
			// candidate looks up and says hello (the conversation; the chain goes on when it ends), the courier comes over,
			// looks at the candidate and hands the parcel over, and the candidate follows the player, who is kept out of the
			// staff-only corridor. Standing there, Dana keeps facing the player; leaving, the candidate stops, goes back to the
			// seat and takes the phone again.
			GameActionSpawnNPC candidate = Host.Build.Add<GameActionSpawnNPC>(actions, "Jordan Spawn");
			candidate.transform.position = new Vector3(12, 0, -12);
			candidate.characterPrefab = Content.Npc("Jordan");
			candidate.stateOnLoad = CharacterState.Custom;
			candidate.animToPlayOnLoad = ActionAnimation.Cellphone;
			candidate.interactionTriggerPrefab = Content.InteractionRegion();
			candidate.m_conversationResource = Content.Conversation("Office", "JordanIntro");
			candidate.blocking = true;
			GameActionSpawnGenericNPC courier = Host.Build.Add<GameActionSpawnGenericNPC>(actions, "Courier Spawn");
			courier.transform.position = new Vector3(14, 0, -4);
			courier.characterName = "Courier";
			courier.gender = GameActionSpawnGenericNPC.Gender.Female;
			courier.characterFemalePrefab = Content.Npc("Courier");
			courier.spawnOnload = true;
			courier.stateOnLoad = CharacterState.Custom;
			courier.animToPlayOnLoad = ActionAnimation.Packing;

			GameActionOnTriggerEnter reception = Volume<GameActionOnTriggerEnter>(volumes, "Reception", new Vector3(8, 0, -8));
			chain = Host.Build.Add<GameActionChainActions>(reception.transform, "Reception Chain");
			reception.toExecute.Add(chain);
			chain.toExecute.Add(candidate);
			Add<GameActionLookAtPlayer>(chain, "Candidate Looks Up").characterToTurnSpawnGameAction = candidate;
			Add<GameActionStartConversation>(chain, "Candidate Says Hello").characterToSpeakToSpawner = candidate;
			GameActionMoveCharacter move = Add<GameActionMoveCharacter>(chain, "Courier Comes Over");
			move.transform.position = new Vector3(10, 0, -12);
			move.characterSpawner = courier;
			GameActionLookAtObject look = Add<GameActionLookAtObject>(chain, "Courier Looks At Candidate");
			look.characterToTurnSpawnGameAction = courier;
			look.objectToLookAtGameObject = candidate.gameObject;
			GameActionPlayAnimation handOver = Add<GameActionPlayAnimation>(chain, "Courier Hands Over");
			handOver.spawnerOfCharacterToAnimate = courier;
			handOver.m_animationToPlay = ActionAnimation.Interact;
			GameActionStartFollowing follow = Add<GameActionStartFollowing>(chain, "Candidate Follows");
			follow.m_characterToMoveGameObject = candidate;
			follow.m_isPlayerFollowed = true;
			GameActionSetColliderActive ghost = Add<GameActionSetColliderActive>(chain, "Candidate Not Clickable");
			ghost.m_characterSpawner = candidate;
			GameActionDynamicPathing corridor = Add<GameActionDynamicPathing>(chain, "Staff Corridor Closed");
			corridor.m_navLayer = NpcOnlyArea;
			GameActionSetCharacterState fidget = Add<GameActionSetCharacterState>(chain, "Courier Fidgets");
			fidget.m_characterSpawner = courier;
			fidget.m_state = CharacterState.IdleAction;

			GameActionOnTriggerStay stay = reception.gameObject.AddComponent<GameActionOnTriggerStay>();
			stay.playerOnly = true;
			GameActionFaceObject face = Host.Build.Add<GameActionFaceObject>(reception.transform, "Dana Faces Player");
			face.characterToTurnSpawnGameAction = dana;
			face.facePlayer = true;
			stay.toExecute.Add(face);

			GameActionOnTriggerExit exit = reception.gameObject.AddComponent<GameActionOnTriggerExit>();
			exit.playerOnly = true;
			chain = Host.Build.Add<GameActionChainActions>(reception.transform, "Leave Chain");
			exit.toExecute.Add(chain);
			Add<GameActionStopFollowing>(chain, "Candidate Stays").characterSpawner = candidate;
			Add<GameActionStopCharacter>(chain, "Candidate Stops").characterSpawner = candidate;
			GameActionTeleportCharacter seat = Add<GameActionTeleportCharacter>(chain, "Candidate Back To The Seat");
			seat.transform.position = candidate.transform.position;
			seat.m_CharacterSpawner = candidate;
			GameActionSetColliderActive solid = Add<GameActionSetColliderActive>(chain, "Candidate Clickable");
			solid.m_characterSpawner = candidate;
			solid.m_active = true;
			GameActionPlayAnimation phone = Add<GameActionPlayAnimation>(chain, "Candidate On The Phone");
			phone.spawnerOfCharacterToAnimate = candidate;
			phone.m_animationToPlay = ActionAnimation.Cellphone;
			phone.looping = true;
			phone.infinite = true;

			// The lounge: a welcome party, once.
			GameObject banner = Host.Build.Prop("Welcome Banner", false);
			GameObject poster = Host.Build.Prop("Old Poster");
			GameObject decorations = Host.Build.Prop("Decorations", false);
			Host.Build.Child(decorations.transform, "Balloons");
			Host.Build.Child(decorations.transform, "Streamers");
			GameObject door = Host.Build.Prop("Lounge Door");
			ParticleSystem confetti = Host.Build.Add<ParticleSystem>(null, "Confetti");
			GameObject hover = EngineHost.Prefab("Mouse Over Ring", go => go.AddComponent<MeshRenderer>());
			GameActionDisplayMouseHover ring = Host.Build.Add<GameActionDisplayMouseHover>(null, "Dana Highlight");
			ring.mouseOverPrefab = hover;
			ring.CharacterSpawner = dana;

			GameActionOnTriggerEnter lounge = Volume<GameActionOnTriggerEnter>(volumes, "Lounge", new Vector3(0, 0, 8));
			lounge.MaxActivations = 1;
			chain = Host.Build.Add<GameActionChainActions>(lounge.transform, "Party Chain");
			chain.isCutscene = true;
			lounge.toExecute.Add(chain);
			Add<GameActionShowCutsceneOverlay>(chain, "Bars On");
			Add<GameActionFadeScreen>(chain, "Lights Out").m_fadeType = GameActionFadeScreen.FadeType.FadeToBlack;
			GameActionSetActiveRecursively decorate = Add<GameActionSetActiveRecursively>(chain, "Decorate");
			decorate.m_parentObject = decorations;
			decorate.m_active = true;
			Add<GameActionHideObject>(chain, "Take Down Poster").mObjectToHide = poster;
			Add<GameActionDisplayObject>(chain, "Hang Banner").mObjectToDisplay = banner;
			GameActionRotateObject swing = Add<GameActionRotateObject>(chain, "Open Door");
			swing.m_object = door;
			swing.m_degrees = 90;
			Add<GameActionFadeScreen>(chain, "Lights On").m_fadeType = GameActionFadeScreen.FadeType.FadeFromBlack;
			GameActionPlayMusic music = Add<GameActionPlayMusic>(chain, "Party Music");
			music.musicClip = Host.Build.Clip("Party Music", 90f);
			music.loop = true;
			GameActionShowParticles burst = Add<GameActionShowParticles>(chain, "Confetti Burst");
			burst.particles = confetti.gameObject;
			burst.duration = 2;
			burst.blocking = false;
			GameActionDisplayChatBubble cheer = Add<GameActionDisplayChatBubble>(chain, "Dana Cheers");
			cheer.characterSpawner = dana;
			cheer.chatBubblePrefab = ChatBubble;
			cheer.textToDisplay = "Welcome to the team!";
			cheer.textDisplayDuration = 2;
			GameActionDisplayInfoBubble info = Add<GameActionDisplayInfoBubble>(chain, "File Note");
			info.focus = GameObject.Find(Content.Chapters[chapter].item).transform;
			info.infoBubblePrefab = InfoBubble;
			info.textToDisplay = "The candidate's file is in the filing cabinet.";
			info.textDisplayDuration = 2;
			info.blocking = false;
			Add<GameActionDisplayThoughtBubble>(chain, "Alex Thinks").textToDisplay = new[] { "Everyone likes them already.", "I should read the file before I decide." };
			GameActionShowQuestIndicator marker = Add<GameActionShowQuestIndicator>(chain, "Dana's Marker Off");
			marker.m_questObject = dana.gameObject;
			Add<GameActionShowCutsceneOverlay>(chain, "Bars Off").m_overlayBehavior = GameActionShowCutsceneOverlay.OverlayGameActionBehavior.HideOverlay;

			// The doors: the elevator up to the town hall, the front door out to the title, and the boss's office, where the
			// game is over (after a checkpoint, where its continue resumes).
			GameActionOnTriggerEnter elevator = Volume<GameActionOnTriggerEnter>(volumes, "Elevator", new Vector3(-14, 0, -2));
			GameActionLoadLevel townHall = Host.Build.Add<GameActionLoadLevel>(elevator.transform, "To The Town Hall");
			townHall.levelToLoad = "Assets/Scenes/" + Content.Chapters[1].level + ".unity";
			elevator.toExecute.Add(townHall);
			GameActionOnTriggerEnter front = Volume<GameActionOnTriggerEnter>(volumes, "Front Door", new Vector3(0, 0, -14));
			front.toExecute.Add(Host.Build.Add<GameActionMainMenu>(front.transform, "Leave"));
			GameActionOnTriggerEnter boss = Volume<GameActionOnTriggerEnter>(volumes, "Boss Office", new Vector3(14, 0, 2));
			chain = Host.Build.Add<GameActionChainActions>(boss.transform, "Fired Chain");
			boss.toExecute.Add(chain);
			Add<GameActionSaveGame>(chain, "Checkpoint");
			Add<GameActionGameOver>(chain, "Fired");
		}

		/// <summary>A trigger volume the player walks into, with the trigger action that reacts to the player only.</summary>
		static T Volume<T>(Transform parent, string name, Vector3 position) where T : GameAction
		{
			BoxCollider box = Host.Build.Add<BoxCollider>(parent, name);
			box.isTrigger = true;
			box.size = new Vector3(3, 2, 3);
			box.center = new Vector3(0, 1, 0);
			box.transform.position = position;
			box.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			T trigger = box.gameObject.AddComponent<T>();
			Host.Build.Set(trigger, "playerOnly", true);
			return trigger;
		}

		static T Add<T>(GameActionChainActions chain, string name) where T : GameAction
		{
			T action = Host.Build.Add<T>(chain.transform, name);
			action.blocking = true;
			chain.toExecute.Add(action);
			return action;
		}

		static GameActionDisplayObject Show(Transform parent, string name, GameObject shown)
		{
			GameActionDisplayObject show = Host.Build.Add<GameActionDisplayObject>(parent, name);
			show.mObjectToDisplay = shown;
			return show;
		}

		/// <summary>A speech bubble over a character: frame parts, and the text as the fourth child.</summary>
		static GameObject ChatBubble
		{
			get
			{
				return EngineHost.Prefab("Chat Bubble", go =>
				{
					foreach (string part in new[] { "Left", "Middle", "Right" }) Host.Build.Child(go.transform, part);
					Host.Build.Add<Text>(Host.Build.Child(go.transform, "Text").transform, "Label");
				});
			}
		}

		static GameObject InfoBubble
		{
			get { return EngineHost.Prefab("Info Bubble", go => Host.Build.Add<TextMesh>(go.transform, "Text")); }
		}
	}
}
