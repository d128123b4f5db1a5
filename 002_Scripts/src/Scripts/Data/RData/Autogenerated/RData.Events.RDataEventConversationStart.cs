/*
 * Event at data version 1 whose data object pairs the character name with the conversation name
 * for a conversation that started, passed to the base with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventConversationStart : RDataEvent<RDataEventConversationStart.EventConversationStartData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventConversationStart(string characterName, string conversationName, RDataBaseContext gameObjectContext) : base(new EventConversationStartData()
		{ CharacterName = characterName, ConversationName = conversationName}, gameObjectContext) { }

		public class EventConversationStartData {
			public string CharacterName;
			public string ConversationName;
		}
	}
}
