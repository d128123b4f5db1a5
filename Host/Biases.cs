// The start: the sample chapters' bias content, as the quests' prefabs hold it: the bias examples that conversations'
// bias nodes find (each with its bias definition), the first chapter's critical bias (the quiz), and the marker that
// shows over the player when a bias example is found.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Biases
	{
		public const string CriticalBiasName = "Salary Quiz";

		// Chapter, example name (what bias nodes name), bias, what the almanac lists as encountered.
		static readonly string[][] Examples =
		{
			new[] { "0", "Salary Anchor", "ANCHORING", "Dana judged every offer against the candidate's first number." },
			new[] { "0", "Brochure Hire", "TOKENISM", "The panel wanted the only woman engineer for the brochure photo." },
			new[] { "1", "Token Seat", "TOKENISM", "Marcus gave the newcomer the window seat because it looks good in photos." },
		};

		static readonly List<(BiasExample example, string bias)> s_unlinked = new List<(BiasExample, string)>();

		/// <summary>Gives a chapter's quest its bias examples and critical bias; their bias definitions are linked by Link.</summary>
		public static void Add(Quest quest, Content.Chapter chapter)
		{
			string index = System.Array.IndexOf(Content.Chapters, chapter).ToString();
			foreach (string[] e in Examples)
			{
				if (e[0] != index) continue;
				BiasExample example = EngineHost.Prefab(e[1], go => go.AddComponent<BiasExample>()).GetComponent<BiasExample>();
				example.BiasEncounter = e[3];
				example.BiasHint = e[3];
				s_unlinked.Add((example, e[2]));
				quest.m_biasExamples.Add(example);
			}
			if (index != "0") return;

			CriticalBias critical = EngineHost.Prefab(CriticalBiasName, go => go.AddComponent<CriticalBias>()).GetComponent<CriticalBias>();
			critical.m_name = CriticalBiasName;
			critical.m_description = "Dana turned down a fair salary offer because it was far below the candidate's first demand. Which bias was at work?";
			critical.m_biasExample = quest.m_biasExamples[0];
			critical.m_alternativeBias1Name = "CONFIRMATION";
			critical.m_correctEffect = "Correct: the first number anchored every offer.";
			critical.m_alt1CorrectEffect = "Close: Dana looked for what confirmed the number, but the number came first.";
			critical.m_incorrectEffect = "Not quite: look at where the first number came from.";
			quest.m_criticalBiases.Add(critical);
		}

		/// <summary>The examples' bias definitions, once Content has built them.</summary>
		public static void Link()
		{
			foreach ((BiasExample example, string bias) in s_unlinked)
				example.m_bias = Content.BiasDefinitions[System.Array.IndexOf(Content.BiasNames, bias)].GetComponent<Bias>();
			s_unlinked.Clear();
		}

		/// <summary>The marker over the player when a bias example is found: it fades its child's material out.</summary>
		public static GameObject Alert()
		{
			return EngineHost.Prefab("Bias Alert", go =>
			{
				go.AddComponent<CharacterAlertObject>();
				Build.Add<MeshRenderer>(go.transform, "Exclamation Mark").sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
			});
		}
	}
}
