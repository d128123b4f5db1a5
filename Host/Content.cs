// The start: the sample content, built as the game's prefabs and assets would be. Two chapters (quests) with their
// levels, the bias definitions (their text is Resources/TheBiases), the facilitator guide's bias events, the chapter
// data of the chapter select, the item database and the build version. Art is a blank placeholder.
using System.Collections.Generic;
using BriveNex.AppAutoVersioning;
using UnityEngine;

namespace Host
{
	public static class Content
	{
		public class Chapter
		{
			public string questName, level, objective, npc, item;
			public string readObjective; // unlocked when the first is done, completed at the item; the first is then the NPC's
		}

		public static readonly Chapter[] Chapters =
		{
			new Chapter { questName = "The Interview", level = "Office", objective = "01_MeetTheCandidate", npc = "Dana", item = "Filing Cabinet", readObjective = "02_ReadTheFile" },
			new Chapter { questName = "The Committee", level = "Town Hall", objective = "01_JoinTheCommittee", npc = "Marcus", item = "Notice Board" },
		};

		public static readonly string[] BiasNames = { "ANCHORING", "CONFIRMATION", "TOKENISM" };

		// The facilitator guide's scenarios: chapter, display name, bias, the level object whose chain is the intro.
		public static readonly string[][] BiasEvents =
		{
			new[] { "0", "First Impressions", "ANCHORING" }, new[] { "0", "The Resume", "CONFIRMATION" },
			new[] { "0", "The Salary Offer", "ANCHORING" }, new[] { "0", "Culture Fit", "CONFIRMATION" },
			new[] { "0", "The Panel", "TOKENISM" }, new[] { "0", "Reference Check", "CONFIRMATION" },
			new[] { "0", "The Decision", "ANCHORING" },
			new[] { "1", "The Token Seat", "TOKENISM" }, new[] { "1", "The Budget", "ANCHORING" },
		};

		public static string IntroName(int eventIndex) { return "Bias Event Intro " + (eventIndex + 1); }

		public static List<GameObject> QuestPrefabs = new List<GameObject>();
		public static GameObject PlayerPrefab, QuestMarker;
		static Dictionary<string, GameObject> s_npcs;
		static GameObject s_interactionRegion;
		public static List<GameObject> BiasDefinitions = new List<GameObject>();

		/// <summary>Builds the prefabs and registers the assets that the game loads through Resources.</summary>
		public static void Create()
		{
			s_npcs = new Dictionary<string, GameObject>();
			s_interactionRegion = null;
			PlayerPrefab = Character("Alex");
			PlayerPrefab.AddComponent<VisualPath>().m_PathDisplayer = PathDisplayer();
			QuestMarker = EngineHost.Prefab("Quest Marker", null);
			QuestPrefabs = new List<GameObject>();
			for (int i = 0; i < Chapters.Length; i++)
			{
				Chapter chapter = Chapters[i];
				GameObject prefab = EngineHost.Prefab(chapter.questName, go => QuestBody(go, chapter));
				Quest quest = prefab.GetComponent<Quest>();
				quest.state = i == 0 ? QuestState.NotStarted : QuestState.Locked;
				if (i > 0) quest.requiredQuests.Add(QuestPrefabs[i - 1]);
				QuestPrefabs.Add(prefab);

				var data = ScriptableObject.CreateInstance<ChapterData>();
				data.name = "Chapter " + (i + 1);
				data._chapterImage = Build.Sprite(chapter.level);
				data._chapterHeaderTag = "chapter_" + (i + 1) + "_header";
				data._chapterTitleTag = "chapter_" + (i + 1) + "_title";
				data._levelIndex = i;
				EngineHost.RegisterResource("ChapterData/" + data.name, data);
			}

			BiasDefinitions = new List<GameObject>();
			foreach (string name in BiasNames)
			{
				BiasDefinitions.Add(EngineHost.Prefab(name, go =>
				{
					Bias bias = go.AddComponent<Bias>();
					bias.mSprite = Build.Sprite(name);
					bias.mXMLToLoad = (TextAsset)Resources.Load("TheBiases/" + name);
				}));
			}

			for (int i = 0; i < BiasEvents.Length; i++)
			{
				string[] e = BiasEvents[i];
				int index = i;
				GameObject prefab = EngineHost.Prefab(e[1], go =>
				{
					BiasEvent biasEvent = go.AddComponent<BiasEvent>();
					GameObject questObject = Build.Child(go.transform, Chapters[int.Parse(e[0])].questName);
					QuestBody(questObject, Chapters[int.Parse(e[0])]);
					biasEvent.m_quest = questObject.GetComponent<Quest>();
					biasEvent.m_inventory = new List<int> { index % 2 };
					biasEvent.m_biasEventName = IntroName(index);
					biasEvent.m_biasEventDisplayName = e[1];
					biasEvent.m_eventSprite = Build.Sprite(e[1]);
					biasEvent.m_biasEventType = BiasDefinitions[System.Array.IndexOf(BiasNames, e[2])].GetComponent<Bias>();
				});
				EngineHost.RegisterResource("BiasEvents/" + (i + 1).ToString("00") + " " + e[1], prefab);
			}

			foreach (string name in new[] { "Badge", "Notebook" })
			{
				EngineHost.RegisterResource("Items/" + name, EngineHost.Prefab(name, go =>
				{
					Item item = go.AddComponent<Item>();
					item.m_name = name;
					item.m_title = "The " + name;
					item.m_icon = ScriptableObject.CreateInstance<SVGImporter.SVGAsset>();
					item.m_icon.name = name;
				}));
			}
			Biases.Link();
		}

		static void QuestBody(GameObject go, Chapter chapter)
		{
			Quest quest = go.AddComponent<Quest>();
			quest.questName = chapter.questName;
			quest.questDescription = chapter.questName;
			quest.startLevel = chapter.level;
			quest.questSprite = Build.Sprite(chapter.questName);
			quest.playerPrefab = PlayerPrefab;
			foreach (string name in new[] { chapter.objective, chapter.readObjective })
			{
				if (name == null) continue;
				QuestObjective objective = Build.Add<QuestObjective>(go.transform, name);
				objective.questName = name.Substring(3);
				objective.description = name.Substring(3);
				quest.objectives.Add(objective);
			}
			Talk.AddToQuest(go, quest, chapter);
		}

		/// <summary>A character prefab: the Character, its Animator (idle, and the walk and the poses held while their bools
		/// are on), its agent, and a collider to click it by.</summary>
		static GameObject Character(string name)
		{
			return EngineHost.Prefab(name, go =>
			{
				Animator animator = go.AddComponent<Animator>();
				EngineHost.AddAnimatorState(animator, "Idle", 0f);
				EngineHost.AddAnimatorState(animator, "Walk", 1f, whileBool: "Walking");
				EngineHost.AddAnimatorState(animator, "Custom", 2f, whileBool: "Custom");
				EngineHost.AddAnimatorState(animator, "Idle Action", 2f, whileBool: "IdleAction");
				go.AddComponent<UnityEngine.AI.NavMeshAgent>();
				BoxCollider body = go.AddComponent<BoxCollider>();
				body.size = new Vector3(1, 2, 1);
				body.center = new Vector3(0, 1, 0);
				Character character = go.AddComponent<Character>();
				character.mGivenName = name;
				character.mDisplayName = name;
				character.m_characterPortrait = Build.Sprite(name);
			});
		}

		/// <summary>The path display: an agent standing at the target with a path to the player; every two seconds a dot starts
		/// near the player and walks to the target.</summary>
		static GameObject PathDisplayer()
		{
			GameObject dot = EngineHost.Prefab("Path Dot", go =>
			{
				go.AddComponent<UnityEngine.AI.NavMeshAgent>();
				go.AddComponent<PathDot>().m_plane = Build.Child(go.transform, "Plane");
			});
			return EngineHost.Prefab("Path Displayer", go =>
			{
				go.AddComponent<UnityEngine.AI.NavMeshAgent>().speed = 0f;
				go.AddComponent<PathDisplayer>().Dot = dot;
			});
		}

		public static GameObject Npc(string name)
		{
			if (!s_npcs.TryGetValue(name, out GameObject npc)) s_npcs[name] = npc = Character(name);
			return npc;
		}

		/// <summary>The trigger around an NPC or item that the player reaches to talk to it or use it.</summary>
		public static GameObject InteractionRegion()
		{
			return s_interactionRegion ?? (s_interactionRegion = EngineHost.Prefab("Interaction Region", go =>
			{
				BoxCollider region = go.AddComponent<BoxCollider>();
				region.isTrigger = true;
				region.size = new Vector3(3, 2, 3);
			}));
		}

		/// <summary>The conversation resource of a conversation in Resources/TheConversations/FOLDER/NAME.xml.</summary>
		public static ConversationResource Conversation(string folder, string name)
		{
			return EngineHost.Prefab(name, go =>
				go.AddComponent<ConversationResource>().m_conversationXML = (TextAsset)Resources.Load("TheConversations/" + folder + "/" + name)).GetComponent<ConversationResource>();
		}

		public static ApplicationVersionAsset Version()
		{
			var version = ScriptableObject.CreateInstance<ApplicationVersionAsset>();
			version.ApplicationVersion = "1.0.0 (facilitator guide)";
			return version;
		}
	}
}
